/*
 * Keeps a local copy of a parent BindingList's items and rebuilds it whenever the parent raises
 * ListChanged. After each rebuild the copy is narrowed by a Filter<T> parsed from the Filter
 * string, then reordered by the last SortComparer<T>. The order is always refresh from parent,
 * then filter, then re-sort. Four flags gate OnListChanged so that intermediate Add/Remove events
 * from a rebuild are swallowed and listeners see a single Reset instead. Items in the view get
 * property value-changed subscriptions through InsertItem and RemoveItem, which turn item edits
 * into ItemChanged events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// The BindingListView class wraps a binding list object to provide sorting and filtering
    /// of the list. The data binding mechanism looks for the IBindingListView interface to determine
    /// if a data source supports filtering and sorting. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed class BindingListView<T> : BindingList<T>, IBindingListView
    {
        /// <summary>
        /// The source the view mirrors. Its ListChanged handler stays attached for the life of this
        /// object, and every rebuild reads the whole list.
        /// </summary>
        private BindingList<T> m_parentList;
        private bool m_sorted;
        private ListSortDirection m_sortDirection;
        private PropertyDescriptor m_sortProperty;
        private ListSortDescriptionCollection m_sortDescriptions = new ListSortDescriptionCollection();
        /// <summary>
        /// Set while the view is being cleared and refilled. OnListChanged drops events while this
        /// flag or any of the next three flags is set.
        /// </summary>
        private bool m_refreshingListFromParentList;
        /// <summary>
        /// Set by BeginUpdate and for the duration of UpdateView. While it is set, parent changes
        /// are ignored and events are suppressed.
        /// </summary>
        private bool m_updatingView;
        private bool m_filtered;
        private bool m_applyingFilter;
        private bool m_applyingSort;
        private string m_filterString;
        /// <summary>
        /// Parsed form of m_filterString. It is cleared on every Filter assignment and rebuilt on
        /// the next ApplyFilterInternal, then reused by later UpdateView rebuilds.
        /// </summary>
        private Filter<T> m_filter;
        /// <summary>
        /// Property set of T, fetched once and used to attach and detach value-changed handlers for
        /// each item.
        /// </summary>
        private PropertyDescriptorCollection m_propertyDescriptors;
        /// <summary>
        /// Kept so that a rebuild, such as a filter change or RemoveFilter, can restore the same
        /// order through ApplySortInternal(null).
        /// </summary>
        private SortComparer<T> m_lastUsedSortComparer;

        public BindingListView(BindingList<T> parentList)
        {
            if (parentList == null)
                throw new ArgumentNullException("parentList");

            m_parentList = parentList;
            m_parentList.ListChanged += new ListChangedEventHandler(ParentListChanged);
            // No filter or sort exists yet, so the view starts as a plain copy of the parent.
            RefreshListFromParentList();
        }

        /// <summary>
        /// Opens a batch in which parent changes are not reacted to. EndUpdate must follow. The
        /// changes are not lost, because its full rebuild rereads the parent and raises one Reset.
        /// </summary>
        public void BeginUpdate()
        {
            m_updatingView = true;
        }
        
        public void EndUpdate()
        {
            m_updatingView = false;
            UpdateView();
        }

        private void ParentListChanged(object sender, ListChangedEventArgs e)
        {
            // During a batch the change is skipped, and EndUpdate's rebuild picks it up.
            if (!m_updatingView)
            {
                UpdateView();
            }
        }

        /// <summary>
        /// Single gate for every event this list raises, including the base class's per-item Add
        /// and Remove events during rebuilds. An event is passed on only when no rebuild, filter,
        /// sort or batch is in progress.
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (m_updatingView || m_applyingFilter || m_applyingSort || m_refreshingListFromParentList)
            {
                return;
            }

            base.OnListChanged(e);
        }

        /// <summary>
        /// Clears the view, then refills it in parent order. Removing from the last index down
        /// keeps the remaining indexes valid while removing.
        /// </summary>
        private void RefreshListFromParentList()
        {
            try
            {
                m_refreshingListFromParentList = true;
                // RemoveAt and Add pass through RemoveItem and InsertItem, which keep the per-item
                // change subscriptions in step with the list's contents.
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    this.RemoveAt(i);
                }
                foreach (T item in m_parentList)
                {
                    this.Add(item);
                }
            }
            finally
            {
                m_refreshingListFromParentList = false;
            }
        }

        /// <summary>
        /// Full rebuild. It copies from the parent, then filters, and filtering re-sorts when a
        /// sort is active. The flag keeps the nested steps from raising their own Resets.
        /// </summary>
        private void UpdateView()
        {
            try
            {
                m_updatingView = true;
                RefreshListFromParentList();
                ApplyFilterInternal();
            }
            finally
            {
                m_updatingView = false;
                // Raised only after the flag is cleared, otherwise the gate in OnListChanged would
                // swallow it. Because it is in finally, it also fires when filtering throws.
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        private PropertyDescriptorCollection PropertyDescriptors
        {
            get
            {
                if (m_propertyDescriptors == null)
                {
                    m_propertyDescriptors = TypeDescriptor.GetProperties(typeof(T));
                }
                return m_propertyDescriptors;
            }
        }

        /// <summary>
        /// Handles three cases. With no filter before and none now, it does nothing. With the
        /// string cleared, it restores the parent copy. Otherwise it rebuilds from the parent and
        /// keeps only the matching items. Scanning the parent rather than the current view lets a
        /// looser filter bring back items an earlier filter removed.
        /// </summary>
        private void ApplyFilterInternal()
        {
            try
            {
                m_applyingFilter = true;
                // A fresh view whose Filter is set to null returns here, yet the finally block
                // still re-sorts when m_sorted is set.
                if (!m_filtered && string.IsNullOrEmpty(m_filterString))
                    return; // no filtering

                if (string.IsNullOrEmpty(m_filterString))
                {
                    // removing the filter
                    m_filtered = false;
                    RefreshListFromParentList();
                }
                else
                {
                    // applying a new filter
                    if (m_filter == null)
                    {
                        // The Filter setter nulls m_filter, so a new string is parsed here once,
                        // and parse errors surface from the setter.
                        m_filter = new Filter<T>(m_filterString);
                    }

                    for (int i = this.Count - 1; i >= 0; i--)
                    {
                        this.RemoveAt(i);
                    }
                    foreach (T item in m_parentList)
                    {
                        if (m_filter.MeetsFilterCriteria(item))
                        {
                            this.Add(item);
                        }
                    }
                    m_filtered = true;
                }
            }
            finally
            {
                // the sort has to be reapplied after the the filter was applied
                if (m_sorted)
                {
                    // Rebuilding from the parent restores parent order, so the remembered comparer
                    // has to be applied again.
                    ApplySortInternal(null);
                }
                m_applyingFilter = false;
            }

            // A Reset is raised only for direct calls such as the Filter setter. UpdateView and
            // RemoveSortCore raise their own once they finish.
            if (!m_updatingView && !m_applyingSort)
            {
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        /// <summary>
        /// Sorts the base list's storage in place, using the given comparer or, when null is
        /// passed, the remembered one. Sorting Items directly bypasses InsertItem and RemoveItem,
        /// so no per-item events fire and no subscriptions change.
        /// </summary>
        private void ApplySortInternal(SortComparer<T> comparer)
        {
            try
            {
                m_applyingSort = true;

                // if we have a null comparer, we are reapplying a sort... we need to re-sort the list by
                // re-using the last used comparer.
                if (comparer == null)
                {
                    if (m_lastUsedSortComparer == null)
                    {
                        m_sorted = false;
                    }
                    else
                    {
                        comparer = m_lastUsedSortComparer;
                    }
                }
                else
                {
                    m_lastUsedSortComparer = comparer;
                }

                // The parameterless base constructor used here keeps items in a List<T>, which is
                // what this cast relies on.
                List<T> sortList = this.Items as List<T>;
                sortList.Sort(comparer);
                m_sorted = true;
            }
            finally
            {
                m_applyingSort = false;
            }

            // When called from the filter path, that path raises the Reset itself.
            if (!m_applyingFilter)
            {
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        protected override bool SupportsSearchingCore
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.IsSorted
        {
            get
            {
                return m_sorted;
            }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                return m_sortProperty;
            }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get
            {
                return m_sortDirection;
            }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsSearching
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsSorting
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Multi-column sort. The single sort property is cleared because the order now comes from
        /// the descriptions, and the new comparer becomes the remembered one.
        /// </summary>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            m_sortProperty = null;
            m_sortDescriptions = sorts;
            SortComparer<T> comparer = new SortComparer<T>(sorts);
            ApplySortInternal(comparer);
        }

        /// <summary>
        /// Subscribes to every property of the item that supports change events, so that editing
        /// the item raises ItemChanged through OnItemChanged. RemoveItem undoes exactly this set.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            foreach (PropertyDescriptor propDesc in PropertyDescriptors)
            {
                if (propDesc.SupportsChangeEvents)
                {
                    propDesc.AddValueChanged(item, OnItemChanged);
                }
            }

            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal, while the index still refers to it.
            T item = this.Items[index];
            foreach (PropertyDescriptor propDesc in PropertyDescriptors)
            {
                if (propDesc.SupportsChangeEvents)
                {
                    propDesc.RemoveValueChanged(item, OnItemChanged);
                }
            }

            base.RemoveItem(index);
        }

        /// <summary>
        /// Linear scan in the view's current filtered and sorted order, so the index returned is a
        /// view index, not a parent index. It returns -1 when nothing matches, including on an
        /// empty view.
        /// </summary>
        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            for (int i = 0; i < this.Count; i++)
            {
                T item = this[i];
                // A null property value matches only a null key.
                if (object.Equals(prop.GetValue(item), key))
                {
                    return i;
                }
            }

            return -1;
        }

        protected override bool SupportsSortingCore
        {
            get
            {
                return true;
            }
        }

        protected override bool IsSortedCore
        {
            get
            {
                return m_sorted;
            }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get
            {
                return m_sortDirection;
            }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get
            {
                return m_sortProperty;
            }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Recorded so that SortProperty and SortDirection report the active single-column
            // sort.
            m_sortDirection = direction;
            m_sortProperty = prop;
            SortComparer<T> comparer = new SortComparer<T>(prop, direction);
            ApplySortInternal(comparer);
        }

        /// <summary>
        /// Restores parent order by rebuilding, through the filter when one is active.
        /// m_applyingSort stays set so the nested ApplyFilterInternal raises no Reset, leaving the
        /// single Reset at the end. An unsorted view returns early with no event.
        /// </summary>
        protected override void RemoveSortCore()
        {
            try
            {
                m_applyingSort = true;
                if (!m_sorted)
                    return;

                m_sortProperty = null;
                m_sortDescriptions = null;
                // Cleared before refiltering, otherwise ApplyFilterInternal's finally block would
                // re-sort the list again.
                m_sorted = false;

                if (m_filtered)
                {
                    ApplyFilterInternal();
                }
                else
                {
                    RefreshListFromParentList();
                }
            }
            finally
            {
                m_applyingSort = false;
            }

            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public ListSortDescriptionCollection SortDescriptions
        {
            get
            {
                return m_sortDescriptions;
            }
        }

        public bool SupportsAdvancedSorting
        {
            get
            {
                return true;
            }
        }

        public bool SupportsFiltering
        {
            get
            {
                return true;
            }
        }

        public string Filter
        {
            get
            {
                return m_filterString;
            }
            set
            {
                // Assigning null or an empty string removes the filter. Any other value is
                // reparsed against T on this call.
                m_filterString = value;
                m_filter = null;
                ApplyFilterInternal();
            }
        }

        /// <summary>
        /// Rebuilds from the parent, re-sorts if needed, then forgets the filter. When the view is
        /// not filtered, it returns early without raising an event.
        /// </summary>
        public void RemoveFilter()
        {
            try
            {
                m_applyingFilter = true;
                if(!m_filtered)
                    return;

                RefreshListFromParentList();
                if (m_sorted)
                {
                    ApplySortInternal(null);
                }
                m_filtered = false;
                m_filterString = null;
                m_filter = null;
            }
            finally
            {
                m_applyingFilter = false;
            }
            
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public bool RaisesItemChangedEvents
        {
            get
            {
                return true;
            }
        }

        void OnItemChanged(object sender, EventArgs args)
        {
            // The sender is the item whose property changed. Only items currently in the view are
            // subscribed, so the index refers to the view.
            int index = this.Items.IndexOf((T)sender);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }
    }
}
