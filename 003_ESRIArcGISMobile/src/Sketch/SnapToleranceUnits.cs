namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>Unit of the snapping tolerance.</summary>
    public enum SnapToleranceUnits
    {
        Pixel,
        MapUnits
    }
}
