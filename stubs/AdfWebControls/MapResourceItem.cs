// Stand-in for the maker's resource items of a web page's resource managers: a named GIS resource (a map service
// of a GIS server, ...) that a map control draws (called members only).
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class GISResourceItem
    {
        public string Name { get; set; }

        public virtual void DisposeResource() { }
    }

    public class MapResourceItem : GISResourceItem
    {
        /// <summary>The resource's definition: its data source, resource name and data source type.</summary>
        public string Definition { get; set; }
    }
}
