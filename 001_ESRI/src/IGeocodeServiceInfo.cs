/*
 * Adds to IServiceInfo a geocoding locator, its workspace as both a path and a connection string,
 * and three size limits for batches and results.
 */
using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines interface to a GeocodeService.
/// </summary>
public interface IGeocodeServiceInfo : IServiceInfo 
{
	#region Properties
	string Locator { get; set; } 
	string LocatorWorkspacePath { get; set; }
    string LocatorWorkspaceConnectionString { get; set; }
	int SuggestedBatchSize { get; set; }
	int MaxBatchSize { get; set; }
    int MaxResultSize { get; set; }
	#endregion
}
