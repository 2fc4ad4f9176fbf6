// Stand-in for the GIS server's IServerObjectManager: contexts on services and their configuration infos.
namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectManager
    {
        IServerContext CreateServerContext(string name, string typeName);
        IServerObjectConfigurationInfo GetConfigurationInfo(string name, string typeName);
    }
}
