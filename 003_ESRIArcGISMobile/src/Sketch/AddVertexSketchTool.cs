#region System Namespaces
using System;
using System.Drawing;
using System.Windows.Forms;
#endregion

#region ArcGIS Mobile Namespaces
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;
#endregion

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Concrete sketch tool used to add vertices to a SketchGraphicLayer.
    /// </summary>
    public sealed class AddVertexSketchTool : SketchTool
    {
        #region Private Member Variables

        // Flag that signifies that the mouse has been pushed.
        private bool m_isMouseDown = false;

        private bool m_isDoubleClick = false;   // Flag to distinguish a mouse click from a double click.
        private System.Drawing.Point m_lastMousePoint;         // Last client location of the mouse
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AddVertexSketchTool class.
        /// </summary>
        public AddVertexSketchTool()
            : base(Resources.AddVertexSketchTool)
        {
            // This flag also goes to DrawFeedback as useToleranceFeedback. This tool therefore
            // always shows the tolerance circle rather than the crosshair.
            UseSnappingEnvironment = true;
        }

        #endregion

        #region Overides

        /// <summary>
        /// Carries out the add vertex operation using the current feedback coordinate.
        /// </summary>
        private void AddVertex()
        {
            if (SketchGraphicLayer == null || SketchGraphicLayer.Geometry == null)
            {
                return;
            }

            if (FeedbackCoordinate == null || FeedbackCoordinate.IsEmpty)
            {
                return;
            }

            // The feedback coordinate itself is passed. It was already snapped when it was
            // assigned.
            SketchGraphicLayer.Geometry.AddCoordinate(FeedbackCoordinate);

            OnStatusChanged(Completed);
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            if (!IsValid || SketchGraphicLayer.Geometry == null)
            {
                return;
            }

            // Return if the left mouse button was not pressed
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            m_isMouseDown = true;
            m_isDoubleClick = false;
            // The area is invalidated before and after the move, so both the old and new cursor
            // positions repaint.
            InvalidateFeedback();
            FeedbackCoordinate = e.MapCoordinate;
            InvalidateFeedback();
        }

        /// <summary>
        /// Raises the MouseMove event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            if (!IsValid)
            {
                return;
            }
            FeedbackCoordinate = e.MapCoordinate;
            m_lastMousePoint.X = e.X;
            m_lastMousePoint.Y = e.Y;
            InvalidateFeedback();
        }

        /// <summary>
        /// Adds a vertex on MouseUp.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!IsValid || SketchGraphicLayer.Geometry == null)
            {
                return;
            }
            // If the m_isMouseDown flag hasn't been set, then don't do anything here.
            if (!m_isMouseDown || e.Button != MouseButtons.Left)
            {
                return;
            }

            // If this is not the first click of a double click, add a vertex to the sketch
            // at the current feedback location.
            if (m_isDoubleClick)
            {
                return;
            }
            OnEnterOrClick();
            m_isMouseDown = false;
        }

        /// <summary>
        /// Raises the MapPaint event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMapPaint(MapPaintEventArgs e)
        {
            if (!Map.InternalIsValid || !Active)
            {
                return;
            }

            DrawFeedback(e.Display, UseSnappingEnvironment, true);
        }

        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMapKeyDown(KeyEventArgs e)
        {
            if (!IsValid)
            {
                return;
            }

            // Enter adds a vertex and is not passed to the base class. Arrow keys go to the base
            // class to move the cursor.
            if (e.KeyCode == Keys.Return)
            {
                OnEnterOrClick();
            }
            else
            {
                base.OnMapKeyDown(e);
            }
        }
        #endregion

        #region PrivateMember Methods

        private void OnEnterOrClick()
        {
            AddVertex();
            // This checks the layer's geometry after the add, so a point sketch moves the cursor
            // back to the view centre.
            if (SketchGraphicLayer.Geometry != null && SketchGraphicLayer.Geometry.GeometryType == GeometryType.Point)
            {
                //if we're adding a point, put the feedback back at the center of the geometry -- otherwise the next vertex could end up here
                ResetFeedbackCoordinate();
            }
        }

        #endregion

        protected override Coordinate GetFirstAnchorCoordinate()
        {
            if (Geometry.GeometryType == GeometryType.Multipoint || Geometry.GeometryType == GeometryType.Point)
            {
                return null;
            }
            if (Geometry.CurrentPart == null || Geometry.CurrentPart.Count == 0)
            {
                return null;
            }
            // A negative index is written back to the geometry as the last vertex. The
            // second-anchor call that follows sees this index.
            if (Geometry.CurrentCoordinateIndex < 0)
            {
                Geometry.CurrentCoordinateIndex = Geometry.CurrentPart.Count - 1;
            }
            int firstAnchorIndex;
            // At index 0 there is no previous vertex, so the current vertex is the anchor.
            if (Geometry.CurrentCoordinateIndex == 0)
            {
                firstAnchorIndex = Geometry.CurrentCoordinateIndex;
            }
            else
            {
                firstAnchorIndex = Geometry.CurrentCoordinateIndex - 1;
            }

            switch (Geometry.GeometryType)
            {
                case GeometryType.Polyline:
                    // On a polyline's last vertex, the line is drawn from that vertex. For
                    // example, with 4 vertices and index 3 the anchor is 3, and with index 2 it is
                    // 1.
                    if (Geometry.CurrentCoordinateIndex == Geometry.CurrentPart.Count - 1)
                    {
                        firstAnchorIndex = Geometry.CurrentCoordinateIndex;
                    }
                    break;
                case GeometryType.Polygon:
                    // For example, a polygon with 5 coordinates (the last repeats the first) at
                    // index 3 anchors on 3.
                    if (Geometry.CurrentCoordinateIndex == Geometry.CurrentPart.Count - 2)
                    {
                        // The last vertex of a polygon is a repeat of the first, so 
                        // use the first anchor point.
                        firstAnchorIndex = Geometry.CurrentCoordinateIndex;
                    }
                    break;
                default:
                    return null;
            }

            // If there is a previous item, use it as an anchor and draw a line to the 
            // current loction.
            if (firstAnchorIndex < 0)
            {
                return null;
            }
            return (Geometry.CurrentPart[firstAnchorIndex]);
        }

        protected override Coordinate GetSecondAnchorCoordinate()
        {
            if (Geometry.CurrentPart == null || Geometry.CurrentPart.Count == 0)
            {
                return null;
            }
            if (Geometry.CurrentCoordinateIndex < 0)
            {
                return null;
            }
            // A polygon's last index returns that coordinate. Otherwise the next vertex is
            // returned. A polyline's last vertex has no second anchor.
            switch (Geometry.GeometryType)
            {
                case GeometryType.Polygon:
                    if (Geometry.CurrentCoordinateIndex == Geometry.CurrentPart.Count - 1)
                    {
                        return (Geometry.CurrentPart[Geometry.CurrentCoordinateIndex]);
                    }
                    else if (Geometry.CurrentCoordinateIndex + 1 < Geometry.CurrentPart.Count)
                    {
                        return (Geometry.CurrentPart[Geometry.CurrentCoordinateIndex + 1]);
                    }
                    break;
                case GeometryType.Polyline:
                    if (Geometry.CurrentCoordinateIndex + 1 < Geometry.CurrentPart.Count)
                    {
                        return (Geometry.CurrentPart[Geometry.CurrentCoordinateIndex + 1]);
                    }
                    break;
            }
            return null;

        }
    }
}
