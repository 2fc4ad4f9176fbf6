namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Kind of a cached layer, as the native engine reports it.</summary>
    public enum LayerType
    {
        Feature = 0,
        Raster = 1,
        Annotation = 2
    }
}
