using System;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// The move vertex sketch tool class.
    /// </summary>
    public sealed class MoveVertexSketchTool : SketchTool
    {
        /// <summary>
        /// The VertexCaptured event.
        /// </summary>
        public const int VertexCaptured = 1400;

        #region member variables

        /// <summary>
        /// Tells if the dragging is enabled.
        /// </summary>
        private bool m_dragging = false;
        /// <summary>
        /// Tells if the mouse down is enabled.
        /// </summary>
        private bool m_isMouseDown = false;
        /// <summary>
        /// The part index when the drag has been started.
        /// </summary>
        private int m_partIndex = -1;
        /// <summary>
        /// The vertex index when the drag has been started.
        /// </summary>
        private int m_vertexIndex = -1;
        #endregion

        /// <summary>
        /// Constructs a new instance of MoveVertexSketchTool.
        /// </summary>
        public MoveVertexSketchTool() :
            base(ESRI.ArcGIS.Mobile.Properties.Resources.MoveVertexSketchTool)
        { }

        /// <summary>
        /// Causes the move to be complete.
        /// </summary>
        private void MoveVertex()
        {
            // Only commits when a vertex was captured first; a click with nothing captured must
            // not fire Completed.
            if (!m_dragging)
                return;
            if (SketchGraphicLayer.Geometry == null)
                return;

            // Writes to the current part and coordinate index, which OnEnterOrClick set when the
            // vertex was captured.
            SketchGraphicLayer.Geometry.MoveCurrentCoordinate(FeedbackCoordinate);

            // fire the notification that the sketch completed
            OnStatusChanged(Completed);
        }
        /// <summary>
        /// Ends a drag and clears the selected vertex so the next click or Enter starts a fresh
        /// capture.
        /// </summary>
        private void ResetDragging()
        {
            m_dragging = false;
            UseSnappingEnvironment = false;
            // Snapping is turned off even when the tool is invalid, so a dropped drag never leaves
            // snapping on.
            if (!IsValid)
                return;
            if (SketchGraphicLayer.Geometry == null)
                return;
            // Both the tool's indices and the geometry's current indices are cleared to -1,
            // keeping them in step.
            SketchGraphicLayer.Geometry.CurrentPartIndex = m_partIndex = -1;
            SketchGraphicLayer.Geometry.CurrentCoordinateIndex = m_vertexIndex = -1;
        }

        /// <summary>
        /// Gets or sets a value indicating if the tool can be drawn.
        /// </summary>
        protected override bool CanDrawFeedback
        {
            get { return base.CanDrawFeedback; }
            set
            {
                // Any change to feedback drawing abandons an in-progress drag before the base
                // value changes.
                ResetDragging();
                base.CanDrawFeedback = value;
            }
        }

        /// <summary>
        /// Occurs when the map mouse down is performed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            if (!IsValid)
                return;
            if (SketchGraphicLayer.Geometry == null)
                return;
            if (e.Button != MouseButtons.Left)
                return;
            // Remembers the press so that a mouse up without a matching left press on the map is
            // ignored.
            m_isMouseDown = true;
            FeedbackCoordinate = e.MapCoordinate;
        }
        /// <summary>
        /// Occurs when the map mouse move is performed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            if (!IsValid)
                return;
            FeedbackCoordinate = e.MapCoordinate;

            // Before capture, the pointer is snapped to the nearest vertex only for feedback; the
            // found indices are thrown away so the captured vertex does not change.
            if (!m_dragging)
            {
                int partIndex = -1;
                int vertexIndex = -1;
                SnapToNearestVertex(FeedbackCoordinate, ref partIndex, ref vertexIndex);
            }

            InvalidateFeedback();

        }
        /// <summary>
        /// Occurs when the map mouse up is performed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!IsValid)
                return;
            if (SketchGraphicLayer.Geometry == null)
                return;
            if (!m_isMouseDown)
                return;
            if (e.Button != MouseButtons.Left)
                return;

            // A left click toggles between capturing a vertex and dropping it, the same as Enter.
            OnEnterOrClick();
            m_isMouseDown = false;
        }

        /// <summary>
        /// Occurs when the Return key or the click event got triggered
        /// </summary>
        private void OnEnterOrClick()
        {
            // First click or Enter captures the nearest vertex; the second commits the move and
            // resets.
            if (!m_dragging)
            {
                // snap to nearest vertex, set indices
                SnapToNearestVertex(FeedbackCoordinate, ref m_partIndex, ref m_vertexIndex);
                // The geometry's current indices are updated even when no vertex was found, so a
                // failed capture clears the selection.
                if (SketchGraphicLayer.Geometry != null)
                {
                    SketchGraphicLayer.Geometry.CurrentPartIndex = m_partIndex;
                    SketchGraphicLayer.Geometry.CurrentCoordinateIndex = m_vertexIndex;
                }
                // A negative index means no vertex was near enough; the tool stays out of drag
                // mode.
                if (m_partIndex < 0 || m_vertexIndex < 0)
                    return;

                m_dragging = true;
                // Snapping applies only while dragging, so the drop position can snap to other
                // features.
                UseSnappingEnvironment = true;
                OnStatusChanged(MoveVertexSketchTool.VertexCaptured);
            }
            else
            {
                // The move must happen before the reset, because the reset clears the current
                // indices it uses.
                MoveVertex();

                ResetDragging();
            }
        }

        /// <summary>
        /// Occurs when the map key down is performed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnMapKeyDown(KeyEventArgs e)
        {
            if (!IsValid)
                return;
            if (SketchGraphicLayer.Geometry == null)
                return;

            // Keys other than Return go to the base tool's handling.
            if (e.KeyCode != Keys.Return)
            {
                base.OnMapKeyDown(e);
                return;
            }
            OnEnterOrClick();
        }

        /// <summary>
        /// Occurs when the map paint is executed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnMapPaint(MapPaintEventArgs e)
        {
            if (!Map.InternalIsValid || !Active)
                return;

            DrawFeedback(e.Display, UseSnappingEnvironment, m_dragging);
        }

        /// <summary>
        /// Gets the first anchor coordinate.
        /// </summary>
        /// <returns></returns>
        protected override Coordinate GetFirstAnchorCoordinate()
        {
            switch (Geometry.GeometryType)
            {
                case GeometryType.Multipoint:
                case GeometryType.Point:
                    return null;

                default:

                    if (Geometry.CurrentPart == null || Geometry.CurrentPart.Count == 0)
                        return null;
                    // With no current vertex the last one is used. This also changes the
                    // geometry's current index.
                    if (Geometry.CurrentCoordinateIndex < 0)
                        Geometry.CurrentCoordinateIndex = Geometry.CurrentPart.Count - 1;

                    switch (Geometry.GeometryType)
                    {
                        case GeometryType.Polyline:
                            if (Geometry.CurrentPart.Count < 2)
                                return null;
                            // The first vertex of a polyline has no previous neighbor, so only one
                            // anchor line is drawn.
                            if (Geometry.CurrentCoordinateIndex == 0)
                                return null;
                            return Geometry.CurrentPart[Geometry.CurrentCoordinateIndex - 1];
                        case GeometryType.Polygon:
                            if (Geometry.CurrentPart.Count < 3)
                                return null;
                            // In a polygon the last coordinate repeats the first, so the previous
                            // neighbor of vertex 0 is Count - 2. For example, with 5 coordinates
                            // (4 distinct corners) it is index 3.
                            if (Geometry.CurrentCoordinateIndex == 0)
                                return Geometry.CurrentPart[Geometry.CurrentPart.Count - 2];
                            return Geometry.CurrentPart[Geometry.CurrentCoordinateIndex - 1];
                        default:
                            return null;
                    }
            }
        }
        /// <summary>
        /// Gets the last anchor coordinate.
        /// </summary>
        /// <returns></returns>
        protected override Coordinate GetSecondAnchorCoordinate()
        {
            switch (Geometry.GeometryType)
            {
                case GeometryType.Multipoint:
                case GeometryType.Point:
                    return null;

                default:

                    if (Geometry.CurrentPart == null || Geometry.CurrentPart.Count == 0)
                        return null;
                    if (Geometry.CurrentCoordinateIndex < 0)
                        Geometry.CurrentCoordinateIndex = Geometry.CurrentPart.Count - 1;

                    switch (Geometry.GeometryType)
                    {
                        case GeometryType.Polyline:
                            if (Geometry.CurrentPart.Count < 2)
                                return null;
                            // The last vertex of a polyline has no next neighbor.
                            if (Geometry.CurrentCoordinateIndex == Geometry.CurrentPart.Count - 1)
                                return null;
                            return Geometry.CurrentPart[Geometry.CurrentCoordinateIndex + 1];
                        case GeometryType.Polygon:
                            if (Geometry.CurrentPart.Count < 3)
                                return null;
                            // The closing coordinate follows any vertex below the last index; the
                            // last index repeats the first, so its next neighbor is index 1.
                            if (Geometry.CurrentCoordinateIndex >= Geometry.CurrentPart.Count - 1)
                                return Geometry.CurrentPart[1];
                            return Geometry.CurrentPart[Geometry.CurrentCoordinateIndex + 1];
                        default:
                            return null;
                    }
            }
        }
    }
}
