// Stand-in for the GIS server's IServerObjectAdmin: the services' full configurations and the server directories.
namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectAdmin
    {
        IServerObjectConfiguration GetConfiguration(string name, string typeName);
        IEnumServerDirectory GetServerDirectories();
    }
}
