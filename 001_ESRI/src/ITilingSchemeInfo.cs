using System.Collections.Generic;

/// <summary>
/// Summary description for ITilingSchemeInfo
/// </summary>
public interface ITilingSchemeInfo
{
    /// <summary>
    /// List of scale levels
    /// </summary>
    List<double> ScaleLevels { get; set; }

    /// <summary>
    /// Image info properties
    /// </summary>
    ITileImageInfo TileImageInfo { get; set; }

    /// <summary>
    /// Cache Info properties
    /// </summary>
    ITileCacheInfo TileCacheInfo { get; set; }

    /// <summary>
    /// Whether the tiling scheme is fixed scale or auto adjusting scale
    /// </summary>
    bool IsFixedScaleMap { get; set; }

    /// <summary>
    /// Whether the service is a fusedmap cache or a compact cache
    /// </summary>
    bool HasSingleFusedMapCache { get; set; }

    /// <summary>
    /// Info about cache layers
    /// </summary>
    List<CachedLayerInfo> CacheLayerInfo { get; set; }

    /// <summary>
    /// Whether the cache can be built per layer rather than only as one fused cache.
    /// </summary>
    bool SupportsMultiLayerCache { get; set; }
}
