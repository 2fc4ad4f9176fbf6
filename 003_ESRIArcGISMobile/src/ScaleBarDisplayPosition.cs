namespace ESRI.ArcGIS.Mobile
{
    /// <summary>Corner or edge of the map where a ScaleBar is drawn.</summary>
    public enum ScaleBarDisplayPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
