// Stand-in for the maker's ResourceInfo: one resource of a data source (a service), by its definition
// ("dataframe@service" for a GIS server's service) and its type.
namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public class ResourceInfo
    {
        public ResourceInfo(string resourceDefinition, ResourceType type)
        {
            ResourceDefinition = resourceDefinition;
            Type = type;
        }

        public string ResourceDefinition { get; set; }
        public ResourceType Type { get; set; }
    }
}
