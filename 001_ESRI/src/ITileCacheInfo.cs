/// <summary>
/// Summary description for ITileCacheInfo
/// </summary>
public interface ITileCacheInfo
{
    /// <summary>
    /// Tile origin, size in pixels and dots per inch of a cache.
    /// </summary>
    int Dpi { get; set; }
    double TileOriginX { get; set; }
    double TileOriginY { get; set; }
    int TileCols { get; set; }
    int TileRows { get; set; }
}
