/*
 * Keeps the map's layer list in step with the data sources held in this collection. Adding a
 * source subscribes to its Opened, Closing and Disposed events, and adds its layers to the map if
 * the source is already open. Opening a source later adds its layers, closing removes them, and
 * disposal removes the source from the collection. Removing, replacing or clearing entries
 * unsubscribes the source and removes its map layers. When the map's site is in design mode,
 * inserts, replacements and removals skip this wiring and only change the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// <para>
	/// Represents a collection of DataSource objects.
	/// </para>
	/// </summary>
    [System.ComponentModel.Editor("ESRI.ArcGIS.Mobile.Designer.DataSourceCollectionEditor, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86", typeof(System.Drawing.Design.UITypeEditor))]
    public class DataSourceCollection : Collection<DataSource>
    {
        // member fields
        private Map m_map;

        // constructors and destructors
        internal DataSourceCollection(Map map)
        {
            m_map = map;
        }

        // properties
        private Map Map
        {
            get { return m_map; }
        }

        private bool DesignMode
        {
            // Design mode is true only when the map has a site and that site reports design mode,
            // so a map with no site counts as running.
            get { return this.Map.Site != null && this.Map.Site.DesignMode; }
        }

        // methods
        private void AttachToDataSource(DataSource dataSource)
        {
            dataSource.Opened += OnDataSourceOpened;
            dataSource.Closing += OnDataSourceClosing;
            dataSource.Disposed += OnDataSourceDisposed;

            // Layers are added now only for an open source; for a closed one, the Opened handler
            // subscribed above adds them later.
            this.AddDataSourceLayers(dataSource);
        }

        private void DetachFromDataSource(DataSource dataSource)
        {
            // Only a source still in the collection is detached; SetItem, RemoveItem and
            // ClearItems call this before the base list changes, so their entries always pass.
            if (!this.Contains(dataSource))
                return;

            dataSource.Opened -= OnDataSourceOpened;
            dataSource.Closing -= OnDataSourceClosing;
            dataSource.Disposed -= OnDataSourceDisposed;

            this.Map.StopDrawing();
            this.Map.ClearBackingStoreBitmap();

            this.RemoveDataSourceLayers(dataSource);
        }

        private void AddDataSourceLayers(DataSource dataSource)
        {
            if (!dataSource.IsOpen)
                return;

            // The result of Initialize is checked after the layers are added, to decide whether
            // OnExtentChanged is raised.
            bool result = this.Map.Initialize(dataSource);

            List<MapLayer> layers = new List<MapLayer>();
            foreach (Layer layer in dataSource.Layers)
                layers.Add(layer.MakeMapLayer());

            this.Map.MapLayers.AddRange(layers);

            if (result)
                this.Map.OnExtentChanged();
        }

        private void RemoveDataSourceLayers(DataSource dataSource)
        {
            List<MapLayer> layers = new List<MapLayer>();

            // Matching layers are collected first and removed in one RemoveRange after the loop,
            // so MapLayers is not changed while it is enumerated. Only IDataSourceMapLayer layers
            // whose layer belongs to this source are taken.
            foreach (MapLayer mapLayer in this.Map.MapLayers)
            {
                IDataSourceMapLayer dataSourceLayer = mapLayer as IDataSourceMapLayer;
                if (dataSourceLayer != null && dataSourceLayer.Layer.DataSource == dataSource)
                    layers.Add(mapLayer);
            }
            this.Map.MapLayers.RemoveRange(layers);
        }

        private void OnDataSourceOpened(object sender, EventArgs e)
        {
            DataSource dataSource = sender as DataSource;
            if (dataSource == null)
                return;

            this.AddDataSourceLayers(dataSource);
        }

        private void OnDataSourceClosing(object sender, EventArgs e)
        {
            DataSource dataSource = sender as DataSource;
            if (dataSource == null)
                return;

            this.RemoveDataSourceLayers(dataSource);
        }

        private void OnDataSourceDisposed(object sender, EventArgs e)
        {
            DataSource dataSource = sender as DataSource;
            if (dataSource == null)
                return;

            // Removing the disposed source goes through RemoveItem, which unsubscribes its events
            // and removes its map layers.
            this.Remove(dataSource);
        }

        // overrides
        protected override void SetItem(int index, DataSource item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Setting the same source at its own index does nothing, so its events are not
            // unsubscribed and subscribed again.
            if (item == this[index])
                return;

            if (!this.DesignMode)
            {
                this.DetachFromDataSource(this[index]);
                this.AttachToDataSource(item);
            }

            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (!this.DesignMode)
                this.DetachFromDataSource(this[index]);

            base.RemoveItem(index);
        }

        protected override void InsertItem(int index, DataSource item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // A source already in the collection is ignored without error, so each source is
            // subscribed once and its layers are added once.
            if (this.Contains(item))
                return;

            if (!this.DesignMode)
                this.AttachToDataSource(item);

            base.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (DataSource dataSource in this)
                this.DetachFromDataSource(dataSource);

            base.ClearItems();
        }
    }
}
