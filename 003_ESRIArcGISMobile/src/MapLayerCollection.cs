/*
 * Keeps the ordered list of layers that belongs to one Map and keeps that map in step with it.
 * Every insert, replace, remove and clear goes through the Collection<MapLayer> overrides, which
 * stop map drawing, hook or unhook the layer's PropertyChanged and DataChanged events, set or
 * clear the layer's Map, and report the change to the map through OnListChanged. The union of all
 * layer extents is cached in m_fullExtent and dropped whenever the list or a layer's data changes.
 * When the last layer is removed, the map is reset.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Represents a collection of <link MapLayer> items on the map.
    /// </summary>
    public sealed class MapLayerCollection: Collection<MapLayer>
    {
        // private - Constructors 

        private MapLayerCollection() {}

        /// <summary>
        /// The map stored here is assigned to every layer that AttachLayer hooks up.
        /// </summary>
        internal MapLayerCollection(Map map):this()
        {
            m_map = map;
        }

        private void AttachLayer(MapLayer layer)
        {
            if (layer == null)
            {
                return;
            }

            // Both handlers stay subscribed until ReleaseLayer runs, so a layer held by this list
            // forwards its changes to the map.
            layer.PropertyChanged += new PropertyChangedEventHandler(OnLayerPropertyChanged);
            layer.DataChanged += new EventHandler<DataChangedEventArgs>(OnLayerDataChanged);

            layer.Map = m_map;
        }

        private void ReleaseLayer(MapLayer layer)
        {
            if (layer == null)
            {
                return;
            }

            // Unsubscribing with new delegate instances works because .NET delegate equality
            // compares target and method.
            layer.PropertyChanged -= new PropertyChangedEventHandler(OnLayerPropertyChanged);
            layer.DataChanged -= new EventHandler<DataChangedEventArgs>(OnLayerDataChanged);

            layer.Map = null;
        }

        private void OnLayerPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any property change on a layer is passed on as a possible visibility change.
            OnVisibilityChanged();
        }

        internal void OnVisibilityChanged()
        {
            if (this.Map == null)
            {
                return;
            }

            this.Map.OnMapLayerVisibilityChanged();
        }

        // private - OnListChanged and friends

        internal void OnListChanged(ListChangedEventArgs e)
        {
            if (this.Map == null)
            {
                return;
            }

            // Clearing the cache makes the next GetFullExtent call recompute the union from the
            // current layers.
            m_fullExtent = null;

            this.Map.OnMapLayerListChanged(e);
        }

        // private - Properties

        private Map Map
        {
            get
            {
                return m_map;
            }
        }

        // public - Methods

        /// <summary>
        /// Returns the <link ESRI.ArcGIS.Mobile.Geometries.Envelope> that
        /// represents the maximum extent of all the layers in this collection.
        /// </summary>
        /// <returns>Returns the maximum extent for this collection.</returns>
        public ESRI.ArcGIS.Mobile.Geometries.Envelope GetFullExtent()
        {
            // The first layer's extent is taken as the start, and each later extent is unioned
            // into it; with no layers the result is null.
            if (m_fullExtent == null)
            {
                foreach (MapLayer mapLayer in this)
                {
                    if (m_fullExtent == null)
                    {
                        m_fullExtent = mapLayer.GetExtent();
                    }
                    else
                    {
                        m_fullExtent.Union(mapLayer.GetExtent());
                    }
                }
            }

            return m_fullExtent;
        }

        // public - Properties

        /// <summary>
        /// Returns the first <link MapLayer> whose name matches the given name,
        /// ignoring case, or null if there is none.
        /// </summary>
        /// <param name="name">The name of the layer to look up.</param>
        public MapLayer this[string name]
        {
            get
            {
                foreach (MapLayer child in this)
                {
                    // The name comparison ignores case using the invariant culture, and the first
                    // match in list order is returned.
                    if (string.Compare(child.Name, name, true, CultureInfo.InvariantCulture) == 0)
                    {
                        return child;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Adds a Layer to the collection.
        /// </summary>
        /// <param name="layer">Identifies the Layer to be added to the collection.</param>
        public void Add(Layer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            // The Layer is turned into a MapLayer first; base.Add then routes through the
            // InsertItem override below.
            base.Add(layer.MakeMapLayer());
        }

        // protected - Methods (Collection<MapLayer> overrides)

        protected override void SetItem(int index, MapLayer item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            MapLayer old = this[index];
            if ((object)old == (object)item)
            {
                // We allow setting the same item to the same index since we did
                // that in the Map constructor when we added a data source to the
                // list.
                return;
            }

            // Map.Initialize runs before the layer is stored, but OnExtentChanged is raised only
            // after the list-change notification has gone out.
            bool extentChanged = this.Map.Initialize(item);
            this.Map.StopDrawing();

            // The old layer is released before the new one is attached, so only the layer in the
            // list keeps forwarding events to the map.
            ReleaseLayer(old);
            AttachLayer(item);

            base.SetItem(index, item);

            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));

            if (extentChanged)
            {
                this.Map.OnExtentChanged();
            }
        }

        protected override void InsertItem(int index, MapLayer item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            bool extentChanged = this.Map.Initialize(item);
            this.Map.StopDrawing();

            AttachLayer(item);

            base.InsertItem(index, item);

            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));

            if (extentChanged)
            {
                this.Map.OnExtentChanged();
            }
        }

        protected override void RemoveItem(int index)
        {
            this.Map.StopDrawing();

            // The layer is released while it is still at index, because this[index] must read it
            // before base.RemoveItem takes it out.
            ReleaseLayer(this[index]);

            base.RemoveItem(index);

            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));

            // Removing the last layer resets the map.
            VerifyMapValidity();
        }

        protected override void ClearItems()
        {
            this.Map.StopDrawing();

            // Every layer is unhooked before the list is emptied, so none keeps forwarding events
            // afterwards.
            foreach (MapLayer item in this)
            {
                ReleaseLayer(item);
            }

            base.ClearItems();

            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            
            VerifyMapValidity();
        }

        private void VerifyMapValidity()
        {
            if (Count > 0)
            {
                return;
            }

            this.Map.Reset();
        }

        /// <summary>
        /// Layers go in at consecutive positions from index; inserting three layers at 2 places
        /// them at 2, 3 and 4. Initialize is called directly only for the first layer, but each
        /// Insert also passes through InsertItem, which initializes that layer.
        /// </summary>
        public void InsertRange(int index, ICollection<MapLayer> layers)
        {
            if (layers == null || layers.Count == 0)
            {
                return;
            }

            int i = index;
            bool extentChanged = false;

            foreach (MapLayer layer in layers)
            {
                if (i == index)
                {
                    extentChanged = this.Map.Initialize(layer);
                }

                Insert(i, layer);

                i++;
            }

            if (extentChanged)
            {
                this.Map.OnExtentChanged();
            }
        }

        public void RemoveRange(ICollection<MapLayer> mapLayers)
        {
            if (mapLayers == null)
            {
                return;
            }

            // Each Remove goes through RemoveItem; layers that are not in the list are skipped
            // because Collection.Remove only returns false for them.
            foreach (MapLayer child in mapLayers)
            {
                Remove(child);
            }
        }

        public void RemoveRange(int index, int count)
        {
            List<MapLayer> list = new List<MapLayer>();
            int limit = index + count;
            // The layers are gathered before any removal so that index shifts cannot skip items;
            // index 1 with count 2 removes the layers found at 1 and 2. An index out of range
            // throws from the indexer before anything is removed.
            for (int i = index; i < limit; i++)
            {
                list.Add(this[i]);
            }

            RemoveRange(list);
        }

        /// <summary>
        /// Searches from fromIndex to the end, ignoring case, and returns -1 when no name matches.
        /// </summary>
        public int IndexOf(string name, int fromIndex)
        {
            int count = this.Count;
            for (int i = fromIndex; i < count; i++)
            {
                if (string.Compare(this[i].Name, name, true, CultureInfo.InvariantCulture) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        public void AddRange(ICollection<MapLayer> layers)
        {
            if (layers == null || layers.Count == 0)
            {
                return;
            }

            bool extentChanged = false;
            bool extentComputed = false;

            foreach (MapLayer child in layers)
            {
                if (extentComputed == false)
                {
                    extentChanged = this.Map.Initialize(child);
                    extentComputed = true;
                }

                // base.Add still routes through the InsertItem override, so every layer is
                // attached and initialized even though Initialize is also called here for the
                // first one.
                base.Add(child);
            }

            if (extentChanged)
            {
                this.Map.OnExtentChanged();
            }
        }

        private void OnLayerDataChanged(object sender, DataChangedEventArgs args)
        {
            if (m_map == null)
            {
                return;
            }

            // A data change in any layer can move its extent, so the cached union is dropped
            // before the event is passed to the map with the sender cast to MapLayer.
            m_fullExtent = null;

            this.Map.OnMapLayerDataChanged(sender as MapLayer, args);
        }

        // private - Fields and constants

        private Map m_map;
        /// <summary>
        /// Null means the full extent has to be recomputed on the next GetFullExtent call.
        /// </summary>
        private Envelope m_fullExtent;
    }
}
