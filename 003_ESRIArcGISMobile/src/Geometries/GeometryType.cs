namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>Kind of a geometry. The numbers cross to the native engine (feature layer geometry type).</summary>
    public enum GeometryType
    {
        Null = 0,
        Point = 1,
        Multipoint = 2,
        Polyline = 3,
        Polygon = 4,
        Envelope = 5
    }
}
