/*
 * Writes the JSON description of a geocode service, but only when the handler has recorded no
 * errors. It opens one JSON object and fills it from the handler's service info: the service
 * description, the address, candidate and intersection candidate field lists, the spatial
 * reference and the locator properties.
 */
using System.Web;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.GISClient;
using ESRI.ArcGIS.Geometry;

using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
    class GeocodeServerJsonFormatter : JsonFormatter
    {
        /// <summary>
        /// Kept with its concrete type so that Info and ServiceDescription can be read; the base
        /// constructor receives the same handler.
        /// </summary>
        private GeocodeServerRequestHandler handler;

        public GeocodeServerJsonFormatter(GeocodeServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            // Returns before any writer is opened, so no JSON object is emitted at all while
            // errors are pending.
            if (Handler.Errors.Count > 0)
                return;
            GeocodeServiceInfo info = handler.Info;
            
            using (JsonWriter writer = GetJsonWriter ())
            {
                writer.StartObject();
                writer.WritePropertyIndented("serviceDescription", handler.ServiceDescription);
                writer.AppendFieldsProperty("addressFields", info.AddressFields, true);
                writer.AppendFieldsProperty("candidateFields", info.CandidateFields, true);
                writer.AppendFieldsProperty("intersectionCandidateFields", info.IntersectionCandidateFields, true);
                writer.AppendSpatialReferenceProperty("spatialReference", info.SpatialReference);
                writer.AppendPropertySetProperty("locatorProperties", info.LocatorProperties);
                writer.EndObjectIndented();
            }
        }
    }
}
