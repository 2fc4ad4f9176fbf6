using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;

using ESRI.ArcGIS;
using _ArcGISServer = ESRI.ArcGIS.Server;

public partial class Services_UserControls_ServiceCapabilities : System.Web.UI.UserControl {
}
