using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// <para>
	/// Represents a collection of MapGraphicLayer objects.
	/// </para>
	/// </summary>
    [Editor("ESRI.ArcGIS.Mobile.Designer.MapGraphicLayerCollectionEditor, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", typeof(System.Drawing.Design.UITypeEditor))]
    public sealed class MapGraphicLayerCollection : Collection<MapGraphicLayer>
	{
        // events / delegates
        /// <summary>
        /// <para>
        /// Occurs when a the collection changes (such as if an item is added, modified or removed).
        /// </para>
        /// </summary>
        /// <remarks>
        /// This event is part of the System.ComponentModel namespace. The ListChanged event type is an 
        /// interface used for the bubbling events of the System.ComponentModel types.
        /// </remarks>
        public event ListChangedEventHandler ListChanged;

		// member fields
        private Map m_map = null;

        #region constructors and destructors
        /// <summary>
        /// Initializes a new instance of the Collection class that contains single map layer.
        /// </summary>
        /// <param name="map">The map that owns these layers.</param>
        internal MapGraphicLayerCollection(Map map)
        {
            // This map is assigned to every layer added, and each removed layer's Map is set back
            // to null.
            m_map = map;          
        }
        #endregion

        #region properties (other than overrides)
        /// <summary>
        /// Gets the map that owns these layers.
        /// </summary>
        private Map Map
        {
            get { return m_map; }
        }

        #region indexers
        /// <summary>
        /// Gets a map layer from the collection that has the specified name.
        /// </summary>
        /// <param name="name">The name of the layer to return.</param>
        /// <returns>A MapLayer that has the specified name.</returns>
        /// <remarks>
        /// If a matching layer is not found in the collection, this indexer retuns null 
        /// instead of throwing an exception.
        /// </remarks>
        public MapGraphicLayer this[string name]
        {
            get
            {
                foreach (MapGraphicLayer layer in this)
                {
                    // Matching ignores case and uses the invariant culture, and the first match in
                    // collection order wins.
                    if (String.Compare(layer.LayerName, name, true, 
                        System.Globalization.CultureInfo.InvariantCulture) == 0)
                        return layer;
                }
                return null;
            }
        }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// Gets the first MapGraphicLayer of a certain type from the collection.
        /// </summary>
        /// <param name="type">Use the System.Type of the MapGraphicLayer subclass.</param>
        /// <returns>A MapGraphicLayer that has the specified type.</returns>
        /// <example>
        /// The following code uses the static GetFirstLayerOfType method 
        /// to return a store layer from an existing collection.
        /// <code>
        /// MapGraphicLayer layer = 
        ///    this.map1.MapGraphicLayers.GetFirstLayerOfType(typeof(StoreFeatureCellLayer));
        ///</code>
        /// </example>
        /// <remarks>
        /// If a layer of a matching type is not found in the collection, this method 
        /// retuns null instead of throwing an exception.
        /// </remarks>
        public MapGraphicLayer GetFirstLayerOfType(Type type)
        {
            foreach (MapGraphicLayer layer in this)
            {
                // Only an exact type matches. A subclass of the requested type is not returned.
                if (layer.GetType() == type)
                    return layer;
            }
            return null;
        }

        private void AttachLayer(MapGraphicLayer layer)
        {
            if (layer == null)
                return;

            // Every add subscribes these handlers and every removal unsubscribes them. If they got
            // out of step, a removed layer would keep raising events on this collection.
            layer.PropertyChanged += LayerPropertyChanged;
            layer.DataChanged += LayerDataChanged;
            layer.Map = m_map;
        }

        private void ReleaseLayer(MapGraphicLayer layer)
        {
            if (layer == null)
                return;

            layer.PropertyChanged -= LayerPropertyChanged;
            layer.DataChanged -= LayerDataChanged;
            layer.Map = null;
        }

        private void LayerDataChanged(object sender, DataChangedEventArgs e)
        {
            this.Map.OnMapGraphicLayerDataChanged(sender, e);
        }

        private void LayerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MapGraphicLayer layer = sender as MapGraphicLayer;
            if (layer == null)
                return;

            // Property changes from a layer that is no longer in the collection are ignored.
            int index = this.IndexOf(layer);
            if (index < 0)
                return;

            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        private void OnListChanged(ListChangedEventArgs e)
        {
            if (ListChanged == null)
                return;

            ListChanged(this, e);
        }
        #endregion

        #region overrides
        /// <override />
        protected override void InsertItem(int index, MapGraphicLayer item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Drawing is stopped before any change so the renderer never walks a list that is
            // being modified.
            this.Map.StopDrawing();

            this.AttachLayer(item);
            base.InsertItem(index, item);

            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        /// <override />
        protected override void SetItem(int index, MapGraphicLayer item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Setting the same layer again does nothing. Without this check, ReleaseLayer would
            // detach the layer that was just attached.
            if (item == this[index])
                return;

            this.Map.StopDrawing();

            // The new layer is attached before the old one is released. The old one is read
            // through the indexer before base.SetItem replaces it.
            this.AttachLayer(item);
            ReleaseLayer(this[index]);

            base.SetItem(index, item);

            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        /// <override />
        protected override void RemoveItem(int index)
        {
            this.Map.StopDrawing();

            // The layer is released while it is still reachable at this index.
            this.ReleaseLayer(this[index]);
            base.RemoveItem(index);

            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        /// <override />
        protected override void ClearItems()
        {
            this.Map.StopDrawing();

            foreach (MapGraphicLayer item in this)
                this.ReleaseLayer(item);

            base.ClearItems();

            // A reset carries index -1 because no single position applies.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        #endregion
    }
}
