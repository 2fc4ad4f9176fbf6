// Stand-in for the GIS server's server object admin (the object behind IServerObjectAdmin4), over the store:
// the services' configurations, the server directories and the security setting.
using System;
using System.Runtime.InteropServices;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial class ServerObjectAdmin : IServerObjectAdmin4
    {
        private readonly ServerStore store;

        public ServerObjectAdmin(ServerStore store)
        {
            this.store = store;
        }

        public IServerObjectConfiguration GetConfiguration(string name, string typeName)
        {
            store.EnsureOnline();
            return new ServerObjectConfiguration(store, Find(store, name, typeName));
        }

        public IEnumServerDirectory GetServerDirectories()
        {
            store.EnsureOnline();
            return new EnumServerDirectory(store);
        }

        /// <summary>Security is on once a permission is other than "everyone may use everything".</summary>
        public bool IsSecurityEnabled
        {
            get
            {
                store.EnsureOnline();
                return store.Permissions.Exists(p => !(p.Allowed && (p.Principal == "*" ||
                    string.Equals(p.Principal, "everyone", StringComparison.OrdinalIgnoreCase))));
            }
            set { SetSecurityEnabled(value); }
        }

        internal static ServiceConfiguration Find(ServerStore store, string name, string typeName)
        {
            ServiceConfiguration service = store.GetService(name, typeName);
            if (service == null)
                throw new COMException("No such service: " + name + "." + typeName);
            return service;
        }
    }
}
