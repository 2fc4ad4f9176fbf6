/*
 * Builds the security wizard's authentication step in code: a prompt label and a radio list whose
 * item texts come from the ManagerResources resources.
 */
using System.Web.UI.WebControls;

namespace ASP
{
    /// <summary>
    /// The wizard's authentication step as its page builds it: Windows or database (forms) authentication.
    /// </summary>
    public class modules_security_wizard_securitysettingsauthentication_ascx : System.Web.UI.UserControl
    {
        public modules_security_wizard_securitysettingsauthentication_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/Wizard/SecuritySettingsAuthentication.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            RadioButtonList list = new RadioButtonList();
            list.ID = "securitytypelist";
            // Only the Text of these throw-away labels is kept; the values posted back are
            // "Windows" and "Forms".
            list.Items.Add(new ListItem(WizardStepTree.Label(null, "WindowsAuthentication", false).Text, "Windows"));
            list.Items.Add(new ListItem(WizardStepTree.Label(null, "DatabaseAuthentication", false).Text, "Forms"));
            // The prompt label renders first and the list second; no item is selected initially.
            WizardStepTree.Add(this, WizardStepTree.Label("Localize1", "StkSecurityType", false), list);
        }
    }
}
