/*
 * Exposes a list of DataColumn objects through IList<DataColumn> as a read-only view: reads,
 * searches and enumeration pass straight to the wrapped list, while every mutating member throws
 * NotSupportedException. Column-name lookups ignore case and scan the list in order, so the first
 * match wins.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed class ReadOnlyColumnCollection : IList<DataColumn>
    {
        private List<DataColumn> m_innerList;

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so changes the internal owner makes
        /// to that list show through this view.
        /// </summary>
        internal ReadOnlyColumnCollection(List<DataColumn> list)
        {
            this.m_innerList = list;
        }

        /// <summary>
        /// Returns null, not an exception, when no column name matches; for example, asking for
        /// "NAME" finds a column named "Name".
        /// </summary>
        public DataColumn this[string name]
        {
            get
            {
                foreach (DataColumn column in m_innerList)
                {
                    if (string.Compare(column.ColumnName, name, true) == 0)
                        return column;
                }
                return null;
            }
        }

        public DataColumn[] ToArray()
        {
            return this.m_innerList.ToArray();
        }

        /// <summary>
        /// Mutators are explicit interface implementations, so they are reachable only through an
        /// IList or ICollection reference, and they always throw.
        /// </summary>
        void ICollection<DataColumn>.Add(DataColumn value)
        {
            throw new NotSupportedException();
        }

        void ICollection<DataColumn>.Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(DataColumn item)
        {
            return this.m_innerList.Contains(item);
        }

        public bool Contains(string columnName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(columnName, this[i].ColumnName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public int IndexOf(DataColumn item)
        {
            return this.m_innerList.IndexOf(item);
        }

        /// <summary>
        /// Gives the position of the first case-insensitive name match, or -1 when none matches.
        /// </summary>
        public int IndexOf(string columnName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(columnName, this[i].ColumnName, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        void IList<DataColumn>.Insert(int index, DataColumn value)
        {
           throw new NotSupportedException();
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<DataColumn>.Remove(DataColumn value)
        {
            throw new NotSupportedException();
        }

        void IList<DataColumn>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The setter exists only because IList requires one; any assignment throws.
        /// </summary>
        public DataColumn this[int index]
        {
            get
            {
                return this.m_innerList[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void CopyTo(DataColumn[] array, int arrayIndex)
        {
            this.m_innerList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.m_innerList.Count; }
        }

        /// <summary>
        /// The synchronization members report the wrapped list's own values.
        /// </summary>
        public bool IsSynchronized
        {
            get { return ((ICollection)this.m_innerList).IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return ((ICollection)this.m_innerList).SyncRoot; }
        }

        public IEnumerator<DataColumn> GetEnumerator()
        {
            return this.m_innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
