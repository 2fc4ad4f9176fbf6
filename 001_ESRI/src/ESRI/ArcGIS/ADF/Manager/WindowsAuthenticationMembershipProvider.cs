/*
 * Implements an ASP.NET membership provider that checks logins against Windows accounts and
 * supports little else: most members throw NotSupportedException, while the password reset and
 * retrieval flags return false. ValidateUser splits a domain\name login and asks
 * WindowsTokenProvider for a Windows token. On success, it stores a MembershipUser in
 * MembershipUserDataStore whose ProviderUserKey is an Identity built from the same credentials.
 * GetUser by name reads that store back, so a name is looked up there only after ValidateUser has
 * succeeded for it. The static GetIdentityString and GetIdentity go through Membership.GetUser for
 * the current user and turn its provider key back into an Identity.
 */
using System;
using System.Web.Security;
using System.Security.Principal;
using System.DirectoryServices;
using ESRI.ArcGIS.ADF.Manager;

namespace ESRI.ArcGIS.ADF.Manager
{
    #region class WindowsAuthenticationMembershipProvider

    public class WindowsAuthenticationMembershipProvider : MembershipProvider
    {
        public override string ApplicationName
        {
            get
            {
                // The application name is neither read nor stored; any access throws.
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            throw new System.NotSupportedException();
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, 
                                                             string newPasswordAnswer)
        {
            throw new System.NotSupportedException();
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion,
                                                  string passwordAnswer, bool isApproved, Object providerUserKey, 
                                                  out MembershipCreateStatus status)
        {
            throw new System.NotSupportedException();
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Both password recovery flags return false instead of throwing, so reading them does not
        /// fail, unlike the other settings below.
        /// </summary>
        public override bool EnablePasswordReset
        {
            get { return false; }
        }

        public override bool EnablePasswordRetrieval
        {
            get { return false; }
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, 
                                                                  out int totalRecords)
        {
            throw new System.NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize,
                                                                 out int totalRecords)
        {
            throw new System.NotSupportedException();
        }
        
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            throw new System.NotSupportedException();
        }

        public override int GetNumberOfUsersOnline()
        {
            throw new System.NotSupportedException();
        }

        public override string GetPassword(string username, string answer)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Looks up the entry that ValidateUser added under this exact user name. userIsOnline is
        /// not used.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            return MembershipUserDataStore.GetMembershipUser(username);
        }

        public override MembershipUser GetUser(Object providerUserKey, bool userIsOnline)
        {
            throw new System.NotSupportedException();
        }

        public override string GetUserNameByEmail(string email)
        {
            throw new System.NotSupportedException();
        }

        public override int MaxInvalidPasswordAttempts
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override int MinRequiredNonAlphanumericCharacters
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override int MinRequiredPasswordLength
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override int PasswordAttemptWindow
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override MembershipPasswordFormat PasswordFormat
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override string PasswordStrengthRegularExpression
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override bool RequiresQuestionAndAnswer
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override bool RequiresUniqueEmail
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        public override string ResetPassword(string username, string answer)
        {
            throw new System.NotSupportedException();
        }

        public override bool UnlockUser(string userName)
        {
            throw new System.NotSupportedException();
        }

        public override void UpdateUser(MembershipUser user)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// A null or empty name is rejected before any Windows call is made.
        /// </summary>
        public override bool ValidateUser(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName))
                return false;

            IntPtr tokenHandle = IntPtr.Zero;
            bool result;

            //Break up the user name and domain.
            string domainName = string.Empty;
            string machineName = string.Empty;
            int operatorPosition = userName.IndexOf('\\');

            if (operatorPosition > -1)
            {
                domainName = userName.Substring(0, operatorPosition);
                machineName = userName.Substring(operatorPosition + 1);
            }

            // use helper to validate the credentials
            tokenHandle = global::WindowsTokenProvider.GetWindowsTokenForUser(machineName, domainName, password, out result);

            if (result)
            {
                // creates identity object from the credentials
                Identity identity = new Identity(machineName, password, domainName);
                // the credentials were valid.
                MembershipUser oUser = new MembershipUser(Name, userName, identity,
                                                          null, null, null, true, false, DateTime.MinValue,
                                                          DateTime.Now, DateTime.Now, DateTime.MinValue, DateTime.MinValue);
                // Add the member to the collection.
                lock (this)
                {
                    // The surrounding lock is on this provider instance and serializes store
                    // writes made through it.
                    MembershipUserDataStore.AddMembershipUser(userName, oUser);
                }
            }
            // Release the windows token before exiting.
            global::WindowsTokenProvider.ReleaseWindowsToken(tokenHandle);

            // return the validation result
            return result;
        }

        /// <summary>
        /// Returns null when there is no current membership user. Otherwise it rebuilds the
        /// Identity from the provider key string.
        /// </summary>
        public static Identity GetIdentity()
        {
            string identityString = GetIdentityString();
            if (string.IsNullOrEmpty(identityString))
                return null;
            else
                return Identity.FromString(identityString);
        }

        public static string GetIdentityString()
        {
            // With no arguments, Membership.GetUser resolves the current logged-on user through
            // the configured provider. When that provider is this class, the lookup lands in
            // GetUser above and so in the store filled by ValidateUser.
            MembershipUser user = Membership.GetUser();
            if (user != null)
                return user.ProviderUserKey.ToString();
            return null;
        }
    }
    #endregion MembershipProvider
}
