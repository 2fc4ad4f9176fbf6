// Stand-in for the GIS server's IServerObjectConfigurationInfo: what a service says of itself.
namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectConfigurationInfo
    {
        string Description { get; }
    }
}
