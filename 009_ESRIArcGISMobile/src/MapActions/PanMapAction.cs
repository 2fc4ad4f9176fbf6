using System;
using System.ComponentModel;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>
    /// Map action driven by mouse and key events. The IContainer constructor lets the designer
    /// place it in the form's component container.
    /// Dragging moves the map image with the pointer and pans the map when the button is released;
    /// the arrow keys pan by a quarter of the window.
    /// </summary>
    [DesignerCategory("Code")]
    public class PanMapAction : MapAction
    {
        private Point m_anchor;
        private Point m_last;

        public PanMapAction()
        {
        }

        public PanMapAction(IContainer container)
            : this()
        {
            if (container == null)
                throw new ArgumentNullException("container");
            container.Add(this);
        }

        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || e.Button != MouseButtons.Left)
                return;
            ActionInProgress = true;
            Map.SuspendDrawing = true;
            m_anchor.X = m_last.X = e.X;
            m_anchor.Y = m_last.Y = e.Y;
        }

        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || !ActionInProgress)
                return;
            m_last.X = e.X;
            m_last.Y = e.Y;
            Map.OffsetBackgroundImage(m_last.X - m_anchor.X, m_last.Y - m_anchor.Y);
        }

        /// <summary>The window moves opposite to the hand: dragging right shows what lies to the left.</summary>
        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || !ActionInProgress)
                return;
            m_last.X = e.X;
            m_last.Y = e.Y;
            Map.SuspendDrawing = false;
            ActionInProgress = false;
            if (m_anchor != m_last)
                Map.Pan(m_anchor.X - m_last.X, m_anchor.Y - m_last.Y);
            else
                Map.Invalidate();
            OnStatusChanged(Completed);
        }

        protected override void OnMapKeyDown(KeyEventArgs e)
        {
            if (!Map.InternalIsValid)
                return;
            int dx = Map.ClientRectangle.Width >> 2;
            int dy = Map.ClientRectangle.Height >> 2;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    Map.Pan(-dx, 0);
                    break;
                case Keys.Right:
                    Map.Pan(dx, 0);
                    break;
                case Keys.Up:
                    Map.Pan(0, -dy);
                    break;
                case Keys.Down:
                    Map.Pan(0, dy);
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        /// <summary>base.Cancel runs even when there is no map.</summary>
        public override void Cancel()
        {
            try
            {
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

        public override string ToString()
        {
            return "PanMapAction";
        }
    }
}
