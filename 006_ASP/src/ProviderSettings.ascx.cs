/*
 * Keeps two collapsible provider panels open across postbacks through hidden state fields, and
 * emits client script that toggles the custom roles panel and publishes control client IDs. It
 * saves by copying security settings from the security web application's configuration into the
 * services and tokens web applications, then into each configured site that has security enabled.
 * SaveSettings drives the work, calling Save for each fixed target and SaveApps for the sites.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.ADF.Web.Utilities;
using ESRI.ArcGIS.ADF.Web.Display.Services;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;

public partial class Modules_Security_UserControls_ProviderSettings1 : System.Web.UI.UserControl
{
    protected void Page_Load(Object sender, EventArgs e)
    {
        // Only the exact string "true" in the hidden field sets the panel to display:block; any
        // other value leaves its style untouched.
        if (pnlCustomProviderState.Value.ToString() == "true")
            pnlCustomProvider.Style["display"] = "block";

        if (pnlCustomRolesState.Value.ToString() == "true")
            pnlCustomRoles.Style["display"] = "block";
    }

    protected void Page_PreRender(Object sender, EventArgs e)
    {
        // Every full page load, including postbacks, wires the toggle handler and publishes client IDs;
        // async postbacks skip this.
        if (ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
            return;

        // The click runs togglePanel with the panel and its state field, then
        // updateRoleProviderControls.
        btnCustomRoles.Attributes["onClick"] = String.Format("javascript:togglePanel('{0}', '{1}');javascript:updateRoleProviderControls();",
                                                             pnlCustomRoles.ClientID, pnlCustomRolesState.ClientID);
        string str = String.Format(@"btncustomRoleChkClientID = '{0}';
                                       txtSelectedMemberProviderClientID = '{1}';
                                       txtSelectedRoleProviderClientID = '{2}';", btnCustomRoles.ClientID, selectedMemberProvider.ClientID, selectedRoleProvider.ClientID);
        // The script is registered under the key "ClientIDs" for this type, so a repeat
        // registration in the same request is ignored.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ClientIDs", str, true);  
    }        

    public Boolean SaveSettings()
    {
        // Copy Web.config 
        Save(AGSInstanceUtil.GetWebApplicationForServicesDirectory(),true);
        Save(AGSInstanceUtil.GetWebApplicationForTokensDirectory(),true);

        // Copy Applications
        SaveApps();

        // Returns true whenever every copy call returns without throwing.
        return true;
    }
    
    /*
     * Just go through the sites & update the web.config for sites that have security enabled
     */
    private Boolean SaveApps()
    {
        Site[] arr = SiteConfiguration.GetSites();
        for (int i = 0; i < arr.Length; i++ )
        {
            Site site = arr[i];
            // Sites without security enabled are skipped, so their configuration is not touched.
            if (AGSInstanceUtil.IsSecurityEnabled(site))
            {
                Save(site, false);
            }
        }

        return true;
    }

    private Boolean Save(ISite site, Boolean isServices)
    {
        // Copy Web.config 
        ISite securityWebSite = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
        // The security directory's web application is the source for every copy, so all targets
        // receive the same settings.
        WebConfigHelper.CopySecuritySettings(securityWebSite, site);

        return true;
    }

    

}
