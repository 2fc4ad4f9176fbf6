// Stand-in for the GIS server's IServerObjectAdmin4: whether the server's security is on.
namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectAdmin4 : IServerObjectAdmin
    {
        bool IsSecurityEnabled { get; set; }
    }
}
