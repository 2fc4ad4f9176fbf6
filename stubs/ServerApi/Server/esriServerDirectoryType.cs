// Stand-in for the GIS server's esriServerDirectoryType: the types of the store's directories.
namespace ESRI.ArcGIS.Server
{
    public enum esriServerDirectoryType
    {
        esriSDTypeCache,
        esriSDTypeJobs,
        esriSDTypeOutput,
        esriSDTypeInput,
        esriSDTypeSystem
    }
}
