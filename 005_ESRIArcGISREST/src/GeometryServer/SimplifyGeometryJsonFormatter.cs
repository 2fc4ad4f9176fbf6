/*
 * Turns a simplify-geometry handler's result into JSON, writing its output geometries and geometry
 * type as a "geometries" array inside one indented object, or throwing the handler's first
 * recorded error as an HTTP 500.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Net;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
  /// <summary>
  /// Summary description for SimplifyGeometryFormatter.
  /// </summary>
  class SimplifyGeometryJsonFormatter : JsonFormatter
  {
    private SimplifyGeometryRequestHandler handler;
    
    public SimplifyGeometryJsonFormatter(SimplifyGeometryRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      Geometry[] geoms = handler.OutGeometry;
      if (handler.Errors.Count == 0)
      {
        using (JsonWriter writer = GetJsonWriter())
        {
          writer.StartObjectIndented();
          // With no output geometry the response is an empty object rather than an error.
          if (geoms != null)
          {
            writer.WriteGeometryArrayProperty("geometries", handler.OutGeometry, handler.GeometryType);
          }
          writer.EndObjectIndented();
        }
      }
      else
      {
        // Only the first error is reported, and nothing is written before the throw.
        throw new RestException(handler.Errors[0], null, HttpStatusCode.InternalServerError);
      }
    }
  }
}
