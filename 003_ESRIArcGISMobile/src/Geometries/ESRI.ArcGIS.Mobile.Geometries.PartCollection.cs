/*
 * Keeps a geometry's parts as a bindable list of CoordinateCollection objects. It turns list
 * changes and vertex changes inside any part into one GeometryChangedEventArgs notification
 * through the ListChanged delegate. Items enter through InsertItem or SetItem, which store a new
 * CoordinateCollection built from the given one and subscribe PartChanged to it; removal and
 * clearing unsubscribe. For polygons, Shells and Holes are derived lazily by
 * InitializePolygonStructure and cached until the next change, which discards them in
 * OnListChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    class PartCollection : BindingList<CoordinateCollection>
    {
        #region Constructors
        internal PartCollection(bool isPolygon, Geometry owner)
        {
            this.m_isPolygon = isPolygon;
            this.m_owner = owner;

            m_shells = new List<CoordinateCollection>();
            m_holes = new List<List<CoordinateCollection>>();
        }
        #endregion

        #region Public Region
        /// <summary>
        /// A public delegate field rather than an event, invoked by OnListChanged with this
        /// collection as sender; null means no listener.
        /// </summary>
        public EventHandler<GeometryChangedEventArgs> ListChanged;
        #endregion

        #region Private Region
        bool m_isPolygon;
        List<CoordinateCollection> m_shells;
        /// <summary>
        /// Parallel to m_shells: m_holes[i] lists the holes assigned to m_shells[i].
        /// </summary>
        List<List<CoordinateCollection>> m_holes;
        /// <summary>
        /// False means the two lists above are stale and must be rebuilt before Shells or Holes
        /// return them.
        /// </summary>
        bool m_polygonStructureInitialized;
        Geometry m_owner;
        #endregion

        #region Internal Region
        /// <summary>
        /// Every list or vertex change lands here. The cache is dropped before the listener check,
        /// so it is invalidated even when nobody is subscribed. Part-level changes pass -1 for the
        /// vertex arguments.
        /// </summary>
        void OnListChanged(GeometryChangedType type, int newPartIndex, int oldPartIndex, int newVertexIndex, int oldVertexIndex, int verticesCount)
        {
            m_shells.Clear();
            m_holes.Clear();
            m_polygonStructureInitialized = false;

            if (ListChanged == null) return;

            GeometryChangedEventArgs e = new GeometryChangedEventArgs(type, newPartIndex, oldPartIndex, newVertexIndex, oldVertexIndex, verticesCount);
            ListChanged(this, e);
        }
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            GeometryChangedType type;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    type = GeometryChangedType.PartAdded;
                    break;
                case ListChangedType.ItemDeleted:
                    type = GeometryChangedType.PartDeleted;
                    break;
                case ListChangedType.ItemMoved:
                    type = GeometryChangedType.PartMoved;
                    break;
                default:
                    // Reset and any other unmapped change type become Cleared when the list is now
                    // empty, otherwise PartReset; clearing the list reaches this path.
                    if (Count == 0)
                    {
                        type = GeometryChangedType.Cleared;
                        break;
                    }

                    type = GeometryChangedType.PartReset;
                    break;
            }
            OnListChanged(type, e.NewIndex, e.OldIndex, -1, -1, -1);
        }

        internal List<List<CoordinateCollection>> Holes
        {
            get
            {
                // Null for non-polygon geometry; for polygons the cached lists are rebuilt first
                // if a change invalidated them.
                if (!m_isPolygon) return null;
                InitializePolygonStructure();
                return this.m_holes;
            }
        }
        internal List<CoordinateCollection> Shells
        {
            get
            {
                if (!m_isPolygon) return null;
                InitializePolygonStructure();
                return this.m_shells;
            }
        }

        /// <summary>
        /// Exact vertex match via Coordinate.Equals, so a hole whose first vertex sits on a shell
        /// vertex is still assigned to that shell.
        /// </summary>
        static bool IsCoordinateOnPart(Coordinate testCoord, CoordinateCollection part)
        {
            for (int i = 0, count = part.Count; i < count; i++)
            {
                if (part[i].Equals(testCoord))
                {
                    return true;
                }
            }
            return false;
        }

        void InitializePolygonStructure()
        {
            if (m_polygonStructureInitialized)
                return;

            m_shells.Clear();
            m_holes.Clear();

            List<CoordinateCollection> counterClockWiseParts = new List<CoordinateCollection>();

            // Parts that IsCounterClockwise rejects become shells, each with an empty hole list at
            // the same index; counterclockwise parts are held back as hole candidates.
            for (int i = 0, count = Count; i < count; i++)
            {
                CoordinateCollection part = this[i];
                if (AlgorithmLibrary.IsCounterClockwise(part))
                    counterClockWiseParts.Add(part);
                else
                {
                    m_shells.Add(part);
                    m_holes.Add(new List<CoordinateCollection>());
                }
            }
            Envelope queryPartEnvelope = new Envelope();
            Envelope testPartEnvelope = new Envelope();
            Envelope currentShellEnvelope = null;
            int currentShell = -1;

            for (int i = 0, count = counterClockWiseParts.Count; i < count; i++)
            {
                CoordinateCollection queryPart = counterClockWiseParts[i];
                currentShellEnvelope = null;
                currentShell = -1;

                queryPartEnvelope.Initialize(queryPart);
                // The first vertex stands for the whole candidate in the ring test, after the
                // envelope test below has filtered shells.
                Coordinate queryCoord = queryPart[0];

                for (int j = 0, count2 = this.m_shells.Count; j < count2; j++)
                {
                    CoordinateCollection shellPart = m_shells[j];
                    testPartEnvelope.Initialize(shellPart);
                    if (testPartEnvelope.Contains(queryPartEnvelope))
                    {
                        if (AlgorithmLibrary.IsCoordinateInRing(queryCoord, shellPart) || IsCoordinateOnPart(queryCoord, shellPart))
                        {
                            // Among enclosing shells the innermost wins: a later shell replaces
                            // the current one only when the current shell's envelope contains its
                            // envelope. With shell A around shell B and a hole inside B, the hole
                            // goes to B whichever of A and B comes first.
                            if (currentShellEnvelope == null)
                            {
                                currentShellEnvelope = new Envelope(shellPart);
                                currentShell = j;
                            }
                            else if (currentShellEnvelope.Contains(testPartEnvelope))
                            {
                                // Reuses the envelope object, refilled from the newly chosen
                                // shell.
                                currentShellEnvelope.Initialize(shellPart);
                                currentShell = j;
                            }
                        }
                    }
                }
                // A counterclockwise part with no enclosing shell appears in neither Shells nor
                // Holes.
                if (currentShellEnvelope != null)
                    m_holes[currentShell].Add(queryPart);
            }
            m_polygonStructureInitialized = true;
        }
        #endregion

        #region Protected Region

        /// <summary>
        /// A null args throws before the base raises AddingNew; a CoordinateCollection supplied as
        /// the new object gets PartChanged attached.
        /// </summary>
        protected override void OnAddingNew(AddingNewEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            base.OnAddingNew(args);
            CoordinateCollection part = args.NewObject as CoordinateCollection;
            if (part == null)
            {
                return;
            }

            part.ListChanged += new EventHandler<CoordinatesChangedEventArgs>(PartChanged);
        }
        protected override void InsertItem(int index, CoordinateCollection item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // The list keeps a new CoordinateCollection constructed from item rather than item
            // itself, and change notifications come from that stored instance.
            CoordinateCollection newPart = new CoordinateCollection(item);
            newPart.ListChanged += new EventHandler<CoordinatesChangedEventArgs>(PartChanged);
            base.InsertItem(index, newPart);
        }
        protected override void SetItem(int index, CoordinateCollection item)
        {
            // Assigning the instance already stored does nothing and raises no change.
            if (item == this[index])
                return;

            CoordinateCollection part = this[index];
            // A new delegate for the same method and target removes the old handler, since
            // delegates compare by method and target.
            part.ListChanged -= new EventHandler<CoordinatesChangedEventArgs>(PartChanged);

            part = new CoordinateCollection(item);
            part.ListChanged += new EventHandler<CoordinatesChangedEventArgs>(PartChanged);
            base.SetItem(index, part);
        }
        protected override void ClearItems()
        {
            // Detaches every part before the base clears the list and raises its reset, which
            // OnListChanged reports as Cleared.
            foreach (CoordinateCollection item in this)
            {
                item.ListChanged -= new EventHandler<CoordinatesChangedEventArgs>(PartChanged);
            }
            base.ClearItems();
        }
        protected override void RemoveItem(int index)
        {
            CoordinateCollection item = this[index];
            item.ListChanged -= new EventHandler<CoordinatesChangedEventArgs>(PartChanged);
            base.RemoveItem(index);
        }
        #endregion

        #region Event Handlers
        private void PartChanged(object sender, CoordinatesChangedEventArgs e)
        {
            // Coordinate change kinds not mapped below are reported as PartReset.
            GeometryChangedType type = GeometryChangedType.PartReset;
            switch (e.CoordinatesChangedType)
            {
                case CoordinatesChangedType.CoordinateAdded:
                    type = GeometryChangedType.CoordinateAdded;
                    break;
                case CoordinatesChangedType.CoordinateChanged:
                    type = GeometryChangedType.CoordinateChanged;
                    break;
                case CoordinatesChangedType.CoordinateDeleted:
                    type = GeometryChangedType.CoordinateDeleted;
                    break;
                case CoordinatesChangedType.CoordinateMoved:
                    type = GeometryChangedType.CoordinateMoved;
                    break;
                case CoordinatesChangedType.RangeCoordinatesAdded:
                    type = GeometryChangedType.RangeCoordinatesAdded;
                    break;
                case CoordinatesChangedType.Reversed:
                    type = GeometryChangedType.PartReversed;
                    break;
            }
            CoordinateCollection part = sender as CoordinateCollection;
            // The sending part's current position in this list; the old part index is -1 because
            // the part itself did not move.
            int newPartIndex = this.IndexOf(part);

            OnListChanged(type, newPartIndex, -1, e.NewVertexIndex, e.OldVertexIndex, e.VerticesCount);
        }
        #endregion
    }

}
