using System;
using System.Collections.Generic;
using System.IO;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The server's file system as the file browsers see it. The server's shares are its input
    /// directories (local folders stand in for network shares); relative paths are the store's.
    /// </summary>
    public partial class ArcGISServerManager : IFileSystemQueryManager
    {
        public string[] GetShares(string server)
        {
            ServerStore store = Store;
            List<string> shares = new List<string>();
            foreach (ServerDirectory directory in DirectoriesOf(store, true))
                shares.Add(store.Resolve(directory.Path));
            return shares.ToArray();
        }

        public string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(LocalPath(path));
        }

        /// <summary>The files of a folder with one of the extensions (".mxd"); no extensions gives every file.</summary>
        public string[] GetFiles(string path, string[] fileExts)
        {
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(LocalPath(path)))
                if (fileExts == null || fileExts.Length == 0 ||
                    Array.Exists(fileExts, e => string.Equals("." + e.TrimStart('.'), Path.GetExtension(file), StringComparison.OrdinalIgnoreCase)))
                    files.Add(file);
            return files.ToArray();
        }

        /// <summary>A folder as the browsers name it, on this host: a UNC path "\\host\share\..." (whose share is a local
        /// folder here), a local path, or one relative to the store.</summary>
        private string LocalPath(string path)
        {
            if (path.StartsWith(@"\\"))
            {
                int share = path.IndexOf('\\', 2);
                path = share < 0 ? string.Empty : path.Substring(share + 1);
            }
            return Store.Resolve(path.TrimEnd('\\'));
        }

        public string GetCurrentDomainName()
        {
            ServerStore store = Store;
            return WindowsHost.HostAccounts.DomainName;
        }

        /// <summary>The servers of the domain: the server's own host.</summary>
        public string[] GetServers(string domain)
        {
            ServerStore store = Store;
            return string.Equals(domain, WindowsHost.HostAccounts.DomainName, StringComparison.OrdinalIgnoreCase)
                ? new string[] { Environment.MachineName } : new string[0];
        }
    }
}
