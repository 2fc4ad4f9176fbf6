/*
 * Exposes the membership store of another web application through the standard MembershipProvider
 * members. Every override goes through one of three private helpers: Call for plain methods,
 * CallWithOut for methods with out parameters, and Property for settings. Each helper passes the
 * stored virtual path and configuration file path to the remote provider object. The remote side
 * picks its method by name together with the Type array, so each array must match the target
 * signature exactly, including by-ref types for out parameters. Every result comes back as object
 * and is cast to the declared return type.
 */
using System;
using System.Web.Security;

/// <summary>
/// Membership provider that runs no membership logic of its own. Each member forwards by name to the remote
/// web-admin helper, together with the configuration file path and virtual path given to the constructor, so the
/// provider that answers is the one the web application at that path sets up (as RoleHelper does for roles).
/// </summary>
public sealed class MembershipHelper : MembershipProvider
{
    /// <summary>
    /// Every call goes through this one object, which the constructor sets from
    /// RemoteProvider.Instance.
    /// </summary>
    IRemoteProvider m_helper = null;
    string m_filePath = String.Empty;
    string m_virtualPath = String.Empty;

    public MembershipHelper(string filePath, string virtualPath)
    {
        m_filePath = filePath;
        m_virtualPath = virtualPath;
        m_helper = RemoteProvider.Instance;
    }

    /// <summary>
    /// Hands back only the remote method's return value, so it suits methods without out
    /// parameters.
    /// </summary>
    private object Call(string methodName, object[] parameters, Type[] paramTypes)
    {
        return m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, true, methodName, parameters, paramTypes);
    }

    /// <summary>Calls a method with one out parameter (the last one) and returns the whole result array.</summary>
    private object[] CallWithOut(string methodName, object[] parameters, Type[] paramTypes)
    {
        return m_helper.CallWebAdminHelperMethodOutParams(m_virtualPath, m_filePath, true, methodName, parameters, paramTypes);
    }

    private object Property(string propertyName)
    {
        return m_helper.GetWebAdminHelperProperty(m_virtualPath, m_filePath, true, propertyName);
    }

    public override string ApplicationName
    {
        get { return (string)Property("ApplicationName"); }
        // Assigning has no effect; reads always return the remote provider's name.
        set { }
    }

    /// <summary>
    /// Each getter asks the remote provider on every access, and nothing is cached here. Unboxing
    /// needs the remote value to be of exactly the declared type, for example a boxed int for the
    /// int settings.
    /// </summary>
    public override bool EnablePasswordRetrieval { get { return (bool)Property("EnablePasswordRetrieval"); } }
    public override bool EnablePasswordReset { get { return (bool)Property("EnablePasswordReset"); } }
    public override bool RequiresQuestionAndAnswer { get { return (bool)Property("RequiresQuestionAndAnswer"); } }
    public override bool RequiresUniqueEmail { get { return (bool)Property("RequiresUniqueEmail"); } }
    public override int MaxInvalidPasswordAttempts { get { return (int)Property("MaxInvalidPasswordAttempts"); } }
    public override int PasswordAttemptWindow { get { return (int)Property("PasswordAttemptWindow"); } }
    public override MembershipPasswordFormat PasswordFormat { get { return (MembershipPasswordFormat)Property("PasswordFormat"); } }
    public override int MinRequiredPasswordLength { get { return (int)Property("MinRequiredPasswordLength"); } }
    public override int MinRequiredNonAlphanumericCharacters { get { return (int)Property("MinRequiredNonAlphanumericCharacters"); } }
    public override string PasswordStrengthRegularExpression { get { return (string)Property("PasswordStrengthRegularExpression"); } }

    public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion,
        string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
    {
        // The by-ref Type in the last slot marks status as the out parameter for the remote call.
        object[] result = CallWithOut("CreateUser",
            new object[] { username, password, email, passwordQuestion, passwordAnswer, isApproved, providerUserKey, MembershipCreateStatus.Success },
            new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(object), typeof(MembershipCreateStatus).MakeByRefType() });
        // The result array holds the return value at index 0 followed by the eight arguments, so
        // status, the eighth argument, comes back at index 8.
        status = (MembershipCreateStatus)result[8];
        return (MembershipUser)result[0];
    }

    public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
    {
        return (bool)Call("ChangePasswordQuestionAndAnswer", new object[] { username, password, newPasswordQuestion, newPasswordAnswer },
            new[] { typeof(string), typeof(string), typeof(string), typeof(string) });
    }

    public override string GetPassword(string username, string answer)
    {
        return (string)Call("GetPassword", new object[] { username, answer }, new[] { typeof(string), typeof(string) });
    }

    public override bool ChangePassword(string username, string oldPassword, string newPassword)
    {
        return (bool)Call("ChangePassword", new object[] { username, oldPassword, newPassword }, new[] { typeof(string), typeof(string), typeof(string) });
    }

    public override string ResetPassword(string username, string answer)
    {
        return (string)Call("ResetPassword", new object[] { username, answer }, new[] { typeof(string), typeof(string) });
    }

    public override void UpdateUser(MembershipUser user)
    {
        Call("UpdateUser", new object[] { user }, new[] { typeof(MembershipUser) });
    }

    public override bool ValidateUser(string username, string password)
    {
        return (bool)Call("ValidateUser", new object[] { username, password }, new[] { typeof(string), typeof(string) });
    }

    public override bool UnlockUser(string userName)
    {
        return (bool)Call("UnlockUser", new object[] { userName }, new[] { typeof(string) });
    }

    /// <summary>
    /// Both GetUser overloads use the same remote name; the first Type (object here, string below)
    /// selects which remote overload runs.
    /// </summary>
    public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
    {
        return (MembershipUser)Call("GetUser", new object[] { providerUserKey, userIsOnline }, new[] { typeof(object), typeof(bool) });
    }

    public override MembershipUser GetUser(string username, bool userIsOnline)
    {
        return (MembershipUser)Call("GetUser", new object[] { username, userIsOnline }, new[] { typeof(string), typeof(bool) });
    }

    public override string GetUserNameByEmail(string email)
    {
        return (string)Call("GetUserNameByEmail", new object[] { email }, new[] { typeof(string) });
    }

    public override bool DeleteUser(string username, bool deleteAllRelatedData)
    {
        return (bool)Call("DeleteUser", new object[] { username, deleteAllRelatedData }, new[] { typeof(string), typeof(bool) });
    }

    public override int GetNumberOfUsersOnline()
    {
        return (int)Call("GetNumberOfUsersOnline", new object[0], null);
    }

    public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
    {
        // Paged fills totalRecords from the last slot of the remote result.
        return Paged("GetAllUsers", new object[] { pageIndex, pageSize, 0 }, new[] { typeof(int), typeof(int), typeof(int).MakeByRefType() }, out totalRecords);
    }

    public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
    {
        return Paged("FindUsersByName", new object[] { usernameToMatch, pageIndex, pageSize, 0 },
            new[] { typeof(string), typeof(int), typeof(int), typeof(int).MakeByRefType() }, out totalRecords);
    }

    public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
    {
        return Paged("FindUsersByEmail", new object[] { emailToMatch, pageIndex, pageSize, 0 },
            new[] { typeof(string), typeof(int), typeof(int), typeof(int).MakeByRefType() }, out totalRecords);
    }

    /// <summary>A paged list: the collection first, the total count last in the result.</summary>
    private MembershipUserCollection Paged(string methodName, object[] parameters, Type[] paramTypes, out int totalRecords)
    {
        object[] result = CallWithOut(methodName, parameters, paramTypes);
        // The arguments come back after the return value, so GetAllUsers yields four elements with
        // the total at index 3. FindUsersByName and FindUsersByEmail yield five, with the total at
        // index 4.
        totalRecords = (int)result[result.Length - 1];
        return (MembershipUserCollection)result[0];
    }
}
