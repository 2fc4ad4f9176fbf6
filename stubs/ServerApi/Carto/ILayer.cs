// Stand-in for the GIS server's COM ILayer: a layer of a map.
namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
    }
}
