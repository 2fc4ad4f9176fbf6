/// <summary>
/// Summary description for ServerDirectoryCleaningModeEnum
/// </summary>
public enum ServerDirectoryCleaningModeEnum
{
    /// <summary>
    /// No automatic cleaning
    /// </summary>
    None = 0,
    /// <summary>
    /// Sliding window
    /// </summary>
    Sliding = 1,
    /// <summary>
    /// From beginning of time
    /// </summary>
    Absolute = 2

};
