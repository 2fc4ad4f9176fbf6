// Stand-in for the Windows host's accounts (logon and local groups), which do not exist here. The accounts
// come from a settings file: appSettings "HostAccountsFile" (relative to the application's folder), e.g.
// <hostAccounts domain="GISHOST"><user name="gisadmin" password="secret" groups="agsadmin,Users"/></hostAccounts>
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;

namespace WindowsHost
{
    public static partial class HostAccounts
    {
        private static string filePath;

        /// <summary>The accounts file; set by a caller, else taken from the appSettings.</summary>
        public static string FilePath
        {
            get
            {
                if (filePath != null)
                    return filePath;
                string setting = ConfigurationManager.AppSettings["HostAccountsFile"];
                if (string.IsNullOrEmpty(setting))
                    return null;
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting.TrimStart('~', '/'));
            }
            set { filePath = value; }
        }

        /// <summary>The host's domain (the machine name when the file names none).</summary>
        public static string DomainName
        {
            get
            {
                XmlElement root = Load();
                string domain = root == null ? null : root.GetAttribute("domain");
                return string.IsNullOrEmpty(domain) ? Environment.MachineName : domain;
            }
        }

        public static bool ValidateLogon(string user, string password, string domain)
        {
            XmlElement account = FindUser(user, domain);
            // The logon only compares the file's password attribute with the one given, whereas a
            // Windows logon also applies account rules such as disabled accounts, lockout and
            // expired passwords, none of which exist here.
            return account != null && account.GetAttribute("password") == password;
        }

        public static bool UserExists(string user, string domain)
        {
            return FindUser(user, domain) != null;
        }

        public static string[] GetGroups(string user, string domain)
        {
            XmlElement account = FindUser(user, domain);
            if (account == null || account.GetAttribute("groups").Length == 0)
                return new string[0];
            return account.GetAttribute("groups").Split(',');
        }

        /// <summary>Every group that a user of the file is in.</summary>
        public static string[] GetGroupNames()
        {
            XmlElement root = Load();
            List<string> groups = new List<string>();
            if (root != null)
                foreach (XmlElement account in root.GetElementsByTagName("user"))
                    foreach (string name in account.GetAttribute("groups").Split(','))
                        if (name.Trim().Length > 0 && !groups.Exists(g => string.Equals(g, name.Trim(), StringComparison.OrdinalIgnoreCase)))
                            groups.Add(name.Trim());
            return groups.ToArray();
        }

        /// <summary>The users whose groups include the given group.</summary>
        public static string[] GetMembers(string group)
        {
            XmlElement root = Load();
            List<string> members = new List<string>();
            if (root != null)
                foreach (XmlElement account in root.GetElementsByTagName("user"))
                    foreach (string name in account.GetAttribute("groups").Split(','))
                        if (string.Equals(name.Trim(), group, StringComparison.OrdinalIgnoreCase))
                            members.Add(account.GetAttribute("name"));
            return members.ToArray();
        }

        public static string[] GetUserNames()
        {
            XmlElement root = Load();
            List<string> users = new List<string>();
            if (root != null)
                foreach (XmlElement account in root.GetElementsByTagName("user"))
                    users.Add(account.GetAttribute("name"));
            return users.ToArray();
        }

        private static XmlElement FindUser(string user, string domain)
        {
            XmlElement root = Load();
            if (root == null || string.IsNullOrEmpty(user))
                return null;
            // A domain other than none, ".", the file's domain or the machine name finds no user,
            // whereas Windows would refer such a logon to that domain.
            if (!string.IsNullOrEmpty(domain) && domain != "." &&
                !string.Equals(domain, DomainName, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return null;
            foreach (XmlElement account in root.GetElementsByTagName("user"))
                if (string.Equals(account.GetAttribute("name"), user, StringComparison.OrdinalIgnoreCase))
                    return account;
            return null;
        }

        private static XmlElement Load()
        {
            string path = FilePath;
            if (path == null || !File.Exists(path))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc.DocumentElement;
        }
    }
}
