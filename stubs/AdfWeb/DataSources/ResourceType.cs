// Stand-in for the maker's ResourceType: the kinds of resource a data source offers (the services browser lists those
// asked for).
namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public enum ResourceType
    {
        MapResource,
        MapServer,
        ImageServer,
        GPServer,
        Geoprocessing,
        Geocode,
        NetworkAnalystServer,
        GeometryServer,
        GeoDataServer,
        OGCService,
        Folder
    }
}
