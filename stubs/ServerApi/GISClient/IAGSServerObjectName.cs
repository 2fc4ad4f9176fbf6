// Stand-in for the GIS server's COM IAGSServerObjectName: the name of a service on a server connection.
namespace ESRI.ArcGIS.GISClient
{
    public interface IAGSServerObjectName
    {
        IAGSServerConnectionName AGSServerConnectionName { get; set; }
        string Name { get; set; }
        string Type { get; set; }
    }
}
