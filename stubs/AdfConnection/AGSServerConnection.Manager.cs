// Stand-in for the maker's AGSServerConnection (see AGSServerConnection.cs): a connection made without arguments
// and pointed at a host, and whether it is connected. The stand-in's server answers on this machine only: a
// connection to another host fails as an unreachable server does.
using System;
using System.Net;

namespace ESRI.ArcGIS.ADF.Connection.AGS
{
    public partial class AGSServerConnection
    {
        public AGSServerConnection()
        {
        }

        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        public Identity Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public bool IsConnected
        {
            get { return store != null; }
        }

        /// <summary>Connects to the host's server; with authentication, as the identity (or the process's user).</summary>
        public void Connect(bool useAuthentication)
        {
            if (!IsThisMachine(host))
                throw new System.Net.Sockets.SocketException(11001);
            Connect();
        }

        private static bool IsThisMachine(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            IPAddress address;
            return string.Equals(name, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(name, out address) && IPAddress.IsLoopback(address));
        }
    }
}

namespace ESRI.ArcGIS.ADF.Connection.Local
{
    /// <summary>The local connection namespace, which the manager imports but takes no type from.</summary>
    internal static class NamespaceMarker
    {
    }
}
