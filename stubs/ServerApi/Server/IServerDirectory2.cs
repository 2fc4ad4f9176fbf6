// Stand-in for the GIS server's IServerDirectory2: a server directory's type.
namespace ESRI.ArcGIS.Server
{
    public interface IServerDirectory2 : IServerDirectory
    {
        esriServerDirectoryType Type { get; }
    }
}
