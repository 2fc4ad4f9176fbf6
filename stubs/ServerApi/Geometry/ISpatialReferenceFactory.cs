// Stand-in for the GIS server's COM ISpatialReferenceFactory: coordinate systems by well-known id.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceFactory
    {
        ISpatialReference CreateGeographicCoordinateSystem(int wkid);
    }
}
