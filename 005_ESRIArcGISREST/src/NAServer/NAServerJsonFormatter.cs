/*
 * Writes a network analysis service's description as JSON. The output is one object holding the
 * handler's service description followed by its route, service area and closest facility layer
 * arrays, in that order. The writer is disposed once the object is closed.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;


namespace ESRI.ArcGIS.REST.NAServer
{
    class NAServerJsonFormatter : JsonFormatter
    {
        NAServerRequestHandler handler;

        public NAServerJsonFormatter(NAServerRequestHandler handler)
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
                writer.AppendArrayProperty("routeLayers", handler.RouteLayers);
                writer.AppendArrayProperty("serviceAreaLayers", handler.ServiceAreaLayers);
                writer.AppendArrayProperty("closestFacilityLayers", handler.ClosestFacilityLayers);
                writer.EndObjectIndented();
            }
        }
    }
}
