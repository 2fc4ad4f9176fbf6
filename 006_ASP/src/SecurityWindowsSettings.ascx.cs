using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.ADF;

public partial class Modules_Security_Wizard_SecurityWindowsSettings : System.Web.UI.UserControl
{

    /// <summary>
    /// Role providers are bound on every load under impersonation; access errors are ignored and
    /// impersonation is always undone.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // declare impersonation class
        WindowsVistaImpersonation impersonate = new WindowsVistaImpersonation();

        try
        {
            impersonate.Impersonate();

            // Bind Provider List
            BindProviderLists();
        }
        catch (UnauthorizedAccessException)
        {
            // ignore this error and let the web app redirect the given custom error 401 when authenticating to AGS.
        }
        finally
        {
            impersonate.UndoImpersonation();
        }
    }



    private void BindProviderLists()
    {
        // For Role Providers
        //
        List<ProviderListItem> rp = GetCustomProviders();
        // false marks this as the role provider list, the counterpart of the membership list in
        // the store-type step.
        RoleProviderList.ItemTemplate = new ProviderSettingsItemTemplate(RoleProviderList.ServiceName, false, rp);
        RoleProviderList.DataSource = rp;
        RoleProviderList.DataBind();
    }



    private List<ProviderListItem> GetCustomProviders()
    {
        ISite _site = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();

        // For Role Providers
        //
        List<ProviderListItem> _customs = WebConfigHelper.GetCustomRoleProviders(_site);
        return _customs;
    }
}
