// Namespaces of the manager's own library that its pages import but take no type from (the application builder's
// UI and web-server-manager namespaces, the manager's logging, framework and configurators): one marker type each,
// so that the imports resolve.
namespace ESRI.ArcGIS.ADF.ApplicationBuilder.UI { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.ApplicationBuilder.WebServerManager { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Manager.Logging { internal static class NamespaceMarker { } }
namespace Manager_Framework { internal static class NamespaceMarker { } }
namespace WebConfigurator { internal static class NamespaceMarker { } }
