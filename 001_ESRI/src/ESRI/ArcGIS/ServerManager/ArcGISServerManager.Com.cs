/*
 * Exposes permissions, image server host registration, map cache tiling and extension settings
 * panels over the server's object API. Every call opens a new AGSServerConnection through Connect
 * and passes its admin and object manager to a new PermissionsManager, ImageServerManager or
 * MapServicesCacheManager, so no connection or helper object is kept between calls. Extension
 * panels are built only for extension type names listed in Configurators. For those, a server
 * context is created, passed to the configurator and released in a finally block, whether or not
 * the configurator throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// What the server manager does through the server's object API (a connection to the server):
    /// permissions, the image server host, map caches, and the settings panels of server object
    /// extensions.
    /// </summary>
    public partial class ArcGISServerManager : IPermissionsManager, IImageServerManager, IMapServicesCacheManager
    {
        /// <summary>
        /// Extension type names that have a settings panel, matched without regard to case, so
        /// "kmlserver" also finds the KML configurator. Any other extension gets an empty panel,
        /// and saving it returns its properties unchanged.
        /// </summary>
        private static readonly Dictionary<string, Type> Configurators = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "KmlServer", typeof(KmlExtensionConfigurator) },
            { "WFSServer", typeof(WFSExtensionConfigurator) }
        };

        /// <summary>The server's administration and object manager, through a connection to the host.</summary>
        private void Connect(out IServerObjectAdmin2 admin, out IServerObjectManager2 manager)
        {
            GisServer.ServerStore store = Store;
            // A new connection is made on each call; nothing here caches it.
            AGSServerConnection connection = new AGSServerConnection(_host, null, true);
            // Both casts require the connection's objects to implement the version 2 interfaces;
            // if they do not, an InvalidCastException is thrown before any manager is built.
            admin = (IServerObjectAdmin2)connection.ServerObjectAdmin;
            manager = (IServerObjectManager2)connection.ServerObjectManager;
        }

        /// <summary>
        /// Built anew on every get, so two permission calls in a row open two connections and use
        /// two separate PermissionsManager objects.
        /// </summary>
        private PermissionsManager Permissions
        {
            get
            {
                IServerObjectAdmin2 admin; IServerObjectManager2 manager;
                Connect(out admin, out manager);
                return new PermissionsManager(admin, manager);
            }
        }

        private ImageServerManager ImageServer
        {
            get
            {
                IServerObjectAdmin2 admin; IServerObjectManager2 manager;
                Connect(out admin, out manager);
                return new ImageServerManager(admin, manager);
            }
        }

        private MapServicesCacheManager Cache
        {
            get
            {
                IServerObjectAdmin2 admin; IServerObjectManager2 manager;
                Connect(out admin, out manager);
                return new MapServicesCacheManager(admin, manager);
            }
        }

        #region IPermissionsManager

        /// <summary>
        /// Each member of this region forwards its arguments unchanged to a fresh
        /// PermissionsManager; results and exceptions come straight from it.
        /// </summary>
        public void AllowPermission(string principal, string resource, string operation) { Permissions.AllowPermission(principal, resource, operation); }
        public void DenyPermission(string principal, string resource, string operation) { Permissions.DenyPermission(principal, resource, operation); }
        public bool CheckPermission(string principal, string resource, string operation) { return Permissions.CheckPermission(principal, resource, operation); }
        public string[] GetPrincipalsWithPermissionOnResource(string resource, string operation) { return Permissions.GetPrincipalsWithPermissionOnResource(resource, operation); }
        public bool CheckForDescendantsWithDifferentPermissions(string principal, string resource, string operation) { return Permissions.CheckForDescendantsWithDifferentPermissions(principal, resource, operation); }
        public bool IsSecurityEnabled() { return Permissions.IsSecurityEnabled(); }
        public void EnableSecurity(bool enableSecurity) { Permissions.EnableSecurity(enableSecurity); }

        #endregion

        #region IImageServerManager

        /// <summary>
        /// Same pattern as the permissions region: a fresh ImageServerManager per call, with the
        /// status text filled in by that manager.
        /// </summary>
        public bool IsImageServerHostRegistered() { return ImageServer.IsImageServerHostRegistered(); }
        public IImageServerHost GetRegisteredImageServerHostDetails() { return ImageServer.GetRegisteredImageServerHostDetails(); }
        public bool RegisterImageServerHost(string host, int port, out string status) { return ImageServer.RegisterImageServerHost(host, port, out status); }
        public bool UnRegisterImageServerHost(string host, out string status) { return ImageServer.UnRegisterImageServerHost(host, out status); }

        #endregion

        #region IMapServicesCacheManager

        /// <summary>
        /// Both out flags are set by the cache manager, not here; this class only forwards them.
        /// </summary>
        public ITilingSchemeInfo GetTilingSchemeInfoForMapService(string serviceName, out bool hasServiceBeenCached, out bool isIgnoringCache, bool retrieveLayers)
        {
            return Cache.GetTilingSchemeInfoForMapService(serviceName, out hasServiceBeenCached, out isIgnoringCache, retrieveLayers);
        }

        public ITilingSchemeInfo GetTilingSchemeInfoFromXmlFile(string filePath) { return Cache.GetTilingSchemeInfoFromXmlFile(filePath); }

        public bool WriteCacheStateProperties(string serviceName, string cacheDirectory, ITilingSchemeInfo info, out string status)
        {
            return Cache.WriteCacheStateProperties(serviceName, cacheDirectory, info, out status);
        }

        public bool CanLoadTilingSchemeFromMatchingMapService(string serviceName, string serviceToBeMatched, out string status)
        {
            return Cache.CanLoadTilingSchemeFromMatchingMapService(serviceName, serviceToBeMatched, out status);
        }

        public List<double> GetSuggestedCacheLevels(string serviceName, int numLevels) { return Cache.GetSuggestedCacheLevels(serviceName, numLevels); }
        public bool HasValidProjection(string serviceName, string schemeType) { return Cache.HasValidProjection(serviceName, schemeType); }

        #endregion

        #region Extension settings panels

        /// <summary>The settings panel of an extension that has one (KML, WFS); an empty panel otherwise.</summary>
        public ExtensionPropertiesMessage GetExtensionPropertyPanelHTML(IExtensionInfo exInfo, bool isEnabled, string serviceEndPoint, string serviceName, string serviceTypeName)
        {
            ExtensionPropertiesMessage message = new ExtensionPropertiesMessage();
            // Set before the configurator check, so callers get a non-null id list even for an
            // extension without a panel.
            message.ids = new List<string>();
            IServerObjectExtensionConfigurator configurator = ConfiguratorOf(exInfo);
            // With no configurator the panel is empty strings rather than null, and no connection
            // or server context is opened.
            if (configurator == null)
            {
                message.html = string.Empty;
                message.javascript = string.Empty;
                return message;
            }
            IServerObjectAdmin2 admin; IServerObjectManager2 manager;
            Connect(out admin, out manager);
            // Created only once a configurator was found. It must be released, which the finally
            // block does even if LoadConfigurator throws.
            IServerContext context = manager.CreateServerContext(null, null);
            try
            {
                // When no service matches, the configurator receives an empty property collection
                // instead of null, the same as for a service that does not exist yet.
                IServiceInfo service = GetService(serviceName, serviceTypeName);
                message.html = configurator.LoadConfigurator(context, service == null ? new NameValueCollection() : service.Properties,
                    exInfo.Properties, exInfo.Info, isEnabled, serviceEndPoint, serviceName);
                // The script and element ids are read after LoadConfigurator, which fills them in
                // for the html it has just built.
                message.javascript = configurator.SupportingJavaScript;
                message.ids = configurator.HtmlElementIds;
            }
            finally
            {
                context.ReleaseContext();
            }
            return message;
        }

        /// <summary>The extension's properties from the posted settings panel; its info properties in infoProps.</summary>
        public NameValueCollection SaveExtensionPropertyPanel(IExtensionInfo exInfo, bool isEnabled, NameValueCollection request, out NameValueCollection infoProps, string servicesEndPoint, string serviceName, string serviceTypeName)
        {
            IServerObjectExtensionConfigurator configurator = ConfiguratorOf(exInfo);
            if (configurator == null)
            {
                // Without a configurator the posted request is ignored, and the extension's
                // current info and properties are returned as they are.
                infoProps = exInfo.Info;
                return exInfo.Properties;
            }
            IServerObjectAdmin2 admin; IServerObjectManager2 manager;
            Connect(out admin, out manager);
            IServerContext context = manager.CreateServerContext(null, null);
            try
            {
                NameValueCollection properties;
                // The return inside try still runs the finally, so the context is released only
                // after the configurator has filled both collections.
                configurator.SaveProperties(context, request, isEnabled, out properties, out infoProps);
                return properties;
            }
            finally
            {
                context.ReleaseContext();
            }
        }

        private static IServerObjectExtensionConfigurator ConfiguratorOf(IExtensionInfo exInfo)
        {
            Type type;
            // Creates a new configurator for every call; the true argument lets Activator use a
            // non-public parameterless constructor. An unknown type name gives null, which both
            // callers treat as an extension with no panel.
            return Configurators.TryGetValue(exInfo.TypeName, out type) ? (IServerObjectExtensionConfigurator)Activator.CreateInstance(type, true) : null;
        }

        #endregion
    }
}
