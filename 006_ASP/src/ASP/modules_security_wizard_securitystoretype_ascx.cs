using System.Web.UI;
using System.Web.UI.WebControls;

namespace ASP
{
    /// <summary>
    /// The wizard's first step as its page builds it: where the users are kept, Windows, SQL Server or one of the
    /// membership providers that the security web application lists (the step's code fills that list).
    /// </summary>
    public class modules_security_wizard_securitystoretype_ascx : global::Modules_Security_Wizard_SecurityStoreType
    {
        public modules_security_wizard_securitystoretype_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/Wizard/SecurityStoreType.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            Label2 = WizardStepTree.Label("Label2", "SecuritySettingsUserStoreHeader", true);
            Label1 = WizardStepTree.Label("Label1", "Windows", false);
            Label3 = WizardStepTree.Label("Label3", "SQLServer", false);
            Label4 = WizardStepTree.Label("Label4", "StkUseMultiSourceSecurityStructure", false);
            MembershipProviderList = new modules_security_usercontrols_providersettingslist_ascx();
            MembershipProviderList.InitializeAsUserControl(Page);
            MembershipProviderList.ID = "MembershipProviderList";
            MembershipProviderList.ServiceName = "membership";
            WizardStepTree.Add(this, "<table class=\"dataEntryTable\"><tr><td colspan=\"2\">", Label2,
                "</td></tr><tr><td><input type=\"radio\" name=\"grpStore\" value=\"Windows\" onclick=\"SecurityStoreType_OnRadioClicked(this);\" /></td><td>", Label1,
                "</td></tr><tr><td><input type=\"radio\" name=\"grpStore\" value=\"SQL\" onclick=\"SecurityStoreType_OnRadioClicked(this);\" /></td><td>", Label3,
                "</td></tr><tr><td colspan=\"2\">", Label4, "</td></tr></table>", MembershipProviderList);
        }
    }

    /// <summary>Builds the plain trees of the security wizard's steps.</summary>
    internal static class WizardStepTree
    {
        public static Label Label(string id, string resourceKey, bool bold)
        {
            Label label = new Label();
            label.ID = id;
            label.Font.Bold = bold;
            label.Text = System.Convert.ToString(System.Web.HttpContext.GetGlobalResourceObject("ManagerResources", resourceKey), System.Globalization.CultureInfo.CurrentCulture);
            return label;
        }

        public static TextBox TextBox(string id, TextBoxMode mode)
        {
            TextBox box = new TextBox();
            box.ID = id;
            box.TextMode = mode;
            return box;
        }

        /// <summary>Adds the parts in order: strings as literal HTML, controls as they are.</summary>
        public static void Add(Control parent, params object[] parts)
        {
            foreach (object part in parts)
                parent.Controls.Add(part as Control ?? new LiteralControl((string)part));
        }

        /// <summary>A table of rows "prompt: input".</summary>
        public static void AddFields(Control parent, params object[] promptsAndInputs)
        {
            parent.Controls.Add(new LiteralControl("<table class=\"dataEntryTable\">"));
            for (int i = 0; i < promptsAndInputs.Length; i += 2)
                Add(parent, "<tr><td>", Label(null, (string)promptsAndInputs[i], false), "</td><td>", promptsAndInputs[i + 1], "</td></tr>");
            parent.Controls.Add(new LiteralControl("</table>"));
        }
    }
}
