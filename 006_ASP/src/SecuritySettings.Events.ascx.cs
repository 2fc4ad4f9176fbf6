/*
 * Publishes the client ID of the data bindings panel to client script as a global variable, so
 * script can locate the panel after ASP.NET renames it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Security.Principal;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class Modules_Security_UserControls_SecuritySettings : NAMUserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Runs on normal requests and on async postbacks but not on plain callbacks; because ||
        // short-circuits, GetCurrent is only reached for callbacks.
        if (!Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            // initialize the clientID of all the controls that are to be used in the client script
            string clientScriptControlIDs = string.Format("PNLConfigureSecuritySettingsClientID = '{0}';",
                pnlDataBindingsDisplay.ClientID);
            ScriptManager.RegisterStartupScript(Page, GetType(), "ClientIDs", clientScriptControlIDs, true);
        }
    }
}
