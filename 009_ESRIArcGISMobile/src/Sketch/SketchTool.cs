using System;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// This class provides abstract functionality to all sketch tools.
    /// It implements the IMapAction and IMapAnchor interfaces so we act
    /// on that provided functionality and use it to control this action.
    /// </summary>
    /// <remarks>
    /// A SketchTool object is a MapServices.Action that provides interactive
    /// functionality for drawing and/or editing a sketch outline on top of a
    /// MapGraphicLayer.  A sketch outline may be used to create or modify the
    /// shapes of other Features.
    /// </remarks>
    public abstract class SketchTool : MapAction
    {
        #region Public Properties

        /// <summary>
        /// Gets the name of the Sketch tool.
        /// The Sketch Editor will use this name to provide identification
        /// for a Menu Item that is tied to this Sketch tool.
        /// </summary>
        /// <value> Returns a string containing the Sketch Tool name.</value>
        public string SketchToolName
        {
            // The sketch editor uses this as the label of the menu item tied to the tool.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the symbology to use when rendering
        /// the sketch feedback line.
        /// </summary>
        /// <value>Returns the LineSymbology used when rendering the sketch feedback line.</value>
        public Symbol FeedbackLineSymbol
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the symbology to use when rendering
        /// the sketch feedback point.
        /// </summary>
        /// <value>Returns the FillSymbology used when rendering the sketch feedback point.</value>
        public Symbol FeedbackPointSymbol
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the font to use when rendering the sketch feedback
        /// point and line distances.
        /// </summary>
        /// <value>A string containing the name of the font to use when rendering text.</value>
        public Font Font
        {
            // Applies to the distance text drawn for the feedback point and line.
            set
            { }
        }

        /// <summary>
        /// Sets the color for sketch feedback Point and Line text.
        /// </summary>
        /// <value>Color to use for text that displays over feedback point and line.</value>
        public Color FeedbackTextColor
        {
            // Together with FeedbackHaloColor, this sets the look of the feedback text.
            set
            { }
        }

        /// <summary>
        /// Sets the color for the halo around the sketch feedback Point and Line text.
        /// </summary>
        /// <value>Color to use for halo that displays around feedback point and line text.</value>
        public Color FeedbackHaloColor
        {
            set
            { }
        }

        /// <summary>
        /// Gets the MapGraphicLayer this is used for sketching.
        /// </summary>
        /// <value>Returns the MapGraphicLayer.</value>
        public SketchGraphicLayer SketchGraphicLayer
        {
            get
            {
                return null;
            }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Overrides MapAction's Dispose; derived tools override it again to release their own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        { }

        /// <summary>
        /// Set-only and protected: derived tools turn snapping on or off.
        /// </summary>
        protected bool UseSnappingEnvironment
        {
            set
            { }
        }

        /// <summary>
        /// Virtual, so a derived tool can react when feedback drawing is switched on or off.
        /// </summary>
        protected virtual bool CanDrawFeedback
        {
            set
            { }
        }

        /// <summary>
        /// Gets the first anchor coordinate of the feedback line.
        /// </summary>
        /// <returns>A Coordinate object.</returns>
        protected abstract Coordinate GetFirstAnchorCoordinate();

        /// <summary>
        /// Gets the second anchor coordinate of the feedback line.
        /// </summary>
        /// <returns>A Coordinate object.</returns>
        protected abstract Coordinate GetSecondAnchorCoordinate();

        /// <summary>
        /// Resets the feedback coordinate of the sketch tool.
        /// </summary>
        protected void ResetFeedbackCoordinate()
        { }

        /// <summary>
        /// Processes the SketchTool when it is activated or deactivated.
        /// </summary>
        /// <param name="active">True if the action is active, false otherwise.</param>
        protected override void OnActiveChanged(bool active)
        {
        }

        /// <summary>
        /// Processes the SketchTool when the Map is established or changed.
        /// </summary>
        /// <param name="map">The current map.</param>
        protected override void OnSetMap(Map map)
        {
        }

        /// <summary>
        /// Both ref ints must be assigned before the call; on return they hold whatever the method
        /// leaves in them.
        /// </summary>
        protected void SnapToNearestVertex(Coordinate mapCoordinate, ref int snapPointIndex, ref int partIndex)
        { }
        #endregion
        #region Private Methods

        /// <summary>
        /// Setter only; ResetFeedbackCoordinate clears the value.
        /// </summary>
        protected Coordinate FeedbackCoordinate
        {
            set
            { }
        }

        /// <summary>
        /// Hook that derived tools override to react when a SketchGraphicLayer is attached.
        /// </summary>
        protected virtual void OnSketchSet(SketchGraphicLayer graphicLayer)
        { }

        /// <summary>
        /// The two flags choose separately whether the rubber-band line and the anchor points are
        /// drawn.
        /// </summary>
        protected void DrawFeedback(Display display, bool drawRubberBand, bool drawAnchors)
        { }

        /// <summary>
        /// Call this after the feedback coordinate changes so the feedback is drawn again.
        /// </summary>
        protected void InvalidateFeedback()
        { }

        /// <summary>
        /// AddVertexSketchTool overrides this without calling base, so this handler does not run
        /// for that tool.
        /// </summary>
        protected override void OnMapKeyDown(KeyEventArgs e)
        { }

        #endregion
    }
}
