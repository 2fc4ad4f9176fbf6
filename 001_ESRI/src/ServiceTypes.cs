/// <summary>
/// The names of the GIS server's service types (server object types) that the pages treat apart.
/// </summary>
public static class ServiceTypes
{
    public const string MapServer = "MapServer";
    public const string GeocodeServer = "GeocodeServer";
    public const string GeoDataServer = "GeoDataServer";
    public const string GlobeServer = "GlobeServer";
    public const string GPServer = "GPServer";
    public const string ImageServer = "ImageServer";
}
