using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

using System;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// A MapGraphicLayer is a graphic layer that all SketchTools work off of.
    /// It provides a set of overlay graphic functionality not provided by
    /// the base GraphicsContainer.
    /// </summary>
    public class SketchGraphicLayer : MapGraphicLayer
    {
        /// <summary>
        /// Constructs a MapGraphicLayer using the default graphical containers
        /// and ideal sizing for use with drawing Sketches.
        /// </summary>
        public SketchGraphicLayer()
        { }

        #region Public Properties

        /// <summary>
        /// Sets or gets the Geometry represented by this layer.
        /// </summary>
        public Geometry Geometry
        {
            // Setting a new geometry is what GeometrySet announces to listeners.
            set
            { }
        }

        /// <summary>
        /// Sets the symbology to use when rendering
        /// the polygons/lines/point part of the graphic.
        /// </summary>
        /// <value>Returns the Symbology used when rendering the polygons/lines/point part.</value>
        public Symbol PartSymbol
        {
            // The part, vertex and selected-vertex symbols are set separately; each one governs
            // only its own element.
            set
            { }
        }

        /// <summary>
        /// Sets the symbology to use when rendering
        /// the vertex of the graphic.
        /// </summary>
        /// <value>Returns the Symbology used when rendering the vertex symbol.</value>
        public Symbol VertexSymbol
        {
            set
            { }
        }

        /// <summary>
        /// Sets the symbology to use when rendering
        /// the selected vertex of the graphic.
        /// </summary>
        /// <value>Returns the Symbology used when rendering the selected vertex symbol.</value>
        public Symbol SelectedVertexSymbol
        {
            set
            { }
        }

        /// <summary>
        /// Gets the size of the fringe around the sketch in
        /// display coordinate units.
        /// </summary>
        /// <value>Returns the size of the sketch fringe as an integer.</value>
        public int FringeSize
        {
            // Measured in display units, not map units, so the fringe stays the same on-screen
            // size at any map scale.
            get
            {
                return 0;
            } 
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Overrides MapGraphicLayer's Dispose to release the sketch layer's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        { }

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
