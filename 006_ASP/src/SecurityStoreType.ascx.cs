using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.ADF;

public partial class Modules_Security_Wizard_SecurityStoreType : System.Web.UI.UserControl
{

    /// <summary>
    /// Provider lists are bound on every load, including postbacks, under the impersonated
    /// identity.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // declare impersonation class
        WindowsVistaImpersonation impersonate = new WindowsVistaImpersonation();

        try
        {
            // An UnauthorizedAccessException is swallowed so the 401 handling of the web app can
            // take over; the finally still reverts impersonation.
            impersonate.Impersonate();

            // Bind List of Provider Information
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
        // For Membership Providers
        //
        List<ProviderListItem> mp = GetCustomProviders();
        // The template receives the same list used as the data source so items can refer to their
        // provider settings; true marks this as the membership list.
        MembershipProviderList.ItemTemplate = new ProviderSettingsItemTemplate(MembershipProviderList.ServiceName, true, mp);
        MembershipProviderList.DataSource = mp;
        MembershipProviderList.DataBind();
    }



    private List<ProviderListItem> GetCustomProviders()
    {
        ISite _site = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();

        // For Membership Providers
        //
        List<ProviderListItem> _customs = WebConfigHelper.GetCustomMembershipProviders(_site);
        
        return _customs;
    }


}
