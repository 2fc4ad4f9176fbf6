namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Step of a request reported by RequestProgressChangedEventArgs.</summary>
    public enum RequestProgressStep
    {
        StartProcessing,
        CacheLayerChecking,
        Processing
    }
}
