/*
 * Vertex insertion for the sketch. Moves set the feedback point, snap it to the nearest sketch
 * segment and record that segment's part and index. The release after a left press, or Return,
 * snaps again and inserts a new vertex after the segment's first vertex. The recorded indexes are
 * shared by SnapToSegment, InsertVertex and the anchor getters used to draw feedback, and are
 * reset to -1 when CanDrawFeedback is set or a snap starts.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Sealed sketch tool that handles mouse, key and paint events. Like MoveVertexSketchTool, it
    /// overrides CanDrawFeedback.
    /// The feedback point follows the pointer, snapped onto the nearest segment of the sketch; a
    /// click (or Enter) inserts a vertex there, between the segment's two vertices.
    /// </summary>
    public sealed class InsertVertexSketchTool : SketchTool
    {
        /// <summary>
        /// True between a left press and its release, so a release without a press on this tool
        /// inserts nothing.
        /// </summary>
        private bool m_isMouseDown;
        /// <summary>
        /// Part of the snapped segment; -1 when no segment is recorded.
        /// </summary>
        private int m_partIndex = -1;
        /// <summary>
        /// Index of the segment's first vertex within its part; -1 when no segment is recorded.
        /// </summary>
        private int m_segmentIndex = -1;

        public InsertVertexSketchTool()
            : base(ESRI.ArcGIS.Mobile.Properties.Resources.InsertVertexSketchTool)
        {
        }

        protected override bool CanDrawFeedback
        {
            get { return base.CanDrawFeedback; }
            set
            {
                // Recorded indexes are dropped whenever feedback drawing is switched, so the
                // anchors are null until the next snap.
                m_partIndex = m_segmentIndex = -1;
                base.CanDrawFeedback = value;
            }
        }

        private void SnapToSegment()
        {
            m_partIndex = m_segmentIndex = -1;
            // A null or empty feedback point leaves both indexes at -1.
            if (FeedbackCoordinate != null && !FeedbackCoordinate.IsEmpty)
                SnapToNearestCoordinate(FeedbackCoordinate, ref m_partIndex, ref m_segmentIndex);
        }

        private void InsertVertex()
        {
            // Snapping again here covers Return pressed before any move and a press and release at
            // the same spot.
            SnapToSegment();
            if (m_partIndex < 0 || m_segmentIndex < 0)
                return;
            Geometry geometry = SketchGraphicLayer.Geometry;
            geometry.CurrentPartIndex = m_partIndex;
            // Inserting at segment index plus one places the vertex between the segment's ends:
            // for segment 2, joining vertices 2 and 3, the new vertex goes in at index 3.
            geometry.CurrentCoordinateIndex = m_segmentIndex + 1;
            // A new Coordinate built from the feedback point is inserted, not the feedback object
            // itself.
            geometry.InsertCoordinate(new Coordinate(FeedbackCoordinate));
            OnStatusChanged(Completed);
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
            // Snapping on every move keeps the anchors current for the feedback drawing
            // invalidated next.
            SnapToSegment();
            InvalidateFeedback();
        }

        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!IsValid || !m_isMouseDown || e.Button != MouseButtons.Left)
                return;
            m_isMouseDown = false;
            FeedbackCoordinate = e.MapCoordinate;
            InsertVertex();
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
            InsertVertex();
        }

        protected override void OnMapPaint(MapPaintEventArgs e)
        {
            if (!Map.InternalIsValid || !Active)
                return;
            // Passes true as the third argument, where DeleteVertexSketchTool passes false.
            DrawFeedback(e.Display, UseSnappingEnvironment, true);
        }

        /// <summary>The start of the segment the feedback point lies on.</summary>
        protected override Coordinate GetFirstAnchorCoordinate()
        {
            CoordinateCollection part = AnchorPart;
            // Null when no valid segment is recorded; otherwise the vertex at the segment's start.
            return part == null ? null : part[m_segmentIndex];
        }

        /// <summary>The end of the segment the feedback point lies on.</summary>
        protected override Coordinate GetSecondAnchorCoordinate()
        {
            CoordinateCollection part = AnchorPart;
            return part == null ? null : part[m_segmentIndex + 1];
        }

        private CoordinateCollection AnchorPart
        {
            get
            {
                // Checks every index before use: a part index outside Parts, or a segment with no
                // following vertex, gives null. With 4 vertices, segment indexes 0 to 2 are
                // accepted.
                if (Geometry == null || m_partIndex < 0 || m_partIndex >= Geometry.Parts.Count)
                    return null;
                CoordinateCollection part = Geometry.Parts[m_partIndex];
                return m_segmentIndex >= 0 && m_segmentIndex + 1 < part.Count ? part : null;
            }
        }
    }
}
