/*
 * Writes identify results as a single JSON object filled by JsonWriter.WriteIdentifyResults from
 * the handler's results, its layer infos and its return-geometry flag, then closes it with
 * indentation.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
	internal class IdentifyMapJsonFormatter : JsonFormatter
	{
        private IdentifyMapRequestHandler handler;
        public IdentifyMapJsonFormatter(IdentifyMapRequestHandler handler):base(handler)
		{
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            // The using block disposes the writer after the object is closed.
            using (JsonWriter jsonWriter = GetJsonWriter())
            {
                jsonWriter.StartObject();
                jsonWriter.WriteIdentifyResults(this.handler.IdentifyResults, this.handler.MapLayerInfos, this.handler.ReturnGeometry);
                jsonWriter.EndObjectIndented();
            }
        }
	}
}
