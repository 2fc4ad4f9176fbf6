using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using System;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// A MapGraphicLayer is a graphic layer that all SketchTools work off of.
    /// It provides a set of overlay graphic functionality not provided by
    /// the base GraphicsContainer.
    /// It draws its geometry with the part symbol, every vertex with the vertex symbol and the
    /// current vertex with the selected vertex symbol, and asks the map to redraw whenever the
    /// geometry changes.
    /// </summary>
    public class SketchGraphicLayer : MapGraphicLayer
    {
        private Geometry m_geometry;
        private Symbol m_partSymbol;
        private Symbol m_vertexSymbol;
        private Symbol m_selectedVertexSymbol;

        /// <summary>
        /// Constructs a MapGraphicLayer using the default graphical containers
        /// and ideal sizing for use with drawing Sketches.
        /// </summary>
        public SketchGraphicLayer()
            : base(Properties.Resources.SketchMapGraphicLayer)
        {
            m_partSymbol = new Symbol(new StrokeFillPaintOperation(Color.Black, 2, 0, Color.Gray, 50));
            m_vertexSymbol = new Symbol(new PointPaintOperation(Color.Black, 1, 0, Color.LimeGreen, 0, 6, PointPaintStyle.Square));
            m_selectedVertexSymbol = new Symbol(new PointPaintOperation(Color.Black, 1, 0, Color.Red, 0, 8, PointPaintStyle.Square));
        }

        #region Public Properties

        /// <summary>
        /// Sets or gets the Geometry represented by this layer.
        /// Setting a new geometry is what GeometrySet announces to listeners.
        /// </summary>
        public Geometry Geometry
        {
            get { return m_geometry; }
            set
            {
                if (ReferenceEquals(m_geometry, value))
                    return;
                if (m_geometry != null)
                {
                    m_geometry.GeometryChanged -= OnGeometryChanged;
                    m_geometry.CurrentCoordinateIndexChanged -= OnGeometryCurrentCoordinateChanged;
                }
                m_geometry = value;
                if (m_geometry != null)
                {
                    m_geometry.GeometryChanged += OnGeometryChanged;
                    m_geometry.CurrentCoordinateIndexChanged += OnGeometryCurrentCoordinateChanged;
                }
                if (GeometrySet != null)
                    GeometrySet(this, EventArgs.Empty);
                Refresh();
            }
        }

        /// <summary>
        /// Sets the symbology to use when rendering
        /// the polygons/lines/point part of the graphic.
        /// </summary>
        /// <value>Returns the Symbology used when rendering the polygons/lines/point part.</value>
        public Symbol PartSymbol
        {
            get { return m_partSymbol; }
            set
            {
                m_partSymbol = value;
                Refresh();
            }
        }

        /// <summary>
        /// Sets the symbology to use when rendering
        /// the vertex of the graphic.
        /// </summary>
        /// <value>Returns the Symbology used when rendering the vertex symbol.</value>
        public Symbol VertexSymbol
        {
            get { return m_vertexSymbol; }
            set
            {
                m_vertexSymbol = value;
                Refresh();
            }
        }

        /// <summary>
        /// Sets the symbology to use when rendering
        /// the selected vertex of the graphic.
        /// </summary>
        /// <value>Returns the Symbology used when rendering the selected vertex symbol.</value>
        public Symbol SelectedVertexSymbol
        {
            get { return m_selectedVertexSymbol; }
            set
            {
                m_selectedVertexSymbol = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets the size of the fringe around the sketch in
        /// display coordinate units: the widest fringe of the three symbols.
        /// Measured in display units, not map units, so the fringe stays the same on-screen
        /// size at any map scale.
        /// </summary>
        /// <value>Returns the size of the sketch fringe as an integer.</value>
        public int FringeSize
        {
            get
            {
                int fringe = 0;
                foreach (Symbol symbol in new Symbol[] { m_partSymbol, m_vertexSymbol, m_selectedVertexSymbol })
                {
                    if (symbol == null)
                        continue;
                    foreach (PaintOperation operation in symbol)
                        fringe = Math.Max(fringe, operation.FringeSize);
                }
                return fringe;
            }
        }
        #endregion

        private void OnGeometryChanged(object sender, GeometryChangedEventArgs e)
        {
            Refresh();
        }

        private void OnGeometryCurrentCoordinateChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>Asks the map to redraw the visible extent, where the sketch is drawn.</summary>
        private void Refresh()
        {
            if (Map != null && Map.IsValid)
                OnDataChanged(new DataChangedEventArgs(Map.GetExtent()));
        }

        #region Protected Methods
        /// <summary>
        /// Overrides MapGraphicLayer's Dispose to release the sketch layer's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    Geometry = null;
                    foreach (Symbol symbol in new Symbol[] { m_partSymbol, m_vertexSymbol, m_selectedVertexSymbol })
                    {
                        if (symbol != null)
                            symbol.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Drawing Methods
        /// <summary>
        /// Draws the graphic based on the following shape-drawing algorithm:
        /// Requests the disposition for the entire shape to draw with.
        /// Then requests the disposition for each shape part.
        /// Using the result, it draws the shape part with the shape disposition
        /// where the shape part disposition is unchecked and draws the shape part
        /// normally when the shape part disposition is checked.
        /// </summary>
        protected internal override void Draw(Display display)
        {
            if (m_geometry == null || m_geometry.IsEmpty || display == null)
                return;
            if (m_partSymbol != null)
                m_partSymbol.Draw(display, m_geometry);
            if (m_vertexSymbol != null)
            {
                foreach (CoordinateCollection part in m_geometry.Parts)
                    m_vertexSymbol.DrawMultipoint(display, part);
            }
            CoordinateCollection currentPart = m_geometry.CurrentPart;
            int index = m_geometry.CurrentCoordinateIndex;
            if (m_selectedVertexSymbol != null && currentPart != null && index >= 0 && index < currentPart.Count)
                m_selectedVertexSymbol.DrawPoint(display, currentPart[index]);
        }
        #endregion

        #region Events
        /// <summary>
        /// A field-like event that is null until someone subscribes; raise it through a local copy
        /// after checking for null.
        /// </summary>
        public event EventHandler GeometrySet;
        #endregion
    }
}
