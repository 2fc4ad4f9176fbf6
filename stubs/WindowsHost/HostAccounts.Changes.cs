// Stand-in for the Windows host's accounts (see HostAccounts.cs): the changes, written back to the accounts file.
using System;
using System.Collections.Generic;
using System.Xml;

namespace WindowsHost
{
    public static partial class HostAccounts
    {
        /// <summary>Puts the user in the group; false when there is no such user.</summary>
        public static bool AddToGroup(string user, string domain, string group)
        {
            XmlElement account = FindUser(user, domain);
            if (account == null)
                return false;
            foreach (string name in GetGroups(user, domain))
                if (string.Equals(name.Trim(), group, StringComparison.OrdinalIgnoreCase))
                    return true;
            string groups = account.GetAttribute("groups");
            account.SetAttribute("groups", groups.Length == 0 ? group : groups + "," + group);
            account.OwnerDocument.Save(FilePath);
            return true;
        }

        /// <summary>Adds a local user with the given attributes (password, description ...).</summary>
        public static void AddUser(string user, Dictionary<string, string> attributes)
        {
            XmlElement root = Load();
            if (root == null)
                throw new InvalidOperationException("No host accounts file.");
            XmlElement account = root.OwnerDocument.CreateElement("user");
            account.SetAttribute("name", user);
            foreach (KeyValuePair<string, string> attribute in attributes)
                account.SetAttribute(attribute.Key, attribute.Value);
            root.AppendChild(account);
            root.OwnerDocument.Save(FilePath);
        }

        public static bool DeleteUser(string user)
        {
            XmlElement account = FindUser(user, null);
            if (account == null)
                return false;
            account.ParentNode.RemoveChild(account);
            account.OwnerDocument.Save(FilePath);
            return true;
        }
    }
}
