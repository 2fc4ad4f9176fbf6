// Stand-in for the host's user and role store: one XML file, named by the provider's "usersFile" attribute, relative
// to the application's folder ("~/App_Data/users.xml"; "../security/App_Data/users.xml" shares another application's
// store):
// <users><user name="alice" password="..." email="..." question="..." answer="..." locked="false" failures="0"
//   created="..." lastLogin="..." roles="Admins,Viewers"/><role name="Viewers"/></users>
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using System.Xml;

namespace FileMembership
{
    internal sealed class UserStore
    {
        private static readonly object writing = new object();
        private readonly string path;

        public UserStore(string usersFile)
        {
            if (string.IsNullOrEmpty(usersFile))
                usersFile = "~/App_Data/users.xml";
            string root = HostingEnvironment.IsHosted ? HostingEnvironment.ApplicationPhysicalPath : AppDomain.CurrentDomain.BaseDirectory;
            path = Path.GetFullPath(Path.Combine(root, usersFile.TrimStart('~', '/')));
        }

        public XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(path))
                doc.Load(path);
            else
                doc.LoadXml("<users/>");
            return doc;
        }

        /// <summary>Reads the file, lets the change edit it, and writes it back, one writer at a time.</summary>
        public T Update<T>(Func<XmlDocument, T> change)
        {
            lock (writing)
            {
                XmlDocument doc = Load();
                T result = change(doc);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                doc.Save(path);
                return result;
            }
        }

        public XmlElement FindUser(XmlDocument doc, string name)
        {
            foreach (XmlElement user in doc.DocumentElement.GetElementsByTagName("user"))
                if (string.Equals(user.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    return user;
            return null;
        }

        public XmlElement FindUser(string name)
        {
            return FindUser(Load(), name);
        }

        public XmlElement FindRole(XmlDocument doc, string name)
        {
            foreach (XmlElement role in doc.DocumentElement.GetElementsByTagName("role"))
                if (string.Equals(role.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    return role;
            return null;
        }

        public List<XmlElement> Users(XmlDocument doc)
        {
            List<XmlElement> users = new List<XmlElement>();
            foreach (XmlElement user in doc.DocumentElement.GetElementsByTagName("user"))
                users.Add(user);
            return users;
        }

        public string[] RolesOf(XmlElement user)
        {
            string roles = user.GetAttribute("roles");
            return roles.Length == 0 ? new string[0] : roles.Split(',');
        }

        public void SetRoles(XmlElement user, IEnumerable<string> roles)
        {
            user.SetAttribute("roles", string.Join(",", new List<string>(roles).ToArray()));
        }

        public string[] AllRoles()
        {
            return AllRoles(Load());
        }

        public string[] AllRoles(XmlDocument doc)
        {
            List<string> roles = new List<string>();
            foreach (XmlElement role in doc.DocumentElement.GetElementsByTagName("role"))
                roles.Add(role.GetAttribute("name"));
            foreach (XmlElement user in doc.DocumentElement.GetElementsByTagName("user"))
                foreach (string role in RolesOf(user))
                    if (!roles.Contains(role))
                        roles.Add(role);
            return roles.ToArray();
        }
    }
}
