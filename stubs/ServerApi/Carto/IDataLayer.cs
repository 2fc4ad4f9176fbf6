// Stand-in for the GIS server's COM IDataLayer: a layer with its data source's name.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public interface IDataLayer
    {
        IName DataSourceName { get; set; }
    }
}
