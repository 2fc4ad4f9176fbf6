namespace ESRI.ArcGIS.REST.GlobeServer
{
  /// <summary>
  /// Serves one layer of a globe service as a downloadable globe layer file (f=lyr), named after
  /// the service and the layer.
  /// </summary>
  class GlobeLayerArcGlobeFormatter : GlobeServerArcGlobeFormatter
  {
    private GlobeLayerRequestHandler handler;

    public GlobeLayerArcGlobeFormatter(GlobeLayerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override string LayerName
    {
      get { return string.Format("{0}_{1}", handler.ServiceName, handler.LayerName).Replace('/', '_'); }
    }
  }
}
