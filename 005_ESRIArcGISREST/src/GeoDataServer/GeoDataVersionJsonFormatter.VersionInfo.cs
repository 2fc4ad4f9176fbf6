/*
 * Writes the JSON response for one geodata version as a single object, whose contents come from
 * WriteGPVersionInfo applied to the handler's VersionInfo.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
  class GeoDataVersionJsonFormatter : JsonFormatter
  {
    private GeoDataVersionRequestHandler handler;
    
    public GeoDataVersionJsonFormatter(GeoDataVersionRequestHandler handler)
      :base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      using (JsonWriter writer = GetJsonWriter())
      {
        writer.StartObject();
        writer.WriteGPVersionInfo(handler.VersionInfo);
        writer.EndObject();
      }
    }
  }
}
