// Stand-in for the GIS server's IServerObjectConfiguration: a service's configuration properties.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectConfiguration
    {
        IPropertySet Properties { get; }
    }
}
