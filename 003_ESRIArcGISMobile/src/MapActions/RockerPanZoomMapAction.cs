using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile.MapActions 
{
	/// <summary>
	/// Map tool. With no zoom box shown, an arrow key recenters the view on that edge, panning half
	/// a view. While a box is shown, the arrows move the box 10 pixels. Enter shows the box and
	/// repeat presses resize it. Dragging pans. The box is dropped if no key arrives within
	/// m_timeout milliseconds.
	/// </summary>
	public class RockerPanZoomMapAction : MapAction
	{
		/// <summary>
		/// Status code reported on the first zoom press, when the box is first captured from the
		/// current view.
		/// </summary>
		public const int CapturingZoomExtent = 1300;

		public RockerPanZoomMapAction():base(true)
		{
			// Alpha 0x5F gives a partly transparent black wash, so the map stays visible under the
			// zoom-out preview.
			m_grayBrush = new SolidBrush(Color.FromArgb(0x5F, Color.Black));
			m_borderBrush = new SolidBrush(Color.DarkBlue);
			m_arrowBrush = new SolidBrush(Color.White);
			m_pen = new Pen(Color.White, 1f);
		}

		public RockerPanZoomMapAction(IContainer container):this()
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
			// Registered with the container, so disposing the container disposes this action.
			container.Add(this);
		}
		
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (!disposing)
				{
					return;
				}

				// The timer is stopped first so no new tick is scheduled while the drawing objects
				// are released. Each field is set to null afterwards, so a second Dispose skips
				// them.
				StopTimer();

				if (m_grayBrush != null)
				{
					m_grayBrush.Dispose();
				}
				m_grayBrush = null;

				if (m_borderBrush != null)
				{
					m_borderBrush.Dispose();
				}
				m_borderBrush = null;

				if (m_arrowBrush != null)
				{
					m_arrowBrush.Dispose();
				}
				m_arrowBrush = null;

				if (m_pen != null)
				{
					m_pen.Dispose();
				}
				m_pen = null;
			}
			finally
			{
				base.Dispose (disposing);
			}
		}

		public RockerZoomType ZoomAction
		{
			get 
			{
				return m_currentPressedAction;
			}
			set
			{
				if (m_currentPressedAction == value)
				{
					return;
				}

				// Switching mode throws away any pending zoom box.
				Cancel();
				m_currentPressedAction = value;
			}
		}

		private void StartTimer()
		{
			if (m_timer != null)
			{
				// The timer is one-shot. Every call pushes the deadline back to m_timeout from
				// now.
				m_timer.Change(m_timeout, Timeout.Infinite);
				return;
			}

			m_timer = new System.Threading.Timer(
				new TimerCallback(TimerTicked),
				null,
				m_timeout,	// dueTime
				Timeout.Infinite // period
			);
		}

		private void StopTimer()
		{
			if (m_timer == null)
			{
				return;				
			}

			m_timer.Dispose();
			m_timer = null;
		}

		/// <summary>
		/// This runs on a thread-pool thread, not the UI thread, which is why Cancel marshals its
		/// repaint.
		/// </summary>
		private void TimerTicked(object state)
		{
			// Cancel the action
			Cancel();
		}

		public void FinishZoom()
		{
			// Zero'ing out the timer will cause the current envelope to be zoomed into.
			RockerZoomType zoomAction = m_currentPressedAction;
			// The mode is captured before the timer stops. The zoom is then applied on the UI
			// thread through a synchronous Invoke.
			StopTimer();
			if (m_feedbackExtent == null)
			{
				return;
			}
			
			this.Map.Invoke(new ThreadStart(
			delegate
			{
				Envelope extent;
				if (zoomAction == RockerZoomType.ZoomIn)
				{
					extent = m_feedbackExtent;
				}
				else
				{
					extent = GetZoomOutExtent(m_feedbackExtent);
				}
				// Set the extent.
				m_feedbackExtent = null;
				SetExtent(extent);

			}));
		}

		private Envelope GetZoomOutExtent(Envelope feedbackExtent)
		{
			// Convert it from an Envelope to a Rectangle
			Envelope zoomNext = new Envelope(feedbackExtent);
			this.Map.ToClient(zoomNext);
			// We want to adjust this bounding rectangle so that it fits the current
			// aspect ratio of the DisplayControl.
			// First, get the aspect ratios of both.
			System.Drawing.Rectangle r = this.Map.ClientRectangle;
			// The box is first cut to the view's aspect ratio around its own center. With a
			// 240x320 view (ratio 0.75), a 200x100 box becomes 75x100, with MinX moved in by 62.5.
			// A 60x200 box becomes 60x80.
			double viewAR = (double)r.Width/(double)this.Map.ClientRectangle.Height;
			double extentAR = zoomNext.Width / zoomNext.Height;
			// If the aspect ratio of these two are not equal
			if (extentAR > viewAR)
			{
				double newHeight = zoomNext.Height * viewAR;
				zoomNext.MinX += (zoomNext.Width - newHeight) * 0.5;
				zoomNext.MaxX = zoomNext.MinX + newHeight;
			}
			else
			{
				double newWidth = zoomNext.Width / viewAR;
				zoomNext.MinY += (zoomNext.Height - newWidth) * 0.5;
				zoomNext.MaxY = zoomNext.MinY + newWidth;
			}
			// Capture the center point and view width
			double xCenter = zoomNext.XCenter;
			double yCenter = zoomNext.YCenter;
			double feedbackViewWidth = zoomNext.Width;

			// Get the current view window coordinates
			zoomNext = this.Map.GetExtent();	// this is really the current view window.
			// A zero-width box has no scale to apply, so the current view is returned unchanged.
			if (feedbackViewWidth == 0)
			{
				return zoomNext;
			}
			double cx = zoomNext.XCenter;
			double cy = zoomNext.YCenter;
			double factor = zoomNext.Width / feedbackViewWidth;
			zoomNext.Resize(factor);
			zoomNext.CenterAt(cx + (cx - xCenter) * factor, cy + (cy - yCenter) * factor);
			return zoomNext;
		}

		protected override void OnActiveChanging(bool active)
		{
			try
			{
				// On activation the timer starts at once, so a session with no key press times out
				// on its own. Deactivating drops any pending box.
				if (active)
				{
					// Set this flag to true so all of our event handlers can act on this.
					ActionInProgress = true;
					// Cancel any inadvertent intervening pan operations immediately.
					StartTimer();
				}
				else
				{
					StopTimer();
					ActionInProgress = false;
					m_feedbackExtent = null;
				}
			}
			finally
			{
				base.OnActiveChanging(active);
			}
		}

		private void SetInitialExtent()
		{
			if (m_feedbackExtent != null)
			{
				return;
			}
			m_feedbackExtent = this.Map.GetExtent();
		}

		private void ResizeFeedback()
		{
			if (m_feedbackExtent == null)
			{
				return;
			}
			// specify by how much to increment/decrement the extent
			m_feedbackExtent.Resize(0.7);
		}

		public void StartZoomAction(RockerZoomType pressedAction)
		{
			if (!ActionInProgress)
			{
				return;
			}

			// A press of a different mode cancels the old box before switching.
			if (m_currentPressedAction != pressedAction)
			{
				Cancel();
				m_currentPressedAction = pressedAction;
			}
			// Test it to see if it is the action it is supposed to be.
			// Pan should not occur in this case.
			if (m_currentPressedAction == RockerZoomType.Pan)
			{
				// Pan mode never creates a zoom box.
				return;
			}

			// The first press only copies the current view into the box and reports
			// CapturingZoomExtent. Later presses resize the box. Each press restarts the timeout.
			bool bFirst = (m_feedbackExtent == null);
			StartTimer();
			SetInitialExtent();
			if (!bFirst)
			{
				ResizeFeedback();
			}
			else
			{
				OnStatusChanged(RockerPanZoomMapAction.CapturingZoomExtent);
			}

			this.Map.Invalidate();

		}

		protected override void OnMapMouseDown(MapMouseEventArgs e)
		{
			// While a zoom box is pending, drags are ignored. Otherwise drawing stays suspended
			// from mouse-down until mouse-up clears it.
			if (!this.Map.IsValid)
			{
				return;
			}

			// If we're in the middle of zooming, forget about it.
			if (m_feedbackExtent != null)
			{
				return;
			}
			// Suspend drawing
			this.Map.SuspendDrawing = true;
			// Set the anchor and "last" points
			m_anchor.X = m_last.X = e.X;
			m_anchor.Y = m_last.Y = e.Y;
		}

		protected override void OnMapMouseMove(MapMouseEventArgs e)
		{
			if (!this.Map.IsValid || !this.ActionInProgress)
			{
				return;
			}

			// If we're in the middle of zooming, forget about it.
			if (m_feedbackExtent != null)
			{
				return;
			}

			m_last.X = e.X;
			m_last.Y = e.Y;

			// The offset is the total movement since the anchor, not the step since the last move.
			this.Map.OffsetBackgroundImage(
				m_last.X - m_anchor.X, 
				m_last.Y - m_anchor.Y
			);
		}

		protected override void OnMapMouseUp(MapMouseEventArgs e)
		{
			if (!this.Map.IsValid || !this.ActionInProgress)
			{
				return;
			}

			// If we're in the middle of zooming, forget about it.
			if (m_feedbackExtent != null)
			{
				return;
			}

			// X uses anchor minus last and Y uses last minus anchor: dragging moves the view
			// opposite to the hand, and client Y grows downward. A press with no movement leaves
			// newExtent null, so only drawing is resumed.
			Envelope newExtent = null;

			// Move the map extents.
			if (m_anchor != m_last)
			{
				// Start with the current view window.
				newExtent = this.Map.GetExtent();
				// Offset it enough to display the new window.
				newExtent.Offset(
					this.Map.ToMap(m_anchor.X - m_last.X),
					this.Map.ToMap(m_last.Y - m_anchor.Y)
					);
			}
			// Enable drawing, so that it does the full redraw operation for
			// the new view window.
			this.Map.SuspendDrawing = false;
			// Set the new extents
			SetExtent(newExtent);
		}

		protected override void OnMapKeyDown(KeyEventArgs e)
		{			
			if (!ActionInProgress)
			{
				return;
			}
			// Always get a new newExtent for later zooming.
			Envelope newExtent = this.Map.GetExtent();

			// Compute the amount of movement based on pixel size.
			double pixelMoveX = this.Map.ToMap(10);
			// The same map distance is used on both axes, so pixels are taken as square.
			double pixelMoveY = pixelMoveX;

			switch (e.KeyCode)
			{
				case Keys.Up:
					// Pan the arrow up 10 pixels.
					if (m_feedbackExtent != null)
					{
						StartTimer();
						m_feedbackExtent.OffsetY(pixelMoveY);
						// The box moves by 10 pixels. The view recenters on an edge only when the
						// box crosses it, so the box stays visible.
						if (m_feedbackExtent.MaxY > newExtent.MaxY)
						{
							newExtent.CenterAt(newExtent.XCenter, newExtent.MaxY);
						}
					}
					else
					{
						newExtent.CenterAt(newExtent.XCenter, newExtent.MaxY);
					}
					break;

				case Keys.Down:
					// Pan the arrow down 10 pixels.
					if (m_feedbackExtent != null)
					{
						StartTimer();
						m_feedbackExtent.OffsetY(-pixelMoveY);
						if (m_feedbackExtent.MinY < newExtent.MinY)
						{
							newExtent.CenterAt(newExtent.XCenter, newExtent.MinY);
						}
					}
					else
					{
						newExtent.CenterAt(newExtent.XCenter, newExtent.MinY);
					}
					break;

				case Keys.Left:
					// Pan the arrow left 10 pixels.
					if (m_feedbackExtent != null)
					{
						StartTimer();
						m_feedbackExtent.OffsetX(-pixelMoveX);
						if (m_feedbackExtent.MinX < newExtent.MinX)
						{
							newExtent.CenterAt(newExtent.MinX, newExtent.YCenter);
						}
					}
					else
					{
						newExtent.CenterAt(newExtent.MinX, newExtent.YCenter);
					}
					break;

				case Keys.Right:
					// Pan the arrow right 10 pixels.
					if (m_feedbackExtent != null)
					{
						StartTimer();
						m_feedbackExtent.OffsetX(pixelMoveX);
						if (m_feedbackExtent.MaxX > newExtent.MaxX)
						{
							newExtent.CenterAt(newExtent.MaxX, newExtent.YCenter);
						}
					}
					else
					{
						newExtent.CenterAt(newExtent.MaxX, newExtent.YCenter);
					}
					break;

				// Enter clears newExtent, so SetExtent below does nothing and the box is repainted
				// instead.
				case Keys.Enter:
					// Cancel the new extent
					newExtent = null;
					// Do the zoom.
					StartZoomAction(m_currentPressedAction);
					break;

				// Other keys return before SetExtent, leaving the view and the timer untouched.
				default:
					// Do nothing.
					return;
			}
			// Set the new extents
			SetExtent(newExtent);

			if (newExtent == null)
			{
				// Refresh the control
				this.Map.Invalidate();
			}
		}

		protected void SetExtent(Envelope extent)
		{
			if (this.Map == null)
			{
				return;
			}
			if (extent == null)
			{
				return;
			}
			this.Map.SetExtent(extent);
			// Completed is reported only when no zoom box is pending, so moving the box or panning
			// around it does not end the action.
			if (m_feedbackExtent == null)
			{
				OnStatusChanged(MapAction.Completed);
			}
		}

		protected override void OnMapPaint(MapPaintEventArgs e)
		{
			try 
			{
				if (!this.Map.IsValid)
				{
					return;
				}

				// If we're not in the middle of zooming, forget about it.
				if (m_feedbackExtent == null)
				{
					return;
				}
				// Draws the feedback for the Rectangle action.  Paint the 
				// feedback extent. It is guaranteed that this extent is always
				// in map coordinates.
				if (m_currentPressedAction == RockerZoomType.ZoomIn)
				{
					DrawFeedbackBorder(e.Display);
				}
				else
				{
					DrawZoomOutFeedback(e.Display);
				}
			}
			finally 
			{
				base.OnMapPaint (e);
			}
		}

		private void DrawFeedbackBorder(Display display)
		{
			if (m_feedbackExtent == null)
			{
				return;
			}

			int inset = 6;
			Rectangle feedbackRect = this.Map.ToClient(m_feedbackExtent);
			Point[] points;
			Rectangle br = this.Map.ToClient(m_feedbackExtent);
			br.Inflate(-inset, -inset);
			// The outer ring runs points 0-4 and the inner ring 5-9 in the opposite direction,
			// joined back at point 0. The fill covers only the 6-pixel frame between the two
			// rectangles.
			points = new Point[11];
			points[0] = new Point(feedbackRect.X, feedbackRect.Y);
			points[4] = points[0];
			points[10] = points[0];
			points[1] = new Point(feedbackRect.Right, feedbackRect.Y);
			points[2] = new Point(feedbackRect.Right, feedbackRect.Bottom);
			points[3] = new Point(feedbackRect.X, feedbackRect.Bottom);
			points[5] = new Point(br.X, br.Y);
			points[6] = new Point(br.X, br.Bottom);
			points[7] = new Point(br.Right, br.Bottom);
			points[8] = new Point(br.Right, br.Y);
			points[9] = new Point(br.X, br.Y);
			display.Graphics.FillPolygon(m_borderBrush, points);
			display.Graphics.DrawRectangle(m_pen, br);
			display.Graphics.DrawRectangle(m_pen, feedbackRect);

			int midX = feedbackRect.Left + (feedbackRect.Width >> 1);
			int midY = feedbackRect.Top + (feedbackRect.Height >> 1);
			
			// Each arrow is a triangle in the frame band, pointing outward from the inner edge,
			// with an 8-pixel base.
			points = new Point[4];
			// First, draw the left arrow.
			points[0] = new Point(feedbackRect.Left + 1, midY);
			points[3] = points[0];
			points[1] = new Point(br.Left - 1, midY + 4);
			points[2] = new Point(br.Left - 1, midY - 4);
			display.Graphics.FillPolygon(m_arrowBrush, points);
			// Then, draw the right arrow.
			points[0] = new Point(feedbackRect.Right - 1, midY);
			points[3] = points[0];
			points[1] = new Point(br.Right + 1, midY - 4);
			points[2] = new Point(br.Right + 1, midY + 4);
			display.Graphics.FillPolygon(m_arrowBrush, points);
			// Draw the up arrow
			points[0] = new Point(midX, feedbackRect.Top + 1);
			points[3] = points[0];
			points[1] = new Point(midX + 4, br.Top - 1);
			points[2] = new Point(midX - 4, br.Top - 1);
			display.Graphics.FillPolygon(m_arrowBrush, points);
			// Draw the down arrow
			points[0] = new Point(midX, feedbackRect.Bottom - 1);
			points[3] = points[0];
			points[1] = new Point(midX - 4, br.Bottom + 1);
			points[2] = new Point(midX + 4, br.Bottom + 1);
			display.Graphics.FillPolygon(m_arrowBrush, points);
		}

		private void DrawZoomOutFeedback(Display display)
		{
			// For the zoom out operation, we need to take the current window extent
			// and zoom out so that is the same proportion of the display as the current
			// extent.  We need to hold the view window's aspect ratio at all times to
			// ensure proper view and respect the user's wishes.
			Rectangle feedbackRect = this.Map.ToClient(m_feedbackExtent);
			Rectangle viewRect = this.Map.ClientRectangle;
			MapImage originalImage;
			Rectangle range;

			int width;
			int height;
			int xOffset;
			int yOffset;
			// Aspect ratios are in 16.16 fixed point. A 240x320 view gives (240 << 16) / 320 =
			// 49152, which is 0.75. The shifts keep within int only while sides stay below 32768
			// pixels.
			int viewAR;

			// We know that x / y = w / h.  But to minimize divisions, we take
			// x * h = y * w to compute the second term.
			viewAR = (viewRect.Width << 16) / this.Map.ClientRectangle.Height;
			width = feedbackRect.Width;
			height = feedbackRect.Height;
			// Check to see if the view aspect ratio is larger than the aspect
			// of the feedback rectangle.
			if (viewAR * height > width << 16)
			{
				// If so, then based on the view aspect ratio, compute the
				// height.
				height = (width << 16) / viewAR;
			}
			else if ((width << 16) / viewAR > height)
			{
				// With that view, a 200x100 box keeps its height and its width becomes (49152 *
				// 100) >> 16 = 75. A 60x200 box instead gets height (60 << 16) / 49152 = 80.
				width = (viewAR * height) >> 16;
			}

			// These values center the cut rectangle on the box. With Left 20, Right 220 and width
			// 75, the left edge is (240 - 75) >> 1 = 82.
			xOffset = (feedbackRect.Left + feedbackRect.Right - width) >> 1;
			yOffset = (feedbackRect.Top+ feedbackRect.Bottom - height) >> 1;
			
			// Recreate the rectangle based on the values just computed.
			feedbackRect = new Rectangle(xOffset, yOffset, width, height);

			// Make a new bitmap that is the same proportion of the screen.
			originalImage = this.Map.GetMapImage().Scale(width, height);

			try
			{
				// Draw order matters. The gray wash covers the whole view first, then the shrunken
				// map image goes on top, then the border.
				display.DrawEnvelope(null, this.m_grayBrush, this.Map.GetExtent());
				display.DrawMapImage(originalImage, feedbackRect.Left, feedbackRect.Top, 0);
				DrawFeedbackBorder(display);
			}
			finally
			{
				if (originalImage != null)
				{
					originalImage.Dispose();
				}
			}
		}

		public override void Cancel()
		{
			if (m_feedbackExtent == null)
			{
				return;
			}
			try
			{
				// Toss the extent
				if (this.Map == null || !this.Map.IsValid)
				{
					// An invalid map keeps the box. The finally block still runs base.Cancel.
					return;
				}

				// Cancel can come from the timer thread, so clearing the box and the repaint are
				// posted to the UI thread when needed.
				if (this.Map.InvokeRequired)
				{
					this.Map.BeginInvoke(new ThreadStart(
						delegate
						{
							m_feedbackExtent = null;
							this.Map.Invalidate();
						}
						)
					);
				}
				else
				{
					m_feedbackExtent = null;
					this.Map.Invalidate();
				}
			}
			finally 
			{
				base.Cancel ();
			}
		}

		public override string ToString()
		{
			return "RockerMapAction";
		}

		public override int GetHashCode()
		{
			return 1;
		}

		// Private members
		// Rectangle feedback
		private Envelope m_feedbackExtent;

		private RockerZoomType m_currentPressedAction = RockerZoomType.ZoomIn;

		// Set the timeout.  The default is 10000 mSecs, or 10 seconds.
		private System.Threading.Timer m_timer;
		private int m_timeout = 10000;

		// Cached graphic objects for drawing operations
		private SolidBrush m_grayBrush;
		private SolidBrush m_borderBrush;
		private SolidBrush m_arrowBrush;
		private Pen m_pen;

		// Pan operation private constructs
		private Point m_anchor = new Point();
		private Point m_last = new Point();
	}
}
