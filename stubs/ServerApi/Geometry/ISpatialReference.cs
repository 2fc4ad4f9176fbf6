// Stand-in for the GIS server's COM ISpatialReference.
namespace ESRI.ArcGIS.Geometry
{
    public partial interface ISpatialReference
    {
    }
}
