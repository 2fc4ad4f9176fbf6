namespace ESRI.ArcGIS.Mobile
{
    /// <summary>State of the native map image; Full means every layer is drawn.</summary>
    public enum RenderStatus
    {
        Blank = 0,
        Partial = 1,
        Full = 2
    }
}
