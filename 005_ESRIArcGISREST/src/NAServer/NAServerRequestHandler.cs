/*
 * Loads and caches the network analysis info of one service, keyed by the service name. It exposes
 * the service description and three lists of layer names to the formatters and to the derived
 * layer handlers. When the info cannot be loaded, the constructor records a service-not-available
 * error instead of throwing, and callers then must not read the list properties. GetProxy opens a
 * proxy with the same server, service name and identity that the info was loaded with.
 */
using System.Collections.Generic;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.NAServer
{
  /// <summary>
  /// Handler for the network analysis extension of a map service: its route, service area and
  /// closest facility layers (cached per service). Base of the layer and solve handlers.
  /// </summary>
  internal class NAServerRequestHandler : RequestHandler
  {
    private string naServiceName;
    private NAServiceInfo naServiceInfo;

    public NAServerRequestHandler(HttpContext context, string folder, string naServiceName)
      : base(context, folder)
    {
      this.naServiceName = naServiceName;

      if (this.NAServiceInfo == null)
      {
        string error = string.Format(GetString("Rest_ServiceNotAvailable"), naServiceName, Constants.NAServer);
        Errors.Add(error);
      }
    }

    public string NAServiceName
    {
      get { return naServiceName; }
    }

    internal NAServiceInfo NAServiceInfo
    {
      get
      {
        if (naServiceInfo == null)
        {
          try
          {
            // There is one cache entry per service name, for example "Routing.NAServiceInfokey".
            string cacheKey = string.Format("{0}.NAServiceInfokey", naServiceName);
            if (!ReadFromCache(cacheKey, ref naServiceInfo))
            {
              naServiceInfo = AddToCache(cacheKey, new NAServiceInfo(RestConfig.GISServer.ServerName, naServiceName, Identity));
            }
          }
          catch
          {
            // A failed load returns null without caching anything, and the constructor turns that
            // null into an error.
            return null;
          }
        }
        return naServiceInfo;
      }
    }

    public string ServiceDescription
    {
      get { return NAServiceInfo.Description; }
    }

    public List<string> RouteLayers
    {
      get { return NAServiceInfo.RouteLayers; }
    }

    public List<string> ServiceAreaLayers
    {
      get { return NAServiceInfo.ServiceAreaLayers; }
    }

    public List<string> ClosestFacilityLayers
    {
      get { return NAServiceInfo.ClosestFacilityLayers; }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new NAServerHtmlFormatter(this);
        case "json":
          return new NAServerJsonFormatter(this);
        default:
          // Any other format still gets the HTML page, which carries the invalid-format exception.
          return new NAServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.NAService.NAServer; }
    }

    public NAServerProxy GetProxy()
    {
      return NAServerProxy.Create(RestConfig.GISServer.ServerName, naServiceName, Identity);
    }
  }
}
