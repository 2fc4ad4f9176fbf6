using System.Web.UI.WebControls;

namespace ASP
{
    /// <summary>
    /// The wizard's SQL Server step as its page builds it: the server, database and logon that the store's
    /// connection string is made of (the wizard's client script puts them into the settings it finishes with).
    /// </summary>
    public class modules_security_wizard_securitysqlsettings_ascx : System.Web.UI.UserControl
    {
        public modules_security_wizard_securitysqlsettings_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/Wizard/SecuritySQLSettings.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            CheckBox windowsAuthentication = new CheckBox();
            windowsAuthentication.ID = "chkWindowsAuthentication";
            WizardStepTree.Add(this, WizardStepTree.Label("lblHeader", "SecurityStoreSQLUsersLabel", true));
            WizardStepTree.AddFields(this, "HostPrompt", WizardStepTree.TextBox("txtServer", TextBoxMode.SingleLine),
                "SecuritySqlDatabase", WizardStepTree.TextBox("txtDatabase", TextBoxMode.SingleLine),
                "WindowsAuthentication", windowsAuthentication,
                "UserNamePrompt", WizardStepTree.TextBox("txtUserName", TextBoxMode.SingleLine),
                "PasswordPrompt", WizardStepTree.TextBox("txtPassword", TextBoxMode.Password));
        }
    }
}
