/*
 * Serves requests for one geocode service in a folder. The constructor reads GeocodeServiceInfo at
 * once, which loads the service info from the shared cache or builds it and stores it there; if
 * that fails, a "service not available" message goes into Errors. GetFormatter picks the HTML or
 * JSON formatter from the requested format, and both formatters later read Info and
 * ServiceDescription from this handler. GetProxy builds a server proxy for the same server name,
 * service name and identity that the cached info uses.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
  internal class GeocodeServerRequestHandler : RequestHandler
  {
    private string geocodeServiceName;
    private GeocodeServiceInfo geocodeServiceInfo;

    public GeocodeServerRequestHandler(HttpContext context, string folder, string geocodeServiceName)
      : base(context, folder)
    {
      this.geocodeServiceName = geocodeServiceName;
      // Reading the property here starts the lazy load, so Info is filled from this point on
      // unless the load threw.
      if (this.GeocodeServiceInfo == null)
      {
        string msg = string.Format(this.GetString("Rest_ServiceNotAvailable"), geocodeServiceName, "GeocodeServer");
        this.Errors.Add(msg);
      }
    }

    public string GeocodeServiceName
    {
      get { return geocodeServiceName; }
    }

    public string ServiceDescription
    {
      get { return this.Info.Description; }
    }

    public GeocodeServiceInfo Info
    {
      get { return geocodeServiceInfo; }
    }

    /// <summary>
    /// Any format other than "html" or "json" still gets the HTML formatter, with an invalid-format
    /// RestException attached so the page shows that error.
    /// </summary>
    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new GeocodeServerHtmlFormatter(this);
        case "json":
          return new GeocodeServerJsonFormatter(this);
        default:
          GeocodeServerHtmlFormatter formatter = new GeocodeServerHtmlFormatter(this);
          formatter.RestException = RestUtils.GetInvalidFormatException();
          return formatter;
      }
    }
    public override string HelpPage
    {
      get { return this.RestConfig.Help.GeocodeService.GeocodeServer; }
    }

    public ESRI.ArcGIS.ADF.ArcGISServer.GeocodeServerProxy GetProxy()
    {
      return ESRI.ArcGIS.ADF.ArcGISServer.GeocodeServerProxy.Create(
        this.RestConfig.GISServer.ServerName, geocodeServiceName, Identity);
    }

    /// <summary>
    /// Lazy accessor: it loads the info only while the field is null. An exception from the load is
    /// swallowed and null is returned, so the field stays null and the next read tries again.
    /// </summary>
    protected GeocodeServiceInfo GeocodeServiceInfo
    {
      get
      {
        if (geocodeServiceInfo == null)
        {
          try { GetGeocodeServiceInfo(); }
          catch { return null;/*silently*/ }
        }
        return geocodeServiceInfo;
      }
    }

    private void GetGeocodeServiceInfo()
    {
      // The key is built from the service name alone, e.g. "Streets" gives
      // "Streets.GeocodeServiceInfokey".
      string cacheKey = string.Format("{0}.GeocodeServiceInfokey", geocodeServiceName);
      if (ReadFromCache<GeocodeServiceInfo>(cacheKey, ref geocodeServiceInfo))
        return;

      // On a cache miss the info is built from the configured server name, service name and caller
      // identity, and the field takes the value that AddToCache returns.
      geocodeServiceInfo = AddToCache<GeocodeServiceInfo>(cacheKey,
        new GeocodeServiceInfo(this.RestConfig.GISServer.ServerName, geocodeServiceName, Identity));
    }
  }
}
