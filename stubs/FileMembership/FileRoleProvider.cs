// Stand-in for the host's role store (see UserStore): a user's roles are listed on the user's entry; a role with no
// users yet has an entry of its own.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Web.Security;
using System.Xml;

namespace FileMembership
{
    public class FileRoleProvider : RoleProvider
    {
        private UserStore store;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            store = new UserStore(config["usersFile"]);
        }

        public override string[] GetRolesForUser(string username)
        {
            XmlElement user = store.FindUser(username);
            return user == null ? new string[0] : store.RolesOf(user);
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            return Array.IndexOf(GetRolesForUser(username), roleName) >= 0;
        }

        public override string[] GetAllRoles()
        {
            return store.AllRoles();
        }

        public override bool RoleExists(string roleName)
        {
            return Array.IndexOf(GetAllRoles(), roleName) >= 0;
        }

        public override void CreateRole(string roleName)
        {
            if (string.IsNullOrEmpty(roleName) || roleName.Contains(","))
                throw new ArgumentException("Not a role name: " + roleName);
            store.Update(doc =>
            {
                if (Array.IndexOf(store.AllRoles(doc), roleName) >= 0)
                    throw new ProviderException("The role already exists: " + roleName);
                return AddRole(doc, roleName);
            });
        }

        private static XmlElement AddRole(XmlDocument doc, string roleName)
        {
            XmlElement role = doc.CreateElement("role");
            role.SetAttribute("name", roleName);
            doc.DocumentElement.AppendChild(role);
            return role;
        }

        /// <summary>Removes the role and takes it from its users; with throwOnPopulatedRole a role with users stays.</summary>
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            return store.Update(doc =>
            {
                bool populated = false;
                foreach (XmlElement user in store.Users(doc))
                    populated |= Array.IndexOf(store.RolesOf(user), roleName) >= 0;
                if (populated && throwOnPopulatedRole)
                    throw new ProviderException("The role has users: " + roleName);
                foreach (XmlElement user in store.Users(doc))
                {
                    List<string> roles = new List<string>(store.RolesOf(user));
                    if (roles.Remove(roleName))
                        store.SetRoles(user, roles);
                }
                XmlElement role = store.FindRole(doc, roleName);
                if (role != null)
                    role.ParentNode.RemoveChild(role);
                return role != null || populated;
            });
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            ChangeRoles(usernames, roleNames, true);
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            ChangeRoles(usernames, roleNames, false);
        }

        private void ChangeRoles(string[] usernames, string[] roleNames, bool add)
        {
            string[] known = store.AllRoles();
            foreach (string roleName in roleNames)
                if (Array.IndexOf(known, roleName) < 0)
                    throw new ProviderException("No such role: " + roleName);
            store.Update(doc =>
            {
                foreach (string username in usernames)
                {
                    XmlElement user = store.FindUser(doc, username);
                    if (user == null)
                        throw new ProviderException("No such user: " + username);
                    List<string> roles = new List<string>(store.RolesOf(user));
                    foreach (string roleName in roleNames)
                    {
                        if (add && !roles.Contains(roleName))
                            roles.Add(roleName);
                        else if (!add)
                            roles.Remove(roleName);
                        if (store.FindRole(doc, roleName) == null)
                            AddRole(doc, roleName);
                    }
                    store.SetRoles(user, roles);
                }
                return doc;
            });
        }

        public override string[] GetUsersInRole(string roleName)
        {
            List<string> users = new List<string>();
            foreach (XmlElement user in store.Users(store.Load()))
                if (Array.IndexOf(store.RolesOf(user), roleName) >= 0)
                    users.Add(user.GetAttribute("name"));
            return users.ToArray();
        }

        public override string ApplicationName { get; set; }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
    }
}
