// Stand-in for a service's configuration on the GIS server (IServerObjectConfiguration and the configuration info),
// read from the store's service file.
using ESRI.ArcGIS.esriSystem;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial class ServerObjectConfiguration : IServerObjectConfiguration, IServerObjectConfigurationInfo2
    {
        private readonly ServiceConfiguration service;

        public ServerObjectConfiguration(ServiceConfiguration service)
        {
            this.service = service;
        }

        public string Description
        {
            get { return service.Description; }
        }

        public IPropertySet Properties
        {
            get { return PropertySet.From(service.Properties); }
        }

        public IPropertySet Info
        {
            get { return PropertySet.From(service.Info); }
        }
    }
}
