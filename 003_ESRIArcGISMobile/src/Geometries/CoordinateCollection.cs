using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>Provides a collection of coordinate objects that inform their listeners of changes to the
    /// collection</summary>
    /// <seealso cref="T:ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>
    /// <remarks>
    /// Notice that the API uses the Count property to determine the number of valid coordinates in the collection, that is,
    /// the number of coordinates set by applications consuming the API, NOT the number of coordinates actually stored in the
    /// collection (this is accessed using the Capacity property).
    /// </remarks>
    public sealed class CoordinateCollection : IList<Coordinate>, IEquatable<CoordinateCollection>, IRaiseItemChangedEvents, ICloneable
    {
        #region Static Members

        /// <summary>
        /// Shared by every empty collection. It is never written to, because any add first grows
        /// past length 0.
        /// </summary>
        private static Coordinate[] m_emptyArray = new Coordinate[0];

        #endregion

        #region Member Variables

        private Envelope m_envelope;
        private Coordinate[] m_items;
        private int m_size;
        private int m_version;
        private bool m_isIsolated = true;
        private bool m_raiseListChangedEvents = true;

        #region Support for ListChanged event
        private PropertyChangedEventHandler m_propertyChangedEventHandler;
        private PropertyDescriptorCollection m_coordinateProperties;
        private int m_lastChangeIndex;
        #endregion
        #endregion

        #region Public properties and events
        #region Public Events and Event Handlers

        /// <summary>Occurs when the collection has changed.
        /// </summary>
        public event EventHandler<CoordinatesChangedEventArgs> ListChanged;

        #endregion
        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the CoordinateCollection class that contains elements coped
        /// from a specified collection and observes changes so as to enforce topology.</summary>
        /// <param name="collection">A collection of Coordinate objects with which to populate the new list.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown if parameter collection is null.</exception>
        public CoordinateCollection(IEnumerable<Coordinate> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Events are held back while the collection is being filled, since nobody can have
            // subscribed yet.
            this.RaiseListChangedEvents = false;

            try
            {
                ICollection<Coordinate> existing = collection as ICollection<Coordinate>;
                if (existing != null)
                {
                    int count = existing.Count;
                    this.m_items = new Coordinate[count];
                    // This path copies references directly and does not go through Add.
                    existing.CopyTo(this.m_items, 0);
                    this.m_size = count;
                    for (int i = 0; i < count; i++)
                    {
                        AttachedCoordinatePropertyChanged(this.m_items[i]);
                    }
                }
                else
                {
                    this.m_size = 0;
                    this.m_items = new Coordinate[4];

                    using (IEnumerator<Coordinate> collectionEnumeration = collection.GetEnumerator())
                    {
                        while (collectionEnumeration.MoveNext())
                        {
                            // Topology is not enforced here, so the coordinates are stored exactly
                            // in the order given, even if the first ones already close a ring.
                            this.Add(collectionEnumeration.Current, false);
                        }
                    }
                }
            }
            finally
            {
                this.RaiseListChangedEvents = true;
            }
        }

        internal CoordinateCollection(Coordinate coordinate)
            : this()
        {
            this.Add(coordinate);
        }

        /// <summary>Initializes a new instance of the CoordinateCollection class that is empty and has the default
        /// initial capacity. </summary>
        public CoordinateCollection()
        {
            this.m_items = m_emptyArray;
        }

        internal CoordinateCollection(double[] xyValues, int index, int count)
        {
            // Each coordinate takes two doubles, so count 6 gives 3 coordinates. The array is
            // sized exactly, and Add grows it again when the last slot is filled.
            int size = count >> 1;    // every two doubles will create one coordinate
            this.m_items = new Coordinate[size];
            this.RaiseListChangedEvents = false;
            for (int pos = index, max = index + count; pos < max; pos += 2)
            {
                this.Add(new Coordinate(xyValues[pos], xyValues[pos + 1]), false);
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region Public Methods

            #region Attached Property Changes
            private void AttachedCoordinatePropertyChanged(Coordinate item)
            {
                if (null == item)
                {
                    return;
                }

                INotifyPropertyChanged inotify = item as INotifyPropertyChanged;
                if (null == inotify)
                {
                    return;
                }

                // One handler instance is shared by all coordinates, so it can be removed with the
                // same delegate it was added with.
                if (null == m_propertyChangedEventHandler)
                {
                    m_propertyChangedEventHandler = new PropertyChangedEventHandler(CoordinatePropertyChanged);
                }
                inotify.PropertyChanged += m_propertyChangedEventHandler;
            }

            private void DetachCoordinatePropertyChanged(Coordinate item)
            {
                if (null == item)
                {
                    return;
                }

                INotifyPropertyChanged inotify = item as INotifyPropertyChanged;
                if (null == inotify)
                {
                    return;
                }

                if (null != m_propertyChangedEventHandler)
                {
                    inotify.PropertyChanged -= m_propertyChangedEventHandler;
                }
            }

            private void CoordinatePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (false == RaiseListChangedEvents)
                {
                    return;
                }

                if (null == sender || null == e || String.IsNullOrEmpty(e.PropertyName))
                {
                    return;
                }

                Coordinate c = sender as Coordinate;
                if (null == c)
                {
                    return;
                }

                // m_lastChangeIndex caches where the last changed coordinate was found, which
                // avoids a linear IndexOf when the same coordinate keeps changing. The cache is
                // only trusted when the slot still holds a coordinate equal to the sender;
                // otherwise the index is searched again.
                int index = m_lastChangeIndex;
                bool changed = index < 0 || index >= Count;

                if (index >= 0 && index < Count)
                {
                    Coordinate c2 = this[index];

                    if (false == c2.Equals(c))
                    {
                        changed = true;
                    }
                }

                if (changed)
                {
                    index = IndexOf(c);
                    m_lastChangeIndex = index;
                }

                // The sender is no longer in the list, so its handler is removed and no event is
                // raised.
                if (-1 == index)
                {
                    DetachCoordinatePropertyChanged(c);
                    return;
                }

                if (null == m_coordinateProperties)
                {
                    m_coordinateProperties = TypeDescriptor.GetProperties(typeof(Coordinate));
                }
                m_coordinateProperties.Find(e.PropertyName, true);

                OnListChanged(CoordinatesChangedType.CoordinateChanged, index, 1);
            }
        #endregion

        private void Add(Coordinate item, bool enforceTopology)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            int index = 0;
            lock (this)
            {
                // When the list is a closed ring, a new coordinate goes just before the closing
                // coordinate rather than after it, so the first and last still match. Insert
                // raises the event itself, which is why this returns early.
                if (enforceTopology && IsARing)
                {
                    Insert(m_size - 1, item);
                    return;
                }

                EnsureCapacity(1);

                m_items[m_size++] = item;

                ++m_version;

                AttachedCoordinatePropertyChanged(item);

                index = m_size - 1;
            }
            // Listeners are notified outside the lock.
            OnListChanged(CoordinatesChangedType.CoordinateAdded, index, 1);
        }

        /// <summary>Adds a new Coordinate object to the list.
        /// </summary>
        /// <param name="coordinate">The coordinate to add to the end of the list.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown if parameter Coordinate is null.</exception>
        public void Add(Coordinate item)
        {
            this.Add(item, true);
        }

        /// <summary>Creates a new Coordinate object to add to the list.
        /// </summary>
        /// <param name="x">The logical x value to set for this coordinate.</param>
        /// <param name="y">The logical y value to set for this coordinate.</param>
        public void Add(double x, double y)
        {
            this.Add(new Coordinate(x, y));
        }

        /// <summary>Adds the objects of a collection to the end of the list.
        /// </summary>
        /// <param name="collection">A collection of Coordinate objects to insert.</param>
        public void AddRange(IEnumerable<Coordinate> collection)
        {
            // Appending to a ring inserts before its closing coordinate, so the ring stays closed.
            this.InsertRange(IsARing ? m_size - 1 : m_size, collection);
        }

        /// <summary>Removes all the coordinates from the list.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                // This walks the whole backing array, including unused null slots, which the
                // detach method ignores.
                foreach (Coordinate c in m_items)
                {
                    DetachCoordinatePropertyChanged(c);
                }
                Array.Clear(m_items, 0, m_size);
                m_size = 0;

                ++m_version;
            }
            OnListChanged(CoordinatesChangedType.Reset, -1, -1);
        }

        /// <summary>Determines whether the list contains a specific coordinate.
        /// </summary>
        /// <returns>True if the Coordinate is found in the list; otherwise false.</returns>
        /// <param name="coordinate">The coordinate to locate in the list.</param>
        public bool Contains(Coordinate item)
        {
            int i;
            lock (this)
            {
                // A null item is searched for by reference, because the comparer path below is
                // only used for non-null items.
                if (item == null)
                {
                    for (i = 0; i < m_size; i++)
                    {
                        if (m_items[i] == null)
                        {
                            return true;
                        }
                    }
                    return false;
                }

                EqualityComparer<Coordinate> c = EqualityComparer<Coordinate>.Default;
                for (i = 0; i < m_size; i++)
                {
                    if (c.Equals(m_items[i], item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Copies the items in the list to an array. </summary>
        /// <param name="array">The array into which to copy the data.</param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(Coordinate[] array, int arrayIndex)
        {
            lock (this)
            {
                // Only the first Count items are copied, never the unused capacity.
                Array.Copy(m_items, 0, array, arrayIndex, m_size);
            }
        }
        #endregion

        #region Non public members
        #region Non Public Properties

        /// <summary>Gets or sets the number of elements that the internal array of the list
        /// can contain before resizing occurs.</summary>
        /// <value>The number of elements this internal array can contain.</value>
        public int Capacity
        {
            get
            {
                lock (this)
                {
                    return m_items.Length;
                }
            }
            set
            {
                if (value == m_items.Length)
                {
                    return;
                }

                lock (this)
                {
                    // The capacity can never drop below Count. A capacity of zero or less switches
                    // to the shared empty array.
                    if (value < m_size)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    if (value <= 0)
                    {
                        m_items = m_emptyArray;
                        return;
                    }

                    Coordinate[] newItems = new Coordinate[value];
                    if (m_size > 0)
                    {
                        Array.Copy(m_items, 0, newItems, 0, m_size);
                    }
                    m_items = newItems;
                }
            }
        }

        /// <summary>
        /// This is the same object every member locks on, so outside code that locks it is
        /// serialised with the collection.
        /// </summary>
        internal object SafeLock
        {
            get { return this; }
        }

        /// <summary>Gets the total number of coordinate objects that comprise the list.
        /// </summary>
        /// <remarks>
        /// Notice that the API uses this method to determine the number of valid coordinates in
        /// the collection, that is, the number of coordinates set by applications consuming the API,
        /// NOT the number of coordinates actually stored in the collection
        /// </remarks>
        public int Count
        {
            get { return m_size; }
        }

        /// <summary>
        /// Gets the number of actual coordinates in the list.
        /// </summary>
        /// <remarks>
        /// This coordinate count does not count a coordinate that is equal to the one before it.
        /// </remarks>
        internal int SafeCount
        {
            get
            {
                // Each coordinate equal to the one before it is subtracted. For example, A A B B A
                // counts 3. The closing coordinate of a ring is not next to the first one, so it
                // is still counted.
                int count = Count;

                // consecutive equal coordinates are counted once
                for (int i = Count - 1; i > 0; i--)
                {
                    if (this[i - 1].Equals(this[i]))
                    {
                        count--;
                    }
                }
                return count;
            }
        }
        #endregion

        #region NonPublic Methods and EventHandlers

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Coordinate> GetEnumerator()
        {
            return new Enumerator(this);
        }

        public int IndexOf(Coordinate item)
        {
            int index;
            lock (this)
            {
                // The search is limited to the first m_size slots, so unused capacity is never
                // matched.
                index = Array.IndexOf(m_items, item, 0, m_size);
            }
            return index;
        }

        /// <summary>
        /// Inserts a coordinate into the list at the specified index.
        /// </summary>
        /// <param name="index">The index at which to insert the coordinate.</param>
        /// <param name="item">The coordinate object to add.</param>
        public void Insert(int index, Coordinate item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            lock (this)
            {
                if (index > m_size)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                // Inserting at the very end of a ring is moved one place back, in front of the
                // closing coordinate, so the ring stays closed.
                if (IsARing && index == m_size)
                {
                    index--;
                }

                EnsureCapacity(1);

                if (index < m_size)
                {
                    Array.Copy(m_items, index, m_items, index + 1, m_size - index);
                }

                AttachedCoordinatePropertyChanged(item);

                m_items[index] = item;

                ++m_size;

                ++m_version;
            }

            OnListChanged(CoordinatesChangedType.CoordinateAdded, index, 1);
        }

        /// <summary>Inserts the elements of the specified collection into the list at the specified index.
        /// </summary>
        /// <param name="collection">A collection of Coordinate objects to insert.</param>
        public void InsertRange(int index, IEnumerable<Coordinate> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            int modified = 0;
            lock (this)
            {
                if (index > m_size)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                // Same ring rule as Insert: a range appended to a ring goes in front of the
                // closing coordinate.
                if (IsARing && index == m_size)
                {
                    index--;
                }

                // Per-item events are held back so listeners get one RangeCoordinatesAdded event
                // for the whole range. Null items are skipped, and modified counts only what was
                // actually inserted.
                using (IEnumerator<Coordinate> collectionEnumeration = collection.GetEnumerator())
                {
                    bool active = RaiseListChangedEvents;
                    RaiseListChangedEvents = false;
                    int indexOffset = index;
                    while (collectionEnumeration.MoveNext())
                    {
                        Coordinate c = collectionEnumeration.Current;
                        if (null != c)
                        {
                            Insert(indexOffset++, c);
                            modified++;
                        }
                    }
                    RaiseListChangedEvents = active;
                }

                // Nothing was inserted, so no version bump and no event.
                if (0 == modified)
                    return;

                // Each Insert has already bumped the version, and this adds one more for the range
                // as a whole.
                ++m_version;
            }

            OnListChanged(CoordinatesChangedType.RangeCoordinatesAdded, index, modified);
        }

        #region IList<T> and ICollection<T> members
        bool ICollection<Coordinate>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the backing array itself, not a copy. Slots at and beyond Count are unused and
        /// may be null.
        /// </summary>
        internal Coordinate[] Items
        {
            get
            {
                return m_items;
            }
        }
        #endregion

        #region IRaiseItemChangedEvents members
        bool IRaiseItemChangedEvents.RaisesItemChangedEvents
        {
            get { return true; }
        }

        public bool RaiseListChangedEvents
        {
            get { return m_raiseListChangedEvents; }
            set
            {
                if (m_raiseListChangedEvents != value)
                {
                    m_raiseListChangedEvents = value;
                }
            }
        }
        #endregion

        #region IList members

        public bool Remove(Coordinate item)
        {
            lock (this)
            {
                // The first coordinate equal to item is removed, with the ring rules of RemoveAt.
                int loc = IndexOf(item);
                if (loc >= 0)
                {
                    RemoveAt(loc);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Removes a particular coordinate from the list.
        /// </summary>
        /// <param name="index">The index of the coordinate in the list to delete.</param>
        public void RemoveAt(int index)
        {
            lock (this)
            {
                if (index >= m_size)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                // A ring is treated as having one shared start and end point. Removing the closing
                // coordinate is turned into removing the first one, and removing the first one
                // also drops the closing copy so MakeRing can close the ring again on the new
                // first coordinate. For example, A B C D A with RemoveAt(0) becomes B C D and then
                // B C D B.
                bool isRing = IsARing;
                if (isRing && index == m_size - 1)
                {
                    index = 0;
                }

                DetachCoordinatePropertyChanged(m_items[index]);

                int lastCoordinate = m_size - 1;
                if (isRing && index == 0)
                {
                    DetachCoordinatePropertyChanged(m_items[m_size - 1]);
                    lastCoordinate--;
                }

                if (index < lastCoordinate)
                {
                    Array.Copy(m_items, index + 1, m_items, index, lastCoordinate - index);
                }

                m_items[--m_size] = null;

                // The second decrement drops the closing duplicate left at the end after the
                // shift. MakeRing then appends the new first coordinate and raises its own
                // CoordinateAdded event before the CoordinateDeleted event below.
                if (isRing && index == 0)
                {
                    m_items[--m_size] = null;
                    MakeRing();
                }


                ++m_version;
            }
            OnListChanged(CoordinatesChangedType.CoordinateDeleted, index, 1);
        }

        /// <summary>Reverses the order of the coordinates in the list.
        /// </summary>
        public void Reverse()
        {
            this.Reverse(0, Count);
        }

        /// <summary>Reverses the order of the coordinates in the specified range.
        /// </summary>
        /// <param name="index">The zero-based starting index of the range to reverse.</param>
        /// <param name="count">The number of coordinates in the range to reverse.</param>
        public void Reverse(int index, int count)
        {
            if ((index < 0) || (count < 0))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            lock (this)
            {
                if ((m_size - index) < count)
                {
                    throw new ArgumentOutOfRangeException("count");
                }
                // A reversed range raises a Reversed event with no index, and listeners must
                // rescan the list.
                Array.Reverse(m_items, index, count);

                ++m_version;
            }

            OnListChanged(CoordinatesChangedType.Reversed, -1, -1);
        }

        /// <summary>
        /// Grows the array when adding additionalSize would fill it, so one slot is always left
        /// free afterwards. Growth doubles the length and starts at 4 from an empty array. For
        /// example, length 4 and size 3 give a minimum of 4, which is not below 4, so the length
        /// becomes 8.
        /// </summary>
        private void EnsureCapacity(int additionalSize)
        {
            lock (this)
            {
                int createMinimumSize = m_size + additionalSize;
                if (createMinimumSize < m_items.Length)
                {
                    return;
                }

                int createSize = m_items.Length == 0 ? 4 : m_items.Length << 1;
                if (createSize < createMinimumSize)
                {
                    createSize = createMinimumSize;
                }

                Capacity = createSize;
            }
        }

        /// <summary>Sorts the elements in the entire list.
        /// </summary>
        public void Sort()
        {
            Sort(0, Count, null);
        }

        /// <summary>Sorts the elements in the entire list using the specified comparer.
        /// </summary>
        /// <param name="comparer">The comparison implementation to use when comparing coordinates.</param>
        public void Sort(IComparer<Coordinate> comparer)
        {
            Sort(0, Count, comparer);
        }

        public void Sort(int index, int count, IComparer<Coordinate> comparer)
        {
            if ((index < 0) || (count < 0))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            lock (this)
            {
                if ((m_size - index) < count)
                {
                    throw new ArgumentOutOfRangeException("count");
                }

                Array.Sort(m_items, index, count, comparer);

                ++m_version;
            }

            // After sorting, positions are no longer meaningful, so a Reset is raised instead of
            // per-item events.
            OnListChanged(CoordinatesChangedType.Reset, -1, -1);
        }

        #endregion

        #region IList<T> members

        /// <summary>Gets or sets the Coordinate at the specified index
        /// coordinate collection.</summary>
        /// <value>The Coordinate object in the list at the specified index.</value>
        /// <exception cref="T:System.ArgumentNullException">Thrown if value is null</exception>
        /// <param name="index">The index of the Coordinate to get or set.</param>
        public Coordinate this[int index]
        {
            get
            {
                Coordinate c;
                lock (this)
                {
                    if (index >= m_size)
                    {
                        throw new ArgumentOutOfRangeException("index");
                    }
                    c = m_items[index];
                }
                return c;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                lock (this)
                {
                    if (index >= m_size)
                    {
                        throw new ArgumentOutOfRangeException("index");
                    }

                    // Assigning the same instance does nothing and raises no event.
                    if (object.ReferenceEquals(m_items[index], value))
                    {
                        return;
                    }
                    DetachCoordinatePropertyChanged(m_items[index]);
                    // This must run before the new value is stored: IsARing compares the current
                    // first and last coordinates, and once one end is overwritten they would no
                    // longer match, so the other end would not be kept in step.
                    UpdateIfRing(index, value);
                    AttachedCoordinatePropertyChanged(value);
                    m_items[index] = value;

                    ++m_version;

                }
                OnListChanged(CoordinatesChangedType.CoordinateChanged, index, 1);
            }
        }
        #endregion

        #region IList members
        /// <summary>
        /// Gets or sets whether the collection is isolated.
        /// </summary>
        internal bool IsIsolated
        {
            get { return m_isIsolated; }
            set { m_isIsolated = value; }
        }
        #endregion

        #region Support for ListChanged event
        private void OnListChanged(CoordinatesChangedType type, int index, int count)
        {
            if (false == RaiseListChangedEvents)
            {
                return;
            }

            // The cached envelope is dropped only when events are raised. Changes made while
            // RaiseListChangedEvents is false leave the old envelope in place until a later raised
            // event clears it.
            m_envelope = null;

            if (null == ListChanged)
            {
                return;
            }

            // The same index is passed as both the new and the old index.
            CoordinatesChangedEventArgs args = new CoordinatesChangedEventArgs(type, index, index, count);
            ListChanged(this, args);
        }
        #endregion

        #region Internal Methods and Classes


        #region IList members
        /// <summary>
        /// Keeps a closed ring closed when one of its end coordinates is replaced. Setting index 0
        /// also replaces the last slot, and setting the last index also replaces slot 0, so both
        /// ends hold the same instance. Events are held back because the indexer raises its own
        /// single CoordinateChanged event.
        /// </summary>
        private void UpdateIfRing(int index, Coordinate item)
        {
            bool active = RaiseListChangedEvents;
            RaiseListChangedEvents = false;

            try
            {
                if (Count < 3)
                {
                    return;
                }

                lock (this)
                {
                    if (!IsARing)
                    {
                        return;
                    }

                    if (0 == index)
                    {
                        DetachCoordinatePropertyChanged(m_items[Count - 1]);
                        m_items[Count - 1] = item;
                        AttachedCoordinatePropertyChanged(item);
                        return;
                    }
                    if (Count - 1 == index)
                    {
                        DetachCoordinatePropertyChanged(m_items[0]);
                        m_items[0] = item;
                        AttachedCoordinatePropertyChanged(item);
                        return;
                    }
                }
            }
            finally
            {
                RaiseListChangedEvents = active;
            }
        }
        #endregion

        #region Duplicates handling

        /// <summary>
        /// Removes consecutive coordinates that are equal (duplicates).
        /// </summary>
        public void RemoveDuplicatedCoordinates()
        {
            lock (this)
            {
                // Walks backwards so a removal never shifts coordinates that have not been checked
                // yet. The comparison is only with the immediate neighbour.
                for (int i = Count - 1; i > 0 && Count > 1; i--)
                {
                    if (this[i - 1].Equals(this[i]))
                    {
                        RemoveAt(i);
                    }
                }
            }
        }

        #endregion

        #endregion
        #endregion
        #endregion

        #region Envelope / search nearest methods

        #region Envelope creation
        /// <summary>
        /// Gets the envelope that encompasses all coordinates in the collection.
        /// </summary>
        /// <remarks>
        /// The envelope is created on first request and kept until the collection changes.
        /// </remarks>
        public Envelope GetEnvelope()
        {
            lock (this)
            {
                // Built lazily and kept until OnListChanged clears it.
                if (m_envelope == null)
                {
                    m_envelope = new Envelope(this);
                }
            }
            return m_envelope;
        }
        #endregion

        #region Spatial search: nearest coordinate, segment
        /// <summary>
        /// Finds the nearest coordinate to a specified test point.
        /// </summary>
        /// <returns>True if nearest coordinate was successfull found.</returns>
        /// <param name="targetCoordinate">The test point to which to search for the nearest coordinate.</param>
        /// <param name="queryNearestCoordinate">The collected coordinate nearest to the target coordinate.</param>
        /// <param name="segmentIndex">The first collected coordinate of the segment that
        /// contains the nearest coordinate to the target coordinate, or -1 if the first coordinate
        /// of the segment could not be found.</param>
        /// <param name="squareDistanceFound">The square value of the distance between the test
        /// coordinate and the nearest coordinate.</param>
        public bool GetNearestCoordinate(
            Coordinate targetCoordinate,
            Coordinate queryNearestCoordinate,
            ref int segmentIndex,
            ref double squareDistanceFound)
        {
            if (null == targetCoordinate)
            {
                throw new System.ArgumentNullException("targetCoordinate");
            }
            if (null == queryNearestCoordinate)
            {
                throw new System.ArgumentNullException("queryNearestCoordinate");
            }

            queryNearestCoordinate.SetEmpty();
            segmentIndex = -1;

            squareDistanceFound = double.MaxValue;
            lock (this)
            {
                if (0 == Count)
                {
                    return false;
                }

                // A single coordinate has no segment, so the vertex search is used instead and
                // segmentIndex becomes 0.
                if (1 == Count)
                {
                    return GetNearestVertex(targetCoordinate, queryNearestCoordinate, ref segmentIndex, ref squareDistanceFound);
                }

                Coordinate c = new Coordinate();
                for (int i = 0, n = Count; i < n - 1; i++)
                {
                    // segmentIndex is the index of the segment's first coordinate. The strict
                    // less-than keeps the earliest segment when distances tie.
                    double squareDistanceTry = AlgorithmLibrary.ClosestCoordinateToLineSegment(this[i], this[i + 1], targetCoordinate, c);
                    if (squareDistanceTry < squareDistanceFound)
                    {
                        queryNearestCoordinate.Assign(c);
                        segmentIndex = i;
                        squareDistanceFound = squareDistanceTry;
                    }
                }
            }
            // This stays false if no segment gave a distance below double.MaxValue.
            return segmentIndex >= 0;
        }

        /// <summary>
        /// Finds the nearest coordinate of this collection to a given input coordinate.
        /// </summary>
        /// <returns>True if nearest vertex was successfull found.</returns>
        /// <param name="inputCoordinate">The test point to which to search for the nearest vertex.</param>
        /// <param name="queryNearestVertex">The collected coordinate nearest to the
        /// target coordinate.</param>
        /// <param name="vertexIndex">The index of the vertex nearest to the target coordinate,
        /// or -1 if the vertexIndex of the coordinate could not be found.</param>
        /// <param name="squareDistanceFound">The square value of the distance between the test
        /// coordinate and the nearest coordinate.</param>
        public bool GetNearestVertex(
            Coordinate inputCoordinate, 
            Coordinate queryNearestVertex,
            ref int vertexIndex, 
            ref double squareDistanceFound)
        {
            if (null == inputCoordinate)
            {
                throw new System.ArgumentNullException("inputCoordinate");
            }
            if (null == queryNearestVertex)
            {
                throw new System.ArgumentNullException("queryNearestVertex");
            }

            vertexIndex = -1;
            queryNearestVertex.SetEmpty();

            squareDistanceFound = double.MaxValue;
            lock (this)
            {
                if (Count == 0)
                {
                    return false;
                }

                // The search stops early on an exact hit, where the distance is 0. On ties the
                // lowest index wins.
                for (int i = 0, n = Count; i < n && squareDistanceFound > 0; i++)
                {
                    Coordinate c = this[i];
                    double squareDistanceTry = inputCoordinate.SquareDistance(c);
                    if (squareDistanceTry < squareDistanceFound)
                    {
                        vertexIndex = i;
                        queryNearestVertex.Assign(c);
                        squareDistanceFound = squareDistanceTry;
                    }
                }
            }
            return vertexIndex >= 0;
        }

        #endregion
        #endregion

        #region IEquatable<CoordinateCollection> members

        /// <summary>
        /// Determines whether the specified CoordinateCollection instance is considered equal to this one.
        /// </summary>
        /// <returns>True if the two objects are equal; otherwise false.</returns>
        /// <param name="other">Another CoordinateCollection instance to compare to this one.</param>
        public bool Equals(CoordinateCollection other)
        {
            if (null == other)
            {
                return false;
            }

            lock (this)
            {
                if (this.Count != other.Count)
                {
                    return false;
                }

                // now compare coordinates themselves
                bool equalsWithDirectionNormal = true;
                bool equalsWithDirectionInvert = true;
                // Two collections are equal when their coordinates match in the same order or in
                // reverse order. For example, A B C equals C B A. The loop stops as soon as
                // neither direction can still match.
                for (int i1 = 0, n = Count, i2 = Count - 1; i1 < n; i1++, i2--)
                {
                    if (!this[i1].Equals(other[i1]))
                    {
                        equalsWithDirectionNormal = false;
                    }
                    if (!this[i1].Equals(other[i2]))
                    {
                        equalsWithDirectionInvert = false;
                    }
                    if (!equalsWithDirectionNormal && !equalsWithDirectionInvert)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Determines whether the specified System.Object is considered equal to this coordinate.
        /// </summary>
        /// <returns>True if the two objects are equal; otherwise false.</returns>
        /// <param name="obj">Another System.Object to compare to this one.</param>
        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            CoordinateCollection other = obj as CoordinateCollection;
            return Equals(other);
        }

        /// <summary>
        /// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // A constant keeps equal collections, including reversed ones, hashing alike. As a
            // result, every collection falls into the same hash bucket.
            return 1;
        }

        #region Segment access

        /// <summary>
        /// Gets the index number of the last coordinate in the collection.
        /// </summary>
        /// <value>
        /// The index number of the last coordinate in the collection.
        /// -1 if the collection is empty.
        /// </value>
        public int LastIndex
        {
            get
            {
                return Count - 1;
            }
        }

        #endregion

        #region Orientation

        /// <summary>
        /// Gets whether the collection represents a counter-clockwise orientation.
        /// </summary>
        /// <returns><see langword="true" /> if the the sequence of coordinates
        /// represents a counter-clockwise orientation, <see langword="false" />
        /// otherwise.</returns>
        public bool IsCounterClockwise
        {
            get
            {
                bool returnValue;
                lock (this)
                {
                    returnValue = AlgorithmLibrary.IsCounterClockwise(this);
                }
                return returnValue;
            }
        }

        #endregion

        #region Shells and holes management

        /// <summary>
        /// Makes this CoordinateCollection a shell (which means, a ring with clockwise orientation)
        /// </summary>
        /// <remarks>
        /// This method provides a more friendly method for changing the orientation within CoordinateCollection.
        /// </remarks>
        public void MakeShell()
        {
            lock (this)
            {
                // The ring is closed before the orientation is tested. Reverse swaps the first and
                // last coordinates, so the ring stays closed.
                MakeRing();

                if (IsCounterClockwise)
                {
                    Reverse();
                }
            }
        }

        /// <summary>
        /// Makes this CoordinateCollection a hole (which means, a ring with counterclockwise orientation)
        /// </summary>
        /// <remarks>
        /// This method provides a more friendly method for changing the orientation within CoordinateCollection.
        /// </remarks>
        public void MakeHole()
        {
            lock (this)
            {
                // Same order as MakeShell, but with counter-clockwise as the target orientation.
                MakeRing();

                if (false == IsCounterClockwise)
                {
                    Reverse();
                }
            }
        }

        /// <summary>
        /// Makes this CoordinateCollection a ring by setting its last element to be equal to the first.
        /// </summary>
        /// <remarks>
        /// This method provides an easier way to ensure a CoordinateCollection represents a ring.
        /// </remarks>
        public void MakeRing()
        {
            lock (this)
            {
                if (Count <= 1)
                {
                    return;
                }

                if (false == IsARing)
                {
                    // Appends the same instance that is stored at index 0, so both ends refer to
                    // one object.
                    Add(this[0]);
                }
            }
        }

        /// <summary>
        /// Gets whether this CoordinateCollection is a shell (which means, a ring with clockwise orientation)
        /// </summary>
        public bool IsAShell
        {
            get
            {
                bool isAShell;
                lock (this)
                {
                    isAShell = IsARing && !IsCounterClockwise;
                }
                return isAShell;
            }
        }

        /// <summary>
        /// Gets whether this IList&lt;Coordinate&gt; is a hole (which means, a ring with counterclockwise orientation)
        /// </summary>
        public bool IsAHole
        {
            get
            {
                bool isAHole;
                lock (this)
                {
                    isAHole = IsARing && IsCounterClockwise;
                }
                return isAHole;
            }
        }
        #endregion

        #region Ring access
        /// <summary>Checks whether a coordinate collection is a ring.
        /// </summary>
        /// <returns>True if the collection is a ring; false if not.</returns>
        /// <param name="coordinates">The collection of coordinates to check.</param>
        public static bool CollectionIsARing(ICollection<Coordinate> coordinates)
        {
            // Unlike IsARing, this accepts two coordinates whose ends are equal. Collections that
            // are not lists are walked once to find their first and last items.
            if (null == coordinates || coordinates.Count < 2)
            {
                return false;
            }
            Coordinate firstCoordinate = null;
            Coordinate lastCoordinate = null;
            IList<Coordinate> list = coordinates as IList<Coordinate>;
            if (null != list)
            {
                firstCoordinate = list[0];
                lastCoordinate = list[list.Count - 1];
            }
            else
            {
                foreach (Coordinate c in coordinates)
                {
                    if (null == firstCoordinate)
                    {
                        firstCoordinate = c;
                    }
                    lastCoordinate = c;
                }
            }

            if (null == firstCoordinate || null == lastCoordinate)
            {
                return false;
            }

            return firstCoordinate.Equals(lastCoordinate);
        }

        /// <summary>
        /// Gets whether is a closed ring by comparing the first and last vertices.
        /// </summary>
        /// <returns>True if is closed ring; false if not.</returns>
        public bool IsARing
        {
            get
            {
                lock (this)
                {
                    // A ring needs at least three coordinates, so two equal coordinates do not
                    // count as a ring.
                    if (Count <= 2)
                    {
                        return false;
                    }
                    return this[0].Equals(this[LastIndex]);
                }
            }
        }
        #endregion

        #region ICloneable members

        ///<summary>
        /// Creates a new object that is a copy of the current instance.
        ///</summary>
        ///<returns>
        /// A new object that is a copy of this instance.
        ///</returns>
        public object Clone()
        {
            object clone;
            lock (this)
            {
                // Each coordinate is copied, so changing a coordinate in the clone does not affect
                // this collection.
                List<Coordinate> coordinates = new List<Coordinate>(Count);
                foreach (Coordinate Coordinate in this)
                {
                    coordinates.Add(new Coordinate(Coordinate));
                }
                // A List is an ICollection, so the constructor copies it directly, and no events
                // are raised.
                clone = new CoordinateCollection(coordinates);
            }
            return clone;
        }
        #endregion

        #region Nested types

        /// <summary>
        /// Wraps a Comparison delegate so it can be passed to the Sort overloads, which take an
        /// IComparer.
        /// </summary>
        internal sealed class CoordinateComparer : IComparer<Coordinate>
        {
            private Comparer<Coordinate> m_comparer;
            private Comparison<Coordinate> m_comparison;

            public CoordinateComparer(Comparison<Coordinate> comparison)
            {
                m_comparer = Comparer<Coordinate>.Default;
                m_comparison = comparison;
            }

            public int Compare(Coordinate x, Coordinate y)
            {
                return m_comparison(x, y);
            }
        }

        /// <summary>Enumerates the coordinates of a CoordinateCollection.
        /// </summary>
        public struct Enumerator : IEnumerator<Coordinate>
        {
            private CoordinateCollection m_list;
            private int m_index;
            private int m_version;
            private Coordinate m_current;

            internal Enumerator(CoordinateCollection list)
            {
                m_list = list;
                m_index = 0;
                m_version = list.m_version;
                m_current = null;
            }

            public bool MoveNext()
            {
                // Any add, insert, remove, set, sort, reverse or clear bumps m_version, which
                // makes an active enumeration throw on its next MoveNext.
                if (m_version != m_list.m_version)
                {
                    throw new InvalidOperationException(Properties.Resources.InvalidOperationException_CollectionChanged);
                }

                lock (m_list)
                {
                    if (m_index < m_list.m_size)
                    {
                        m_current = m_list.m_items[m_index];
                        m_index++;
                        return true;
                    }

                    // Size plus one marks the end, so the non-generic Current throws after the
                    // enumeration has finished, just as it does before the first MoveNext.
                    m_index = m_list.m_size + 1;
                    m_current = null;
                }
                return false;
            }

            public Coordinate Current
            {
                // Returns null before the first MoveNext and after the end, instead of throwing.
                get { return m_current; }
            }

            object IEnumerator.Current
            {
                get
                {
                    lock (m_list)
                    {
                        if (m_index == 0 || m_index == m_list.m_size + 1)
                        {
                            throw new InvalidOperationException();
                        }
                        return Current;
                    }
                }
            }

            void IEnumerator.Reset()
            {
                if (m_version != m_list.m_version)
                {
                    throw new InvalidOperationException(Properties.Resources.InvalidOperationException_CollectionChanged);
                }

                m_index = 0;
                m_current = null;
            }

            public void Dispose()
            {
            }
        }

        #endregion
    }
}
