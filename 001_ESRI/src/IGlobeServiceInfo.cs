using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines interface to a GlobeService.
/// </summary>
public interface IGlobeServiceInfo : IServiceInfo 
{
    #region Public Properties

    /// <summary>
    /// Settings of a globe service, read from the document at FilePath.
    /// </summary>
    string FilePath { get; set; }
    int MaxRecordCount { get; set; }
    int MaxBufferCount { get; set; }
    
    #endregion
}
