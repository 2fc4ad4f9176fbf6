/*
 * Writes the buffered polygons from the handler as an indented JSON object. If the handler has
 * recorded errors, it throws the first one as a RestException with HTTP status 500.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;
using System.Net;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  class BufferGeometryJsonFormatter : JsonFormatter
  {
    private BufferGeometryRequestHandler handler;

    public BufferGeometryJsonFormatter(BufferGeometryRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      ADF.ArcGISServer.Geometry[] polygons = handler.OutGeometry;
      if (handler.Errors.Count == 0)
      {

        using (JsonWriter json = GetJsonWriter())
        {
          json.StartObjectIndented();
          // When there are no errors but the geometry is null, the response is an empty JSON
          // object.
          if (polygons != null)
          {
              json.WriteGeometryArrayProperty("geometries", polygons, esriGeometryType.esriGeometryPolygon);
          }
          json.EndObjectIndented();
        }
      }
      else
      {
        // Return the first error message with an HTTP error code
        string message = handler.Errors[0];

        throw new RestException(message, null, HttpStatusCode.InternalServerError);
      }
    }
  }
}
