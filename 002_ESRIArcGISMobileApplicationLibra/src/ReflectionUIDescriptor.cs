/*
 * Supplies text, images and values for list rows by reading public properties, named by strings,
 * from the items of an EsriListView. The constructor copies the member names and the Items
 * reference. Every getter indexes that list and uses reflection to fetch the named property from
 * the item's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Implementation of the <see cref="IListItemUIDescriptor"/> interface that uses reflection to resolve
    /// the values for where the source is an <see cref="IList"/>.
    /// </summary>
    internal class ReflectionUIDescriptor : IListItemUIDescriptor
    {
        #region ivars

        private string m_displayMember;
        private List<string> m_selectedItemDisplayMembers;

        private string m_imageDisplayMember;
        private string m_highlightImageDisplayMember;

        private IList m_items;

        #endregion // ivars

        #region constructors

        /// <summary>
        /// Reads the view's settings once; later changes to the view's member names are not seen by
        /// this instance.
        /// </summary>
        public ReflectionUIDescriptor(EsriListView esriListView)
        {
            m_displayMember = esriListView.DisplayMember;
            m_selectedItemDisplayMembers = esriListView.SecondaryDisplayMembers;

            m_imageDisplayMember = esriListView.ImageDisplayMember;
            m_highlightImageDisplayMember = esriListView.HighlightImageDisplayMember;

            m_items = esriListView.Items;
        }

        #endregion // constructors

        #region IListItemUIDescriptor

        public int GetSecondaryRowCount(int index)
        {
            // With no secondary members, one secondary row is reported, and GetSecondaryText fills
            // it with the item's ToString.
            if (m_selectedItemDisplayMembers == null)
                return 1;

            return m_selectedItemDisplayMembers.Count;
        }

        public string GetText(int index)
        {
            object val = m_items[index];
            PropertyInfo propInfo = null;

            if (m_displayMember == null)
                return val.ToString();

            // The named property must exist, public, on each item's type. Otherwise GetProperty
            // returns null and GetValue throws. The property value must also be non-null for
            // ToString.
            propInfo = val.GetType().GetProperty(m_displayMember);
            return propInfo.GetValue(val, null).ToString();
        }

        public string GetSecondaryText(int index, int row)
        {
            object val = m_items[index];
            PropertyInfo propInfo = null;

            // Without secondary members, every row returns the same ToString text.
            if (m_selectedItemDisplayMembers == null)
                return val.ToString();

            // row selects which member name to read, so it must be below GetSecondaryRowCount.
            propInfo = val.GetType().GetProperty(m_selectedItemDisplayMembers[row]);
            return propInfo.GetValue(val, null).ToString();
        }

        public Bitmap GetImage(int index)
        {
            object val = m_items[index];
            PropertyInfo propInfo = null;

            if (String.IsNullOrEmpty(m_imageDisplayMember))
            {
                return null;
            }

            propInfo = val.GetType().GetProperty(m_imageDisplayMember);
            // The as cast yields null when the property holds something other than a Bitmap.
            return propInfo.GetValue(val, null) as Bitmap;
        }

        public Bitmap GetHighlightImage(int index)
        {
            object val = m_items[index];
            PropertyInfo propInfo = null;

            if (String.IsNullOrEmpty(m_highlightImageDisplayMember))
            {
                return null;
            }

            propInfo = val.GetType().GetProperty(m_highlightImageDisplayMember);
            return propInfo.GetValue(val, null) as Bitmap;
        }
        
        public object GetValue(int index)
        {
            return m_items[index];
        }
        
        /// <summary>
        /// Always true because every item uses the same list of secondary members.
        /// </summary>
        public bool HasConsistentRowCount
        {
            get { return true; }
        }

        #endregion // IListItemUIDescriptor
    }
}
