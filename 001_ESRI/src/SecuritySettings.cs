using System;
using System.Web.Configuration;
using System.Web.Script.Serialization;

/// <summary>
/// The security settings that the manager writes into a web application's configuration: the
/// authentication mode, the membership and role stores, and the mail settings; and whether the
/// services ask for tokens. Load reads them from the security web application, Save writes them there,
/// and the security wizard carries them to and from the browser as JSON of these same properties.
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

    /// <summary>The settings that the JSON (from ToJSON, as the wizard changed it) gives.</summary>
    public SecuritySettings(string json)
        : this()
    {
        SecuritySettings settings = new JavaScriptSerializer().Deserialize<SecuritySettings>(json);
        AuthenticationMode = settings.AuthenticationMode;
        MembershipSettings = settings.MembershipSettings ?? MembershipSettings;
        RoleSettings = settings.RoleSettings ?? RoleSettings;
        SmtpSettings = settings.SmtpSettings ?? SmtpSettings;
        EnableTokens = settings.EnableTokens;
    }

    public AuthenticationMode AuthenticationMode { get; set; }
    public MembershipInfo MembershipSettings { get; set; }
    public RoleInfo RoleSettings { get; set; }
    public SmtpInfo SmtpSettings { get; set; }
    /// <summary>Whether the services ask for a token (RequireToken of the token web application).</summary>
    public bool EnableTokens { get; set; }

    /// <summary>Reads the settings of the security web application.</summary>
    public void Load()
    {
        ISite site = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
        AuthenticationMode = WebConfigHelper.IsWindowsAuth(site) ? AuthenticationMode.Windows : AuthenticationMode.Forms;
        MembershipSettings = WebConfigHelper.GetDefaultMembershipProvider(site);
        RoleSettings = WebConfigHelper.GetDefaultRoleProvider(site);
        SmtpSettings = WebConfigHelper.GetSmtpSettings(site);
        EnableTokens = WebConfigHelper.GetAppSettingsKeyFromConfig(AGSInstanceUtil.GetWebApplicationForTokensDirectory(), "RequireToken") == "true";
    }

    /// <summary>Writes the settings into the security web application's configuration.</summary>
    public bool Save()
    {
        return WebConfigHelper.SaveMembershipRolesAndAuthInWebConfiguration(AGSInstanceUtil.GetWebApplicationForSecurityDirectory(), this);
    }

    public string ToJSON()
    {
        return new JavaScriptSerializer().Serialize(this);
    }
}
