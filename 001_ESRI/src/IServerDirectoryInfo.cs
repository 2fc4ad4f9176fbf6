using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines the api for server directory info
/// </summary>
public interface IServerDirectoryInfo : IDirectoryInfo
{
    /// <summary>
    /// A server directory with its web address and cleaning rules.
    /// </summary>
    string Url { get; set; }
    ServerDirectoryCleaningModeEnum CleaningMode { get; set; }
    string Description { get; set; }
    /// <summary>
    /// MaxFileAge applies according to CleaningMode; with None nothing is removed automatically.
    /// </summary>
    int MaxFileAge { get; set; }
}
