/*
 * Base handler for geometry service requests: it keeps the service name, resolves the service's
 * GeometryServiceInfo through a cache keyed per service, and creates a server proxy for subclasses
 * to call. The constructor looks the info up at once, so an unavailable service is recorded in
 * Errors instead of being thrown. Unknown formats fall back to the HTML formatter, which carries
 * an invalid-format exception.
 */
using System;
using System.Web;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  internal class GeometryServerRequestHandler: RequestHandler
  {
    private string geometryServiceName;

    public GeometryServerRequestHandler(HttpContext context, string folder, string geometryServiceName)
      : base(context, folder)
    {
      this.geometryServiceName = geometryServiceName;

      // Make sure the service exists
      if (this.GeometryServiceInfo == null)
      {
        string s = String.Format(GetString("Rest_ServiceNotAvailable"), geometryServiceName, "GeometryServer");
        Errors.Add(s);
      }
    }

    public string GeometryServiceName
    {
      get { return geometryServiceName; }
    }

    public string ServiceDescription
    {
      // Reads the field directly, which holds a value only after the constructor's lookup has
      // succeeded.
      get { return geometryServiceInfo.Description; }
    }

    private GeometryServiceInfo geometryServiceInfo = null;
    public GeometryServiceInfo GeometryServiceInfo
    {
      get
      {
        if (geometryServiceInfo == null)
        {
          // Any failure in the lookup returns null and leaves the field empty, so a later read
          // tries again.
          try { GetServerInfo(); }
          catch { return null; }
        }

        return geometryServiceInfo;
      }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case Constants.FORMAT_HTML:
          return new GeometryServerHtmlFormatter(this);
        case Constants.FORMAT_JSON:
          return new GeometryServerJsonFormatter(this);
        default:
          return new GeometryServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeometryService.GeometryServer; }
    }

    #region Proxy methods

    public ADF.ArcGISServer.GeometryServerProxy GetProxy()
    {
      return ADF.ArcGISServer.GeometryServerProxy.Create(RestConfig.GISServer.ServerName, geometryServiceName, Identity);
    }

    /// <summary>
    /// For a service named Geo the cache key is Geo.GeometrySvcInfokey, which gives each service
    /// name its own cache entry.
    /// </summary>
    private void GetServerInfo()
    {
      // Cache per geometry service
      string key = String.Format("{0}.GeometrySvcInfokey", geometryServiceName);
      if (!ReadFromCache(key, ref geometryServiceInfo))
      {
        GISServer gisServer = RestConfig.GISServer;
        
        geometryServiceInfo = AddToCache(key, new GeometryServiceInfo(gisServer.ServerName, geometryServiceName, Identity));
      }
    }

    #endregion
  }
}
