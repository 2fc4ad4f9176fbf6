// Stand-in for namespaces of the maker's web framework that the manager's files import but take no type from
// (geodatabase, utilities, migration, graphics, templates, rendering, other data source kinds): one marker type
// each, so that the imports resolve.
namespace ESRI.ArcGIS.ADF.Web.Geodatabase { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Utilities { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Migration { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.Geodatabase { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Resources { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Display.Graphics { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Templates { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.Rendering { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.Local { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.Raster { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.Graphics { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.ImageServices { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.DataSources.GeometryServices { internal static class NamespaceMarker { } }
