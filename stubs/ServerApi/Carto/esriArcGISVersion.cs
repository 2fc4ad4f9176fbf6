// Stand-in for the GIS server's COM esriArcGISVersion: the document versions the callers name.
namespace ESRI.ArcGIS.Carto
{
    public enum esriArcGISVersion
    {
        esriArcGISVersion83,
        esriArcGISVersion90,
        esriArcGISVersion92,
        esriArcGISVersion93
    }
}
