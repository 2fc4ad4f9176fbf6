/*
 * Security settings page that describes where users and roles come from and decides whether the
 * security wizard button may open. MemberProviderName and RoleProviderName read the default
 * membership and role providers from the security directory's web application config on every
 * access and map them to display names. LocationString combines the two into the provider text
 * shown in txtProviderName. Page_Load fills that text and checks config edit rights while
 * impersonating.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class Modules_Security_Settings : ManagerWebPage
{
    protected override string PageTitle
    {
        get
        {
            return Resources.ManagerResources.SecuritySettingsHeader;
        }
    }

    public String LocationString
    {
        get
        {
            // There are three cases. Both names empty gives the WindowsUsersAndGroups text. Equal
            // names give the name followed by groups wording for Windows or roles wording
            // otherwise. Any other mix, including only one name empty, builds member name, Users,
            // And, role name and Groups or Roles, so an empty member name yields a leading space.
            if ((string.IsNullOrEmpty(MemberProviderName)) && (string.IsNullOrEmpty(RoleProviderName)))
                return Resources.ManagerResources.WindowsUsersAndGroups;
            else if (MemberProviderName == RoleProviderName)
            {
                string memberAndRole;
                if (RoleProviderName == Resources.ManagerResources.Windows)
                    memberAndRole = Resources.ManagerResources.UsersAndGroups;
                else
                    memberAndRole = Resources.ManagerResources.UsersAndRoles;

                return MemberProviderName + ' ' + memberAndRole;
            }
            else
            {
                string roleAsString = RoleProviderName + ' ';
                if (RoleProviderName == Resources.ManagerResources.Windows)
                    roleAsString += Resources.ManagerResources.Groups;
                else
                    roleAsString += Resources.ManagerResources.Roles;

                return MemberProviderName + ' ' + Resources.ManagerResources.Users + ' ' + Resources.ManagerResources.And + ' ' + roleAsString;
            }
        }
    }

    public string MemberProviderName
    {
        get
        {
            string defaultMemberProviderName = WebConfigHelper.GetDefaultProviderForMembership(AGSInstanceUtil.GetWebApplicationForSecurityDirectory());

            // The name is lowercased before matching, and "sql" is tested before "win", so a name
            // containing both maps to SQLServer; unmatched names are returned unchanged.
            if (string.IsNullOrEmpty(defaultMemberProviderName))
                return "";
            else if (defaultMemberProviderName.ToLower().Contains("sql"))
                return Resources.ManagerResources.SQLServer;
            else if (defaultMemberProviderName.ToLower().Contains("win"))
                return Resources.ManagerResources.Windows;
            else
                return defaultMemberProviderName;
        }
    }

    public string RoleProviderName
    {
        get
        {
            string defaultRoleProviderName = WebConfigHelper.GetDefaultProviderForRoles(AGSInstanceUtil.GetWebApplicationForSecurityDirectory());

            if (string.IsNullOrEmpty(defaultRoleProviderName))
                return "";
            else if (defaultRoleProviderName.ToLower().Contains("sql"))
                return Resources.ManagerResources.SQLServer;
            else if (defaultRoleProviderName.ToLower().Contains("win"))
                return Resources.ManagerResources.Windows;
            else
                return defaultRoleProviderName;
        }
    }

    protected override string MenuItemId
    {
        get
        {
            return "Settings";
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // This flag is true only when CanEditWebConfig runs without an UnauthorizedAccessException
        // and returns true; false blocks the wizard below.
        bool disableSecurityWizard = false;

        WindowsVistaImpersonation winImp = new WindowsVistaImpersonation();
        try
        {
            winImp.Impersonate();

            txtProviderName.Text = LocationString;
            disableSecurityWizard = WebConfigHelper.CanEditWebConfig(AGSInstanceUtil.GetWebApplicationForSecurityDirectory());
        }
        catch (UnauthorizedAccessException)
        {
            disableSecurityWizard = false;
        }
        finally
        {
            // Impersonation is undone even when the check throws; exceptions other than
            // UnauthorizedAccessException still propagate after this.
            winImp.UndoImpersonation();
        }

        // When editing is not allowed, the button's client click shows the unauthorized dialog and
        // returns false, which cancels the postback.
        if (!disableSecurityWizard)
            btnLaunchSecuritySettingsWizard.OnClientClick = "SecurityWizard.ShowUnAuthorizedDialog();return false;";
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Unlike the user controls, this registers the ID only on full page requests, skipping
        // both callbacks and async postbacks.
        if (!(Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack))
        {
            // initialize the clientID of all the controls that are to be used in the java script
            string clientScriptControlIDs = string.Format("txtProviderNameClientID = '{0}';",
                                                            txtProviderName.ClientID);
            ScriptManager.RegisterStartupScript(Page, GetType(), "ClientIDs", clientScriptControlIDs, true);
        }
    }
}
