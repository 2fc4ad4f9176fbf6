// Stand-in for the host's user and role store: one XML file, named by the provider's "usersFile" attribute
// (an application-relative path such as ~/App_Data/users.xml):
// <users><user name="alice" password="..." email="..." locked="false" roles="Admins,Viewers"/><role name="Viewers"/></users>
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using System.Xml;

namespace FileMembership
{
    internal sealed class UserStore
    {
        private readonly string path;

        public UserStore(string usersFile)
        {
            if (string.IsNullOrEmpty(usersFile))
                usersFile = "~/App_Data/users.xml";
            path = usersFile.StartsWith("~") && HostingEnvironment.IsHosted ? HostingEnvironment.MapPath(usersFile)
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, usersFile.TrimStart('~', '/'));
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

        public string[] RolesOf(XmlElement user)
        {
            string roles = user.GetAttribute("roles");
            return roles.Length == 0 ? new string[0] : roles.Split(',');
        }

        public string[] AllRoles()
        {
            XmlDocument doc = Load();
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
