// Stand-in for the GIS server's COM IName: a name object that stands for another object.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IName
    {
    }
}
