// Stand-in for the GIS server's COM AGSServerConnectionFactory class (only made inside a server context, which
// the stand-in does not do).
namespace ESRI.ArcGIS.GISClient
{
    public interface AGSServerConnectionFactory
    {
    }
}
