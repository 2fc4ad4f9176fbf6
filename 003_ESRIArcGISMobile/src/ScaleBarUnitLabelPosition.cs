namespace ESRI.ArcGIS.Mobile
{
    /// <summary>Where a ScaleBar writes its unit label relative to the bar.</summary>
    public enum ScaleBarUnitLabelPosition
    {
        Above,
        Below,
        Center
    }
}
