/*
 * Code-behind for a page whose only member is a read-only property that returns the portal's home
 * page URL.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Resources;
using log4net;
using log4net.Layout;
using log4net.Appender;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web.UI.HtmlControls;
using System.Data.Common;
using AjaxControlToolkit;
using ESRI.ArcGIS.ADF.Web.DataSources.IMS;

public partial class ManagerHome : System.Web.UI.Page
{    

  /// <summary>
  /// get the homepage url
  /// </summary>
  public string HomePageUrl
  {
    get
    {
      // Nothing is cached: each read asks the current PortalProperties instance again, passing
      // this page.
      return PortalProperties.Current.GetHomePageUrl(this.Page);
    }
  }
}
