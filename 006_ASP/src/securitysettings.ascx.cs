/*
 * Fills the security section on first load. Under impersonation, BindSecurity sets the status
 * label and enable button, and LoadSettings hides the token panel when security is off. A failed
 * server connection or a version mismatch hides the whole section instead. On PreRender, the
 * rendered client IDs are handed to page script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;

public partial class Modules_Security_UserControls_SecuritySettings : System.Web.UI.UserControl
{
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance 
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding happens only on an initial request, not on a postback, callback or asynchronous
        // postback.
        if (!Page.IsPostBack && !Page.IsCallback && !(ScriptManager.GetCurrent(Page).IsInAsyncPostBack))
        {
            WindowsVistaImpersonation imp = new WindowsVistaImpersonation();
            try
            {
                imp.Impersonate();
                BindSecurity();
                LoadSettings();
            }
            catch (ESRI.ArcGIS.ServerManager.NoSOMConnectionException)
            {
                // Without a server connection the section cannot show its status, so it is hidden
                // as a whole.
                SecuritySectionDiv.Style[HtmlTextWriterStyle.Display] = "none";
            }
            catch (ESRI.ArcGIS.ServerManager.SOMVersionMismatchException)
            {
                SecuritySectionDiv.Style[HtmlTextWriterStyle.Display] = "none";
            }
            finally
            {
                // Impersonation is undone in the finally block, so it ends even when another
                // exception propagates.
                imp.UndoImpersonation();
            }
        }
    }

    /// <summary>
    /// Hides the token settings when security is disabled.
    /// </summary>
    /// <returns>True</returns>
    public bool LoadSettings()
    {
        // This queries the enabled state again, separately from BindSecurity.
        bool enabled = SecurityHelper.IsSecurityEnabled();      
  
        if (!enabled)
        {
            pnlTokens.Style["display"] = "none";
            
        }      
        return true;
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
   
        // Startup script exposes the rendered IDs to client code. The variable
        // btnSaveSettingsClientID receives the token panel's ID.
        string script = string.Format(@"pnlEnableSecurityClientID = '{0}';
                                       lblIsSecurityEnabledClientID = '{1}';                                                                              
                                       btnSaveSettingsClientID = '{2}';",
                                       EnableSecurityButton.ClientID,
                                       lblIsSecurityEnabled.ClientID,
                                       pnlTokens.ClientID);

        // The "ClientIDs" key, scoped to this type, registers the script once; true wraps it in
        // script tags.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", script, true);
    }

    
    /// <summary>
    /// Binds the security.
    /// </summary>
    private void BindSecurity()
    {
        bool isSecurityEnabled = SecurityHelper.IsSecurityEnabled();
        // Enabled shows green text and hides the button; disabled shows red text and the button.
        if (isSecurityEnabled)
        {
            btnEnableSecurity.Visible = false;
            lblIsSecurityEnabled.ForeColor = System.Drawing.Color.Green;
            lblIsSecurityEnabled.Text = Resources.ManagerResources.ServiceSecurityEnabled;
        }
        else
        {
            btnEnableSecurity.Visible = true;
            lblIsSecurityEnabled.ForeColor = System.Drawing.Color.Red;
            lblIsSecurityEnabled.Text = Resources.ManagerResources.ServiceSecurityDisabled;
        }
    }
}
