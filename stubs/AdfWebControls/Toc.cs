// Stand-in for the maker's Toc (table of contents of a map's layers): the settings the manager's configurator edits.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public enum TocType
    {
        HierarchicalTree,
        ListOfLayers
    }

    public class Toc : WebControl
    {
        public Toc() : base(System.Web.UI.HtmlTextWriterTag.Div)
        {
            ShowLayerCheckBoxes = true;
        }

        public bool ShowLayerCheckBoxes { get; set; }
        public bool ShowResourceCheckBoxes { get; set; }
        public int ExpandDepth { get; set; }
        public TocType TocType { get; set; }
        public string BuddyControl { get; set; }
    }
}
