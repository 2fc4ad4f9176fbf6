using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// Converts server tags in a form to XML-safe placeholders and back.
/// </summary>
public abstract class AspxFileScrubber
{

    /// <summary>
    /// Each "&lt;%x ... %&gt;" is rewritten as a placeholder wrapping its inner text; for example
    /// "&lt;%# Eval %&gt;" becomes "&lt;esriDataBindindExpression&gt;&lt;![CDATA[ Eval
    /// ]]&gt;&lt;/esriDataBindindExpression&gt;".
    /// </summary>
    public static string ScrubWebFormText(string webFormText)
    {
        string output = webFormText;
        int indexOfOpenToken = -1;

        while (true)
        {

            // break while trying to find the next occurance of the open tag '<%'
            indexOfOpenToken = output.IndexOf("<%", indexOfOpenToken + 1);
            if (indexOfOpenToken == -1)
            {
                break;
            }

            // Find which token we are dealing with
            char tokenType = output[indexOfOpenToken + 2];
            string newOpenToken = string.Empty;
            string newCloseToken = string.Empty;

            bool isComment = false;

            // test which type of comment token we are dealing with
            switch (tokenType)
            {

                // this is a data binding expression 
                //
                // such as : 
                // <%#((AppBuilder)this.Page.Master).MapFrameworkMode.ToString() %>
                case '#':

                    newOpenToken = "<esriDataBindindExpression><![CDATA[";
                    newCloseToken = "]]></esriDataBindindExpression>";
                    break;

                // this is an evaluation expression
                //
                // such as:
                // <%= this.Page.ClientScript.GetPostBackEventReference(lb, "MY_TEST") % >
                case '=':

                    newOpenToken = "<esriDataEvalExpression><![CDATA[";
                    newCloseToken = "]]></esriDataEvalExpression>";
                    break;

                // Resource
                // <%$ Resources:ManagerResources,ADF_COMPLETE_SITE_BUILDER_BUTTON_TEXT_SAVE %>
                case '$':

                    // Square-bracket markers are used, so the resource expression stays as plain
                    // text inside attribute values.
                    newOpenToken = "[esriExpression]";
                    newCloseToken  = "[/esriExpression]";
                    break;

                // This is a comment token that we should tag as such
                case '-':
                    isComment = true;
                    newOpenToken = "<esriComment><![CDATA[";
                    newCloseToken = "]]></esriComment>";
                    break;

                // Plain code blocks and directives keep their type character inside the placeholder
                default:
                    newOpenToken = "<esriCodeBlock><![CDATA[" + tokenType;
                    newCloseToken = "]]></esriCodeBlock>";
                    break;
            }

            // Skips "<%" plus the type character, so the inner text starts right after it.
            indexOfOpenToken += 3;

            int indexofHalt = output.IndexOf("%>", indexOfOpenToken);
            // An unterminated tag stops the scan and leaves the rest of the text unchanged.
            if (indexofHalt == -1)
            {
                break;
            }

            int len = indexofHalt - indexOfOpenToken;

            // take out the subset string of thie <%...%> that we are dealing with
            string foundToken = output.Substring(indexOfOpenToken, len);

            // test if this is the map element comment instance
            if (isComment && foundToken.IndexOf("MAP_ELEMENT_COMMENT") > -1)
            {
                newOpenToken = "<esriComment><esriMapElementComment>";
                newCloseToken = "</esriMapElementComment></esriComment>";
                // Only the commented-out element goes inside: the marker and the comment's dashes are what
                // DeScrubWebFormText writes back around it.
                foundToken = foundToken.Substring(foundToken.IndexOf("MAP_ELEMENT_COMMENT") + "MAP_ELEMENT_COMMENT".Length).TrimEnd('-');
            }

            // Take out the open token '<%' from the string
            string str = output.Substring(0, indexOfOpenToken - 3);

            // pull out the rest of the string
            string str3 = output.Substring(indexofHalt + 2);

            // Build the new string
            output = str + newOpenToken + foundToken + newCloseToken + str3;

            // we just want to skip over the token we are dealing with
            indexOfOpenToken += len;
        }

        return output;
    }

    /// <summary>
    /// Reverses ScrubWebFormText; CDATA forms must be replaced before the bare esriComment tags so
    /// the right closing token is produced.
    /// </summary>
    public static string DeScrubWebFormText(string webformText)
    {
        webformText = webformText.Replace("<esriXmlComment>", "<!--");
        webformText = webformText.Replace("</esriXmlComment>", "-->");

        webformText = webformText.Replace("<esriDataBindindExpression><![CDATA[", "<%#");
        webformText = webformText.Replace("<esriDataEvalExpression><![CDATA[", "<%=");
        webformText = webformText.Replace("[esriExpression]", "<%$");
        webformText = webformText.Replace("<esriCodeBlock><![CDATA[", "<%");

        webformText = webformText.Replace("<esriMapElementComment>", "MAP_ELEMENT_COMMENT");
        webformText = webformText.Replace("</esriMapElementComment>", string.Empty);

        webformText = webformText.Replace("<esriComment><![CDATA[", "<%-");


        webformText = webformText.Replace("]]></esriDataBindindExpression>", "%>");
        webformText = webformText.Replace("]]></esriDataEvalExpression>", "%>");
        webformText = webformText.Replace("[/esriExpression]", "%>");
        webformText = webformText.Replace("]]></esriCodeBlock>", "%>");
        webformText = webformText.Replace("]]></esriComment>", "%>");


        // Handles the map element comment form, which has no CDATA.
        webformText = webformText.Replace("<esriComment>", "<%--");
        webformText = webformText.Replace("</esriComment>", "--%>");

        return webformText;
    }
}
