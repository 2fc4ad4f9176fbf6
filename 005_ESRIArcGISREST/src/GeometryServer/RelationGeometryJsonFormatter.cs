/*
 * Writes the handler's OutRelation through JsonWriter.WriteRelationResults when no errors have
 * been recorded. Otherwise it throws the first error message as a RestException with HTTP status
 * 500.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;
using System.Net;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  class RelationGeometryJsonFormatter : JsonFormatter
  {
    private RelationGeometryRequestHandler handler;

    public RelationGeometryJsonFormatter(RelationGeometryRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      if (handler.Errors.Count == 0)
      {
        using (JsonWriter json = GetJsonWriter())
        {
          // OutRelation is read only on the success path, after the error check.
          json.WriteRelationResults(handler.OutRelation);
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
