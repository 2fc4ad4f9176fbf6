// Stand-in for the GIS server's COM LayerFile class (only made inside a server context, which the stand-in does
// not do).
namespace ESRI.ArcGIS.Carto
{
    public interface LayerFile : ILayerFile
    {
    }
}
