// Stand-in for the GIS server's IServerObject: the service (configuration name and type) behind a context.
namespace ESRI.ArcGIS.Server
{
    public interface IServerObject
    {
        string ConfigurationName { get; }
        string TypeName { get; }
    }
}
