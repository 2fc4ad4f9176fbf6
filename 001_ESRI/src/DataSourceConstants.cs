/// <summary>
/// Holds two constant data source label strings; abstract, so never instantiated directly.
/// </summary>
public abstract class DataSourceConstants {
    public const string AGSLocal = "ArcGIS Server Local";
    public const string OGCWMS = "OGC WMS Service";
}
