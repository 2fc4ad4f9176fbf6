using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.Geometries;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>
    /// The ZoomInOutMapAction class, as the name suggests, defines the actions to
    /// zoom in and out of the map view. Don't instantiate this class unless you
    /// want to implement your custom action.
    /// </summary>
    public class ZoomInOutMapAction: MapAction
    {
        /// <summary>
        /// A status code indicating the user is dragging a box.
        /// </summary>
        public const int CapturingZoomExtent = 1300;
        /// <summary>
        /// The anchor is the mouse-down point. The last point is the latest drag position. Only the
        /// vertical distance between them sets the zoom.
        /// </summary>
        private Point m_anchor = new Point();
        private Point m_last = new Point();

        /// <summary>
        /// Initializes a new instance of the <see cref="ESRI.ArcGIS.Mobile.MapActions.ZoomInOutMapAction"/> class.
        /// </summary>
        public ZoomInOutMapAction()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ESRI.ArcGIS.Mobile.MapActions.ZoomInOutMapAction"/> class
        /// in a container.  This is the preferred method of constructing this object.
        /// </summary>
        /// <param name="container">The component's container.</param>
        public ZoomInOutMapAction(IContainer container) : this()
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            container.Add(this);
        }

        #region Protected Methods

        /// <summary>
        /// This method handles the MapMouseDown event. Don't call this method.
        /// </summary>
        /// <param name="e">A MapMouseEventArgs object.</param>
        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            // Only a left-button press starts a drag.
            if (!Map.InternalIsValid || (e.Button != MouseButtons.Left))
            {
                return;
            }

            //Start the action.
            ActionInProgress = true;
            // Drawing stays suspended so the preview is not painted over. Mouse up and Cancel turn
            // it back on.
            Map.SuspendDrawing = true;

            //Set the anchor and last points.
            m_anchor.X = m_last.X = e.X;
            m_anchor.Y = m_last.Y = e.Y;
            OnStatusChanged(CapturingZoomExtent);
        }

        /// <summary>
        /// This method handles the MapMouseMove event. Don't call this method.
        /// </summary>
        /// <param name="e">A MapMouseEventArgs object.</param>
        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            // Ignores moves unless a left-button drag is in progress.
            if ((!Map.InternalIsValid) || (!ActionInProgress))
            {
                return;
            }

            //If the last known mouse location is different from this one, repaint the map.
            if (m_last.Y != e.Y)
            {
                // The last point is updated only when Y changes, because horizontal movement does
                // not affect the zoom.
                m_last.X = e.X;
                m_last.Y = e.Y;

                //Repaint the map.
                using (Display display = new Display(Map))
                {
                    DrawZoomInOutFeedback(display);
                    Map.OutputDisplayObject(display);
                }
            }
        }

        /// <summary>
        /// This method handles the MapMouseUp event. Don't call this method.
        /// </summary>
        /// <param name="e">A MapMouseEventArgs object.</param>
        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if ((!Map.InternalIsValid) || (!ActionInProgress))
            {
                return;
            }

            //If zooming is required, perform the zoom.
            if (m_anchor != m_last)
            {
                // If the drag ended where it started, the extent is not changed.
                Map.SetExtent(GetZoomInOutExtent());
            }

            //End the action.
            Map.SuspendDrawing = false;
            ActionInProgress = false;
            OnStatusChanged(MapAction.Completed);
        }

        /// <summary>
        /// Cancels zoom action.
        /// <seealso cref="ESRI.ArcGIS.Mobile.MapActions.MapAction.Cancel"/>.
        /// </summary>
        public override void Cancel()
        {
            try
            {
                //Stop the action if it is happening.
                ActionInProgress = false;
                if (Map == null)
                {
                    return;
                }
                Map.SuspendDrawing = false;
                Map.Invalidate();
            }
            finally
            {
                // The finally block makes base.Cancel run even when there is no map.
                base.Cancel();
            }
        }
        #endregion

        #region Private Methods

        private void DrawZoomInOutFeedback(Display display)
        {
            // Dragging up gives a positive value, which zooms in. The distance is doubled, so
            // dragging half the client height up gives a fraction of 1.0.
            int height = (m_anchor.Y - m_last.Y) << 1;

            int maxHeight = Map.ClientRectangle.Height;

            double fraction = (double)height / (double)maxHeight;
            //If zoom in.
            if (fraction > 0.0)
            {
                // The clamp leaves at least 5% of the client area, so the scaled rectangle is
                // never empty.
                if (fraction > 0.95)
                {
                    fraction = 0.95;
                }
                // For example, with a 400x300 client and a 60 px drag up, the fraction is 0.4.
                // Inflating by -80 and -60 gives 80,60,240x180, which is then stretched back to
                // 400x300.
                Rectangle zoomExtent = Map.ClientRectangle;

                //Shrink the visible rectangle by the zoom fraction.
                zoomExtent.Inflate(-((Convert.ToInt32(fraction * Map.ClientRectangle.Width) >> 1)),
                    -((Convert.ToInt32(fraction * Map.ClientRectangle.Height) >> 1)));

                //Zoom into the image;
                using (MapImage zoomImage = display.OffscreenImage.Scale(zoomExtent, Map.ClientRectangle.Width, Map.ClientRectangle.Height))
                {
                    display.DrawMapImage(zoomImage, Map.ClientRectangle.Left, Map.ClientRectangle.Top, 0);
                }
            }

            //If zoom out.
            else
            {
                if (fraction < -0.95)
                {
                    fraction = -0.95;
                }
                // For a 60 px drag down, the fraction is -0.4 and the whole map is shrunk to
                // 240x180, drawn at 80,60. Negative values shift with rounding toward negative
                // infinity, so -161 >> 1 is -81.
                Rectangle zoomExtent = Map.ClientRectangle;

                //Shrink the target rectangle by the zoom fraction.
                zoomExtent.Inflate(Convert.ToInt32(fraction * Map.ClientRectangle.Width) >> 1,
                    Convert.ToInt32(fraction * Map.ClientRectangle.Height) >> 1);

                //Zoom out the image;
                using (MapImage zoomImage = display.OffscreenImage.Scale(zoomExtent.Width, zoomExtent.Height))
                {
                    // One pixel wider and taller than the client area, so the background fill
                    // reaches the right and bottom edges.
                    Rectangle currentExtent = new Rectangle(Map.ClientRectangle.Left, Map.ClientRectangle.Top, Map.ClientRectangle.Width + 1, Map.ClientRectangle.Height + 1);
                    Envelope currentEnv = Map.ToMap(currentExtent);
                    using (SolidBrush backBrush = new SolidBrush(Map.BackColor))
                    {
                        // Clears the area the shrunken image leaves uncovered.
                        display.DrawEnvelope(null, backBrush, currentEnv);
                    }
                    display.DrawMapImage(zoomImage, zoomExtent.X, zoomExtent.Y, 0);
                }
            }
        }

        private Envelope GetZoomInOutExtent()
        {
            int height = (m_anchor.Y - m_last.Y) << 1;

            int maxHeight = Map.ClientRectangle.Height;

            // The same fraction and clamp as the preview, so the final extent follows what the
            // user saw.
            double fraction = (double)height / (double)maxHeight;
            Envelope zoomInOutEnv = Map.GetExtent();

            //If zoom in.
            if (fraction > 0.0)
            {
                if (fraction > 0.95)
                {
                    fraction = 0.95;
                }
                // For example, 0.4 becomes -0.2 of the width and height.
                fraction *= -0.5;

                //Resize the envelope as desired.
                zoomInOutEnv.Resize(fraction * zoomInOutEnv.Width, fraction * zoomInOutEnv.Height);
            }

            //If zoom out.
            else
            {
                // The clamp keeps 1 + fraction at 0.05 or more, so the division below never
                // divides by zero.
                if (fraction < -0.95)
                {
                    fraction = -0.95;
                }
                // For example, -0.4 becomes -0.4 / 0.6, about -0.667, and then about 0.333. The
                // preview showed the map at 0.6 of its size, and 1 / 0.6 is about 1.667.
                fraction /= (1.0 + fraction);
                fraction *= -0.5;

                //Resize the envelope as desired.
                zoomInOutEnv.Resize(fraction * zoomInOutEnv.Width, fraction * zoomInOutEnv.Height);
            }

            return zoomInOutEnv;
        }
        #endregion

        /// <summary>
        /// Handles KeyDown event.
        /// </summary>
        /// <param name="e">A KeyEventArgs object.</param>
        protected override void OnMapKeyDown(KeyEventArgs e)
        {
            // Up zooms in and Down zooms out by a fixed factor. Any other key still sets the
            // extent to its current value.
            Envelope mapEnv = Map.GetExtent();

            switch (e.KeyCode)
            {
                case Keys.Up:
                    mapEnv.Resize(0.7);
                    break;

                case Keys.Down:
                    mapEnv.Resize(1.3);
                    break;
            }

            Map.SetExtent(mapEnv);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="ZoomInOutMapAction"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="ZoomInOutMapAction"/>.
        /// </returns>
        public override string ToString()
        {
            return "ZoomInOutMapAction";
        }
    }
}
