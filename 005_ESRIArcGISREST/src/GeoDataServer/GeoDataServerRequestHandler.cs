/*
 * Base handler for one geodata service. The constructor stores the service name and at once reads
 * GeoDataServiceInfo, which loads the service info from the cache or from the server. When that
 * yields null, it records a "service not available" error. Subclasses such as the replica handler
 * read the same info. GetFormatter picks the HTML or JSON writer, falling back to HTML carrying an
 * invalid-format exception for any other f value.
 */
using System.Web;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
  using ADF = ESRI.ArcGIS.ADF.ArcGISServer;
  /// <summary>
  ///  This class supports the logic to handle the ArcGIS Server Geodata service.
  /// </summary>
  internal class GeoDataServerRequestHandler : RequestHandler
  {
    private string geoDataServiceName;
    private GeoDataServiceInfo geoDataServiceInfo = null;

    public GeoDataServerRequestHandler(HttpContext context,
                                       string folder, string serviceName)
      : base(context, folder)
    {
      geoDataServiceName = serviceName;
      // The info must be resolved here because the getter turns every load failure into null, and
      // this is the only place that reports it.
      if ( this.GeoDataServiceInfo == null )
      {
        string msg = string.Format(GetString("Rest_ServiceNotAvailable"), geoDataServiceName, "GeoDataServer");
        Errors.Add(msg);
      }
    }

    public string ServiceName
    {
      get { return geoDataServiceName; }
    }

    public string ServiceDescription
    {
      get { return GeoDataServiceInfo.Description; }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch ( Format )
      {
        case "html": return new GeoDataServerHtmlFormatter(this);
        case "json": return new GeoDataServerJsonFormatter(this);
      }
      return new GeoDataServerHtmlFormatter(this)
             { RestException = RestUtils.GetInvalidFormatException() };
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeoDataService.GeoDataServer; }
    }

    public ADF.GeoDataServerProxy GetProxy()
    {
      return ADF.GeoDataServerProxy.Create(RestConfig.GISServer.ServerName, geoDataServiceName, Identity);
    }

    public GeoDataServiceInfo GeoDataServiceInfo
    {
      get
      {
        if ( geoDataServiceInfo == null )
        {
          try
          {
            GetServerInfo();
          }
          catch
          {
            return null; /*Remote server is not accessible or serviceName is invalid*/
          }
        }
        return geoDataServiceInfo;
      }
    }
    
    private void GetServerInfo()
    {
      // Cache entries are keyed per service name; for example, service "Parcels" uses
      // "Parcels.geoDataSvcInfokey".
      string cacheKey = geoDataServiceName + ".geoDataSvcInfokey";
      
      if ( !ReadFromCache(cacheKey, ref geoDataServiceInfo) )
      {
        using ( GetProxy() )
        {
          GISServer gisServer = RestConfig.GISServer;
          // AddToCache's return value becomes the field, so later reads on this handler skip both
          // the cache and the server.
          geoDataServiceInfo = AddToCache(cacheKey, new GeoDataServiceInfo(gisServer.ServerName, this.ServiceName, Identity));
        }
      }
    }
  }
}
