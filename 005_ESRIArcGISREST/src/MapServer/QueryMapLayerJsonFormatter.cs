/*
 * Writes a map layer query result as one indented JSON object when the handler has recorded no
 * errors, and otherwise throws a 400 RestException. The handler supplies the results along with
 * the display field, geometry field index and attribute indices passed to the writer.
 */
namespace ESRI.ArcGIS.REST.MapServer
{
    class QueryMapLayerJsonFormatter : JsonFormatter
    {
        QueryMapLayerRequestHandler handler;

        public QueryMapLayerJsonFormatter(QueryMapLayerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        public override void Init()
        {
            base.Init();

            var queryResults = handler.QueryResults;
        }

        protected override void WriteJsonResponse()
        {
            if (this.handler.Errors.Count == 0)
            {
                using (JsonWriter jWriter = GetJsonWriter())
                {
                    jWriter.StartObject();
                    jWriter.WriteQueryResult(handler.QueryResults, handler.DisplayField, handler.GeometryFieldIndex, handler.AttributeIndices);
                    jWriter.EndObjectIndented();
                }
            }
            else
            {
                // The handler's individual errors are not included; the client receives only the
                // generic localized message.
                throw new RestException(GetString("Rest_CanNotPerformQuery"), null, System.Net.HttpStatusCode.BadRequest);
            }

        }
    }
}
