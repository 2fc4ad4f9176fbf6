/*
 * Mutable holder for the settings of a tile cache scheme: a list of scales, tile image and tile
 * cache info objects, a list of cached layers and three flags. The defaults are an empty scale
 * list, new info objects, no layer list, and flags of false, false and true.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The Tiling scheme of a Cached Map Service
/// </summary>
[Serializable]
public class TilingSchemeInfo : ITilingSchemeInfo
{
    public TilingSchemeInfo() { }

    private List<double> _ScaleLevels = new List<double>();
    /// <summary>
    /// The getter returns the live list, so callers can add scales in place; the setter replaces
    /// the reference.
    /// </summary>
    public List<double> ScaleLevels
    {
        get { return _ScaleLevels; }
        set { _ScaleLevels = value; }
    }

    private ITileImageInfo _TileImageInfo = new TileImageInfo();
    public ITileImageInfo TileImageInfo
    {
        get { return _TileImageInfo; }
        set { _TileImageInfo = value; }
    }

    private ITileCacheInfo _TileCacheInfo = new TileCacheInfo();
    public ITileCacheInfo TileCacheInfo
    {
        get { return _TileCacheInfo; }
        set { _TileCacheInfo = value; }
    }

    /// <summary>
    /// Starts as null, unlike the scale list, so readers must check for null before iterating.
    /// </summary>
    private List<CachedLayerInfo> _CacheLayerInfo = null;
    public List<CachedLayerInfo> CacheLayerInfo
    {
        get { return _CacheLayerInfo; }
        set { _CacheLayerInfo = value; }
    }

    private bool _IsFixedScaleMap = false;
    public bool IsFixedScaleMap
    {
        get { return _IsFixedScaleMap; }
        set { _IsFixedScaleMap = value; }
    }

    private bool _HasSingleFusedMapCache = false;
    public bool HasSingleFusedMapCache
    {
        get { return _HasSingleFusedMapCache; }
        set { _HasSingleFusedMapCache = value; }
    }

    /// <summary>
    /// The only flag that defaults to true.
    /// </summary>
    private bool _SupportsMultiLayerCache = true;
    public bool SupportsMultiLayerCache
    {
        get { return _SupportsMultiLayerCache; }
        set { _SupportsMultiLayerCache = value; }
    }
}
