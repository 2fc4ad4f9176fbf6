// Stand-in for namespaces of the GIS server's object API that the manager's files import but take no type from
// (geoprocessing, geodatabase, display): one marker type each, so that the imports resolve.
namespace ESRI.ArcGIS.Geoprocessing { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.Geodatabase { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.Display { internal static class NamespaceMarker { } }
