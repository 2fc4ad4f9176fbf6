using System.Web;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class Services_PublishGISResource : ManagerWebPage
{
}
