// Stand-in for the maker's map resource manager and overview map controls: the page's list of map resources (the
// resource items its map and overview map draw), as a web page's markup declares them (called members only).
using System.Collections.Generic;
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class MapResourceManager : Control
    {
        private readonly List<MapResourceItem> resourceItems = new List<MapResourceItem>();

        public List<MapResourceItem> ResourceItems
        {
            get { return resourceItems; }
        }
    }

    public class OverviewMap : System.Web.UI.WebControls.WebControl
    {
        public string Map { get; set; }
        public string MapResourceManager { get; set; }
        public string OverviewMapResource { get; set; }
    }
}
