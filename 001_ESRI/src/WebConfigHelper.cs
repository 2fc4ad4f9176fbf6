/*
 * A static facade over one IWebConfigManager, obtained lazily from WebConfigManager.Instance, that
 * reads and changes a web site's security configuration. That covers authorization rules,
 * membership and role providers, authentication mode, SMTP and appSettings entries. Most methods
 * forward their arguments unchanged. GetRulesForWebApplication turns serializable rules back into
 * AuthorizationRule objects, and GetRolesForWebApplication and HasPermissions build on it.
 * SaveMembershipRolesAndAuthInWebConfiguration applies a whole SecuritySettings in one pass.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Management;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.ArcGISServer;

public class WebConfigHelper
{
	/// <summary>
	/// The cached manager, shared by every static method; it stays null until
	/// remoteWebConfigManager is first read.
	/// </summary>
	private static IWebConfigManager _remoteWebConfigManager = null;

	static IWebConfigManager remoteWebConfigManager
	{
		get
		{
			if (_remoteWebConfigManager == null)
				_remoteWebConfigManager = (IWebConfigManager)WebConfigManager.Instance;
			return _remoteWebConfigManager;
		}
	}

	public static void UpdatePermissions(string principal, ISite website, AuthorizationRuleAction action)
	{
		remoteWebConfigManager.UpdatePermissions(principal, website, action);

	}

	public static bool CheckForDescendantsWithDifferentPermissions(string principal, ISite site, AuthorizationRuleAction action)
	{
		return remoteWebConfigManager.CheckForDescendantsWithDifferentPermissions(principal, site, action);
	}
	public static bool CheckPermission(string principal, ISite website, string operation)
	{
		return remoteWebConfigManager.CheckPermission(principal, website, operation);

	}
	public static List<AuthorizationRule> GetRulesForWebApplication(ISite site)
	{
		// The manager returns SerializableAuthorizationRule items, and SerializationHelper
		// converts them into the AuthorizationRule objects that the methods below inspect.
		List<SerializableAuthorizationRule> rules = remoteWebConfigManager.GetRulesForWebApplication(site);
		return SerializationHelper.GetDeserializedListOfAuthorizationRules(rules);
	}

	/// <summary>
	/// Collects the roles of every rule whose action matches. Rules that name only users are
	/// skipped by the Roles.Count check. Each rule's roles are split on commas, so a rule listing
	/// two roles adds two entries.
	/// </summary>
	public static CommaDelimitedStringCollection GetRolesForWebApplication(ISite site, AuthorizationRuleAction action)
	{
		List<AuthorizationRule> rules = GetRulesForWebApplication(site);
		CommaDelimitedStringCollection collection = new CommaDelimitedStringCollection();
		foreach (AuthorizationRule rule in rules)
		{
			if (rule.Roles.Count > 0 && rule.Action == action)
			{
				collection.AddRange(rule.Roles.ToString().Split(','));
			}
		}
		return collection;
	}

	public static List<ProviderListItem> GetCustomMembershipProviders(ISite site)
	{
		return remoteWebConfigManager.GetCustomMembershipProviders(site);
	}
	public static List<ProviderListItem> GetCustomRoleProviders(ISite site)
	{
		return remoteWebConfigManager.GetCustomRoleProviders(site);
	}

	/// <summary>
	/// The same generic call builds MembershipInfo, SmtpInfo and RoleInfo; the type argument alone
	/// selects which.
	/// </summary>
	public static MembershipInfo GetDefaultMembershipProvider(ISite site)
	{
		return remoteWebConfigManager.GenerateObjectFromConfig<MembershipInfo>(site);
	}
	public static SmtpInfo GetSmtpSettings(ISite site)
	{
		return remoteWebConfigManager.GenerateObjectFromConfig<SmtpInfo>(site);
	}

	public static RoleInfo GetDefaultRoleProvider(ISite site)
	{
		return remoteWebConfigManager.GenerateObjectFromConfig<RoleInfo>(site);
	}
	public static bool CanEditWebConfig(ISite site)
	{
		return remoteWebConfigManager.CanEditWebConfig(site);
	}

	public static void RestartSite(ISite site)
	{
		remoteWebConfigManager.RestartSite(site);
	}

	/// <summary>
	/// Steps run in order: authentication, membership, roles, SMTP. The result is true only when every
	/// step succeeds; an earlier failure does not stop later steps.
	/// </summary>
	public static bool SaveMembershipRolesAndAuthInWebConfiguration(ISite site, SecuritySettings settings)
	{
		bool isSuccess = false;
		bool isWindowsAuth = settings.AuthenticationMode == AuthenticationMode.Windows;
		isSuccess = remoteWebConfigManager.SetAuthenticationInConfig(site, isWindowsAuth);

		//updating the membership provider

		if (settings.MembershipSettings.IsSql)
		{
			// CreateNewDB runs before the provider is registered, and its outcome is not folded
			// into isSuccess, so only the configuration writes decide the returned value.
			remoteWebConfigManager.CreateNewDB(settings.MembershipSettings.ConnectionStringInfo, SqlFeatures.Membership);
			isSuccess &= remoteWebConfigManager.SetDefaultMembershipProvider(site, settings.MembershipSettings.Name,
			settings.MembershipSettings.ConnectionStringInfo.Name, settings.MembershipSettings.ConnectionStringInfo.ConnectionString);

		}
		else
		{
			// Non-SQL providers are registered with an empty connection-string name and value.
			isSuccess &= remoteWebConfigManager.SetDefaultMembershipProvider(site, settings.MembershipSettings.Name, "", "");
		}
		//updating the role provider
		if (settings.RoleSettings.IsEnabled)
		{
			// Reached only when roles are enabled. With roles disabled, no role provider is
			// written and the result rests on the other steps alone.
			if (settings.RoleSettings.IsSql)
			{
				remoteWebConfigManager.CreateNewDB(settings.RoleSettings.ConnectionStringInfo, SqlFeatures.RoleManager);
				isSuccess &= remoteWebConfigManager.SetDefaultRoleProvider(site, settings.RoleSettings.Name,
				settings.RoleSettings.ConnectionStringInfo.Name, settings.RoleSettings.ConnectionStringInfo.ConnectionString);
			}
			else
			{
				isSuccess &= remoteWebConfigManager.SetDefaultRoleProvider(site, settings.RoleSettings.Name, "", "");
			}
		}
		//updating the SMTP settings
		isSuccess &= remoteWebConfigManager.SetSmtpSettings(site, settings.SmtpSettings);

		return isSuccess;
	}

	/// <summary>
	/// True for an empty path, or for one that contains the services virtual path, compared in
	/// lower case. The equality test is already covered by Contains, since a string contains
	/// itself.
	/// </summary>
	static bool IsService(ISite site)
	{
		string servicesDirectory = AGSInstanceUtil.GetServicesVirtualPath().ToLower();
		if (String.IsNullOrEmpty(site.Path)) return true;
		return ((site.Path.ToLower().Contains(servicesDirectory)) || (site.Path.ToLower() == servicesDirectory));
	}

	public static string GetAppSettingsKeyFromConfig(ISite site, string key)
	{
		return remoteWebConfigManager.GetAppSettingsKeyFromConfig(site, key);
	}

	public static bool SetAppSettingsKeyInConfig(ISite site, string key, string value)
	{
		return remoteWebConfigManager.SetAppSettingsKeyInConfig(site, key, value);

	}

	public static bool IsRoleManagerEnabled(ISite site)
	{
		return remoteWebConfigManager.IsRoleManagerEnabled(site);
	}

	public static void SetRoleManagerEnabled(ISite site, bool enabled)
	{
		remoteWebConfigManager.SetRoleManagerEnabled(site, enabled);
	}
	public static void RemoveAllSecuritySettings(ISite site)
	{
		remoteWebConfigManager.RemoveAllSecuritySettings(site);
	}
	public static void CopySecuritySettings(ISite fromSite, ISite toSite)
	{
		remoteWebConfigManager.CopySecuritySettings(fromSite, toSite);
	}

	public static string GetDefaultProviderForRoles(ISite site)
	{
		return remoteWebConfigManager.GetDefaultProviderForRoles(site);
	}
	public static string GetDefaultProviderForMembership(ISite site)
	{
		return remoteWebConfigManager.GetDefaultProviderForMembership(site);
	}
	public static bool IsWindowsAuth(ISite site)
	{
		return remoteWebConfigManager.IsWindowsAuth(site);
	}
	public static bool IsActiveDirectoryProvider(ISite site)
	{
		return remoteWebConfigManager.IsActiveDirectoryProvider(site);
	}
	public static bool IsSqlServerProvider(ISite site)
	{
		return remoteWebConfigManager.IsSqlServerProvider(site);
	}
	public static bool UseWindowsRoles(ISite site)
	{
		return remoteWebConfigManager.UseWindowsRoles(site);
	}
	/// <summary>
	/// Windows authentication counts as having permissions without looking at any rules. Otherwise
	/// a single rule that denies * gives false, and so does an empty list. A deny * rule preceded
	/// by an allow rule gives true, because the list then holds two rules.
	/// </summary>
	public static bool HasPermissions(ISite site)
	{
		if (IsWindowsAuth(site)) return true;

		List<AuthorizationRule> rules = GetRulesForWebApplication(site);
		if (rules.Count == 1 && rules[0].Action == AuthorizationRuleAction.Deny && rules[0].Users.Contains("*")) return false;
		return rules.Count > 0;
	}
}
