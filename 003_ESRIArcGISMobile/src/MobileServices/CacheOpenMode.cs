namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>How MobileService.Open treats the local cache.</summary>
    public enum CacheOpenMode
    {
        /// <summary>Opens an existing cache; a missing cache is an error.</summary>
        Open = 0,
        /// <summary>Opens the cache, creating it from the server schema when it does not exist.</summary>
        OpenOrCreate = 1,
        /// <summary>Deletes any existing cache and creates a new one.</summary>
        Create = 2,
        /// <summary>Creates a new cache; an existing cache is an error.</summary>
        CreateNew = 3,
        /// <summary>Used by a short-lived service, for example to list the layers of a server.</summary>
        Temporary = 4
    }
}
