// The controls of the host machines page (Modules/GISServer/ViewHostMachines.aspx) that its code reads.
public partial class GISServer_ViewHostMachines
{
    protected System.Web.UI.WebControls.LinkButton cmdDeleteMachines;
    protected System.Web.UI.WebControls.Panel HostMachinesListingPanel;
    protected System.Web.UI.WebControls.DropDownList lstCapacity;
    protected System.Web.UI.WebControls.Button btnOk;
}
