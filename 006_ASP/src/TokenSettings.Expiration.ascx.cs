/*
 * Shows the default token expiration in days and publishes that label's client ID to client
 * script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class TokenSettings : NAMUserControl
{
    private int _daysBeforeExpiration;

    protected int DaysBeforeExpiration
    {
        get 
        {
            return _daysBeforeExpiration;
        }
    }

    
    protected void Page_Load(object sender, EventArgs e)
    {
        // The field is reset from SecurityWizard.DEFAULT_TOKEN_EXPIRATION on every load, postbacks
        // included, so DaysBeforeExpiration always returns that default once Page_Load has run.
        _daysBeforeExpiration = SecurityWizard.DEFAULT_TOKEN_EXPIRATION;
        lblDaysBeforeExpiration.Text = _daysBeforeExpiration.ToString();
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Skipped only for callbacks that are not async postbacks, matching the other wizard
        // controls.
        if (!Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            // initialize the client ID of all the controls that are to be used in the client script
            string clientScriptControlIDs = string.Format("DaysBeforeExpireClientID = '{0}';",
                lblDaysBeforeExpiration.ClientID);
            ScriptManager.RegisterStartupScript(Page, GetType(), "ClientIDs", clientScriptControlIDs, true);
        }
    }
}
