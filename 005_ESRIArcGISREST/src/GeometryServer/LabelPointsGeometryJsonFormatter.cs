/*
 * Writes the handler's label points through JsonWriter.WriteLabelPointsResults. If the handler has
 * recorded errors, it throws the first message as a RestException with status 500.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;
using System.Net;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  class LabelPointsGeometryJsonFormatter : JsonFormatter
  {
    private LabelPointsGeometryRequestHandler handler;

    public LabelPointsGeometryJsonFormatter(LabelPointsGeometryRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      Point[] labelPoints = handler.OutLabelPoints;
      if (handler.Errors.Count == 0)
      {
        using (JsonWriter json = GetJsonWriter())
        {
          // The points are passed on even when they are null; no separate empty-object case is
          // written here.
          json.WriteLabelPointsResults(labelPoints);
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
