// Stand-in for the maker's AGSServerConnection: a connection to the GIS server as a user. The server is the
// stand-in's store (stubs/GisServer); when the store is offline, connecting fails as a refused connection does.
// A given identity must log on to the host (stubs/WindowsHost) as a member of the server's users or
// administrators group (agsusers, agsadmin); the admin interface needs the administrators group. No identity means
// the caller's own process account, which the server trusts.
using System;
using System.Collections.Specialized;
using ESRI.ArcGIS.Server;
using GisServer;
using WindowsHost;

namespace ESRI.ArcGIS.ADF.Connection.AGS
{
    public partial class AGSServerConnection : IDisposable
    {
        private string host;
        private Identity identity;
        private ServerStore store;

        public AGSServerConnection(string host, Identity identity, bool connect)
        {
            this.host = host;
            this.identity = identity;
            if (connect)
                Connect();
        }

        private void Connect()
        {
            ServerStore opened = ServerStore.Open();
            opened.EnsureOnline();
            if (identity != null && !(HostAccounts.ValidateLogon(identity.UserName, identity.Password, identity.Domain) &&
                (IsMember("agsusers") || IsMember("agsadmin"))))
                throw new UnauthorizedAccessException("The user '" + identity.UserName + "' cannot connect to the GIS server " + host + ".");
            store = opened;
        }

        private bool IsMember(string group)
        {
            return identity == null || Array.Exists(HostAccounts.GetGroups(identity.UserName, identity.Domain),
                g => string.Equals(g.Trim(), group, StringComparison.OrdinalIgnoreCase));
        }

        private ServerStore Store
        {
            get
            {
                if (store == null)
                    throw new InvalidOperationException("Not connected to the GIS server " + host + ".");
                return store;
            }
        }

        public IServerObjectManager ServerObjectManager
        {
            get { return new ServerObjectManager(Store); }
        }

        public IServerObjectAdmin ServerObjectAdmin
        {
            get
            {
                ServerStore connected = Store;
                if (!IsMember("agsadmin"))
                    throw new UnauthorizedAccessException("The user '" + identity.UserName + "' is not an administrator of the GIS server.");
                return new ServerObjectAdmin(connected);
            }
        }

        /// <summary>The type names of a service's enabled extensions (MobileServer, KmlServer, WMSServer ...).</summary>
        public StringCollection GetExtensionsForServerObject(string name, string typeName)
        {
            StringCollection names = new StringCollection();
            ServiceConfiguration service = Store.GetService(name, typeName);
            if (service != null)
                foreach (ServiceExtension extension in service.Extensions)
                    if (extension.Enabled)
                        names.Add(extension.TypeName);
            return names;
        }

        public void Dispose()
        {
            store = null;
        }
    }
}
