/*
 * Presents a feature data table as a read-only list of features, read through the table's default
 * view at every call, so a change to the view's sort or filter changes the count, the indexes and
 * the enumeration at once. Indexing wraps the view's row in a new Feature, and IndexOf finds a
 * feature by scanning for its layer and object id. Every member that would change the list throws
 * InvalidOperationException with the read-only message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// The features found by a search, read-only: item i is the feature of row i of the table's
    /// default view, the rows the results list shows, so the list, the map and the work list agree
    /// on the order and the current filter.
    /// </summary>
    internal class SearchResults : IList<Feature>
    {
        private readonly FeatureDataTable m_featureDataTable;

        public SearchResults(FeatureDataTable featureDataTable)
        {
            if (featureDataTable == null)
                throw new ArgumentNullException("featureDataTable");
            m_featureDataTable = featureDataTable;
        }

        public Feature this[int index]
        {
            // Each read makes a new Feature, so two reads of one index give different objects;
            // IndexOf and Contains therefore match by layer and object id, not by reference.
            get { return new Feature((FeatureDataRow)m_featureDataTable.DefaultView[index].Row); }
            set { throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList); }
        }

        public int Count
        {
            get { return m_featureDataTable.DefaultView.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(Feature item)
        {
            if (item == null)
                return -1;
            DataView view = m_featureDataTable.DefaultView;
            for (int i = 0; i < view.Count; i++)
            {
                FeatureDataRow row = (FeatureDataRow)view[i].Row;
                // A match needs the same layer object and the same value in that layer's FID
                // column, so a feature with the same id in another layer is not found; the scan is
                // linear.
                if (item.FeatureLayer == row.FeatureLayer && item.ObjectId == (int)row[row.FeatureLayer.FidColumnIndex])
                    return i;
            }
            return -1;
        }

        public bool Contains(Feature item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(Feature[] array, int arrayIndex)
        {
            // The array must have room for Count items from arrayIndex: for example, 3 results
            // copied at arrayIndex 2 fill array[2] to array[4].
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public IEnumerator<Feature> GetEnumerator()
        {
            // Count and this[i] are read again at each step, so a filter change during enumeration
            // changes what follows.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Insert(int index, Feature item)
        {
            throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
        }

        public void RemoveAt(int index)
        {
            throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
        }

        public void Add(Feature item)
        {
            throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
        }

        public void Clear()
        {
            throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
        }

        public bool Remove(Feature item)
        {
            throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
        }
    }
}
