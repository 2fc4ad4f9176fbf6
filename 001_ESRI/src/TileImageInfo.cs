using System;

/// <summary>
/// How the tiles of a map cache are drawn: image format, compression quality and anti-aliasing.
/// </summary>
[Serializable]
public class TileImageInfo : ITileImageInfo
{
    public string ImageFormat { get; set; }
    public int CompressionQuality { get; set; }
    public bool IsAntiAliased { get; set; }
}
