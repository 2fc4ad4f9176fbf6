// Stand-in for the maker's ResourceInfo and ResourceType: one resource (a service, or a map of a map service) of a
// data source, as a data source's browser lists it: its definition and its type.
namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public enum ResourceType
    {
        MapServer,
        ImageServer,
        GPServer,
        NetworkAnalystServer,
        GeometryServer,
        GeoDataServer,
        OGCService,
        MapResource,
        Geocode,
        Geoprocessing
    }

    public class ResourceInfo
    {
        public ResourceInfo() { }

        public ResourceInfo(string resourceDefinition, ResourceType type)
        {
            ResourceDefinition = resourceDefinition;
            Type = type;
        }

        /// <summary>For a GIS server: "(default)@Folder/Service" (a service's map) or "Folder/Service".</summary>
        public string ResourceDefinition { get; set; }
        public ResourceType Type { get; set; }
    }
}
