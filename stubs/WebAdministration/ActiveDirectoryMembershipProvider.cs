// Stand-in for the framework's Active Directory membership provider (System.Web.Security.ActiveDirectoryMembershipProvider),
// which Mono's System.Web leaves unimplemented: the users are the user objects of the directory that the connection
// string names (LDAP://server/container), read over LDAP; a logon is a bind with the user's password. Like the
// framework's, it changes no account. A directory that does not answer gives a ProviderException with the reason.
using System;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.DirectoryServices;
using System.Text;
using System.Web.Configuration;
using System.Web.Security;

namespace WebAdministration
{
    /// <summary>
    /// Reads users over LDAP for the membership API and checks a logon by binding. Unlike the
    /// framework's provider, it creates, changes, deletes and unlocks no user, and finds no user by
    /// e-mail or key. Each user it gives back is a plain MembershipUser with the search path as its
    /// key and minimum dates.
    /// </summary>
    public class ActiveDirectoryMembershipProvider : MembershipProvider
    {
        private string connectionString;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            string connectionStringName = config["connectionStringName"];
            System.Configuration.ConnectionStringSettings settings = WebConfigurationManager.ConnectionStrings[connectionStringName ?? string.Empty];
            if (settings == null)
                throw new ProviderException("The connection string was not found: " + connectionStringName);
            connectionString = settings.ConnectionString;
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            return Find("(&(objectCategory=person)(objectClass=user))", pageIndex, pageSize, out totalRecords);
        }

        /// <summary>Users whose account names match; "*" in the text matches any characters.</summary>
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return Find("(&(objectCategory=person)(objectClass=user)(sAMAccountName=" + Escape(usernameToMatch, true) + "))", pageIndex, pageSize, out totalRecords);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            int total;
            MembershipUserCollection users = Find("(&(objectCategory=person)(objectClass=user)(sAMAccountName=" + Escape(username, false) + "))", 0, 1, out total);
            foreach (MembershipUser user in users)
                return user;
            return null;
        }

        /// <summary>Whether the directory accepts a bind with the user's name and password.</summary>
        public override bool ValidateUser(string username, string password)
        {
            try
            {
                using (DirectoryEntry entry = new DirectoryEntry(connectionString, username, password))
                    return entry.NativeObject != null;
            }
            catch (Exception e)
            {
                // A wrong password makes the bind throw, so this gives a ProviderException where
                // the framework's provider returns false.
                throw new ProviderException(e.Message);
            }
        }

        private MembershipUserCollection Find(string filter, int pageIndex, int pageSize, out int totalRecords)
        {
            MembershipUserCollection users = new MembershipUserCollection();
            long first = (long)pageIndex * pageSize;
            totalRecords = 0;
            try
            {
                using (DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry(connectionString), filter))
                    foreach (SearchResult result in searcher.FindAll())
                    {
                        if (totalRecords >= first && totalRecords < first + pageSize)
                        {
                            string name = Value(result, "sAMAccountName");
                            users.Add(new MembershipUser(Name, name, result.Path, Value(result, "mail"), null, null, true, false,
                                DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue));
                        }
                        totalRecords++;
                    }
            }
            catch (Exception e)
            {
                throw new ProviderException(e.Message);
            }
            return users;
        }

        private static string Value(SearchResult result, string property)
        {
            return result.Properties[property].Count > 0 ? Convert.ToString(result.Properties[property][0]) : null;
        }

        /// <summary>The text as an LDAP filter value: its special characters escaped, "*" kept when it is a wildcard.</summary>
        private static string Escape(string text, bool wildcards)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text ?? string.Empty)
                if (c == '\\' || c == '(' || c == ')' || c == '\0' || (c == '*' && !wildcards))
                    escaped.AppendFormat("\\{0:x2}", (int)c);
                else
                    escaped.Append(c);
            return escaped.ToString();
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordRetrieval { get { return false; } }
        /// <summary>
        /// These values are fixed here, while the framework's provider reads them from its
        /// configuration attributes.
        /// </summary>
        public override bool EnablePasswordReset { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return 5; } }
        public override int PasswordAttemptWindow { get { return 10; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }
        public override int MinRequiredPasswordLength { get { return 7; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 1; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
