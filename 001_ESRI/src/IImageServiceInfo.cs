using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines the interface for a ImageService
/// </summary>
public interface IImageServiceInfo : IServiceInfo 
{
    #region Public Properties

    /// <summary>
    /// Path points to the image data and ServiceDefinition to the service's definition.
    /// </summary>
    string Path { get; set; }
    string ServiceDefinition { get; set; }

    #endregion
}
