namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>Shape type codes of the shape buffer format (first integer of a shape).</summary>
    public enum ShapeType
    {
        Unknown = 0,
        Point = 1,
        Polyline = 3,
        Polygon = 5,
        Multipoint = 8,
        PointZ = 9,
        PolylineZ = 10,
        PointZM = 11,
        PolylineZM = 13,
        PolygonZM = 15,
        MultipointZM = 18,
        PolygonZ = 19,
        MultipointZ = 20,
        PointM = 21,
        PolylineM = 23,
        PolygonM = 25,
        MultipointM = 28
    }
}
