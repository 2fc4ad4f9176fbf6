/*
 * Compares two items of T by property values, used by BindingListView to sort its storage in
 * place. It works either in single-property mode with one direction, or with an ordered list of
 * sort descriptions where each later entry breaks ties left by the earlier ones. Values are
 * compared through IComparable when either side implements it, otherwise by their text forms when
 * they are not equal. The result is negated for descending order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Sort comparer that is able to compare property values and recursively compare 
    /// sublevels of the input data when a sort collection is supplied.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class SortComparer<T> : IComparer<T>
    {
        private PropertyDescriptor m_propDesc;
        private ListSortDirection m_direction;
        private ListSortDescriptionCollection m_sortCollection;

        public SortComparer(PropertyDescriptor propDesc, ListSortDirection direction)
        {
            m_propDesc = propDesc;
            m_direction = direction;
        }

        public SortComparer(ListSortDescriptionCollection sortCollection)
        {
            m_sortCollection = sortCollection;
        }


        /// <summary>
        /// Single-property mode takes precedence. With neither a property nor a non-empty
        /// collection, every pair compares equal.
        /// </summary>
        int IComparer<T>.Compare(T x, T y)
        {
            // if we are not sorting by sort descriptions
            if (m_propDesc != null)
            {
                object xValue = m_propDesc.GetValue(x);
                object yValue = m_propDesc.GetValue(y);
                return CompareValues(xValue, yValue, m_direction);
            }
            // we are sorting by sort descriptions
            else if (m_sortCollection != null && m_sortCollection.Count > 0)
            {
                return RecursiveCompareInternal(x, y, 0);
            }

            return 0;
        }

        private int CompareValues(object xValue, object yValue, ListSortDirection direction)
        {
            IComparable xComparable = xValue as IComparable;
            IComparable yComparable = yValue as IComparable;

            int retVal = 0;

            // Example: a null x against y = 5 uses y's comparison, -(5.CompareTo(null)) = -1, so
            // nulls sort first in ascending order.
            if (xComparable != null)
            {
                retVal = xComparable.CompareTo(yValue);
            }
            else if (yComparable != null)
            {
                retVal = -yComparable.CompareTo(xValue);
            }
            else if (!object.Equals(xValue, yValue))
            {
                // Reached only when neither value is IComparable and the two are not equal, so
                // their ToString results decide.
                retVal = xValue.ToString().CompareTo(yValue.ToString());
            }

            if (direction == ListSortDirection.Ascending)
            {
                return retVal;
            }
            else
            {
                return retVal * -1;
            }
        }

        /// <summary>
        /// Example: sort by LastName ascending, then FirstName descending. Equal last names move on
        /// to index 1, and running past the last description returns 0.
        /// </summary>
        private int RecursiveCompareInternal(T x, T y, int index)
        {
            if (index >= m_sortCollection.Count)
            {
                return 0;
            }

            ListSortDescription sortDesc = m_sortCollection[index];
            object xValue = sortDesc.PropertyDescriptor.GetValue(x);
            object yValue = sortDesc.PropertyDescriptor.GetValue(y);

            int result = CompareValues(xValue, yValue, sortDesc.SortDirection);

            if (result == 0)
            {
                // If the items are equal based on this comparer, continue sorting on the next comparer.
                return RecursiveCompareInternal(x, y, ++index);
            }
            else
            {
                return result;
            }
        }
    }
}
