namespace ESRI.ArcGIS.Mobile
{
    /// <summary>Where text is placed around the coordinate given to Display.DrawText.</summary>
    public enum TextAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
