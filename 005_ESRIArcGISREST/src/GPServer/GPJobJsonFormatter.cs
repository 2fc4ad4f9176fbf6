/*
 * Writes a geoprocessing job's result as the JSON response body. Any exception from
 * WriteGPJobResult is replaced by a RestException with status 500 that names the handler's JobID,
 * and the using block still disposes the writer.
 */
using System.Net;

namespace ESRI.ArcGIS.REST.GPServer
{
    internal class GPJobJsonFormatter : JsonFormatter
    {
        private GPJobRequestHandler handler;
        public GPJobJsonFormatter(GPJobRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            using (JsonWriter jsonWriter = GetJsonWriter())
            {
                try
                {
                    jsonWriter.WriteGPJobResult(handler);
                }
                catch
                {
                    string errorMsg = string.Format(GetString("Rest_JobNotAvailable"), handler.JobID);
                    throw new RestException(errorMsg, null, HttpStatusCode.InternalServerError);
                }
            }
        }
    }
}
