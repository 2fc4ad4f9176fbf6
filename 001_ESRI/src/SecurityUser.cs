using System;

/// <summary>
/// A user as the security pages list it: name, last login and e-mail.
/// </summary>
[Serializable]
public class SecurityUser
{
    public SecurityUser(string userName, DateTime lastLoginDate, string email)
    {
        UserName = userName;
        LastLoginDate = lastLoginDate;
        Email = email;
    }

    public string UserName { get; private set; }
    public DateTime LastLoginDate { get; private set; }
    public string Email { get; private set; }
}
