using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using ESRI.ArcGIS.ADF.Manager;
using WindowsHost.DirectoryServices;

/// <summary>
/// Security questions the manager's lists ask: whether the GIS server's security is on and a service
/// or folder has permissions, how the security web application authenticates and keeps its roles, and
/// the Windows domain, users and groups (through the Windows directory, WinNT://). Also the security
/// settings the pages change: the server's security, and the token settings of the token, services and
/// REST web applications.
/// </summary>
public abstract class SecurityHelper
{
    protected SecurityHelper()
    {
    }

    private static IPermissionsManager PermissionsManager
    {
        get { return ServerManagerFactory.GetArcGISServerManager() as IPermissionsManager; }
    }

    public static bool IsSecurityEnabled()
    {
        return PermissionsManager.IsSecurityEnabled();
    }

    /// <summary>Whether any principal has permission on a service ("Folder/Name" and type) or, with no
    /// type, on a folder.</summary>
    public static bool HasPermissions(string name, string serviceType)
    {
        string resource = string.IsNullOrEmpty(serviceType) ? name : name + "." + serviceType;
        string[] principals = PermissionsManager.GetPrincipalsWithPermissionOnResource(resource, "*");
        return principals != null && principals.Length > 0;
    }

    public static bool UseWindowsRoles()
    {
        return WebConfigHelper.UseWindowsRoles(AGSInstanceUtil.GetWebApplicationForSecurityDirectory());
    }

    public static bool IsWindowsAuth()
    {
        return WebConfigHelper.IsWindowsAuth(AGSInstanceUtil.GetWebApplicationForSecurityDirectory());
    }

    public static bool IsActiveDirectoryProvider()
    {
        return WebConfigHelper.IsActiveDirectoryProvider(AGSInstanceUtil.GetWebApplicationForSecurityDirectory());
    }

    /// <summary>The domain of a machine; a machine outside any domain is its own.</summary>
    public static string GetDomainName(string machineName)
    {
        DirectoryEntry domain = new DirectoryEntry("WinNT://" + machineName).Parent;
        return domain == null ? machineName : domain.Name;
    }

    public static void EnableSecurity(bool enableSecurity)
    {
        PermissionsManager.EnableSecurity(enableSecurity);
    }

    /// <summary>The users of a machine or of a domain.</summary>
    public static string[] GetUsers(string machineName)
    {
        List<string> users = new List<string>();
        foreach (DirectoryEntry child in new DirectoryEntry("WinNT://" + machineName).Children)
            if (child.SchemaClassName == "User")
                users.Add(child.Name);
        return users.ToArray();
    }

    /// <summary>Whether the services (the services and REST web applications) ask for a token; the token
    /// web application keeps the setting too, where the settings page reads it.</summary>
    public static void EnableTokens(bool useTokens)
    {
        foreach (ISite site in TokenApplications)
            WebConfigHelper.SetAppSettingsKeyInConfig(site, "RequireToken", useTokens ? "true" : "false");
    }

    /// <summary>Writes the token lifetimes (minutes) and the shared key where the token service reads them,
    /// and the key (with the token service's URL, when given) where the services check tokens.</summary>
    public static void SaveTokenSettings(string longTokenTime, string shortTokenTime, string tokenKey, string tokenServiceUrl)
    {
        ISite[] sites = TokenApplications;
        foreach (ISite site in sites)
        {
            NameValueCollection keys = new NameValueCollection();
            keys["TokenKey"] = tokenKey ?? string.Empty;
            if (site == sites[0])
            {
                keys["LongTokenTime"] = longTokenTime;
                keys["ShortTokenTime"] = shortTokenTime;
            }
            else if (!string.IsNullOrEmpty(tokenServiceUrl))
                keys["TokenServiceURL"] = tokenServiceUrl;
            WebConfigManager.Instance.SetAppSettingKeysInConfig(site, keys);
        }
    }

    /// <summary>The token web application, then the services and REST web applications.</summary>
    private static ISite[] TokenApplications
    {
        get
        {
            return new ISite[] { AGSInstanceUtil.GetWebApplicationForTokensDirectory(),
                AGSInstanceUtil.GetWebApplicationForServicesDirectory(), AGSInstanceUtil.GetWebApplicationForRestDirectory() };
        }
    }

    /// <summary>The address that the security web application's password page mails from.</summary>
    public static void UpdatePasswordPage(string fromAddress)
    {
        ISite site = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
        SmtpInfo smtp = WebConfigHelper.GetSmtpSettings(site);
        smtp.FromAddress = fromAddress;
        WebConfigManager.Instance.SetSmtpSettings(site, smtp);
    }

    /// <summary>Adds the built-in anonymous role ("?") to the security store's roles.</summary>
    public static void AddAnonymousRole()
    {
        new RoleHelper(AGSInstanceUtil.GetSecurityPhysicalPath(), AGSInstanceUtil.GetSecurityVirtualPath()).CreateRole("?");
    }

    public static string[] GetUsersInGroup(string groupName, string domainName)
    {
        List<string> users = new List<string>();
        DirectoryEntry group = new DirectoryEntry(string.Format("WinNT://{0}/{1},group", domainName, groupName));
        foreach (object member in (System.Collections.IEnumerable)group.Invoke("members", null))
            users.Add(new DirectoryEntry(member).Name);
        return users.ToArray();
    }

    public static string[] GetGroupsForUser(string userName, string domainName)
    {
        List<string> groups = new List<string>();
        DirectoryEntry user = new DirectoryEntry(string.Format("WinNT://{0}/{1}", domainName, userName));
        foreach (object group in (System.Collections.IEnumerable)user.Invoke("groups", null))
            groups.Add(new DirectoryEntry(group).Name);
        return groups.ToArray();
    }

    /// <summary>The groups of a machine or of a domain.</summary>
    public static string[] GetGroups(string machineName)
    {
        List<string> groups = new List<string>();
        foreach (DirectoryEntry child in new DirectoryEntry("WinNT://" + machineName).Children)
            if (child.SchemaClassName == "Group")
                groups.Add(child.Name);
        return groups.ToArray();
    }
}
