/*
 * Writes a reverse geocode result as a JSON object, but only when the handler has recorded no
 * errors. Otherwise it throws a 400 RestException with a generic localized query-failed message,
 * not the recorded error text.
 */
using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
    internal class ReverseGeocodeJsonFormatter : JsonFormatter
    {
        private ReverseGeocodeRequestHandler handler;
        public ReverseGeocodeJsonFormatter(ReverseGeocodeRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            PropertySet ps = handler.Results;
            if (handler.Errors.Count == 0)  
            {
                using (JsonWriter writer = GetJsonWriter())
                {
                    writer.StartObject();
                    writer.WriteReverseGeocodeResults(ps);
                    writer.EndObjectIndented();
                }
            }
            else
            {
                throw new RestException(
                    GetString("Rest_CanNotPerformQuery"),
                    null,
                    HttpStatusCode.BadRequest);
            }

        }

    
    }
}
