/// <summary>
/// Summary description for ITileImageInfo
/// </summary>
public interface ITileImageInfo
{
    /// <summary>
    /// Format and quality of cache tiles.
    /// </summary>
    string ImageFormat { get; set; }
    int CompressionQuality { get; set; }
    bool IsAntiAliased { get; set; }
}
