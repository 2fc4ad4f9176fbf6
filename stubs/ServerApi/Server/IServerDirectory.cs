// Stand-in for the GIS server's IServerDirectory: a directory of the server, by its path.
namespace ESRI.ArcGIS.Server
{
    public interface IServerDirectory
    {
        string Path { get; }
    }
}
