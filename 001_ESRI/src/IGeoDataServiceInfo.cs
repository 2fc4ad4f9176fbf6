using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines the interface for a GPService that wraps a GeoData Service.
/// </summary>
public interface IGeoDataServiceInfo : IServiceInfo 
{
    /// <summary>
    /// Gets / Sets the Geodatabase path
    /// </summary>
    string FilePath { get; set; }

    /// <summary>
    /// Gets / Sets map path
    /// </summary>	
    string MapFile { get; set; }

    /// <summary>
    /// Gets / Sets dataframe name
    /// </summary>
    string DataFrame { get; set; }

    /// <summary>
    /// Gets / Sets output directory
    /// </summary>
    string OutputDir { get; set; }

    /// <summary>
    /// Gets / Sets virtual output directory
    /// </summary>	
	string VirtualOutputDir { get; set; }
}
