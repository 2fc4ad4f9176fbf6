// Fields of the security settings page (its markup: Modules/Security/Settings.aspx).
public partial class Modules_Security_Settings
{
    protected global::System.Web.UI.WebControls.TextBox txtProviderName;
    protected global::System.Web.UI.WebControls.Button btnLaunchSecuritySettingsWizard;
}
