// The precompiled class of the permissions dialog (~/Framework/UserControls/Permissions/Permissions.ascx), which the
// pages that host the dialog name. Its control tree is built by Manager_Framework_Permissions itself.
namespace ASP
{
    public class framework_usercontrols_permissions_permissions_ascx : global::Manager_Framework_Permissions
    {
        public framework_usercontrols_permissions_permissions_ascx()
        {
            AppRelativeVirtualPath = "~/Framework/UserControls/Permissions/Permissions.ascx";
        }
    }
}
