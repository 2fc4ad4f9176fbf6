/*
 * Resolves one network analysis layer of a service. The constructor checks the name against the
 * service's route, service area and closest facility lists, then loads the layer's info, which is
 * cached per service and layer name. The layer type comes from whichever list holds the name, and
 * the description and default solver parameters are read from that info. Failures are recorded in
 * Errors instead of being thrown.
 */
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.NAServer
{
  /// <summary>
  /// Handler for one network analysis layer: its type (from the service's layer lists), the
  /// network's description and the layer's default solver parameters (cached per layer).
  /// </summary>
  internal class NAServerLayerRequestHandler : NAServerRequestHandler
  {
    private string layerName;
    private NAServiceLayerInfo layerInfo;

    public NAServerLayerRequestHandler(HttpContext context, string folder, string naServiceName, string layerName)
      : base(context, folder, naServiceName)
    {
      this.layerName = layerName;

      // Skipped when the base constructor already recorded an error, because the layer lists need
      // the service info. Because of short-circuiting, LayerInfo is loaded only for a name found
      // in one of the lists.
      if (Errors.Count == 0 && (!IsKnownLayer || this.LayerInfo == null))
      {
        Errors.Add(string.Format(GetString("Rest_ServiceNotAvailable"), layerName, Constants.NAServer));
      }
    }

    public string LayerName
    {
      get { return layerName; }
    }

    private bool IsKnownLayer
    {
      get { return RouteLayers.Contains(layerName) || ServiceAreaLayers.Contains(layerName) || ClosestFacilityLayers.Contains(layerName); }
    }

    public esriNAServerLayerType LayerType
    {
      get
      {
        if (ServiceAreaLayers.Contains(layerName))
          return esriNAServerLayerType.esriNAServerServiceAreaLayer;
        if (ClosestFacilityLayers.Contains(layerName))
          return esriNAServerLayerType.esriNAServerClosestFacilityLayer;
        // The lists are checked in this order, so a name that is in no list reports the route
        // type, as a route layer does.
        return esriNAServerLayerType.esriNAServerRouteLayer;
      }
    }

    internal NAServiceLayerInfo LayerInfo
    {
      get
      {
        if (layerInfo == null)
        {
          try
          {
            // For service "Routing" and layer "Route" the key is
            // "Routing.Route.NAServiceLayerInfokey".
            string cacheKey = string.Format("{0}.{1}.NAServiceLayerInfokey", NAServiceName, layerName);
            if (!ReadFromCache(cacheKey, ref layerInfo))
            {
              layerInfo = AddToCache(cacheKey, new NAServiceLayerInfo(RestConfig.GISServer.ServerName, NAServiceName, layerName, Identity));
            }
          }
          catch
          {
            // Any failure returns null and leaves the field unset, so the next read tries to load
            // it again.
            return null;
          }
        }
        return layerInfo;
      }
    }

    public NAServerNetworkDescription Description
    {
      get { return LayerInfo.Description; }
    }

    public NAServerSolverParams DefaultSolverParams
    {
      get { return LayerInfo.SolverParams; }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new NAServerLayerHtmlFormatter(this);
        case "json":
          return new NAServerLayerJsonFormatter(this);
        default:
          return new NAServerLayerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.NAService.NALayer; }
    }
  }
}
