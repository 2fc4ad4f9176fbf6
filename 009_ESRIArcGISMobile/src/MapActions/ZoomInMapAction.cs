/*
 * Box-or-tap zoom. A left press suspends map drawing, records the anchor and reports
 * CapturingZoomExtent. Moves draw either a rectangle or a scaled preview of the offscreen image,
 * depending on SimpleFeedback. The release sets the map extent, resumes drawing and reports
 * Completed. The anchor and last point are shared by the handlers and Box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Envelope = ESRI.ArcGIS.Mobile.Geometries.Envelope;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>
    /// Dragging a box zooms the map to that box; a tap without a drag zooms in two times around the
    /// tapped point.
    /// </summary>
    [DesignerCategory("Code")]
    public class ZoomInMapAction : MapAction
    {
        /// <summary>
        /// Status code sent to OnStatusChanged when a press starts capturing the zoom box.
        /// </summary>
        public const int CapturingZoomExtent = 1300;
        /// <summary>
        /// Two-pixel pen for the rectangle feedback; disposed in Dispose(true).
        /// </summary>
        private readonly Pen m_outlinePen = new Pen(Color.Black, 2);
        private Point m_anchor;
        private Point m_last;
        /// <summary>
        /// Backs SimpleFeedback; true draws a rectangle, false a scaled preview.
        /// </summary>
        private bool m_simple = true;

        public ZoomInMapAction()
        {
        }

        public ZoomInMapAction(IContainer container)
            : this()
        {
            if (container == null)
                throw new ArgumentNullException("container");
            container.Add(this);
        }

        [Category("MapAction")]
        [Description("When set to true the feedback for this action is drawn as a simple rectangle, otherwise it shows a preview of a resulting extent.")]
        [DefaultValue(true)]
        public bool SimpleFeedback
        {
            get { return m_simple; }
            set { m_simple = value; }
        }

        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || e.Button != MouseButtons.Left)
                return;
            ActionInProgress = true;
            // Drawing stays suspended until the release or Cancel turns it back on.
            Map.SuspendDrawing = true;
            m_anchor.X = m_last.X = e.X;
            m_anchor.Y = m_last.Y = e.Y;
            OnStatusChanged(CapturingZoomExtent);
        }

        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || !ActionInProgress)
                return;
            m_last.X = e.X;
            m_last.Y = e.Y;
            using (Display display = new Display(Map))
            {
                Rectangle box = Box;
                // A preview needs a box with positive width and height. A purely horizontal or
                // vertical drag falls back to the rectangle even when SimpleFeedback is false.
                if (!m_simple && box.Width > 0 && box.Height > 0)
                {
                    // The offscreen image is scaled from the box to the full client width and
                    // height, and the result is drawn at the origin.
                    using (MapImage preview = display.OffscreenImage.Scale(box, Map.ClientRectangle.Width, Map.ClientRectangle.Height))
                    {
                        display.DrawMapImage(preview, 0, 0, 0);
                    }
                }
                else
                {
                    display.Graphics.DrawRectangle(m_outlinePen, box);
                }
                Map.OutputDisplayObject(display);
            }
        }

        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || !ActionInProgress)
                return;
            // m_last comes from the last move, not from the release, so a press and release with
            // no move in between always takes the tap branch.
            if (m_anchor != m_last)
                Map.SetExtent(Map.ToMap(new Rectangle(Box.X, Box.Y, Box.Width + 1, Box.Height + 1)));
            else
            {
                // The current extent, resized by 0.5, is recentred on the tapped map coordinate
                // and then applied.
                Envelope extent = Map.GetExtent().Resize(0.5);
                extent.CenterAt(e.MapCoordinate.X, e.MapCoordinate.Y);
                Map.SetExtent(extent);
            }
            // Drawing resumes only after the new extent has been set.
            Map.SuspendDrawing = false;
            ActionInProgress = false;
            OnStatusChanged(Completed);
        }

        private Rectangle Box
        {
            get
            {
                return new Rectangle(Math.Min(m_anchor.X, m_last.X), Math.Min(m_anchor.Y, m_last.Y),
                    Math.Abs(m_anchor.X - m_last.X), Math.Abs(m_anchor.Y - m_last.Y));
            }
        }

        public override void Cancel()
        {
            try
            {
                // Clears the action and resumes the drawing that a press suspended; with no map,
                // only the flag is cleared, and base.Cancel runs in every case.
                ActionInProgress = false;
                if (Map == null)
                    return;
                Map.SuspendDrawing = false;
                Map.Invalidate();
            }
            finally
            {
                base.Cancel();
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    m_outlinePen.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public override string ToString()
        {
            return "ZoomInMapAction";
        }
    }
}
