/*
 * Provides two JSON formatters for geometry service responses. The service formatter writes an
 * object holding only the service description. The lengths formatter writes a lengths array from
 * the handler's results, or an empty object when the results are null. When the handler has
 * recorded errors, the lengths formatter writes nothing and throws a 500 RestException carrying
 * the first error's text.
 */
using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    internal class GeometryServerJsonFormatter : JsonFormatter
    {
        private GeometryServerRequestHandler handler;

        public GeometryServerJsonFormatter(GeometryServerRequestHandler handler)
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
                writer.EndObjectIndented();
            }
        }
    }

    internal class LengthsGeometryJsonFormatter : JsonFormatter
    {
        private LengthsGeometryRequestHandler handler;

        public LengthsGeometryJsonFormatter(LengthsGeometryRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            double[] results = handler.Results;
            if (handler.Errors.Count == 0)
            {
                using (JsonWriter writer = GetJsonWriter())
                {
                    writer.StartObjectIndented();
                    if (results != null)
                        writer.WriteArrayProperty<double>("lengths", results);
                    writer.EndObjectIndented();
                }
            }
            else
            {
                // Only the first recorded error reaches the client; any others are dropped.
                throw new RestException(
                    handler.Errors[0],
                    null,
                    System.Net.HttpStatusCode.InternalServerError);
            }
        }
    }
}
