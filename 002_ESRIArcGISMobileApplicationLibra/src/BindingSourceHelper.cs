using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Represents a helper class for containing useful methods
    /// for extracting display member text and bitmaps from a 
    /// binding source object for a given row.
    /// </summary>
    internal class BindingSourceHelper
    {
        private BindingSource m_bindingSource;
        private string m_displayMember;
        private string m_bitmapDisplayMember;
        private PropertyDescriptorCollection m_propertyDescriptors;
        private PropertyDescriptor m_displayMemberProperty;
        private PropertyDescriptor m_bitmapDisplayMemberProperty;

        /// <summary>
        /// Initializes an instance of the BindingSourceHelper class.
        /// </summary>
        /// <param name="bindingSource">The binding source object.</param>
        /// <param name="esriTreeView">The tree view to obtain the rows form.</param>
        public BindingSourceHelper(BindingSource bindingSource, EsriTreeView esriTreeView)
        {
            if (bindingSource == null)
            {
                throw new ArgumentNullException("bindingSource");
            }

            if (esriTreeView == null)
            {
                throw new ArgumentNullException("esriTreeView");
            }

            m_bindingSource = bindingSource;
            m_displayMember = esriTreeView.DisplayMember;
            m_bitmapDisplayMember = esriTreeView.BitmapDisplayMember;   
         
            // Property descriptors are read once here, so columns added to the source later are
            // not seen.
            m_propertyDescriptors = m_bindingSource.GetItemProperties(null);
            m_displayMemberProperty = m_propertyDescriptors[m_displayMember];

            // The bitmap member is optional. Without it, GetBitmap always returns null.
            if (m_bitmapDisplayMember != null)
            {
                m_bitmapDisplayMemberProperty = m_propertyDescriptors[m_bitmapDisplayMember];
            }
        }

        /// <summary>
        /// Gets the display member text from the specified row.
        /// </summary>
        /// <param name="dataItem">The row.</param>
        /// <returns>The display text.</returns>
        public string GetText(object dataItem)
        {
            object value = m_displayMemberProperty.GetValue(dataItem);

            if (value == null)
            {
                return string.Empty;
            }

            string text = value.ToString();

            // Only the first line is shown. For example, "Oak\r\nTree" gives "Oak".
            if (text.IndexOf('\r') >= 0)
            {
                return text.Substring(0, text.IndexOf('\r'));
            }

            return text;
        }

        /// <summary>
        /// Gets the bitmap display member from the specified row.
        /// </summary>
        /// <param name="dataItem">The row.</param>
        /// <returns>The bitmap.</returns>
        public Bitmap GetBitmap(object dataItem)
        {
            if (m_bitmapDisplayMemberProperty == null)
            {
                return null;
            }

            // A value that is not a Bitmap also gives null.
            return m_bitmapDisplayMemberProperty.GetValue(dataItem) as Bitmap;
        }

        /// <summary>
        /// Obtains the text to display for grouping.
        /// </summary>
        /// <param name="dataItem">The row.</param>
        /// <returns>The text to display for grouping.</returns>
        /// <remarks>
        /// Returns null if grouping is not used.
        /// </remarks>
        public string GetGroupText(object dataItem)
        {
            // Grouping applies only when the source is sorted. The group key is the first sort
            // property.
            if (string.IsNullOrEmpty(m_bindingSource.Sort))
            {
                return null;  
            }

            // The property name ends at the first space or the first comma, whichever comes first.
            // For example, "Name DESC, Id" gives "Name", "Type,Name" gives "Type", and "Name" is
            // used whole.
            int first = m_bindingSource.Sort.IndexOf(" ");
            int second = m_bindingSource.Sort.IndexOf(",");

            int length = first;
            if ((second >= 0 && second < length) || (length < 0))
            {
                length = second;
            }

            string propertyName = string.Empty;
            // If the sort string starts with a space or comma, length is 0 and the whole string is
            // used as the name.
            if (length > 0)
            {
                propertyName = m_bindingSource.Sort.Substring(0, length);
            }
            else
            {
                propertyName = m_bindingSource.Sort;
            }

            PropertyDescriptor propertyDescriptor = m_propertyDescriptors[propertyName];

            // An unknown property name returns null, the same result as no grouping.
            if (propertyDescriptor == null)
            {
                return null;
            }

            object value = propertyDescriptor.GetValue(dataItem);

            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }
    }
}
