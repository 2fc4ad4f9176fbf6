namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Kind of a layer renderer, as the native engine reports it.</summary>
    public enum RendererType
    {
        Simple = 0,
        UniqueValue = 1,
        ClassBreaks = 2,
        Raster = 3,
        Annotation = 4
    }
}
