/*
 * Writes the handler's area and length results as one indented JSON object, or throws a
 * RestException carrying the first recorded error.
 */
using System.Web;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    internal class AreasAndLengthsGeometryJsonFormatter : JsonFormatter
    {
        private AreasAndLengthsGeometryRequestHandler handler;

        public AreasAndLengthsGeometryJsonFormatter(AreasAndLengthsGeometryRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            System.Web.UI.Pair results = handler.Results;
            if (handler.Errors.Count == 0)
            {
                using (JsonWriter w = GetJsonWriter())
                {
                    w.StartObjectIndented();
                    // When Results is null, only the empty object is written.
                    if (results != null)
                    {
                        // The as casts yield null, not an exception, when First or Second is not a
                        // double array.
                        w.WriteArrayProperty<double>("areas", results.First as double[]);
                        w.AppendArrayProperty<double>("lengths", results.Second as double[]);
                    }
                    w.EndObjectIndented();
                }
            }
            else
            {
                // Only the first error is reported, always with status 500.
                throw new RestException(handler.Errors[0], null, System.Net.HttpStatusCode.InternalServerError);
            }
        }
    }
}
