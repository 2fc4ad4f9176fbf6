using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The manager's connection to the GIS server on a host: one object per application (see
    /// ServerManagerFactory) that answers every administration interface the manager's pages use. The
    /// server's services, folders, machines, directories, log and settings are read and written in its
    /// store; a server that is offline or on another host fails every call with NoSOMConnectionException,
    /// except the status, which then answers offline.
    /// </summary>
    public partial class ArcGISServerManager : ServerManagerBase, IArcGISServerManager
    {
        private readonly string _host;

        public ArcGISServerManager(string host)
        {
            _host = host;
        }

        public string Host
        {
            get { return _host; }
        }

        /// <summary>The server reaches only this machine's store: its names and loopback addresses.</summary>
        private bool IsThisMachine
        {
            get
            {
                if (string.IsNullOrEmpty(_host))
                    return false;
                string host = _host.Trim();
                if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
                    return true;
                IPAddress address;
                return IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address);
            }
        }

        /// <summary>The store of the server, once the server is known to be reachable and online.</summary>
        protected ServerStore Store
        {
            get
            {
                if (!IsThisMachine)
                    throw new NoSOMConnectionException(string.Format("The GIS server on {0} could not be reached.", _host));
                ServerStore store = ServerStore.Open();
                try
                {
                    store.EnsureOnline();
                }
                catch (SocketException)
                {
                    throw new NoSOMConnectionException(string.Format("The GIS server on {0} is not running.", _host));
                }
                return store;
            }
        }

        #region IArcGISServerManager

        public IServerInfo GetServerInfo()
        {
            return GetServerInfo(true, true, true);
        }

        public IServerInfo GetServerInfo(bool getServices, bool getFolders, bool getMachines)
        {
            ServerStore store = Store;
            ServerState state = store.State;
            ServerInfo info = new ServerInfo(_host);
            info.StartTime = store.StartTime;
            info.LogPath = store.Resolve(state.LogPath);
            info.LogLevel = state.LogLevel;
            info.LogSize = state.LogSize;
            info.ConfigurationStartTimeout = IntProperty(state.Properties, "ConfigurationStartTimeout", 300);
            info.EngineContextTimeout = IntProperty(state.Properties, "EngineContextTimeout", 60);
            List<ServiceConfiguration> services = store.GetAllServices();
            info.ServiceCount = services.Count;
            if (getServices)
                info.Services = services.ConvertAll(s => (IServiceInfo)ToServiceInfo(s)).ToArray();
            if (getFolders)
                info.Folders = store.GetFolders();
            if (getMachines)
                info.Machines = GetMachines();
            return info;
        }

        /// <summary>Online or offline as the server's store says; an unreachable host is offline.</summary>
        public ISOMServerStatus GetServerStatus()
        {
            if (!IsThisMachine)
                return new SOMServerStatus(SOMServerStatusEnum.Offline, DateTime.MinValue);
            ServerStore store = ServerStore.Open();
            bool online = store.IsOnline;
            return new SOMServerStatus(online ? SOMServerStatusEnum.Online : SOMServerStatusEnum.Offline,
                online ? store.StartTime : DateTime.MinValue);
        }

        public void ValidateConnectionToSOM()
        {
            ServerStore store = Store;
        }

        public string GetServerEdition()
        {
            return Store.ServerEdition;
        }

        public string GetServerLevel()
        {
            return Store.ServerLevel;
        }

        /// <summary>The imagery account the server keeps: its status (0 when a licence is set up) and credentials.</summary>
        public void GetVEAccountDetails(out int veStatus, out string userName, out string password)
        {
            List<NameValue> properties = Store.State.Properties;
            veStatus = IntProperty(properties, "VEStatus", -1);
            userName = NameValue.Get(properties, "VEUsername");
            password = NameValue.Get(properties, "VEPassword");
        }

        #endregion

        private static int IntProperty(List<NameValue> properties, string name, int defaultValue)
        {
            int value;
            return int.TryParse(NameValue.Get(properties, name), out value) ? value : defaultValue;
        }

        private static NameValueCollection ToCollection(List<NameValue> list)
        {
            NameValueCollection collection = new NameValueCollection();
            foreach (NameValue item in list)
                collection[item.Name] = item.Value;
            return collection;
        }

        private static List<NameValue> ToList(NameValueCollection collection)
        {
            List<NameValue> list = new List<NameValue>();
            if (collection != null)
                foreach (string name in collection.Keys)
                    if (name != null && collection[name] != null)
                        list.Add(new NameValue { Name = name, Value = collection[name] });
            return list;
        }
    }
}
