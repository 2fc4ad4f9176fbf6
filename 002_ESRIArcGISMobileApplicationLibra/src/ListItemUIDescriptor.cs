using System.Collections;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Implementation of the <see cref="IListItemUIDescriptor"/> interface for a list of
    /// <see cref="EsriListViewItem"/> objects or strings: an item gives its text, secondary lines and
    /// images; a string is its own text and has no secondary lines.
    /// </summary>
    internal class ListItemUIDescriptor : IListItemUIDescriptor
    {
        private readonly IList m_items;
        private bool m_hasConsistentRowCount;

        public ListItemUIDescriptor(IList items)
        {
            m_items = items;
        }

        public string GetText(int index)
        {
            object item = m_items[index];
            EsriListViewItem listItem = item as EsriListViewItem;
            if (listItem != null)
                return listItem.Text;
            return item == null ? string.Empty : item.ToString();
        }

        public int GetSecondaryRowCount(int index)
        {
            EsriListViewItem listItem = m_items[index] as EsriListViewItem;
            return listItem == null ? 0 : listItem.SecondaryStrings.Count;
        }

        public string GetSecondaryText(int index, int row)
        {
            EsriListViewItem listItem = m_items[index] as EsriListViewItem;
            return listItem == null ? string.Empty : listItem.SecondaryStrings[row];
        }

        public Bitmap GetImage(int index)
        {
            EsriListViewItem listItem = m_items[index] as EsriListViewItem;
            return listItem == null ? null : listItem.Image;
        }

        public Bitmap GetHighlightImage(int index)
        {
            EsriListViewItem listItem = m_items[index] as EsriListViewItem;
            return listItem == null ? null : listItem.HighlightImage;
        }

        public object GetValue(int index)
        {
            return m_items[index];
        }

        /// <summary>
        /// Whether every item has the same number of secondary lines. The items are free to differ,
        /// so this is false unless the page that fills the list says otherwise.
        /// </summary>
        public bool HasConsistentRowCount
        {
            get { return m_hasConsistentRowCount; }
            set { m_hasConsistentRowCount = value; }
        }
    }
}
