/*
 * Vertex deletion for the sketch. A left press marks the tool as pressed and sets the feedback
 * point, and moves update the point and invalidate the feedback. The release after a press, or
 * Return, looks up the nearest vertex with SnapToNearestVertex and deletes it from the sketch
 * geometry. Other keys go to the base key handler.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Sealed sketch tool with the same mouse, key and paint overrides as the other vertex tools,
    /// but without a CanDrawFeedback override.
    /// A click (or Enter) deletes the sketch vertex nearest to the feedback point, when it is within
    /// the snapping tolerance.
    /// </summary>
    public sealed class DeleteVertexSketchTool : SketchTool
    {
        /// <summary>
        /// Set by a left press, so only a release that follows a press on this tool deletes.
        /// </summary>
        private bool m_isMouseDown;

        public DeleteVertexSketchTool()
            : base(ESRI.ArcGIS.Mobile.Properties.Resources.DeleteVertexSketchTool)
        {
        }

        private void DeleteVertex()
        {
            int partIndex = -1;
            int vertexIndex = -1;
            // Both indexes start at -1; if either is still negative afterwards, nothing is deleted
            // and no status is reported.
            SnapToNearestVertex(FeedbackCoordinate, ref partIndex, ref vertexIndex);
            if (partIndex < 0 || vertexIndex < 0)
                return;
            Geometry geometry = SketchGraphicLayer.Geometry;
            // Both indexes are set before DeleteCurrentCoordinate, which acts on the current part
            // and coordinate.
            geometry.CurrentPartIndex = partIndex;
            geometry.CurrentCoordinateIndex = vertexIndex;
            geometry.DeleteCurrentCoordinate();
            // Completed is reported only after a vertex was deleted.
            OnStatusChanged(Completed);
        }

        protected override void OnMapKeyDown(KeyEventArgs e)
        {
            if (!IsValid)
                return;
            if (e.KeyCode != Keys.Return)
            {
                base.OnMapKeyDown(e);
                return;
            }
            // Return deletes at the current feedback point, which the last press or move set.
            DeleteVertex();
        }

        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            if (!IsValid || e.Button != MouseButtons.Left)
                return;
            m_isMouseDown = true;
            FeedbackCoordinate = e.MapCoordinate;
        }

        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            if (!IsValid)
                return;
            FeedbackCoordinate = e.MapCoordinate;
            InvalidateFeedback();
        }

        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!IsValid || !m_isMouseDown || e.Button != MouseButtons.Left)
                return;
            m_isMouseDown = false;
            FeedbackCoordinate = e.MapCoordinate;
            DeleteVertex();
        }

        protected override void OnMapPaint(MapPaintEventArgs e)
        {
            if (!Map.InternalIsValid || !Active)
                return;
            DrawFeedback(e.Display, UseSnappingEnvironment, false);
        }

        protected override Coordinate GetFirstAnchorCoordinate()
        {
            return null;
        }

        protected override Coordinate GetSecondAnchorCoordinate()
        {
            return null;
        }
    }
}
