using System.Web.UI.WebControls;

namespace ASP
{
    /// <summary>
    /// The wizard's mail step as its page builds it: the mail server and sender address that the security web
    /// application mails from.
    /// </summary>
    public class modules_security_wizard_securitysmtpsettings_ascx : System.Web.UI.UserControl
    {
        public modules_security_wizard_securitysmtpsettings_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/Wizard/SecuritySMTPSettings.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            WizardStepTree.Add(this, WizardStepTree.Label("lblHeader", "SecuritySMTPSettingsHeader", true));
            WizardStepTree.AddFields(this, "AddressPrompt", WizardStepTree.TextBox("txtFromAddress", TextBoxMode.SingleLine),
                "HostPrompt", WizardStepTree.TextBox("txtHost", TextBoxMode.SingleLine),
                "PortPrompt", WizardStepTree.TextBox("txtPort", TextBoxMode.SingleLine),
                "UserNamePrompt", WizardStepTree.TextBox("txtUserName", TextBoxMode.SingleLine),
                "PasswordPrompt", WizardStepTree.TextBox("txtPassword", TextBoxMode.Password));
        }
    }
}
