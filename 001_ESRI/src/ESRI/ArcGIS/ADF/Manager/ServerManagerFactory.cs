/*
 * Hands out one ArcGIS server manager object under many interface views and shares it across
 * requests. The first getter call fills the static serverManager field, taking the object from
 * application state or building it there for a host given by the caller or read from session
 * state. Every getter then casts that same object to the interface asked for, and returns null
 * when the object does not implement it. Once the field is set, later host arguments and later
 * changes to application or session state no longer affect which object is returned.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    using System;
    using System.Web;

    public abstract class ServerManagerFactory
    {
        /// <summary>
        /// Filled once by EnsureRemoteServerManagerObject and not reassigned or cleared anywhere in
        /// this class.
        /// </summary>
        private static object serverManager = null;
        /// <summary>
        /// Guards creation of the application-state entry so concurrent first requests build only
        /// one manager.
        /// </summary>
        private static object lockObject = new object();

        protected ServerManagerFactory()
        {
        }

        public static global::IArcGISServerManager GetArcGISServerManager()
        {
            // A null host makes the first build read the host from session state instead.
            return GetArcGISServerManager(null);
        }

        public static global::IArcGISServerManager GetArcGISServerManager(string host)
        {
            EnsureRemoteServerManagerObject(host);
            return serverManager as global::IArcGISServerManager;
        }

        public static global::IFolderManager GetFolderManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IFolderManager;
        }

        public static global::IServicesManager GetServicesManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IServicesManager;
        }

        public static global::IExtensionManager GetExtensionManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IExtensionManager;
        }

        public static global::IServerDirectoryManager GetServerDirectoryManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IServerDirectoryManager;
        }

        public static global::IDirectoryManager GetDirectoryManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IDirectoryManager;
        }

        public static global::IHostMachinesManager GetHostMachinesManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IHostMachinesManager;
        }

        public static global::ILogRecordsManager GetLogRecordsManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::ILogRecordsManager;
        }

        public static global::IFileSystemQueryManager GetFileSystemQueryManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IFileSystemQueryManager;
        }

        public static global::IImageServerManager GetImageServerManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IImageServerManager;
        }

        public static global::IMapServicesCacheManager GetMapServicesCacheManager()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IMapServicesCacheManager;
        }

        public static global::IMapDocumentInfoProvider GetMapDocumentInfoProvider()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IMapDocumentInfoProvider;
        }

        public static global::ILocatorInfoProvider GetLocatorInfoProvider()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::ILocatorInfoProvider;
        }

        public static global::IGeodatabaseInfoProvider GetGeodatabaseInfoProvider()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IGeodatabaseInfoProvider;
        }

        public static global::ILayerInfoProvider GetLayerInfoProvider()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::ILayerInfoProvider;
        }

        public static global::IServerObjectTypeFileExtensionsProvider GetFileExtensionProvider()
        {
            EnsureRemoteServerManagerObject();
            return serverManager as global::IServerObjectTypeFileExtensionsProvider;
        }

        public static string GetSOMServerHost()
        {
            // Needs a current HTTP context with session state; a missing or empty entry is
            // reported as an expired session.
            string host = HttpContext.Current.Session["ArcGISServer"] as string;
            if (string.IsNullOrEmpty(host))
                throw new ApplicationException("Session has expired. Session variable for ArcGISServer couldn't be retrieved");
            return host;
        }

        private static object GetRemoteServerManagerObject()
        {
            return GetRemoteServerManagerObject(null);
        }

        /// <summary>
        /// The manager kept in application state, made there first if it has none.
        /// </summary>
        private static object GetRemoteServerManagerObject(string host)
        {
            object manager = HttpContext.Current.Application["ArcGISServerManager"];
            if (manager == null)
            {
                // Double-checked: the entry is read again under the lock because another request
                // may have stored a manager between the first read and taking the lock.
                lock (lockObject)
                {
                    manager = HttpContext.Current.Application["ArcGISServerManager"];
                    if (manager == null)
                    {
                        // The host is used only here, when no manager exists yet; an existing
                        // manager is reused whatever host is passed.
                        if (string.IsNullOrEmpty(host))
                            host = GetSOMServerHost();
                        manager = new ESRI.ArcGIS.ServerManager.ArcGISServerManager(host);
                        HttpContext.Current.Application["ArcGISServerManager"] = manager;
                    }
                }
            }
            return manager;
        }

        private static void EnsureRemoteServerManagerObject()
        {
            EnsureRemoteServerManagerObject(null);
        }

        private static void EnsureRemoteServerManagerObject(string host)
        {
            // Threads racing past this check still end up with the same object, because
            // GetRemoteServerManagerObject stores and reads it under the lock.
            if (serverManager == null)
                serverManager = GetRemoteServerManagerObject(host);
        }
    }
}
