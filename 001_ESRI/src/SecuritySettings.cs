using System;
using System.Web.Configuration;

/// <summary>
/// The security settings that the manager writes into a web application's configuration: the
/// authentication mode, the membership and role stores, and the mail settings.
/// </summary>
[Serializable]
public class SecuritySettings
{
    public SecuritySettings()
    {
        AuthenticationMode = AuthenticationMode.Forms;
        MembershipSettings = new MembershipInfo();
        RoleSettings = new RoleInfo();
        SmtpSettings = new SmtpInfo();
    }

    public AuthenticationMode AuthenticationMode { get; set; }
    public MembershipInfo MembershipSettings { get; set; }
    public RoleInfo RoleSettings { get; set; }
    public SmtpInfo SmtpSettings { get; set; }
}
