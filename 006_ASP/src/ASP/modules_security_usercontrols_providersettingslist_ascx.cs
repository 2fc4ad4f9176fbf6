namespace ASP
{
    /// <summary>
    /// The providers list control as its page builds it: a table that holds the list's rows.
    /// </summary>
    public class modules_security_usercontrols_providersettingslist_ascx : global::Modules_Security_Usercontrols_ProviderSettingsList
    {
        public modules_security_usercontrols_providersettingslist_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/UserControls/ProviderSettingsList.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ProviderList = new System.Web.UI.WebControls.Repeater();
            ProviderList.ID = "ProviderList";
            Controls.Add(new System.Web.UI.LiteralControl("<table class=\"dataEntryTable\">"));
            Controls.Add(ProviderList);
            Controls.Add(new System.Web.UI.LiteralControl("</table>"));
        }
    }
}
