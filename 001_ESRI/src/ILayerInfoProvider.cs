/// <summary>
/// Interface to shield access to the layer info provider assembly, and lazy load it.
/// </summary>
public interface ILayerInfoProvider
{
    /// <summary>
    /// Gets whether or not the layer file is a valid raster layer
    /// </summary>
    bool IsRasterLayerFile(string path);
}
