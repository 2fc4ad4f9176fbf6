using System;

/// <summary>
/// The grid of a map cache: resolution in dots per inch, tile origin, and tile size in pixels.
/// </summary>
[Serializable]
public class TileCacheInfo : ITileCacheInfo
{
    public int Dpi { get; set; }
    public double TileOriginX { get; set; }
    public double TileOriginY { get; set; }
    public int TileCols { get; set; }
    public int TileRows { get; set; }
}
