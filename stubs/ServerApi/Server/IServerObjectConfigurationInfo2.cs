// Stand-in for the GIS server's IServerObjectConfigurationInfo2: a service's info properties (WebEnabled,
// WebCapabilities).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectConfigurationInfo2 : IServerObjectConfigurationInfo
    {
        IPropertySet Info { get; }
    }
}
