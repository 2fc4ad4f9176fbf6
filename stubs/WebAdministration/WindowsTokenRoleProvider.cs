// Stand-in for the framework's role provider over Windows groups (System.Web.Security.WindowsTokenRoleProvider),
// which Mono's System.Web does not have: a user's roles are the groups that the Windows host stand-in's accounts
// file gives the user, named "DOMAIN\group". Like the framework's, it only reads a user's groups.
using System;
using System.Configuration.Provider;
using System.Web.Security;
using WindowsHost;

namespace WebAdministration
{
    /// <summary>
    /// Looks any user name up in the accounts file and prefixes every group with the one local
    /// domain name, unlike the framework's provider, which reads only the current request's Windows
    /// token.
    /// </summary>
    public class WindowsTokenRoleProvider : RoleProvider
    {
        public override string ApplicationName { get; set; }

        public override string[] GetRolesForUser(string username)
        {
            int slash = username.IndexOf('\\');
            string domain = slash < 0 ? null : username.Substring(0, slash);
            string[] groups = HostAccounts.GetGroups(username.Substring(slash + 1), domain);
            for (int i = 0; i < groups.Length; i++)
                groups[i] = HostAccounts.DomainName + "\\" + groups[i];
            return groups;
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            foreach (string role in GetRolesForUser(username))
                if (string.Equals(role, roleName, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(role.Substring(role.IndexOf('\\') + 1), roleName, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        public override void CreateRole(string roleName) { throw NotSupported(); }
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw NotSupported(); }
        public override bool RoleExists(string roleName) { throw NotSupported(); }
        public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw NotSupported(); }
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw NotSupported(); }
        public override string[] GetUsersInRole(string roleName) { throw NotSupported(); }
        public override string[] GetAllRoles() { throw NotSupported(); }
        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw NotSupported(); }

        private static ProviderException NotSupported()
        {
            return new ProviderException("The Windows groups are read only: this provider does not support the operation.");
        }
    }
}
