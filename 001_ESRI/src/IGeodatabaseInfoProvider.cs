using System.Collections.Generic;


/// <summary>
/// Interface to shield access to the geodatabase info provider assembly, and lazy load it.
/// </summary>
public interface IGeodatabaseInfoProvider
{
    /// <summary>
    /// Gets the list of the raster data sets in the geodatabase.
    /// </summary>
    List<string> GetRasterDataSetsInGeodatabase(string path);

    /// <summary>
    /// Gets the list of the toolboxes in the geodatabase.
    /// </summary>
    List<string> GetToolboxesInGeodatabase(string path);
}
