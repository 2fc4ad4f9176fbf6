/*
 * Writes the JSON for a globe service as one object holding the handler's service description and
 * its layer nodes under "layers". The writer from GetJsonWriter is disposed once the object is
 * closed.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  class GlobeServerJsonFormatter : JsonFormatter
  {
    private GlobeServerRequestHandler handler;

    public GlobeServerJsonFormatter(GlobeServerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      using (JsonWriter writer = GetJsonWriter())
      {
        writer.StartObject();
        writer.WritePropertyIndented("serviceDescription", handler.ServiceDescription);
        writer.AppendGlobeLayers("layers", handler.LayerNodes);
        writer.EndObjectIndented();
      }
    }
  }
}
