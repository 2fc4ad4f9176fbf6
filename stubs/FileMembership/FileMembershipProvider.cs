// Stand-in for the host's membership store (see UserStore): checks, lists, adds, changes and removes the users of the
// users file. A user is locked out after maxInvalidPasswordAttempts wrong passwords in a row. Settings read from the
// provider's entry: usersFile, requiresQuestionAndAnswer (default false), minRequiredPasswordLength (default 1),
// maxInvalidPasswordAttempts (default 5).
using System;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Globalization;
using System.Web.Security;
using System.Xml;

namespace FileMembership
{
    public class FileMembershipProvider : MembershipProvider
    {
        private UserStore store;
        private bool requiresQuestionAndAnswer;
        private int minRequiredPasswordLength = 1;
        private int maxInvalidPasswordAttempts = 5;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            store = new UserStore(config["usersFile"]);
            requiresQuestionAndAnswer = config["requiresQuestionAndAnswer"] == "true";
            if (config["minRequiredPasswordLength"] != null)
                minRequiredPasswordLength = int.Parse(config["minRequiredPasswordLength"], CultureInfo.InvariantCulture);
            if (config["maxInvalidPasswordAttempts"] != null)
                maxInvalidPasswordAttempts = int.Parse(config["maxInvalidPasswordAttempts"], CultureInfo.InvariantCulture);
        }

        /// <summary>A right password of an unlocked user; a wrong one counts towards the lockout (the file is written
        /// only when the count changes).</summary>
        public override bool ValidateUser(string username, string password)
        {
            XmlElement found = store.FindUser(username);
            if (found == null || found.GetAttribute("locked") == "true")
                return false;
            if (found.GetAttribute("password") == password && Number(found.GetAttribute("failures")) == 0)
                return true;
            return store.Update(doc =>
            {
                XmlElement user = store.FindUser(doc, username);
                if (user.GetAttribute("password") == password)
                {
                    user.SetAttribute("failures", "0");
                    return true;
                }
                int failures = Number(user.GetAttribute("failures")) + 1;
                user.SetAttribute("failures", failures.ToString(CultureInfo.InvariantCulture));
                if (failures >= maxInvalidPasswordAttempts)
                    user.SetAttribute("locked", "true");
                return false;
            });
        }

        /// <summary>
        /// The userIsOnline argument is ignored, so no last-activity date is written, whereas under
        /// the MembershipProvider contract true updates that date.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            XmlElement user = store.FindUser(username);
            return user == null ? null : ToMembershipUser(user);
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            if (string.IsNullOrEmpty(username) || username.Contains(","))
            {
                status = MembershipCreateStatus.InvalidUserName;
                return null;
            }
            if (password == null || password.Length < minRequiredPasswordLength)
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }
            if (requiresQuestionAndAnswer && string.IsNullOrEmpty(passwordQuestion))
            {
                status = MembershipCreateStatus.InvalidQuestion;
                return null;
            }
            if (requiresQuestionAndAnswer && string.IsNullOrEmpty(passwordAnswer))
            {
                status = MembershipCreateStatus.InvalidAnswer;
                return null;
            }
            XmlElement created = store.Update(doc =>
            {
                if (store.FindUser(doc, username) != null)
                    return null;
                XmlElement user = doc.CreateElement("user");
                user.SetAttribute("name", username);
                user.SetAttribute("password", password);
                user.SetAttribute("email", email ?? string.Empty);
                user.SetAttribute("question", passwordQuestion ?? string.Empty);
                user.SetAttribute("answer", passwordAnswer ?? string.Empty);
                user.SetAttribute("created", Date(DateTime.Now));
                user.SetAttribute("lastLogin", Date(DateTime.Now));
                user.SetAttribute("roles", string.Empty);
                doc.DocumentElement.AppendChild(user);
                return user;
            });
            status = created == null ? MembershipCreateStatus.DuplicateUserName : MembershipCreateStatus.Success;
            return created == null ? null : ToMembershipUser(created);
        }

        /// <summary>Writes the user's e-mail address and comment.</summary>
        public override void UpdateUser(MembershipUser user)
        {
            store.Update(doc =>
            {
                XmlElement entry = store.FindUser(doc, user.UserName);
                if (entry == null)
                    throw new ProviderException("No such user: " + user.UserName);
                entry.SetAttribute("email", user.Email ?? string.Empty);
                entry.SetAttribute("comment", user.Comment ?? string.Empty);
                return entry;
            });
        }

        /// <summary>
        /// The deleteAllRelatedData argument is ignored, and only the user's element is removed,
        /// along with the roles attribute it carries.
        /// </summary>
        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            return store.Update(doc =>
            {
                XmlElement user = store.FindUser(doc, username);
                if (user != null)
                    user.ParentNode.RemoveChild(user);
                return user != null;
            });
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            return Page(null, pageIndex, pageSize, out totalRecords);
        }

        /// <summary>Users whose names start with the text (a trailing "%" or "*" is the same).</summary>
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return Page((usernameToMatch ?? string.Empty).TrimEnd('%', '*'), pageIndex, pageSize, out totalRecords);
        }

        private MembershipUserCollection Page(string prefix, int pageIndex, int pageSize, out int totalRecords)
        {
            MembershipUserCollection users = new MembershipUserCollection();
            long first = (long)pageIndex * pageSize, last = first + pageSize;
            totalRecords = 0;
            foreach (XmlElement user in store.Users(store.Load()))
            {
                if (prefix != null && !user.GetAttribute("name").StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (totalRecords >= first && totalRecords < last)
                    users.Add(ToMembershipUser(user));
                totalRecords++;
            }
            return users;
        }

        private MembershipUser ToMembershipUser(XmlElement user)
        {
            string name = user.GetAttribute("name");
            DateTime created = DateOf(user.GetAttribute("created")), lastLogin = DateOf(user.GetAttribute("lastLogin"));
            // Every user is reported as approved, last activity is given as the last login, and
            // the last password change and lockout dates are DateTime.MinValue. ValidateUser never
            // writes lastLogin, so it stays the creation time.
            MembershipUser member = new MembershipUser(Name, name, name, user.GetAttribute("email"), user.GetAttribute("question"),
                user.GetAttribute("comment"), true, user.GetAttribute("locked") == "true",
                created, lastLogin, lastLogin, DateTime.MinValue, DateTime.MinValue);
            return member;
        }

        private static string Date(DateTime value)
        {
            return value.ToString("s", CultureInfo.InvariantCulture);
        }

        private static DateTime DateOf(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        private static int Number(string value)
        {
            int number;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return requiresQuestionAndAnswer; } }
        public override int MaxInvalidPasswordAttempts { get { return maxInvalidPasswordAttempts; } }
        /// <summary>
        /// Reports a 10-minute window, but ValidateUser counts wrong passwords in a row with no
        /// time limit, and only a right password resets the count.
        /// </summary>
        public override int PasswordAttemptWindow { get { return 10; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
        public override int MinRequiredPasswordLength { get { return minRequiredPasswordLength; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        /// <summary>
        /// This throws NotSupportedException, and nothing else in this provider clears the locked
        /// attribute, so a locked-out user fails ValidateUser from then on.
        /// </summary>
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { return GetUser(providerUserKey as string, userIsOnline); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
