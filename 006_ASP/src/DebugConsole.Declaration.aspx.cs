using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class DebugConsole : System.Web.UI.Page
{
}
