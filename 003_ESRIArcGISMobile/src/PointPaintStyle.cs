namespace ESRI.ArcGIS.Mobile
{
    /// <summary>Marker shape drawn by a PointPaintOperation (stored as a number in its XML).</summary>
    public enum PointPaintStyle
    {
        Circle = 0,
        Square = 1,
        Diamond = 2
    }
}
