/*
 * Turns a geometry projection handler's output into a JSON response: with no handler errors it
 * writes an indented object whose "geometries" property holds the output, and otherwise it throws
 * with the first error.
 */
using System.Net;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    using ESRI.ArcGIS.ADF.ArcGISServer;

    internal class ProjectGeometryJsonFormatter : JsonFormatter
    {
        private ProjectGeometryRequestHandler handler;

        public ProjectGeometryJsonFormatter(ProjectGeometryRequestHandler handler) : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            Geometry[] result = handler.OutGeometry;
            if (handler.Errors.Count == 0)
            {
                using (JsonWriter writer = GetJsonWriter())
                {
                    writer.StartObjectIndented();
                    // A null result still produces an object, just an empty one.
                    if (result != null)
                    {
                        // With a geometry type set, that type picks how geometries are written;
                        // without it, each result is written as an extent.
                        if (handler.GeometryType != null)
                        {
                            writer.WriteGeometryArrayProperty("geometries", handler.OutGeometry, (esriGeometryType)handler.GeometryType);
                        }
                        else
                        {
                            writer.WriteExtentArrayProperty("geometries", result);
                        }
                    }
                    writer.EndObjectIndented();
                }
            }
            else
            {
                // Only the first error is reported, as an HTTP 500.
                throw new RestException(handler.Errors[0], null, HttpStatusCode.InternalServerError);
            }
        }
    }
}
