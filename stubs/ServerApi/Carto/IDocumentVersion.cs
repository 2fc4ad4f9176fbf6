// Stand-in for the GIS server's COM IDocumentVersion: the version a document is saved for.
namespace ESRI.ArcGIS.Carto
{
    public interface IDocumentVersion
    {
        esriArcGISVersion DocumentVersion { get; set; }
    }
}
