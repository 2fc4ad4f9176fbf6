// Stand-in for a service's configuration on the GIS server (IServerObjectConfiguration and the configuration info),
// read from the store's service file. Paths that the store keeps relative to itself (properties named *Dir or
// *Path) are given as the full paths the server uses.
using ESRI.ArcGIS.esriSystem;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial class ServerObjectConfiguration : IServerObjectConfiguration, IServerObjectConfigurationInfo2
    {
        private readonly ServerStore store;
        private readonly ServiceConfiguration service;

        public ServerObjectConfiguration(ServerStore store, ServiceConfiguration service)
        {
            this.store = store;
            this.service = service;
        }

        public string Description
        {
            get { return service.Description; }
        }

        public IPropertySet Properties
        {
            get
            {
                PropertySet properties = PropertySet.From(service.Properties);
                foreach (NameValue p in service.Properties)
                    if (!string.IsNullOrEmpty(p.Value) && (p.Name.EndsWith("Dir") || p.Name.EndsWith("Path")))
                        properties.SetProperty(p.Name, store.Resolve(p.Value));
                return properties;
            }
        }

        public IPropertySet Info
        {
            get { return PropertySet.From(service.Info); }
        }
    }
}
