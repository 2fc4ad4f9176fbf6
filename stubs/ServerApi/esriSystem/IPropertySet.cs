// Stand-in for the GIS server's COM IPropertySet: named values.
namespace ESRI.ArcGIS.esriSystem
{
    public partial interface IPropertySet
    {
        object GetProperty(string name);
        void SetProperty(string name, object value);
    }
}
