using System;
using System.Collections.Generic;
using System.Web.Security;

namespace ESRI.ArcGIS.ADF.Manager
{
    /// <summary>
    /// The users that the Windows membership provider has validated, by user name, for the
    /// application's lifetime; GetUser reads them back.
    /// </summary>
    public static class MembershipUserDataStore
    {
        private static readonly Dictionary<string, MembershipUser> users = new Dictionary<string, MembershipUser>(StringComparer.OrdinalIgnoreCase);

        public static void AddMembershipUser(string userName, MembershipUser user)
        {
            lock (users)
                users[userName] = user;
        }

        /// <summary>The user stored under the name, or null.</summary>
        public static MembershipUser GetMembershipUser(string userName)
        {
            MembershipUser user;
            lock (users)
                users.TryGetValue(userName ?? string.Empty, out user);
            return user;
        }
    }
}
