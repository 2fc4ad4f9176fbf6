/*
 * Adds to IServiceInfo a map service's source document, its output folder as physical and virtual
 * paths, limits on records, buffers and image size, and caching flags together with their tiling
 * scheme.
 */
using ESRI.ArcGIS.ADF;

public interface IMapServiceInfo : IServiceInfo
{
    #region Properties

    string FilePath { get; set; }
    string FileName { get; set; }
    string OutputDir { get; set; }
    string VirtualOutputDir { get; set; }
    string DataFrame { get; set; }
    string SupportedImageReturnTypes { get; set; }
    int MaxRecordCount { get; set; }
    int MaxBufferCount { get; set; }
    int MaxImageWidth { get; set; }
    int MaxImageHeight { get; set; }

     bool IsCached { get; set; }
    bool CacheOnDemand { get; set; }
    bool ClientCachingAllowed { get; set; }
    bool IgnoreCache { get; set; }

    ITilingSchemeInfo TilingScheme { get; set; }
    #endregion
}
