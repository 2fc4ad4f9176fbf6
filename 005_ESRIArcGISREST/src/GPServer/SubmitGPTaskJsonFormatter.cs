/*
 * Writes the JSON reply for a geoprocessing task submission. Init validates the request and keeps
 * any RestException instead of throwing it. WriteJsonResponse rethrows that exception before
 * writing anything. Otherwise it writes a job result for asynchronous requests or the execute
 * result for synchronous ones.
 */
using System;

namespace ESRI.ArcGIS.REST.GPServer
{
    class SubmitGPTaskJsonFormatter : JsonFormatter
    {
        SubmitGPTaskRequestHandler handler;
        RestException restException;

        public SubmitGPTaskJsonFormatter(SubmitGPTaskRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        public override void Init()
        {
            base.Init();
            try
            {
                handler.ValidateRequest();
            }
            catch (RestException ex)
            {
                // The error is held back so that base initialisation finishes, and it is raised
                // only when the response body is written.
                restException = ex;
            }
        }

        protected override void WriteJsonResponse()
        {
            if (restException != null)
                throw restException;

            using (JsonWriter jWriter = GetJsonWriter())
            {
                try
                {
                    // An asynchronous submission is answered with the job's state, through a new
                    // GPJobRequestHandler built from the same folder, service, task and job id.
                    // When the request is synchronous and has no execute result, neither writer
                    // method is called.
                    if (handler.IsAsyncRequest)
                    {
                        GPJobRequestHandler gpJobrequestHandler = new GPJobRequestHandler(Context, handler.FolderName, handler.GPServiceName, handler.TaskName, handler.JobID);
                        jWriter.WriteGPJobResult(gpJobrequestHandler);
                    }
                    else if (handler.ExecuteResult != null)
                    {
                        jWriter.WriteExecuteTaskResult(handler);
                    }
                }
                catch
                {
                    // Any exception raised while writing, of whatever type, is reported as a 500
                    // error naming the task.
                    string message = String.Format(GetString("Rest_GPTaskNotAvailable"), handler.TaskName);
                    throw new RestException(message, null, System.Net.HttpStatusCode.InternalServerError);
                }

            }
        }

    }
}
