// Stand-in for the maker's SOAP proxy of the server's catalog (Catalog): the catalog end point itself, listing the
// store's folders and the started, web-enabled services of a folder. Folders that need a secure connection are
// named by the server property "SSLFolders" (comma-separated).
using System;
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class Catalog : IDisposable
    {
        private ServerStore store;

        protected Catalog() { }

        public static Catalog Create(string serverName, Identity identity)
        {
            return new Catalog();
        }

        private ServerStore Store
        {
            get
            {
                if (store == null)
                {
                    ServerStore opened = ServerStore.Open();
                    opened.EnsureOnline();
                    store = opened;
                }
                return store;
            }
        }

        /// <summary>The names of the folders under the root.</summary>
        public string[] GetFolders()
        {
            return Store.GetFolders();
        }

        /// <summary>The names of the folders whose services are given over secure connections only.</summary>
        public string[] GetSSLFolders()
        {
            List<string> names = new List<string>();
            foreach (string name in (NameValue.Get(Store.State.Properties, "SSLFolders") ?? "").Split(','))
                if (name.Trim().Length > 0)
                    names.Add(name.Trim());
            return names.ToArray();
        }

        /// <summary>The started, web-enabled services of a folder ("" the root), with folder-qualified names.</summary>
        public ServiceDescription[] GetServiceDescriptions(string folder)
        {
            if (!Store.FolderExists(folder))
                throw new System.Web.Services.Protocols.SoapException("The folder '" + folder + "' does not exist.",
                    System.Web.Services.Protocols.SoapException.ServerFaultCode);
            List<ServiceDescription> services = new List<ServiceDescription>();
            foreach (ServiceConfiguration service in Store.GetServices(folder))
                if (service.Status == "Started" && NameValue.Get(service.Info, "WebEnabled") != "false")
                {
                    services.Add(new ServiceDescription { Name = service.Name, Type = service.Type, Description = service.Description });
                    // A map service's network analysis extension is a service of its own type in the catalog.
                    ServiceExtension network = service.Type == "MapServer" ? service.FindExtension("NAServer") : null;
                    if (network != null && network.Enabled)
                        services.Add(new ServiceDescription { Name = service.Name, Type = "NAServer", Description = service.Description });
                }
            return services.ToArray();
        }

        /// <summary>The started, web-enabled services of every folder, with each map service's mobile server (a
        /// service of type MobileServer of its own).</summary>
        public ServiceDescription[] GetServiceDescriptions()
        {
            List<ServiceDescription> services = new List<ServiceDescription>(GetServiceDescriptions(""));
            foreach (string folder in GetFolders())
                services.AddRange(GetServiceDescriptions(folder));
            foreach (ServiceDescription map in services.ToArray())
            {
                ServiceConfiguration service = map.Type == "MapServer" ? Store.GetService(map.Name, map.Type) : null;
                ServiceExtension mobile = service == null ? null : service.FindExtension("MobileServer");
                if (mobile != null && mobile.Enabled)
                    services.Add(new ServiceDescription { Name = map.Name, Type = "MobileServer", Description = map.Description });
            }
            return services.ToArray();
        }

        /// <summary>Whether the services need a token: the store names a token service (its "TokenServiceUrl").</summary>
        public bool RequiresTokens()
        {
            return Store.TokenServiceUrl != null;
        }

        /// <summary>The message formats the catalog's services speak: SOAP and binary.</summary>
        public esriServiceCatalogMessageFormat GetMessageFormats()
        {
            return esriServiceCatalogMessageFormat.esriSCMFSoapOrBin;
        }

        public void Dispose()
        {
            store = null;
        }
    }
}
