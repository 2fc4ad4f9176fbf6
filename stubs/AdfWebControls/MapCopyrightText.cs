// Stand-in for the maker's MapCopyrightText: a map's copyright line, with the text of the callout it opens.
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class MapCopyrightText : WebControl
    {
        public MapCopyrightText() : base(System.Web.UI.HtmlTextWriterTag.Div) { }

        /// <summary>The short text shown on the map.</summary>
        public string Text { get; set; }

        /// <summary>The full copyright text.</summary>
        public string CopyrightText { get; set; }

        public string BuddyControl { get; set; }

        /// <summary>The map whose copyright it shows.</summary>
        public string Map { get; set; }

        /// <summary>The title of the callout that shows the full text.</summary>
        public string CalloutWindowTitleText { get; set; }
    }
}
