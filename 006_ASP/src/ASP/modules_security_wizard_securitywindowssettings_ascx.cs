/*
 * Builds the control tree of the wizard's role store step: six labels made by WizardStepTree.Label
 * and a role provider list, set into one table by a single WizardStepTree.Add call.
 */
namespace ASP
{
    /// <summary>
    /// The wizard's role store step as its page builds it (as SecurityWindowsSettings.ascx lays it out): Windows
    /// groups, SQL Server, or one of the role providers that the security web application lists.
    /// </summary>
    public class modules_security_wizard_securitywindowssettings_ascx : global::Modules_Security_Wizard_SecurityWindowsSettings
    {
        public modules_security_wizard_securitywindowssettings_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/Wizard/SecurityWindowsSettings.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            Label7 = WizardStepTree.Label("Label7", "SecurityWindowsGroupsTitle", true);
            Label8 = WizardStepTree.Label("Label8", "SecurityWindowsGroupsInfo", false);
            Label3 = WizardStepTree.Label("Label3", "SecurityWindowsGroupsLabel", true);
            Label1 = WizardStepTree.Label("Label1", "SecurityWindowsGroupsDesc", false);
            Label2 = WizardStepTree.Label("Label2", "SecuritySqlDatabase", true);
            Label4 = WizardStepTree.Label("Label4", "SecuritySqlDatabaseDesc", false);
            // The provider list is built in code instead of parsed from markup, and storing it in
            // RoleProviderList gives the base class its reference to it.
            modules_security_usercontrols_providersettingslist_ascx list = new modules_security_usercontrols_providersettingslist_ascx();
            RoleProviderList = list;
            // InitializeAsUserControl ties the code-built control to the page before its ID and
            // ServiceName are set.
            list.InitializeAsUserControl(Page);
            list.ID = "RoleProviderList";
            list.ServiceName = "role";
            // Strings and controls are appended in argument order, so this order is the rendered
            // layout; the provider list comes after the last row and sits directly inside the
            // table.
            WizardStepTree.Add(this, "<table id=\"tblSecurityWindowsSettingsTitle\" class=\"dataEntryTable\"><tr><td>", Label7,
                "</td></tr><tr><td colspan=\"2\">", Label8, "</td></tr><tr><td colspan=\"2\">", Label3,
                "</td></tr><tr id=\"winroledesc\"><td>&nbsp;</td><td>", Label1, "</td></tr><tr><td>", Label2,
                "</td><td></td></tr><tr><td>&nbsp;</td><td>", Label4, "</td></tr>", list, "</table>");
        }
    }
}
