// Stand-in for namespaces of the maker's core library that the manager's pages import but take no type from: one
// marker type each, so that the imports resolve.
namespace ESRI.ArcGIS.ADF.Exceptions { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.ServicesDirectory { internal static class NamespaceMarker { } }
