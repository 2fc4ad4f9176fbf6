/*
 * Edits each site's web.config as a plain XML document. Every public method reads the file fresh
 * through Load, finds or creates elements by slash-separated paths with Element, changes
 * attributes, and writes the file back through Save. Save serializes writes under one lock and
 * then shuts down the applications hosted in this process. PhysicalPathOf maps a site to its
 * folder, either from a Site object or from the web server's metabase. Nothing is cached between
 * calls, so each call sees the file as it is on disk. Authorization rules pass between the allow
 * and deny elements and callers as SerializableAuthorizationRule lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Web.Configuration;
using System.Web.Management;
using System.Xml;

/// <summary>
/// Reads and writes the web.config files of the web server's applications (the sites' physical
/// folders, from the web server's metabase): app settings, identity, authentication, authorization
/// rules, membership, role and mail settings, and the page theme. One instance serves the whole
/// application. A SQL Server database for the membership and role stores cannot be created here.
/// </summary>
public sealed class WebConfigManager : IWebConfigManager
{
    /// <summary>
    /// Created once, when the class is first used; the private constructor makes Instance the only
    /// object.
    /// </summary>
    private static readonly WebConfigManager instance = new WebConfigManager();
    /// <summary>
    /// A single lock guards every file write in the class, across all sites; reads from disk do not
    /// take it.
    /// </summary>
    private static readonly object fileLock = new object();

    private WebConfigManager()
    {
    }

    public static WebConfigManager Instance
    {
        get { return instance; }
    }

    #region web.config access

    /// <summary>
    /// Prefers the physical path carried by a Site object. Otherwise it looks up the metabase
    /// location by the site's host and ":port:" binding, falls back to localhost on the deploy
    /// port, and resolves location + "/Root" + site path. For example, port 80 and path "/App" give
    /// the binding ":80:" and the metabase path "&lt;location&gt;/Root/App".
    /// </summary>
    private static string PhysicalPathOf(ISite site)
    {
        Site known = site as Site;
        if (known != null && !string.IsNullOrEmpty(known.PhysicalPath))
            return known.PhysicalPath;
        string error;
        string location = ESRI.ArcGIS.ADF.IISHelper.GetIISLocation(site.Host, ":" + site.Port + ":", out error)
            ?? ESRI.ArcGIS.ADF.IISHelper.GetIISLocation("localhost", ":" + AppSettings.DeployPort + ":", out error);
        string path;
        // A failed lookup or resolution throws with the helper's error text, so any method that
        // loads a site's file can throw ApplicationException.
        if (location == null || !ESRI.ArcGIS.ADF.IISHelper.GetPhysicalPath(location + "/Root" + site.Path, out path, out error))
            throw new ApplicationException(error);
        return path;
    }

    private static string ConfigFileOf(ISite site)
    {
        return Path.Combine(PhysicalPathOf(site), "web.config");
    }

    private static XmlDocument Load(ISite site)
    {
        XmlDocument doc = new XmlDocument();
        string file = ConfigFileOf(site);
        // A site without a web.config is treated as an empty configuration: getters return null,
        // and setters create the file when they save.
        if (File.Exists(file))
            doc.Load(file);
        else
            doc.LoadXml("<configuration/>");
        return doc;
    }

    /// <summary>Writes the web.config; the applications that the manager hosts itself (the providers' helpers in
    /// other web applications) start afresh, as the web server restarts an application whose web.config changed.</summary>
    private static void Save(ISite site, XmlDocument doc)
    {
        lock (fileLock)
            doc.Save(ConfigFileOf(site));
        // Runs after every write, so each setter call causes one shutdown of the hosted
        // applications.
        System.Web.Hosting.ApplicationManager.GetApplicationManager().ShutdownAll();
    }

    /// <summary>The element at a path under configuration ("system.web/membership"), made when missing if asked.</summary>
    private static XmlElement Element(XmlDocument doc, string path, bool create)
    {
        // Each path segment is matched with the XmlElement indexer, which returns the first child
        // of that name. With create set, missing segments are appended in order, so
        // "system.web/membership" on an empty document adds system.web and then membership under
        // it.
        XmlElement element = doc.DocumentElement;
        foreach (string name in path.Split('/'))
        {
            XmlElement child = element[name];
            if (child == null)
            {
                if (!create)
                    return null;
                child = doc.CreateElement(name);
                element.AppendChild(child);
            }
            element = child;
        }
        return element;
    }

    private static string Attribute(XmlDocument doc, string path, string name)
    {
        XmlElement element = Element(doc, path, false);
        // GetAttribute returns an empty string for a missing attribute, so null here means the
        // element itself is absent.
        return element == null ? null : element.GetAttribute(name);
    }

    /// <summary>The type of the named provider of a providers section, or null.</summary>
    private static string ProviderType(XmlDocument doc, string section, string providerName)
    {
        XmlElement providers = Element(doc, section + "/providers", false);
        // An absent or empty provider name returns null; otherwise an empty name would match add
        // entries that have no name attribute.
        if (providers == null || string.IsNullOrEmpty(providerName))
            return null;
        // GetElementsByTagName searches all descendants, not only direct children, and the first
        // add with the name decides.
        foreach (XmlElement add in providers.GetElementsByTagName("add"))
            if (add.GetAttribute("name") == providerName)
                return add.GetAttribute("type");
        return null;
    }

    #endregion

    #region app settings, identity, theme

    public string GetAppSettingsKeyFromConfig(ISite site, string key)
    {
        // Returns the value of the first add with a matching key (compared case-sensitively). It
        // returns null when the section or key is missing, and an empty string when the entry has
        // no value attribute.
        XmlElement appSettings = Element(Load(site), "appSettings", false);
        if (appSettings != null)
            foreach (XmlElement add in appSettings.GetElementsByTagName("add"))
                if (add.GetAttribute("key") == key)
                    return add.GetAttribute("value");
        return null;
    }

    public bool SetAppSettingsKeyInConfig(ISite site, string key, string value)
    {
        NameValueCollection keys = new NameValueCollection();
        keys[key] = value;
        SetAppSettingKeysInConfig(site, keys);
        // Always reports success; failures surface as exceptions from SetAppSettingKeysInConfig.
        return true;
    }

    public void SetAppSettingKeysInConfig(ISite site, NameValueCollection keys)
    {
        XmlDocument doc = Load(site);
        XmlElement appSettings = Element(doc, "appSettings", true);
        // If the file holds several add entries with the same key, only the last one found gets
        // the new value.
        foreach (string key in keys.Keys)
        {
            XmlElement found = null;
            foreach (XmlElement add in appSettings.GetElementsByTagName("add"))
                if (add.GetAttribute("key") == key)
                    found = add;
            if (found == null)
            {
                found = doc.CreateElement("add");
                found.SetAttribute("key", key);
                appSettings.AppendChild(found);
            }
            found.SetAttribute("value", keys[key]);
        }
        // One load and one save cover the whole collection, so a batch of keys costs a single
        // restart.
        Save(site, doc);
    }

    public bool GetIdentity(ISite site, out bool isImpersonate, out string username, out string password, out string status)
    {
        status = null;
        XmlDocument doc = Load(site);
        // Only the exact lowercase string "true" counts as impersonating; a missing section or
        // attribute reads as false.
        isImpersonate = Attribute(doc, "system.web/identity", "impersonate") == "true";
        username = Attribute(doc, "system.web/identity", "userName");
        password = Attribute(doc, "system.web/identity", "password");
        return true;
    }

    /// <summary>Writes the identity; the stand-in web server keeps no encrypted configuration sections.</summary>
    public bool SetIdentity(ISite site, bool isImpersonate, string username, string password, bool encrypt, out string status)
    {
        status = null;
        XmlDocument doc = Load(site);
        XmlElement identity = Element(doc, "system.web/identity", true);
        identity.SetAttribute("impersonate", isImpersonate ? "true" : "false");
        // Credentials are written only when impersonating with a non-empty user name. Otherwise
        // both attributes are removed, so no user name or password stays behind. A null password
        // is written as an empty string.
        if (isImpersonate && !string.IsNullOrEmpty(username))
        {
            identity.SetAttribute("userName", username);
            identity.SetAttribute("password", password ?? string.Empty);
        }
        else
        {
            identity.RemoveAttribute("userName");
            identity.RemoveAttribute("password");
        }
        Save(site, doc);
        return true;
    }

    public string GetPageTheme(ISite site)
    {
        return Attribute(Load(site), "system.web/pages", "theme");
    }

    public void SetPageTheme(ISite site, string themeName)
    {
        XmlDocument doc = Load(site);
        // Creates system.web/pages when it is missing before setting the theme.
        Element(doc, "system.web/pages", true).SetAttribute("theme", themeName);
        Save(site, doc);
    }

    public bool CanEditWebConfig(ISite site)
    {
        try
        {
            string file = ConfigFileOf(site);
            // A missing file counts as editable, since Save would create it. Any failure while
            // resolving the path, such as a metabase error, reads as not editable.
            return !File.Exists(file) || (File.GetAttributes(file) & FileAttributes.ReadOnly) == 0;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>Restarts the application by touching its web.config.</summary>
    public void RestartSite(ISite site)
    {
        string file = ConfigFileOf(site);
        // Only the timestamp changes and the content stays as it is; with no file, nothing
        // happens.
        if (File.Exists(file))
            File.SetLastWriteTimeUtc(file, DateTime.UtcNow);
    }

    #endregion

    #region authentication and providers

    public bool SetAuthenticationInConfig(ISite site, bool isWindowsAuth)
    {
        XmlDocument doc = Load(site);
        // Only the mode attribute is set; any child elements of authentication are left as they
        // are.
        Element(doc, "system.web/authentication", true).SetAttribute("mode", isWindowsAuth ? "Windows" : "Forms");
        Save(site, doc);
        return true;
    }

    public bool IsWindowsAuth(ISite site)
    {
        // The comparison ignores case; a missing section or mode attribute gives false.
        return string.Equals(Attribute(Load(site), "system.web/authentication", "mode"), "Windows", StringComparison.OrdinalIgnoreCase);
    }

    public bool IsActiveDirectoryProvider(ISite site)
    {
        XmlDocument doc = Load(site);
        // Resolves the membership defaultProvider to the type of its add entry and checks it by
        // substring, so a type name qualified with its assembly still matches.
        string type = ProviderType(doc, "system.web/membership", Attribute(doc, "system.web/membership", "defaultProvider"));
        return type != null && type.IndexOf("ActiveDirectoryMembershipProvider", StringComparison.Ordinal) >= 0;
    }

    public bool IsSqlServerProvider(ISite site)
    {
        XmlDocument doc = Load(site);
        string type = ProviderType(doc, "system.web/membership", Attribute(doc, "system.web/membership", "defaultProvider"));
        return type != null && type.IndexOf("SqlMembershipProvider", StringComparison.Ordinal) >= 0;
    }

    public bool UseWindowsRoles(ISite site)
    {
        XmlDocument doc = Load(site);
        // The document loaded above is not reused by this check: IsRoleManagerEnabled reads the
        // file again.
        if (!IsRoleManagerEnabled(site))
            return false;
        string type = ProviderType(doc, "system.web/roleManager", Attribute(doc, "system.web/roleManager", "defaultProvider"));
        return type != null && type.IndexOf("WindowsTokenRoleProvider", StringComparison.Ordinal) >= 0;
    }

    public bool IsRoleManagerEnabled(ISite site)
    {
        // Only the exact string "true" counts as enabled; a missing attribute means disabled.
        return Attribute(Load(site), "system.web/roleManager", "enabled") == "true";
    }

    public void SetRoleManagerEnabled(ISite site, bool enabled)
    {
        XmlDocument doc = Load(site);
        Element(doc, "system.web/roleManager", true).SetAttribute("enabled", enabled ? "true" : "false");
        Save(site, doc);
    }

    public string GetDefaultProviderForRoles(ISite site)
    {
        return Attribute(Load(site), "system.web/roleManager", "defaultProvider");
    }

    public string GetDefaultProviderForMembership(ISite site)
    {
        return Attribute(Load(site), "system.web/membership", "defaultProvider");
    }

    public List<ProviderListItem> GetCustomMembershipProviders(ISite site)
    {
        return Providers(Load(site), "system.web/membership");
    }

    public List<ProviderListItem> GetCustomRoleProviders(ISite site)
    {
        return Providers(Load(site), "system.web/roleManager");
    }

    /// <summary>
    /// Returns one item per add element under providers, at any depth. Missing name, description or
    /// type attributes come back as empty strings.
    /// </summary>
    private static List<ProviderListItem> Providers(XmlDocument doc, string section)
    {
        List<ProviderListItem> items = new List<ProviderListItem>();
        XmlElement providers = Element(doc, section + "/providers", false);
        if (providers != null)
            foreach (XmlElement add in providers.GetElementsByTagName("add"))
                items.Add(new ProviderListItem(add.GetAttribute("name"), add.GetAttribute("description"), add.GetAttribute("type")));
        return items;
    }

    public bool SetDefaultMembershipProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString)
    {
        return SetDefaultProvider(site, "system.web/membership", defaultProvider, connectionStringName, connectionString);
    }

    public bool SetDefaultRoleProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString)
    {
        // The role manager is switched on first, in its own load and save, and the provider is
        // then written in a second round, so the site is saved twice.
        SetRoleManagerEnabled(site, true);
        return SetDefaultProvider(site, "system.web/roleManager", defaultProvider, connectionStringName, connectionString);
    }

    private static bool SetDefaultProvider(ISite site, string section, string defaultProvider, string connectionStringName, string connectionString)
    {
        XmlDocument doc = Load(site);
        Element(doc, section, true).SetAttribute("defaultProvider", defaultProvider);
        if (!string.IsNullOrEmpty(connectionStringName))
        {
            XmlElement strings = Element(doc, "connectionStrings", true);
            // The entries are copied to a list before any is removed, because removing nodes while
            // enumerating ChildNodes would disturb the enumeration. Every entry with the name is
            // dropped and a fresh one appended, so the name ends up exactly once, at the end of
            // the section.
            foreach (XmlElement add in new List<XmlElement>(ElementsOf(strings, "add")))
                if (add.GetAttribute("name") == connectionStringName)
                    strings.RemoveChild(add);
            XmlElement entry = doc.CreateElement("add");
            entry.SetAttribute("name", connectionStringName);
            entry.SetAttribute("connectionString", connectionString);
            strings.AppendChild(entry);
        }
        Save(site, doc);
        return true;
    }

    /// <summary>
    /// Yields only direct children with exactly this name, unlike GetElementsByTagName, which also
    /// finds deeper descendants.
    /// </summary>
    private static IEnumerable<XmlElement> ElementsOf(XmlElement parent, string name)
    {
        foreach (XmlNode node in parent.ChildNodes)
            if (node is XmlElement && node.Name == name)
                yield return (XmlElement)node;
    }

    public bool SetSmtpSettings(ISite site, SmtpInfo info)
    {
        XmlDocument doc = Load(site);
        XmlElement smtp = Element(doc, "system.net/mailSettings/smtp", true);
        smtp.SetAttribute("from", info.FromAddress ?? string.Empty);
        // Reuses the first existing network child or appends a new one.
        XmlElement network = smtp["network"] ?? (XmlElement)smtp.AppendChild(doc.CreateElement("network"));
        network.SetAttribute("host", info.Host ?? string.Empty);
        // A port of 0 counts as unset and becomes 25, the standard SMTP port.
        network.SetAttribute("port", (info.Port == 0 ? 25 : info.Port).ToString());
        // Without a user name, any existing userName and password attributes stay as they are.
        if (!string.IsNullOrEmpty(info.UserName))
        {
            network.SetAttribute("userName", info.UserName);
            network.SetAttribute("password", info.Password ?? string.Empty);
        }
        Save(site, doc);
        return true;
    }

    /// <summary>A settings object read from the site's configuration (membership, roles, mail).</summary>
    public T GenerateObjectFromConfig<T>(ISite site) where T : IConfigInitializable, new()
    {
        // Opens the web.config through the configuration API as if it were an executable's config
        // file, bypassing Load. The new T then reads what it needs from that Configuration object.
        ExeConfigurationFileMap map = new ExeConfigurationFileMap();
        map.ExeConfigFilename = ConfigFileOf(site);
        Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        T result = new T();
        result.LoadFromConfig(config);
        return result;
    }

    /// <summary>Makes the store's database on the SQL Server that the connection string names (through the
    /// stand-in of the framework's installer, which Mono lacks). The callers go on to write the provider
    /// settings whatever the outcome, so a server that does not answer is met again by the store's users.</summary>
    public void CreateNewDB(ConnectionStringInfo connectionString, SqlFeatures features)
    {
        try
        {
            // Only SqlException is caught and ignored; any other exception reaches the caller.
            WebAdministration.SqlServices.Install(null, connectionString.ConnectionString, features);
        }
        catch (System.Data.SqlClient.SqlException)
        {
        }
    }

    public bool RemoveAllSecuritySettings(ISite site)
    {
        XmlDocument doc = Load(site);
        // Removes these three sections when present; authentication and connectionStrings are
        // kept.
        foreach (string path in new[] { "system.web/membership", "system.web/roleManager", "system.web/authorization" })
        {
            XmlElement element = Element(doc, path, false);
            if (element != null)
                element.ParentNode.RemoveChild(element);
        }
        Save(site, doc);
        return true;
    }

    public bool CopySecuritySettings(ISite fromSite, ISite toSite)
    {
        XmlDocument from = Load(fromSite);
        XmlDocument to = Load(toSite);
        // For each section, the target's copy is removed and the source's copy imported whole, so
        // a section missing from the source ends up missing in the target too. The parent path is
        // the text before the last slash: "system.web/membership" goes under system.web (created
        // if needed), and "connectionStrings" goes under the root.
        foreach (string path in new[] { "system.web/authentication", "system.web/membership", "system.web/roleManager", "connectionStrings" })
        {
            XmlElement source = Element(from, path, false);
            XmlElement target = Element(to, path, false);
            if (target != null)
                target.ParentNode.RemoveChild(target);
            if (source != null)
            {
                string parentPath = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : null;
                XmlElement parent = parentPath == null ? to.DocumentElement : Element(to, parentPath, true);
                // A deep ImportNode is needed because nodes of one XmlDocument cannot be appended
                // to another.
                parent.AppendChild(to.ImportNode(source, true));
            }
        }
        Save(toSite, to);
        return true;
    }

    #endregion

    #region authorization rules

    public List<SerializableAuthorizationRule> GetRulesForWebApplication(ISite site)
    {
        List<SerializableAuthorizationRule> rules = new List<SerializableAuthorizationRule>();
        XmlElement authorization = Element(Load(site), "system.web/authorization", false);
        if (authorization != null)
            foreach (XmlNode node in authorization.ChildNodes)
            {
                XmlElement rule = node as XmlElement;
                // Comments, whitespace and any elements other than allow and deny are skipped; the
                // rules keep their order in the file.
                if (rule == null || (rule.Name != "allow" && rule.Name != "deny"))
                    continue;
                SerializableAuthorizationRule item = new SerializableAuthorizationRule();
                item.IsAllowRuleAction = rule.Name == "allow";
                AddAll(item.Roles, rule.GetAttribute("roles"));
                AddAll(item.Users, rule.GetAttribute("users"));
                AddAll(item.Verbs, rule.GetAttribute("verbs"));
                rules.Add(item);
            }
        return rules;
    }

    private static void AddAll(StringCollection collection, string commaList)
    {
        // Splits on commas, trims each entry and drops blanks: " a, ,b " gives "a" and "b", and
        // null gives nothing.
        foreach (string value in (commaList ?? string.Empty).Split(','))
            if (value.Trim().Length > 0)
                collection.Add(value.Trim());
    }

    public bool SaveRulesForWebApplication(ISite site, List<SerializableAuthorizationRule> rules)
    {
        XmlDocument doc = Load(site);
        XmlElement authorization = Element(doc, "system.web/authorization", true);
        // RemoveAll clears the element's attributes and all its children, so the list passed in
        // replaces the whole section in order.
        authorization.RemoveAll();
        foreach (SerializableAuthorizationRule rule in rules)
        {
            XmlElement element = doc.CreateElement(rule.IsAllowRuleAction ? "allow" : "deny");
            // An empty collection leaves its attribute off; verbs are written here but not in
            // location rules.
            if (rule.Roles.Count > 0) element.SetAttribute("roles", Join(rule.Roles));
            if (rule.Users.Count > 0) element.SetAttribute("users", Join(rule.Users));
            if (rule.Verbs.Count > 0) element.SetAttribute("verbs", Join(rule.Verbs));
            authorization.AppendChild(element);
        }
        Save(site, doc);
        return true;
    }

    private static string Join(StringCollection values)
    {
        // Joins with bare commas, so ["a","b"] becomes "a,b", the form that AddAll splits again.
        string[] array = new string[values.Count];
        values.CopyTo(array, 0);
        return string.Join(",", array);
    }

    /// <summary>Whether the principal (a role or user) is allowed: the first rule that names it, or
    /// "*", decides; with no such rule the principal is allowed.</summary>
    public bool CheckPermission(string principal, ISite site, string operation)
    {
        // Rules are checked in file order, with case-sensitive matches. For example, with [deny
        // users="?", allow roles="Admin", deny users="*"], principal "Admin" stops at the second
        // rule and is allowed, while "Guest" reaches the "*" rule and is denied.
        foreach (SerializableAuthorizationRule rule in GetRulesForWebApplication(site))
            if (rule.Roles.Contains(principal) || rule.Users.Contains(principal) || rule.Users.Contains("*"))
                return rule.IsAllowRuleAction;
        return true;
    }

    /// <summary>Allows or denies the principal (as a role) on the site, before the other rules.</summary>
    public void UpdatePermissions(string principal, ISite site, AuthorizationRuleAction action)
    {
        // Removes the principal from every rule's roles, then drops rules left with neither roles
        // nor users, including rules that only had verbs. A single-role rule is inserted first so
        // it takes precedence. Example: [allow roles="A,B", deny users="*"] with A denied becomes
        // [deny roles="A", allow roles="B", deny users="*"].
        List<SerializableAuthorizationRule> rules = GetRulesForWebApplication(site);
        foreach (SerializableAuthorizationRule rule in rules)
            rule.Roles.Remove(principal);
        rules.RemoveAll(r => r.Roles.Count == 0 && r.Users.Count == 0);
        SerializableAuthorizationRule added = new SerializableAuthorizationRule();
        added.IsAllowRuleAction = action == AuthorizationRuleAction.Allow;
        added.Roles.Add(principal);
        rules.Insert(0, added);
        SaveRulesForWebApplication(site, rules);
    }

    /// <summary>Whether a folder under the site has its own web.config rule for the principal that
    /// differs from the action.</summary>
    public bool CheckForDescendantsWithDifferentPermissions(string principal, ISite site, AuthorizationRuleAction action)
    {
        // Visits every web.config below the site folder. It skips the site's own file by comparing
        // the file's directory with the root path minus a trailing separator, using an ordinal,
        // case-sensitive comparison.
        string root = PhysicalPathOf(site);
        foreach (string file in Directory.GetFiles(root, "web.config", SearchOption.AllDirectories))
        {
            if (string.Equals(Path.GetDirectoryName(file), root.TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal))
                continue;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement authorization = Element(doc, "system.web/authorization", false);
            if (authorization == null)
                continue;
            foreach (XmlNode node in authorization.ChildNodes)
            {
                XmlElement rule = node as XmlElement;
                // Wrapping the roles list in commas makes only whole entries match: ",Admins,"
                // does not contain ",Admin,". Entries written with spaces after the commas do not
                // match.
                if (rule != null && ("," + rule.GetAttribute("roles") + ",").Contains("," + principal + ",") &&
                    (rule.Name == "allow") != (action == AuthorizationRuleAction.Allow))
                    return true;
            }
        }
        return false;
    }

    /// <summary>Writes location elements with the rules for a path of the site into a web.config file.</summary>
    public bool SaveLocationsAndRulesToWebConfigFile(ISite webSite, string locationSitePath, string webConfigFilePath, List<SerializableAuthorizationRule> serializedRules)
    {
        // Works on the given file path rather than a site's web.config, and skips Save, so no
        // application shutdown follows this write.
        XmlDocument doc = new XmlDocument();
        if (File.Exists(webConfigFilePath))
            doc.Load(webConfigFilePath);
        else
            doc.LoadXml("<configuration/>");
        // Any location element with the same path is removed first, so the rules for a path are
        // replaced rather than duplicated.
        foreach (XmlElement existing in new List<XmlElement>(ElementsOf(doc.DocumentElement, "location")))
            if (existing.GetAttribute("path") == locationSitePath)
                doc.DocumentElement.RemoveChild(existing);
        XmlElement location = doc.CreateElement("location");
        location.SetAttribute("path", locationSitePath);
        XmlElement systemWeb = (XmlElement)location.AppendChild(doc.CreateElement("system.web"));
        XmlElement authorization = (XmlElement)systemWeb.AppendChild(doc.CreateElement("authorization"));
        foreach (SerializableAuthorizationRule rule in serializedRules)
        {
            // Location rules carry roles and users only.
            XmlElement element = doc.CreateElement(rule.IsAllowRuleAction ? "allow" : "deny");
            if (rule.Roles.Count > 0) element.SetAttribute("roles", Join(rule.Roles));
            if (rule.Users.Count > 0) element.SetAttribute("users", Join(rule.Users));
            authorization.AppendChild(element);
        }
        // The new location element is appended after all other children of the root.
        doc.DocumentElement.AppendChild(location);
        // Uses the same lock as Save, so this write does not overlap the other file writes in the
        // class.
        lock (fileLock)
            doc.Save(webConfigFilePath);
        return true;
    }

    #endregion
}
