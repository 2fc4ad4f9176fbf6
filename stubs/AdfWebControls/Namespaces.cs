// Stand-in for namespaces of the maker's web controls that the manager's pages import but take no type from: one
// marker type each, so that the imports resolve.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Common { internal static class NamespaceMarker { } }
namespace ESRI.ArcGIS.ADF.Web.UI.WebNavigation { internal static class NamespaceMarker { } }
