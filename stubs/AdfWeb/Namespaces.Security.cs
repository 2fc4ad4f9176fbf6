// Stand-in for more namespaces of the maker's web framework that the manager's security controls import but take
// no type from: one marker type each, so that the imports resolve.
namespace ESRI.ArcGIS.ADF.Web.Discovery { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Display { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Display.Services { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Authorization { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.Geometry { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Geometry { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Services { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.WebForms { internal static class NamespaceMarker { } }
