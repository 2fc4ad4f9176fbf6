/*
 * Builds an error report for the current request and shows it twice: Page_Load puts an HTML
 * summary in a label, and PreRender registers client script that sends the same error text to
 * ClientSideMessageDisplay.js once the client application loads. Both read values from
 * Context.Items, which lasts only for one request, so whatever handled the error must store
 * errMsg, errSource and exceptionJSON earlier in the same request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Text;

public partial class ErrorPage : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        lblErrorMsg.Text = GetErrorMessage();
    }

    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        Controls.Add(new ClientSideMessageDisplay());
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        string errorMessage = (string)Context.Items["errMsg"];
        // A null or empty message becomes "Unknown error", so the script call always gets a
        // non-empty first argument.
        if (string.IsNullOrEmpty(errorMessage))
            errorMessage = "Unknown error";

        // The message is placed inside single quotes in the script below, so it goes through
        // Utility.MakeStringJavascriptSafe first.
        errorMessage = Utility.MakeStringJavascriptSafe(errorMessage);

        string exceptionJSON = (string)Context.Items["exceptionJSON"];

        // The JSON is inserted without quotes, so "{}" keeps the second argument valid script when
        // none was stored.
        if (string.IsNullOrEmpty(exceptionJSON))
            exceptionJSON = "{}";

        // Doubled braces in the format string become literal braces; for example, "Timeout" with
        // no JSON gives OnServer_ApplicationError('Timeout',{}).
        string exceptionArgument = string.Format("Sys.Application.add_load(function() {{ClientSideMessageDisplay.OnServer_ApplicationError('{0}',{1});}});", errorMessage, exceptionJSON);

        ScriptManager.RegisterClientScriptInclude(this, GetType(), "startup", Page.ResolveClientUrl("~/Framework/javascript/ClientSideMessageDisplay.js"));

        // The include above loads the file that the client call relies on; the true flag makes
        // ASP.NET add the script tags.
        ScriptManager.RegisterStartupScript(this, GetType(), "startup", exceptionArgument, true);
    }

    private string GetErrorMessage()
    {
        StringBuilder strBuilder = new StringBuilder(" ");

        string aspxErrorPath = Request.QueryString["aspxerrorpath"];
        // The aspxerrorpath query value takes precedence, and errSource is used only when that
        // value is absent.
        if (!string.IsNullOrEmpty(aspxErrorPath))
        {
            strBuilder.Append(HttpUtility.HtmlEncode(aspxErrorPath));
            strBuilder.Append(", ");
        }
        else
        {
            string errSource = (string)Context.Items["errSource"];
            if (!string.IsNullOrEmpty(errSource))
            {
                strBuilder.Append(errSource);
                strBuilder.Append(", ");
            }
        }

        string errMsg = (string)Context.Items["errMsg"];
        if (!string.IsNullOrEmpty(errMsg))
        {
            errMsg = "<br/><br/>" + errMsg;
            strBuilder.Append(errMsg);
        }

        // For example, path "/Map.aspx" and errMsg "Failed" give " /Map.aspx,
        // <br/><br/>Failed<br/><br/>" followed by the log hint.
        strBuilder.Append("<br/><br/>");
        strBuilder.Append(Resources.ManagerResources.CheckServerAppLog);

        string errorMessage = strBuilder.ToString();

        return errorMessage;
    }
}
