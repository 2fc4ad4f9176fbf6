namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Which edits a layer allows (flags from the native layer).</summary>
    [System.Flags]
    public enum EditingType
    {
        None = 0,
        Changes = 1,
        Geometry = 2
    }
}
