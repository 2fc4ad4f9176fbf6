/// <summary>
/// Summary description for ServicesBrowserItemType
/// </summary>
public enum ServicesBrowserItemType
{
    /// <summary>
    /// Kinds of node in the services browser tree, with Root as 0.
    /// </summary>
    Root = 0,
    DataSource = 1,  
    Folder = 2,
    MapResource = 3,
    GeocodeResource = 4,
    GeoprocessingResource = 5,
    ImageMapResource = 6
}
