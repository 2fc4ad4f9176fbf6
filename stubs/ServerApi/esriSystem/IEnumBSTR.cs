// Stand-in for the GIS server's COM IEnumBSTR: a list of strings read one at a time; Next gives null at the end.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IEnumBSTR
    {
        string Next();
        void Reset();
    }
}
