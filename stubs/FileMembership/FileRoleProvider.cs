// Stand-in for the host's role store (see UserStore): a user's roles are listed on the user's entry.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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

        public override string ApplicationName { get; set; }
        public override void CreateRole(string roleName) { throw new NotSupportedException(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }
        public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }
        public override string[] GetUsersInRole(string roleName) { throw new NotSupportedException(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
    }
}
