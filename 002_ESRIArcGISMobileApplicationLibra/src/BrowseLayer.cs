using System;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Represents a layer in the map that is used to show the results of
    /// a search, such as the results of a nearest neighbor search.
    /// </summary>
    public abstract class BrowseLayer : MapGraphicLayer
    {
        #region Private Members

        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int m_selectedIndex = -1;
        private Symbol m_selectedPointSymbol;
        private Symbol m_selectedPolygonSymbol;
        private Envelope m_savedFeatureEnvelope;

        private System.Drawing.Color m_defaultColor = System.Drawing.Color.Cyan;
        private short m_defaultPenWidth = 1;
        private short m_defaultPointSize = 6;
        private short m_defaultBrushTransparency = 50;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of the BrowseLayer class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of the layer</param>
        protected BrowseLayer(string name)
            : base(name)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the selected index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                // Assigning the current index again does nothing, so no visibility check runs and
                // no event is raised.
                if (m_selectedIndex == value)
                    return;
                m_selectedIndex = value;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the selected location
        /// </summary>
        public abstract ILocation SelectedLocation { get; }

        /// <summary>
        /// Gets the number of items in the layer
        /// </summary>
        public abstract int Count { get; }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the symbol used to highlight point features.
        /// </summary>
        protected Symbol SelectedPointSymbol
        {
            get
            {
                // Built on first use and kept until Dispose. It is a cyan pushpin with a dark gray
                // outline.
                if (m_selectedPointSymbol == null)
                {
                    m_selectedPointSymbol = new Symbol();

                    PushpinPaintOperation pushpin = new PushpinPaintOperation();
                    pushpin.FillColor = m_defaultColor;
                    pushpin.LineColor = System.Drawing.Color.DarkGray;

                    m_selectedPointSymbol.Add(pushpin);
                }
                return m_selectedPointSymbol;
            }
        }

        /// <summary>
        /// Gets the symbol used to highlight non-point features.
        /// </summary>
        protected Symbol SelectedPolygonSymbol
        {
            get
            {
                // Used for every geometry that is not a point, lines and polygons alike. It is a
                // cyan point operation with fill transparency 50.
                if (m_selectedPolygonSymbol == null)
                {
                    m_selectedPolygonSymbol = new Symbol();
                    PointPaintOperation point = new PointPaintOperation();
                    point.FillColor = m_defaultColor;
                    point.LineColor = m_defaultColor;
                    point.LineWidth = m_defaultPenWidth;
                    point.FillTransparency = m_defaultBrushTransparency;
                    point.PointSize = m_defaultPointSize;

                    m_selectedPolygonSymbol.Add(point);
                }
                return m_selectedPolygonSymbol;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Ensures the feature at the SelectedIndex is visible
        /// </summary>
        public virtual void EnsureSelectedItemVisibility()
        {
            // Nothing to show without a selected geometry or a valid map.
            if (SelectedLocation == null || SelectedLocation.Geometry == null)
                return;
            if (this.Map == null || !this.Map.IsValid)
                return;

            // Use 90% of the current map extent so the selected
            // feature will always be visible
            Envelope mapExtent = this.Map.GetExtent();
            mapExtent.Resize(0.9);

            Envelope featureEnvelope = SelectedLocation.Geometry.GetExtent();
            // If the feature lies outside the shrunk extent, the map is recentred on the feature's
            // center and the method returns. No invalidate is raised on that path, and the saved
            // envelope is left unchanged.
            if (!mapExtent.Contains(featureEnvelope))
            {
                Coordinate center = featureEnvelope.GetCenter();
                this.Map.CenterAt(center);
                return;
            }

            // Invalidating the union of the new and previous feature envelopes lets one refresh
            // erase the old highlight and draw the new one.
            Envelope invalidateEnvelope = featureEnvelope;
            invalidateEnvelope.Union(m_savedFeatureEnvelope);

            OnDataChanged(new DataChangedEventArgs(invalidateEnvelope));

            m_savedFeatureEnvelope = featureEnvelope;
        }
        #endregion

        #region Protected Overrides

        /// <summary>
        /// Called to draw the selected feature.
        /// </summary>
        /// <param name="display">The display that is drawing</param>
        protected override void Draw(Display display)
        {
            // Drawing is skipped for an invalid map, a hidden layer, no selection, a geometry
            // outside the current extent, or a cancelled draw.
            if (this.Map == null || !this.Map.IsValid )
                return;
            if (!this.Visible)
                return;
            if (this.SelectedLocation == null || this.SelectedLocation.Geometry == null)
                return;

            Envelope mapExtent = display.Map.GetExtent();

            Geometry g = this.SelectedLocation.Geometry;
            if (!g.Intersects(mapExtent))
                return;
            if (display.DrawingCancelled)
                return;

            Symbol symbol;
            if (g.GeometryType == GeometryType.Point)
                symbol = SelectedPointSymbol;
            else
                symbol = SelectedPolygonSymbol;
            symbol.Draw(display, g);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the selected index changes.
        /// </summary>
        public virtual event EventHandler SelectedIndexChanged
        {
            add
            {
                selectedIndexChanged += value;
            }
            remove
            {
                selectedIndexChanged -= value;
            }
        }
        private EventHandler selectedIndexChanged;
        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the SelectedIndexChanged event
        /// </summary>
        /// <param name="args">EventArgs</param>
        protected virtual void OnSelectedIndexChanged(EventArgs args)
        {
            // Visibility is handled before subscribers run, so handlers see the map already
            // recentred or invalidated.
            EnsureSelectedItemVisibility();

            if (this.selectedIndexChanged != null)
                this.selectedIndexChanged(this, args);
        }

        /// <summary>
        /// Releases unmanaged and optionally managed resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally, so base cleanup happens even if disposing a symbol
            // throws. Nulling the fields makes the getters build fresh symbols if they are read
            // later.
            try
            {
                if (disposing)
                {
                    if (m_selectedPointSymbol != null)
                        m_selectedPointSymbol.Dispose();
                    m_selectedPointSymbol = null;
                    if (m_selectedPolygonSymbol != null)
                        m_selectedPolygonSymbol.Dispose();
                    m_selectedPolygonSymbol = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion        
    }
}
