// Part of the stand-in for the GIS server's SOAP end points: a geoprocessing service's result map service draws a
// job's results. A layer description whose source id names a job gets, in place of the layer's own features, the
// features of the job's result that bears the layer's name (see ServerStore.Jobs.cs).
using System.Web.Services.Protocols;
using GisServer;
using NetTopologySuite.IO;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    internal static class JobSources
    {
        public static void Apply(StoreMap map, MapDescription description, ServerStore store)
        {
            if (description == null || description.LayerDescriptions == null)
                return;
            foreach (LayerDescription d in description.LayerDescriptions)
            {
                if (string.IsNullOrEmpty(d.SourceID))
                    continue;
                Layer layer = map.FindLayer(d.LayerID);
                GPJob job = layer == null ? null : store.GetJob(d.SourceID);
                GPJobValue result = job == null ? null : job.Results.Find(r => r.Name == layer.Name && r.Features != null);
                if (result == null)
                    throw new SoapException("The job '" + d.SourceID + "' has no result for layer " + d.LayerID + ".", SoapException.ServerFaultCode);
                layer.Features = result.Features.Features.ConvertAll(f => new Feature
                {
                    Values = f.Values,
                    Wkt = Topology.Project(new WKTReader().Read(f.Wkt), result.Wkid, map.Document.Wkid).AsText()
                });
            }
        }
    }
}
