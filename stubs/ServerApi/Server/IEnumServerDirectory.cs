// Stand-in for the GIS server's IEnumServerDirectory: the server directories one after the other (null at the end).
namespace ESRI.ArcGIS.Server
{
    public interface IEnumServerDirectory
    {
        IServerDirectory Next();
    }
}
