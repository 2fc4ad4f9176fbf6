/*
 * Produces the JSON description of a geoprocessing service. It first collects the display name of
 * each task from the handler, then writes one object holding the service description, the array of
 * task names, the execution type and the result map server name.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.REST.GPServer
{
    class GPServerJsonFormatter : JsonFormatter
    {
        private GPServerRequestHandler handler;

        public GPServerJsonFormatter(GPServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            List<string> taskList = new List<string>();
            foreach (var task in handler.Tasks)
            {
                taskList.Add(task.DisplayName);
            }

            using (ESRI.ArcGIS.REST.JsonWriter jw = GetJsonWriter())
            {
                jw.StartObject();
                jw.WritePropertyIndented("serviceDescription", handler.ServiceDescription);
                jw.AppendArrayProperty("tasks", taskList);
                // The execution type is written as its enum member name rather than its number.
                // For a value that is not a defined member, Enum.GetName returns null.
                jw.AppendPropertyIndented("executionType", System.Enum.GetName(typeof(ESRI.ArcGIS.ADF.ArcGISServer.esriExecutionType),handler.ExecutionType));
                jw.AppendPropertyIndented("resultMapServerName", handler.ResultMapServerName);
                jw.EndObjectIndented();
            }
        } 
    }
}
