// Stand-in for the GIS server's COM IAGSServerConnectionName: the name of a connection to a server.
namespace ESRI.ArcGIS.GISClient
{
    public interface IAGSServerConnectionName
    {
    }
}
