// Stand-in for the maker's Map control. The manager only names the type (to read this library's version); a drawn
// map is not part of the stand-in.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class Map : WebControl
    {
        public Map() : base(System.Web.UI.HtmlTextWriterTag.Div) { }
    }
}
