/*
 * Lets an administrator edit site security settings through a client-side wizard. On full page
 * requests, Page_PreRender loads the current settings under impersonation, serializes them to JSON
 * and registers startup scripts that give the browser the button client IDs, those settings, the
 * page header titles and an error message. When the wizard finishes, FinishWizard rebuilds the
 * settings from JSON posted back by the client, saves them, copies them to the services, tokens,
 * REST and other security-enabled applications, adjusts token settings, and replies with a script
 * reporting success or failure. LocationString and the provider-name helpers build the readable
 * store description sent back on success.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Web.Security;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Connection.AGS;

using ESRI.ArcGIS.ADF.Connection.Local;
using ESRI.ArcGIS.ADF.Connection;
using System.Security.Principal;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;


public partial class Modules_Security_Wizard_SecuritySettingsWizard : System.Web.UI.UserControl
{
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // There is more than 1 page request being sent when this control
        // is placed on the site main page. One only has the control state
        // the others don't have it. The security settings JSON needs to 
        // be cached because it is impossible to get it back from the UI 
        // as some parts are encrypted. So cache the JSON on the first page
        // request and then when the subsequetn ones come in with the
        // no control state, use the cached value. Since this control will
        // not always be visible (need the check Enable security because
        // the property is visible) so these cached values are needed.
        bool InAsyncPostBack = (Page.IsCallback)
                                   ? true
                                   : ScriptManager.GetCurrent(Page).
                                     IsInAsyncPostBack;
        // A page callback counts as asynchronous without consulting the ScriptManager; in both
        // cases nothing is loaded or registered, so the scripts from the first full request stay
        // in effect.
        if (InAsyncPostBack == false)
        {
            WindowsVistaImpersonation wv = new WindowsVistaImpersonation();
            SecuritySettings settings = new SecuritySettings();
            try
            {
                // Impersonation covers only Load, and the finally block undoes it even when Load
                // throws.
                wv.Impersonate();
                settings.Load();
            }
            catch (UnauthorizedAccessException)
            {
                // If an adaptor is coming in this could occur.
            }
            finally
            {
                wv.UndoImpersonation();
            }
              
            // If Load was cut short by UnauthorizedAccessException, serialization still goes ahead
            // with whatever state settings holds, so the client always receives some SecurityInfo.
            string currentSecuritySettingsJSON = settings.ToJSON();

            // register start up scripts
            string startupScript =
                       @"SecurityWizard.btnLaunchSecuritySettingsWizardClientID = '{0}';
                                         SecurityWizard.btnPreviousClientID = '{1}';
                                         SecurityWizard.btnNextClientID = '{2}';
                                         SecurityWizard.btnFinishClientID = '{3}';
                                         SecurityWizard.btnCancelClientID = '{4}';
                                         SecurityWizard.btnFinishWizardClientID = '{5}';
                                         SecurityWizard.btnLaunchUnAuthorizedDialogClientID = '{6}';
                                         SecurityWizard.SecurityInfo = {7};";

            // Arguments are matched by position, so their order must follow the {0} to {7}
            // placeholders. The JSON fills {7} without quotes, which makes SecurityInfo an object
            // literal rather than a string.
            startupScript = string.Format(startupScript,
                                          btnLaunchSecuritySettingsWizard.
                                              ClientID,
                                          btnPrevious.ClientID,
                                          btnNext.ClientID,
                                          btnFinish.ClientID,
                                          btnCancel.ClientID,
                                          btnFinishWizard.ClientID,
                                          btnLaunchUnAuthorizedDialog.
                                              ClientID,
                                          currentSecuritySettingsJSON);

            // Each registration uses its own key ("ClientIDs", "HeaderTitles", "ErrorMsgs"). The
            // ScriptManager ignores a second script registered with the same type and key.
            ScriptManager.RegisterStartupScript(this, GetType(), "ClientIDs",
                                                startupScript, true);

            string headerTitles =
                @"SecurityWizard.Page0Header = '{0}';
                                         SecurityWizard.Page1Header = '{1}';
                                         SecurityWizard.Page2Header = '{2}';
                                         SecurityWizard.Page3Header = '{3}';
                                         SecurityWizard.Page4Header = '{4}';
                                         SecurityWizard.Page5Header = '{5}';
                                         SecurityWizard.PageHeader = '{6}';";

            // Each resource text is escaped because it is placed inside single quotes in the
            // script. Page1Header and Page5Header take the SQL users and SQL roles labels.
            headerTitles = string.Format(headerTitles,
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecuritySettingsUserStoreHeader),
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecurityStoreSQLUsersLabel),
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecuritySettingsRoleStoreHeading),
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecurityAuthenticationSettingsHeader),
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecuritySMTPSettingsHeader),
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecurityStoreSQLRolesLabel),
                                         Utility.MakeStringJavascriptSafe(Resources.ManagerResources.
                                             SecuritySettingsHeader));
            ScriptManager.RegisterStartupScript(this, GetType(), "HeaderTitles",
                                                headerTitles, true);

            string ErorMsgs =
                string.Format("SecurityWizard.InvalidUser = '{0}';",
                              Utility.MakeStringJavascriptSafe(Resources.ManagerResources.InvalidUser));
            ScriptManager.RegisterStartupScript(this, GetType(), "ErrorMsgs",
                                                ErorMsgs, true);
        }
    }

    /// <summary>
    /// Server handler for the finish callback. Every path, success or failure, ends by returning
    /// one JavaScript snippet to the client.
    /// </summary>
    protected void FinishWizard(object sender, EventArgs e)
    {
        string script = "";
        // Assumes the handler is wired only to a CallbackButton. Any other sender gives null here,
        // and the next line would then throw.
        CallbackButton btnFinishWizard = sender as CallbackButton;
        // The "securityinfo" argument carries the settings JSON that the client posts back.
        string securityInfo = btnFinishWizard.CallbackArguments["securityinfo"];
        SecuritySettings settings = new SecuritySettings(securityInfo);

        WindowsVistaImpersonation wv = new WindowsVistaImpersonation();
        try
        {
            // Copy web.config from Media/Catalog to Security/Services/Tokens/REST
            // The security site should be the location of the oldSecuritySettings.
            ISite securitySite = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();

            // The security site is looked up before impersonation starts; everything after this
            // runs impersonated until the finally block.
            wv.Impersonate();
           
            // Need to change the role store to SQL if membership is SQL - OK
            if (settings.AuthenticationMode == System.Web.Configuration.AuthenticationMode.Forms &&
                settings.MembershipSettings.IsSql == true)
            {
                // With Forms authentication and SQL membership, the role store takes the
                // membership connection and the SQL role provider name, so users and roles share
                // one database.
                settings.RoleSettings.ConnectionStringInfo =
                    settings.MembershipSettings.ConnectionStringInfo;
                settings.RoleSettings.Name = "AspNetSqlRoleProvider";
            }

            // Saving comes before the copies below, which take securitySite as their source.
            settings.Save();
            WebConfigHelper.CopySecuritySettings(securitySite, AGSInstanceUtil.GetWebApplicationForServicesDirectory());
            WebConfigHelper.CopySecuritySettings(securitySite, AGSInstanceUtil.GetWebApplicationForTokensDirectory());
            WebConfigHelper.CopySecuritySettings(securitySite, AGSInstanceUtil.GetWebApplicationForRestDirectory());
            // The true returned by SaveApps is ignored.
            SaveApps(securitySite);

            // EnableTokens is changed only after Save, so these changes reach the server through
            // SecurityHelper.EnableTokens rather than the saved settings. Windows authentication
            // with non-SQL roles turns tokens off. SQL membership with non-SQL roles, or Forms
            // authentication with non-SQL membership and SQL roles, turns them on. Any other
            // combination keeps the posted value and leaves the flag false.
            bool EnableTokensChanged = false;
            if (settings.AuthenticationMode == System.Web.Configuration.AuthenticationMode.Windows &&
                settings.RoleSettings.IsSql == false)
            {
                settings.EnableTokens = false;
                EnableTokensChanged = true;
            }
            else if (settings.MembershipSettings.IsSql == true &&
                     settings.RoleSettings.IsSql == false)
            {
                settings.EnableTokens = true;
                EnableTokensChanged = true;
            }
            else if (settings.AuthenticationMode ==
                     System.Web.Configuration.AuthenticationMode.Forms &&
                     settings.MembershipSettings.IsSql == false &&
                     settings.RoleSettings.IsSql == true)
            {
                settings.EnableTokens = true;
                EnableTokensChanged = true;
            }

            SecurityHelper.UpdatePasswordPage(settings.SmtpSettings.FromAddress);
            SecurityHelper.EnableTokens(settings.EnableTokens);

            // save the token key if it is there, if it isn't then don't bother.
            ISite siteInfo = AGSInstanceUtil.GetWebApplicationForTokensDirectory();
            // All three values are read from the tokens application's appSettings. A missing or
            // empty time falls back to "14400" or "1", while tokenKey is passed on as read, even
            // if empty.
            string longtokentime = WebConfigHelper.GetAppSettingsKeyFromConfig(siteInfo, "LongTokenTime");
            string shorttokentime = WebConfigHelper.GetAppSettingsKeyFromConfig(siteInfo, "ShortTokenTime");
            string tokenKey = WebConfigHelper.GetAppSettingsKeyFromConfig(siteInfo, "TokenKey");

            if (string.IsNullOrEmpty(longtokentime))
                longtokentime = "14400";
            if (string.IsNullOrEmpty(shorttokentime))
                shorttokentime = "1";
          
            SecurityHelper.SaveTokenSettings(longtokentime, shorttokentime, tokenKey, "");

            // Built-in roles are added only when roles are kept in SQL; any other role store
            // clears the request.
            if (settings.RoleSettings.IsSql == false)
                settings.RoleSettings.AddBuiltInRoles = false;

            if (settings.RoleSettings.AddBuiltInRoles == true)
            {
                try
                {
                    // Any exception is swallowed, so a failure here never turns a completed save
                    // into OnSaveFail.
                    SecurityHelper.AddAnonymousRole();
                }
                catch
                {
                    // this is non-fatal, if it fails it means the user already has security on,
                    // but when they open this dialog it wants to turn it back on because it thinks
                    // it is off.
                }
            }

            string onSaveScript = "SecurityWizard.OnSuccessfulSave('{0}', {1}, {2});";
            // The location text is escaped because it becomes a single-quoted argument. The two
            // flags are inserted as bare JavaScript booleans.
            string securityLocationStr =
                Utility.MakeStringJavascriptSafe(LocationString(settings));
            string enableTokens;
            string promptConfigurationChange;

            if (settings.EnableTokens == false)
                enableTokens = "false";
            else
                enableTokens = "true";

            if (EnableTokensChanged == false)
                promptConfigurationChange = "false";
            else
                promptConfigurationChange = "true";

            // For example, SQL users and roles with tokens on and unchanged give
            // OnSuccessfulSave('<SQL label> <users-and-roles label>', true, false), with the
            // labels coming from the resources.
            script =
                string.Format(onSaveScript, securityLocationStr, enableTokens,
                              promptConfigurationChange);

        }
        catch (System.Configuration.ConfigurationErrorsException)
        {
            // A configuration error while saving is reported to the client with the unauthorized
            // message rather than the exception text.
            string message = Utility.MakeStringJavascriptSafe(
                Resources.ManagerResources.SecurityUnAuthorized);
            script = string.Format("SecurityWizard.OnSaveFail('{0}');",
                                               message);
        }

        catch (IndexOutOfRangeException)
        {
            // An index error is reported with the invalid-database-name message.
            string message =
                Utility.MakeStringJavascriptSafe(
                    Resources.ManagerResources.InvalidDatabaseName);
            script = string.Format("SecurityWizard.OnSaveFail('{0}');",
                                               message);
        }
        catch (Exception ex)
        {
            // Any other failure passes its own exception message, escaped, to OnSaveFail.
            string message = Utility.MakeStringJavascriptSafe(ex.Message);
            script = string.Format("SecurityWizard.OnSaveFail('{0}');",
                                               message);
        }

        finally
        {
            // Also runs when the security site lookup threw before Impersonate was called.
            wv.UndoImpersonation();
        }

        // The script is returned as a "javascript" callback result, which the client runs when the
        // callback completes.
        btnFinishWizard.CallbackResults.Add(new CallbackResult(null, null, "javascript", script));
    }

    /// <summary>
    /// Copies the security site's settings only to configured sites whose security is enabled;
    /// other sites are left as they are. Always returns true.
    /// </summary>
    private bool SaveApps(ISite securitySite)
    {
        Site[] sites = SiteConfiguration.GetSites();
        for (int i = 0; i < sites.Length; i++)
        {
            if (AGSInstanceUtil.IsSecurityEnabled(sites[i]))
                WebConfigHelper.CopySecuritySettings(securitySite, sites[i]);
        }

        return true;
    }

    /// <summary>
    /// Builds the text shown after a save. When both stores map to the same provider label it gives
    /// "&lt;provider&gt; &lt;UsersAndRoles&gt;", or &lt;UsersAndGroups&gt; when that label is
    /// Windows. Otherwise, for example with SQL membership and Windows roles, it gives "&lt;SQL&gt;
    /// &lt;Users&gt; &lt;And&gt; &lt;Windows&gt; &lt;Groups&gt;".
    /// </summary>
    public string LocationString(SecuritySettings settings)
    {
        string userProvider = GetMemberProviderName(settings);
        string roleProvider = GetRoleProviderName(settings);
        string locationString;
        if (userProvider == roleProvider)
        {
            string roleLabel = (roleProvider != Resources.ManagerResources.Windows)
                                   ? Resources.ManagerResources.UsersAndRoles
                                   : Resources.ManagerResources.UsersAndGroups;
            locationString = userProvider + ' ' + roleLabel;
        }
        else
        {
            string roleLabel = roleProvider + ' ' +
                               ((roleProvider != Resources.ManagerResources.Windows)
                                    ? Resources.ManagerResources.Roles
                                    : Resources.ManagerResources.Groups);
            locationString = userProvider + ' ' +
                             Resources.ManagerResources.Users + ' ' +
                             Resources.ManagerResources.And + ' ' +
                             roleLabel;
        }
        return locationString;
    }

    private string GetMemberProviderName(SecuritySettings settings)
    {
        // Matching is case-insensitive, and "sql" is tested before "win", so a name containing
        // both maps to the SQL label. Any other name is returned unchanged. A null Name throws
        // here.
        string provider = settings.MembershipSettings.Name;
        string name = "";
        if (provider.ToLower().Contains("sql"))
        {
            name = Resources.ManagerResources.SQLServer;
        }
        else if (provider.ToLower().Contains("win"))
        {
            name = Resources.ManagerResources.Windows;
        }
        else
        {
            name = provider;
        }
        return name;
    }

    private string GetRoleProviderName(SecuritySettings settings)
    {
        // Same mapping as GetMemberProviderName, applied to the role store name, so the two can be
        // compared in LocationString.
        string provider = settings.RoleSettings.Name;
        string name = "";
        if (provider.ToLower().Contains("sql"))
        {
            name = Resources.ManagerResources.SQLServer;
        }
        else if (provider.ToLower().Contains("win"))
        {
            name = Resources.ManagerResources.Windows;
        }
        else
        {
            name = provider;
        }
        return name;
    }



    public string ProviderName(string providerStr)
    {
        // Only the text before the first non-empty "+" segment is used, since empty entries are
        // dropped. For example, "+SqlStore+x" gives "SqlStore", which maps to the SQL label, while
        // "" or "+" gives an empty name.
        string[] split = providerStr.Split("+".ToCharArray(),
                                           StringSplitOptions.RemoveEmptyEntries);
        string name;
        if (split.Length == 0 || string.IsNullOrEmpty(split[0]))
        {
            name = "";
        }
        else if (split[0].ToLower().Contains("sql"))
        {
            // The same case-insensitive order applies as in the other helpers: "sql" first, then
            // "win", otherwise the segment itself.
            name = Resources.ManagerResources.SQLServer;
        }
        else if (split[0].ToLower().Contains("win"))
        {
            name = Resources.ManagerResources.Windows;
        }
        else
        {
            name = split[0];
        }

        return name;
    }


}
