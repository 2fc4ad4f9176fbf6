// The controls of ManageWebApplications.aspx that its code uses.
public partial class Applications_ManageWebApplications
{
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.WebControls.DropDownList lstAvailableTemplates;
    protected global::System.Web.UI.WebControls.Panel SitesListingPanel;
    protected global::System.Web.UI.WebControls.PlaceHolder permissionDialogPlaceHolder;
}
