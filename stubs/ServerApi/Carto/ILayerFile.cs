// Stand-in for the GIS server's COM ILayerFile: a layer file being written.
namespace ESRI.ArcGIS.Carto
{
    public interface ILayerFile
    {
        void New(string path);
        void ReplaceContents(ILayer layer);
        void Save();
        void Close();
    }
}
