namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Result of opening a cache in the native engine.</summary>
    public enum OpenResult
    {
        Success = 0,
        FileNotFound = 1,
        InvalidVersion = 2,
        Failure = 3
    }
}
