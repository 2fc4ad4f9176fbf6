/*
 * Adapts a BindingSource so a list view can read each row's main text, extra text rows, images and
 * value by position. The constructor resolves each member name set on the EsriListView once, into
 * PropertyDescriptors over the list's item type. The Get methods then read those descriptors
 * against m_bindingSource.List[index], so the index must be valid for the current list. A member
 * name may hold a dot, as "Owner.Name", which reads a property of the first property's value.
 * Extra text works in one of three modes chosen in the constructor, and HasConsistentRowCount
 * tells callers whether every item has the same number of extra rows.
 */
using System.Windows.Forms;
using System;
using ESRI.ArcGIS.Mobile.ApplicationLibrary;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class BindingSourceUIDescriptor : IListItemUIDescriptor
    {
        #region Private Members
        private BindingSource m_bindingSource;
        private string m_displayMember;
        private string m_valueMember;
        private List<string> m_secondaryDisplayMembers;
        private string m_imageDisplayMember;
        private string m_highlightImageDisplayMember;
        private PropertyDescriptorCollection m_propertyDescriptors;
        /// <summary>
        /// Second level of a dotted DisplayMember; stays null when the name has no dot or its first
        /// level was not found.
        /// </summary>
        private PropertyDescriptor m_displayProp;
        private PropertyDescriptor m_displayProp2;
        private PropertyDescriptor m_valueProp;
        private List<PropertyDescriptor> m_secondaryProps;
        /// <summary>
        /// Set only when exactly one secondary member names a property whose type is an IList; each
        /// element of that list then becomes one extra row.
        /// </summary>
        private PropertyDescriptor m_secondaryListProp;
        private PropertyDescriptor m_secondaryProp;
        private PropertyDescriptor m_secondaryProp2;
        private PropertyDescriptor m_imageProp;
        private PropertyDescriptor m_imageProp2;
        private PropertyDescriptor m_highlightImageProp;
        private PropertyDescriptor m_highlightImageProp2;
        /// <summary>
        /// Filled by reflection on an item's runtime class when the image member could not be found
        /// among the item type's descriptors.
        /// </summary>
        private PropertyInfo m_imageDisplayPropertyInfo;
        private PropertyInfo m_highlightImageDisplayPropertyInfo;
        #endregion

        /// <summary>
        /// The properties of the list's item type. A typed list (a data view) gives its own; a list of
        /// T gives T's, as .NET does: Mono's BindingSource answers with those of the first item's class,
        /// which items of other classes in the same list (the tasks of a project) do not have.
        /// </summary>
        private static PropertyDescriptorCollection GetItemProperties(BindingSource bindingSource)
        {
            IList list = bindingSource.List;
            if (!(list is ITypedList))
            {
                foreach (Type type in list.GetType().GetInterfaces())
                {
                    // The first IList<T> interface found decides the type, so a List<Foo> gives
                    // Foo's properties even when the list is empty.
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                        return TypeDescriptor.GetProperties(type.GetGenericArguments()[0]);
                }
            }
            // Typed lists, and lists with no IList<T> interface, keep BindingSource's own answer.
            return bindingSource.GetItemProperties(null);
        }

        #region Constructors
        public BindingSourceUIDescriptor(BindingSource bindingSource, EsriListView esriListView)
        {
            m_bindingSource = bindingSource;
            m_displayMember = esriListView.DisplayMember;
            m_valueMember = esriListView.ValueMember;
            m_secondaryDisplayMembers = esriListView.SecondaryDisplayMembers;
            m_imageDisplayMember = esriListView.ImageDisplayMember;
            m_highlightImageDisplayMember = esriListView.HighlightImageDisplayMember;

            m_propertyDescriptors = GetItemProperties(m_bindingSource);

            // DisplayMember must not be null here. Only the first two segments are used: "A.B.C"
            // reads A then B and ignores C, and a name with no dot leaves m_displayProp2 null.
            string[] split = m_displayMember.Split('.');
            m_displayProp = m_propertyDescriptors[split[0]];
            if (m_displayProp != null && split.Length > 1)
                m_displayProp2 = TypeDescriptor.GetProperties(m_displayProp.PropertyType)[split[1]];
            if (m_valueMember != null && m_valueMember != String.Empty)
                m_valueProp = m_propertyDescriptors[m_valueMember];
            // Mode one: a single dotted secondary member gives exactly one row, read through two
            // levels. IndexOf > 0 requires at least one character before the dot.
            if (m_secondaryDisplayMembers.Count == 1 && m_secondaryDisplayMembers[0].IndexOf('.') > 0)
            {
                split = m_secondaryDisplayMembers[0].Split('.');
                m_secondaryProp = m_propertyDescriptors[split[0]];
                if (m_secondaryProp != null && split.Length > 1)
                    m_secondaryProp2 = TypeDescriptor.GetProperties(m_secondaryProp.PropertyType)[split[1]];
            }
            else if (m_secondaryDisplayMembers.Count == 1)
            {
                m_secondaryListProp = m_propertyDescriptors[m_secondaryDisplayMembers[0]];
                // A single member that is missing or is not a list falls through to mode three
                // below, with that one name.
                if (m_secondaryListProp == null || !typeof(IList).IsAssignableFrom(m_secondaryListProp.PropertyType))
                    m_secondaryListProp = null;
            }
            if (m_secondaryListProp == null)
            {
                // Mode three: one row per name, in order. A name that is not found stays in the
                // list as a null entry and later yields empty text rather than an error.
                m_secondaryProps = new List<PropertyDescriptor>(m_secondaryDisplayMembers.Count);
                for (int i = 0; i < m_secondaryDisplayMembers.Count; i++)
                    m_secondaryProps.Add(m_propertyDescriptors[m_secondaryDisplayMembers[i]]);
            }
            if (m_imageDisplayMember != null && m_imageDisplayMember != String.Empty)
            {
                split = m_imageDisplayMember.Split('.');
                m_imageProp = m_propertyDescriptors[split[0]];
                if (m_imageProp != null && split.Length > 1)
                    m_imageProp2 = TypeDescriptor.GetProperties(m_imageProp.PropertyType)[split[1]];
            }

            if (m_highlightImageDisplayMember != null && m_highlightImageDisplayMember != String.Empty)
            {
                m_highlightImageProp = m_propertyDescriptors[m_highlightImageDisplayMember];
                split = m_highlightImageDisplayMember.Split('.');
                m_highlightImageProp = m_propertyDescriptors[split[0]];
                if (m_highlightImageProp != null && split.Length > 1)
                    m_highlightImageProp2 = TypeDescriptor.GetProperties(m_highlightImageProp.PropertyType)[split[1]];
            }
        }
        #endregion

        #region Implementation of IListItemUIDescriptor
        public int GetSecondaryRowCount(int index)
        {
            if (m_secondaryProp != null)
                return 1;
            if (m_secondaryListProp == null)
                return m_secondaryDisplayMembers.Count;
            object value = m_secondaryListProp.GetValue(m_bindingSource.List[index]);
            // In list mode the count varies per item: a list of 3 elements gives 3 rows, and a
            // null list gives 0.
            return value == null ? 0 : ((IList)value).Count;
        }
        public string GetText(int index)
        {
            object o = m_bindingSource.List[index];
            string str = o as string;
            // Items that are themselves strings are returned whole, without using the descriptors
            // and without the cut at a carriage return.
            if (str != null)
                return str;
            object displayValue = m_displayProp.GetValue(o);
            if (m_displayProp2 != null)
                displayValue = m_displayProp2.GetValue(displayValue);
            if (displayValue == null)
                return String.Empty;
            string text = displayValue.ToString();
            // Only the text before the first carriage return is shown, so "Main St\r\nSuite 2"
            // becomes "Main St".
            if (text.IndexOf('\r') >= 0)
                return text.Substring(0, text.IndexOf('\r'));
            return text;
        }
        public string GetSecondaryText(int index, int row)
        {
            string str = null;
            if (m_secondaryProp != null)
            {
                object o = m_secondaryProp.GetValue(m_bindingSource.List[index]);
                if (m_secondaryProp2 != null && o != null)
                    o = m_secondaryProp2.GetValue(o);
                // In dotted mode the row argument is ignored because there is only one row; a null
                // at either level gives an empty string.
                str = o == null ? String.Empty : o.ToString();
            }
            else if (m_secondaryListProp != null)
            {
                object o = m_secondaryListProp.GetValue(m_bindingSource.List[index]);
                IList list = o as IList;
                // Here row indexes the item's own list, so it must be below that item's
                // GetSecondaryRowCount.
                str = list[row].ToString();
            }
            else if (m_secondaryProps != null)
            {
                // In mode three, a name that did not resolve gives an empty row instead of
                // failing.
                object value = m_secondaryProps[row] == null ? null : m_secondaryProps[row].GetValue(m_bindingSource.List[index]);
                str = value == null ? String.Empty : value.ToString();
            }
            else
                return string.Empty;
            // Applies the same single-line cut as GetText.
            if (str.IndexOf('\r') >= 0)
                return str.Substring(0, str.IndexOf('\r'));
            return str;
        }
        public Bitmap GetImage(int index)
        {
            object o = m_bindingSource.List[index];
            if (o == null)
                return null;
            // When the configured name did not resolve on the item type, it is looked up on each
            // item's own class. Items of different classes in one list each answer from their own
            // property, and an item lacking it gives no image.
            if (m_imageProp == null && m_imageDisplayMember != null && m_imageDisplayMember != String.Empty)
            {
                PropertyInfo propertyInfo = o.GetType().GetProperty(m_imageDisplayMember);
                if (propertyInfo != null)
                {
                    m_imageDisplayPropertyInfo = propertyInfo;
                    return m_imageDisplayPropertyInfo.GetValue(o, null) as Bitmap;
                }
                return null;
            }
            if (m_imageDisplayPropertyInfo != null)
                return m_imageDisplayPropertyInfo.GetValue(o, null) as Bitmap;

            // Normal path: read the resolved descriptor, then the second level if the name was
            // dotted. The result is null when the value is not a Bitmap.
            if (m_imageProp != null)
            {
                object value = m_imageProp.GetValue(o);
                if (m_imageProp2 != null)
                    value = m_imageProp2.GetValue(value);
                return value as Bitmap;
            }
            return null;
        }

        public Bitmap GetHighlightImage(int index)
        {
            object o = m_bindingSource.List[index];
            if (o == null)
                return null;
            // Uses the same lookup order as GetImage, but for the highlight member.
            if (m_highlightImageProp == null && m_highlightImageDisplayMember != null)
            {
                PropertyInfo propertyInfo = o.GetType().GetProperty(m_highlightImageDisplayMember);
                if (propertyInfo != null)
                {
                    m_highlightImageDisplayPropertyInfo = propertyInfo;
                    return m_highlightImageDisplayPropertyInfo.GetValue(o, null) as Bitmap;
                }
                return null;
            }
            if (m_highlightImageDisplayPropertyInfo != null)
                return m_highlightImageDisplayPropertyInfo.GetValue(o, null) as Bitmap;

            if (m_highlightImageProp != null)
            {
                object value = m_highlightImageProp.GetValue(o);
                if (m_highlightImageProp2 != null)
                    value = m_highlightImageProp2.GetValue(value);
                return value as Bitmap;
            }
            return null;
        }

        public object GetValue(int index)
        {
            // With no ValueMember, or one not found on the item type, every item gives null.
            if (m_valueProp == null)
                return null;

            return m_valueProp.GetValue(m_bindingSource.List[index]);
        }

        public bool HasConsistentRowCount
        {
            // False only in list mode, where the row count depends on each item; the dotted and
            // per-name modes give the same count for every index.
            get { return m_secondaryListProp == null; }
        }
        #endregion
    }
}
