/*
 * Reads and changes a web site's configuration, given as an ISite: app settings, impersonation
 * identity, authorization rules, membership and role providers, authentication mode, SMTP and page
 * theme. It can also restart the site, clear or copy its security settings, and create a database.
 */
using System.Collections.Generic;

using System.Web.Configuration;
using System.Web.Management;

/// <summary>
/// Summary description for IWebConfigManager
/// </summary>
public interface IWebConfigManager
{
    string GetAppSettingsKeyFromConfig(ISite site, string key);
    bool SetAppSettingsKeyInConfig(ISite site, string key, string value);
    void SetAppSettingKeysInConfig(ISite site, System.Collections.Specialized.NameValueCollection keys);
    /// <summary>
    /// Returns the identity and a status string through out parameters, along with a bool result.
    /// </summary>
    bool GetIdentity(ISite site, out bool isImpersonate, out string username, out string password, out string status);
    bool SetIdentity(ISite site, bool isImpersonate, string username, string password, bool encrypt, out string status);
    /// <summary>
    /// Takes a location path and a config file path as well as the site, unlike
    /// SaveRulesForWebApplication, which takes only the site.
    /// </summary>
    bool SaveLocationsAndRulesToWebConfigFile(ISite webSite, string locationSitePath, string webConfigFilePath, List<SerializableAuthorizationRule> serializedRules);
    bool CheckPermission(string principal, ISite site, string operation);
    bool CheckForDescendantsWithDifferentPermissions(string principal, ISite site, AuthorizationRuleAction action);
    void UpdatePermissions(string principal, ISite site, AuthorizationRuleAction action);
    /// <summary>
    /// Both provider setters take a provider name, a connection string name and the connection
    /// string itself.
    /// </summary>
    bool SetDefaultRoleProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString);
    bool SetDefaultMembershipProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString);
    bool SetAuthenticationInConfig(ISite site, bool isWindowsAuth);
    bool SaveRulesForWebApplication(ISite site, List<SerializableAuthorizationRule> rules);
    List<SerializableAuthorizationRule> GetRulesForWebApplication(ISite site);
    List<ProviderListItem> GetCustomMembershipProviders(ISite site);
    List<ProviderListItem> GetCustomRoleProviders(ISite site);
    bool IsRoleManagerEnabled(ISite site);
    void SetRoleManagerEnabled(ISite site, bool enabled);
    string GetDefaultProviderForRoles(ISite site);
    string GetDefaultProviderForMembership(ISite site);
    /// <summary>
    /// The constraint requires a public parameterless constructor, so the method can create T with
    /// new T().
    /// </summary>
    T GenerateObjectFromConfig<T>(ISite site) where T : IConfigInitializable, new();
    bool SetSmtpSettings(ISite site, SmtpInfo info);
    bool IsWindowsAuth(ISite site);
    bool IsActiveDirectoryProvider(ISite site);
    bool IsSqlServerProvider(ISite site);
    bool UseWindowsRoles(ISite site);
    bool CanEditWebConfig(ISite site);
    /// <summary>
    /// Returns nothing, unlike IWebServerManager.RestartSite, which reports a bool and a status
    /// string.
    /// </summary>
    void RestartSite(ISite site);
    bool RemoveAllSecuritySettings(ISite site);
    bool CopySecuritySettings(ISite fromSite, ISite toSite);
    /// <summary>
    /// Takes no ISite; the database is described only by the connection string info and the SQL
    /// features.
    /// </summary>
    void CreateNewDB(ConnectionStringInfo connectionString, SqlFeatures features);

    string GetPageTheme(ISite site);
    void SetPageTheme(ISite site, string themeName);
}
