using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using AjaxControlToolkit;

public partial class Modules_Security_UserControls_Permissionsl : System.Web.UI.UserControl
{
    /// <summary>
    /// Registers the button's client id for page script only on full page loads; callbacks and
    /// async postbacks skip it, so the value set by the first load stays in use.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Make sure the client id of the visible control is available
        if (!(this.Page.IsCallback || ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack))
        {
            string clientIDs = string.Format("btnLaunchEnableSecurityModalPopupClientID = '{0}';", btnLaunchEnableSecurityModalPopup.ClientID);
            ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", clientIDs, true);
        }
    }

    protected void EnableSecurity(object sender, EventArgs e)
    {
        // Cast the button instance so we can update its properties
        CallbackButton btn = sender as CallbackButton;

        WindowsVistaImpersonation secureSaveProperties = new WindowsVistaImpersonation();
        try
        {
            // Execute in the context of a Windows user so as to have permissions to access Windows services levergaed by the site
		    secureSaveProperties.Impersonate();

            SecurityHelper.EnableSecurity(true);
        }
        catch
        {
            throw;
        }
        finally
        {
            // Runs whether or not enabling succeeds, so the request never keeps the impersonated
            // identity; errors from EnableSecurity are passed on and the dialog is not closed.
            secureSaveProperties.UndoImpersonation();
        }

        // Close either of the modal dialogs
        string onComplete = string.Format("hideEnableSecurityModalDialog('{0}');", Resources.ManagerResources.ServiceSecurityEnabled);
        // Assumes the sender is a CallbackButton; any other sender leaves btn null here.
        btn.CallbackResults.CopyFrom( new CallbackResultCollection {
																				new CallbackResult(null, null, "javascript", 
																				new object[]{onComplete}) });
    }
}
