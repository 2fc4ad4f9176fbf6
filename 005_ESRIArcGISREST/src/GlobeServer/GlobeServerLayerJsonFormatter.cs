/*
 * Writes the JSON for a single globe layer, or rejects the request when the handler found no layer
 * with the requested ID.
 */
using System.Net;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  internal class GlobeServerLayerJsonFormatter : JsonFormatter
  {
    private GlobeLayerRequestHandler handler;

    public GlobeServerLayerJsonFormatter(GlobeLayerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      // An unknown layer ID becomes a RestException with HTTP 400 and no JSON is written. The
      // message includes the requested ID.
      if (handler.LayerNode == null)
      {
        string message = string.Format(GetString("Rest_ErrorLayerNotFound"), handler.LayerID);
        throw new RestException(message, null, HttpStatusCode.BadRequest);
      }

      using (JsonWriter writer = GetJsonWriter())
      {
          writer.StartObject();
          writer.WriteGlobeLayer(handler.LayerNode);
          writer.EndObjectIndented();
      }
    }
  }
}
