// The controls of the server directories page (Modules/GISServer/Directories.aspx) that its code reads.
public partial class GISServer_Directories
{
    protected System.Web.UI.WebControls.LinkButton cmdDeleteDirectories;
    protected System.Web.UI.WebControls.DropDownList ddlServerDirectoryTypes;
    protected System.Web.UI.WebControls.Panel ServerDirectoriesListingPanel;
    protected System.Web.UI.WebControls.DropDownList lstDirectoryTypes;
    protected System.Web.UI.WebControls.DropDownList lstCleaningModeTypes;
}
