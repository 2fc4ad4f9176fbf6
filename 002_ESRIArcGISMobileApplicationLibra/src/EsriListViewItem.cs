using System.Collections.Generic;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// An item of an EsriListView that is not bound to a data source: its text, the secondary lines
    /// shown under it, and its images.
    /// </summary>
    internal class EsriListViewItem
    {
        private readonly List<string> m_secondaryStrings = new List<string>();

        public EsriListViewItem()
        {
        }

        public EsriListViewItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>The lines shown under the text, in order.</summary>
        public List<string> SecondaryStrings
        {
            get { return m_secondaryStrings; }
        }

        public Bitmap Image { get; set; }

        /// <summary>The image shown while the item is selected.</summary>
        public Bitmap HighlightImage { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
