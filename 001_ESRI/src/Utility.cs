/*
 * Static helpers for the manager pages. Some inspect a deployed web application's folder to work
 * out its ADF version, its language and its image folder, and some read XML attributes.
 * GetHelpFileLocation walks from the browser's locale to its parent locales to find a help folder,
 * using GetParentLocale. Others release COM objects, select drop-down items and build
 * JavaScript-safe strings and JSON text. GetWebControlsClientIDs_JSON relies on AddWebControlID
 * for each control. The one shared state is a static JavaScriptSerializer, used by
 * MakeStringJavascriptSafe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using WebControl = System.Web.UI.WebControls.WebControl;
using System.Web.Script.Serialization;

public abstract class Utility
{
    /// <summary>
    /// Shared by every MakeStringJavascriptSafe call; GetExceptionAsJSON creates its own
    /// serializer.
    /// </summary>
    private static JavaScriptSerializer serializer = new JavaScriptSerializer();

    public static string GetADFVersion()
    {
        // Reads the version of the assembly that defines the ADF Map control, which is the ADF
        // build loaded by this application.
        AssemblyName adfAssemblyName = new AssemblyName(typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.Map).Assembly.FullName);
        return adfAssemblyName.Version.ToString();
    }

    public static string GetVersionOfAdfInWebApplication(string websitePhysicalPath, string aspxFileName)
    {
        // "9.3" is also what is returned when the page file does not exist.
        string version = "9.3";

        string aspxFilePath = string.Format(@"{0}\{1}", websitePhysicalPath, aspxFileName);
        if (System.IO.File.Exists(aspxFilePath))
        {
            using (System.IO.TextReader rdr = new System.IO.StreamReader(aspxFilePath))
            {
                string aspxContent = rdr.ReadToEnd();

                // A page without an esri:MapCopyrightText tag, matched case-insensitively, is
                // taken to be a "9.2" application.
                if (aspxContent.IndexOf("esri:MapCopyrightText", StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    version = "9.2";
                }
            }
        }

        return version;
    }

    public static string GetLanguageUsedInWebApplication(string websitePhysicalPath, string aspxFileName)
    {
        string language = "C#";

        string codeBehindPath = string.Format(@"{0}\{1}.cs", websitePhysicalPath, aspxFileName);
        // C# is reported only when the code-behind "<page>.cs" exists; anything else, including a
        // missing folder, gives "VB".
        if (!System.IO.File.Exists(codeBehindPath)) language = "VB";

        return language;
    }

    public static string GetImagesSubFolder(string websitePhysicalPath)
    {
        // Checks "North_Arrow", then "images\North_Arrow"; the "images" fallback is returned
        // without checking that it exists.
        string subFolder = "North_Arrow";
        if (System.IO.Directory.Exists(string.Format(@"{0}\{1}", websitePhysicalPath, subFolder))) return subFolder;

        subFolder = @"images\North_Arrow";
        if (System.IO.Directory.Exists(string.Format(@"{0}\{1}", websitePhysicalPath, subFolder))) return subFolder;

        return @"images";
    }

    public static string GetXmlAttribute(XmlNode elem, string attributeName)
    {
        return (elem.Attributes[attributeName] == null ? null : elem.Attributes[attributeName].Value);
    }

    public static bool GetXmlAttributeAsBool(XmlNode elem, string attributeName)
    {
        string strVal = GetXmlAttribute(elem, attributeName);
        // A missing attribute yields false; a value other than "true" or "false" makes
        // Convert.ToBoolean throw a FormatException.
        return (strVal != null && Convert.ToBoolean(strVal));
    }

    public static string GetHelpFileLocation()
    {
        string helpFileName = System.Configuration.ConfigurationManager.AppSettings["HelpFileName"];
        string helpFileLocation = string.Format("/Help/{0}", helpFileName);
        string appPath = System.Web.HttpContext.Current.Request.ApplicationPath;

        string browserLocale = null;
        string[] userLanguages = System.Web.HttpContext.Current.Request.UserLanguages;
        if (userLanguages != null && userLanguages.Length > 0)
            browserLocale = userLanguages[0];

        string appTopLevelVD = "/Help/";  //Default VD for the help working space.
        // Each pass drops one locale level: for "en-US" the loop tries "~/Help/en-US/", then
        // "~/Help/en/", then stops when the locale becomes null. With no browser locale, only
        // "~/Help/" is tried.
        for (string checkHelpVD = (browserLocale == null ? "~/Help/" : string.Format("~/Help/{0}/", browserLocale));
            checkHelpVD != null;
             browserLocale = GetParentLocale(browserLocale),
             checkHelpVD = (browserLocale == null ? null : string.Format("~/Help/{0}/", browserLocale)))
        {
            if (System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath(checkHelpVD)))
            {
                // Removing the "~" turns "~/Help/en/" into "/Help/en/", and the help file name is
                // appended to that.
                appTopLevelVD = checkHelpVD.Remove(0, 1);
                helpFileLocation = appTopLevelVD + helpFileName;
                break;
            }
            else if (browserLocale == null)
                helpFileLocation = string.Format("/Help/{0}", helpFileName);
        }
        return helpFileLocation;
    }

    private static string GetParentLocale(string locale)
    {
        if (locale == null) return null;
        int hyphenIndex = locale.IndexOf('-');
        // "en-US" gives "en", while "en" has no hyphen and gives null, which ends the search in
        // GetHelpFileLocation.
        if (hyphenIndex > -1) return locale.Substring(0, hyphenIndex);
        return null;
    }

    public static void ReleaseComObject(object o)
    {
        // Marshal.ReleaseComObject returns the remaining reference count, so the loop repeats
        // until the wrapper holds no references.
        while (System.Runtime.InteropServices.Marshal.ReleaseComObject(o) > 0) { }
    }

    public static void SelectDropDownListItemByValue(DropDownList ddl, string value)
    {
        for (int i = 0; i < ddl.Items.Count; i++)
        {
            ListItem item = ddl.Items[i];
            // Matching is exact and case-sensitive, and the first match wins; when nothing
            // matches, the current selection is left unchanged.
            if (item.Value.Equals(value))
            {
                ddl.SelectedIndex = i;
                return;
            }
        }
    }

    public static void SelectDropDownListItemByText(DropDownList ddl, string text)
    {
        for (int i = 0; i < ddl.Items.Count; i++)
        {
            ListItem item = ddl.Items[i];
            if (item.Text.Equals(text))
            {
                ddl.SelectedIndex = i;
                return;
            }
        }
    }

    /// <summary>
    /// Selects the first item in the drop down whose text is a prefix of the <paramref name="text"/> string.
    /// </summary>
    public static void SelectDropDownListItemByPartialText(DropDownList ddl, string text)
    {
        for (int i = 0; i < ddl.Items.Count; i++)
        {
            ListItem item = ddl.Items[i];
            // List order decides ties: with items "Arial" and "Arial Black", the text "Arial Black
            // Bold" selects "Arial" if it comes first.
            if (text.StartsWith(item.Text))
            {
                ddl.SelectedIndex = i;
                return;
            }
        }
    }

    public static string MakeStringJavascriptSafe(string message)
    {
        message = message.Replace("'", "\\'");
        message = message.Replace("\"", "\\\"");
        // Serializing wraps the text in double quotes and escapes it; the next two lines remove
        // those outer quotes so the result can go inside a quoted script literal.
        message = serializer.Serialize(message);
        if (message.StartsWith("\"")) message = message.Substring(1);
        if (message.EndsWith("\"")) message = message.Substring(0, message.Length - 1);
        return message;
    }

    /// <summary>
    /// If the current page would start at or beyond <paramref name="maxItems"/>, then pageNumber is reset
    /// to previous.
    /// If the pageNumber is the last one and the number of items to be displayed is equal to
    /// page size, the next and last button in the paginator aren't disabled. But since there are no
    /// items to be displayed on the next page, this method resets pageNumber to the previous
    /// one.
    /// </summary>
    public static int EnsureCorrectPagination(int maxItems, int pageSize, int pageNumber)
    {
        int newPageNumber = pageNumber;

        // Worked case: 20 items, page size 10, page 2 gives a start of 20 and a next start of 30,
        // both clamped to 20. Since 20 >= 20, the result is page 1. Page 1 gives 10 and 20 and
        // stays unchanged. The method moves back at most one page, and page 0 is never changed.
        int currentStartIndex = newPageNumber * pageSize;
        currentStartIndex = (currentStartIndex >= maxItems ? maxItems : currentStartIndex);

        int nextItemStartIndex = (newPageNumber + 1) * pageSize;
        nextItemStartIndex = (nextItemStartIndex >= maxItems ? maxItems : nextItemStartIndex);

        if (newPageNumber > 0 && currentStartIndex >= nextItemStartIndex)
        {
            newPageNumber--;
        }

        return newPageNumber;
    }

    public static string GetExceptionAsJSON(Exception ex)
    {
        JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        string jsonVal = jsonSerializer.Serialize(ex.Message);
        sb.AppendFormat("\"Message\":{0},", jsonVal);
        // The stack trace is included only when detailed client messages are enabled; its trailing
        // comma keeps the text valid because Source always follows.
        if (AppSettings.EnableDetailedMessagesOnClient)
        {
            jsonVal = jsonSerializer.Serialize(ex.StackTrace);
            sb.AppendFormat("\"StackTrace\":{0},", jsonVal);
        }
        jsonVal = jsonSerializer.Serialize(ex.Source);
        sb.AppendFormat("\"Source\":{0}", jsonVal);
        sb.Append("}");
        return sb.ToString();
    }

    public static string GetWebControlsClientIDs_JSON(List<Control> ctrls)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");

        int count = ctrls.Count;
        int ctr = 0;

        foreach (Control ctrl in ctrls)
        {
            // Every control but the last, by position, gets a trailing comma.
            AddWebControlID(sb, ctrl, !(ctr == (count - 1)));
            ctr++;
        }

        sb.Append("}");

        return sb.ToString();
    }

    private static void AddWebControlID(StringBuilder sb, Control ctrl, bool addSeperator)
    {
        // Only WebControl and HtmlControl instances add a pair, mapping the server ID to the
        // ClientID, as in "btnSave":"ctl00_Main_btnSave"; any other control adds nothing.
        WebControl c = ctrl as WebControl;
        if (c != null)
        {
            sb.AppendFormat("\"{0}\":\"{1}\"", c.ID, c.ClientID);
            if (addSeperator) sb.Append(",");
        }
        else
        {
            System.Web.UI.HtmlControls.HtmlControl hc = ctrl as System.Web.UI.HtmlControls.HtmlControl;
            if (hc != null)
            {
                sb.AppendFormat("\"{0}\":\"{1}\"", hc.ID, hc.ClientID);
                if (addSeperator) sb.Append(",");
            }
        }
    }
}
