using System.Collections.Generic;

/// <summary>
/// Summary description for IMapServicesCacheManager
/// </summary>
public interface IMapServicesCacheManager
{
    /// <summary>
    /// Retrieves the tiling scheme of the map service.
    /// </summary>
    /// <param name="serviceName">Name of the service</param>
    /// <param name="hasServiceBeenCached">Whether the service has been cached or not.</param>
    /// <param name="isIgnoringCache">Whether the service is ignoring the cache or not.</param>
    /// <returns>Tiling scheme info for the given map service</returns>
    ITilingSchemeInfo GetTilingSchemeInfoForMapService(string serviceName, out bool hasServiceBeenCached, out bool isIgnoringCache, bool retrieveLayers);

    /// <summary>
    /// Retrieves the tiling scheme information from an XML file provided
    /// </summary>
    /// <param name="filePath">path to XML file provided</param>
    /// <returns>Tiling scheme information</returns>
    ITilingSchemeInfo GetTilingSchemeInfoFromXmlFile(string filePath);

    /// <summary>
    /// Writes the cache state values into the specified cache directory.
    /// </summary>
    /// <param name="serviceName">Name of the service</param>
    /// <param name="cacheDirectory">Name of the directory where caches have/will be stored</param>
    /// <param name="info">Tiling scheme information for the service</param>
    /// <param name="status">Status string</param>
    /// <returns>Whether the operation succeeded or failed</returns>
    bool WriteCacheStateProperties(string serviceName, string cacheDirectory, ITilingSchemeInfo info, out string status);

    /// <summary>
    /// Checks if another service has identical properties to this service,
    /// and the tiling scheme can be loaded from it.
    /// </summary>
    /// <param name="serviceName">Name of the service being checked</param>
    /// <param name="serviceToBeMatched">Name of the service being matched</param>
    bool CanLoadTilingSchemeFromMatchingMapService(string serviceName, string serviceToBeMatched, out string status);

    /// <summary>
    /// Returns the suggested scale levels for the map service for requested number of levels.
    /// </summary>
    /// <param name="serviceName">Name of the service</param>
    /// <param name="numLevels">Number of levels requested</param>
    /// <returns>List of scales suggested</returns>
    List<double> GetSuggestedCacheLevels(string serviceName, int numLevels);

    /// <summary>
    /// Checks if map has a valid projection
    /// </summary>
    /// <param name="serviceName">Name of the service</param>
    /// <param name="schemeType">Tiling Scheme Name</param>
    /// <returns>Whether the map has a valid projection</returns>
    bool HasValidProjection(string serviceName, string schemeType);
}
