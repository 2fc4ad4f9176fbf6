namespace ASP
{
    /// <summary>
    /// The search bar control as its page builds it (the tree itself is built by the control's code).
    /// </summary>
    public class modules_security_usercontrols_searchfor_ascx : global::Modules_Security_UserControls_SearchFor
    {
        public modules_security_usercontrols_searchfor_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Security/UserControls/SearchFor.ascx";
        }
    }
}
