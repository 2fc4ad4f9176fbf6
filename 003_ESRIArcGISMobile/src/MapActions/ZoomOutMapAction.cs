/*
 * Map tool that zooms out when the user drags a box or taps. A left-button press marks the anchor
 * and suspends map drawing, each move updates the last point and redraws the box on a temporary
 * Display, and release sets the new extent, resumes drawing and reports completion. m_anchor,
 * m_last and ActionInProgress carry the gesture between these handlers; Cancel ends the gesture
 * and redraws the map.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Envelope = ESRI.ArcGIS.Mobile.Geometries.Envelope;

namespace ESRI.ArcGIS.Mobile.MapActions
{
	[DesignerCategory("Code")]
	public class ZoomOutMapAction : MapAction
	{
		/// <summary>
		/// Status value reported through OnStatusChanged when a press starts the gesture.
		/// </summary>
		public const int CapturingZoomExtent = 1300;
		Color m_shadowColor = PaintOperation.FromArgb(127, Color.Black);
		Pen m_outlinePen = new Pen(Color.Black, 2);
		Point m_anchor = new Point();
		Point m_last = new Point();
		/// <summary>
		/// True draws only the box outline; false also draws a shrunken copy of the current map
		/// inside the box over a shaded background.
		/// </summary>
		bool m_simple = true;
		
		/// <summary>Initializes a new instance of the ZoomOutMapAction class.</summary>
		public ZoomOutMapAction()
		{
		}

		/// <summary>Initializes a new instance of the ZoomOutMapAction class.</summary>
		/// <param name="container">An IContainer that represents the container for the control.</param>
		public ZoomOutMapAction(IContainer container) : this()
		{
			if (container == null)
				throw new ArgumentNullException("container");

			container.Add(this);
		}

		public bool SimpleFeedback
		{
			get { return m_simple; }
			set { m_simple = value; }
		}

		protected override void OnMapMouseDown(MapMouseEventArgs e)
		{
			if (Map.InternalIsValid == false ||
				e.Button != MouseButtons.Left)
				return;

			ActionInProgress = true;
			Map.SuspendDrawing = true;
			m_anchor.X = m_last.X = e.X;
			m_anchor.Y = m_last.Y = e.Y;
			OnStatusChanged(ZoomOutMapAction.CapturingZoomExtent);
		}

		protected override void OnMapMouseMove(MapMouseEventArgs e)
		{
			if (Map.InternalIsValid == false ||
				!ActionInProgress)
				return;

			m_last.X = e.X;
			m_last.Y = e.Y;

			using (Display display = new Display(Map))
			{
				DrawZoomOutFeedback(display);
				Map.OutputDisplayObject(display);
			}
		}

		protected override void OnMapMouseUp(MapMouseEventArgs e)
		{
			if (Map.InternalIsValid == false ||
				!ActionInProgress)
				return;

			// A tap without a drag zooms out two times around the tapped point.
			if (m_anchor != m_last)
			{
				Map.SetExtent(GetZoomOutExtent());
			}
			else
			{
				Envelope extent = Map.GetExtent().Resize(2);
				extent.CenterAt(e.MapCoordinate.X, e.MapCoordinate.Y);
				Map.SetExtent(extent);
			}
			Map.SuspendDrawing = false;
			ActionInProgress = false;
			OnStatusChanged(MapAction.Completed);
		}


		public override void Cancel()
		{
			try
			{
				// ActionInProgress is cleared before the null check so the gesture ends even with
				// no map, and base.Cancel runs in every case.
				ActionInProgress = false;
				if (this.Map == null)
				{
					return;
				}

				Map.SuspendDrawing = false;
				Map.Invalidate();
			}
			finally
			{
				base.Cancel();
			}
		}

		private void DrawZoomOutFeedback(Display display)
		{
			Rectangle r = new Rectangle(Math.Min(m_anchor.X, m_last.X),
										Math.Min(m_anchor.Y, m_last.Y),
										Math.Abs(m_anchor.X - m_last.X),
										Math.Abs(m_anchor.Y - m_last.Y));

			if (m_simple == true)
			{
				display.Graphics.DrawRectangle(m_outlinePen, r);
				return;
			}

			// The map control's aspect ratio in 16.16 fixed point; a 240x320 map gives 49152
			// (0.75). A 100x100 box then fails the first test (4915200 is not above 6553600) and
			// passes the second (133 > 100), so width becomes 75 and a 75x100 rectangle of the
			// map's shape is centred in the box.
			int mapWidth = (Map.ClientRectangle.Width << 16) / Map.ClientRectangle.Height;
			int width = r.Width;
			int height = r.Height;

			if ((mapWidth * height) > (width << 16))
			{
				height = (width << 16) / mapWidth;
			}
			else if (((width << 16) / mapWidth) > height)
			{
				width = (mapWidth * height) >> 16;
			}

			Rectangle rectangle = new Rectangle((r.Left + r.Right - width) >> 1, (r.Top + r.Bottom - height) >> 1, width, height);
			// The whole offscreen map is scaled to that rectangle and drawn into it after the
			// offscreen image is shaded; if Scale returns null, only the outline is drawn.
			MapImage scaleImage = display.OffscreenImage.Scale(width, height);
			try
			{
				if (scaleImage != null)
				{
					display.OffscreenImage.FillColor(m_shadowColor);
					display.DrawMapImage(scaleImage, rectangle.Left, rectangle.Top, 0);
				}
				display.Graphics.DrawRectangle(m_outlinePen, r);
			}
			finally
			{
				if (scaleImage != null)
					((IDisposable)scaleImage).Dispose();
			}
		}

		private Envelope GetZoomOutExtent()
		{
			Envelope zoomOutExtent = new Envelope();

			// The screen box is converted to map coordinates with 1 added to its maximum corner,
			// so the box covers the last pixel row and column.
			MobileCoreApi.Map_ConvertRectToMap(Map.NativeHandle, zoomOutExtent,
				new CoreEnvelope(Math.Min(m_anchor.X, m_last.X),
					Math.Min(m_anchor.Y, m_last.Y),
					Math.Max(m_anchor.X, m_last.X) + 1,
					Math.Max(m_anchor.Y, m_last.Y) + 1), false);

			double mapRatio = (double)Map.ClientRectangle.Width / (double)Map.ClientRectangle.Height;
			double targetRatio = zoomOutExtent.Width / zoomOutExtent.Height;
			// The wider side of the box is trimmed about its centre so that the box takes the map
			// control's aspect ratio.
			if (targetRatio > mapRatio)
			{
				double targetWidth = zoomOutExtent.Height * mapRatio;
				zoomOutExtent.MinX += (zoomOutExtent.Width - targetWidth) * 0.5;
				zoomOutExtent.MaxX = zoomOutExtent.MinX + targetWidth;
			}
			else
			{
				double targetHeight = zoomOutExtent.Width / mapRatio;
				zoomOutExtent.MinY += (zoomOutExtent.Height - targetHeight) * 0.5;
				zoomOutExtent.MaxY = zoomOutExtent.MinY + targetHeight;
			}

			double targetCenterX = zoomOutExtent.XCenter;
			double targetCenterY = zoomOutExtent.YCenter;
			double targetWidth2 = zoomOutExtent.Width;

			zoomOutExtent = Map.GetExtent();
			if (targetWidth2 == 0)
			{
				return zoomOutExtent;
			}

			double centerX = zoomOutExtent.XCenter;
			double centerY = zoomOutExtent.YCenter;
			// The current extent is resized by how many times the box fits across it, and its
			// centre is pushed away from the box centre by the same factor. For example, a
			// 100-wide extent centred at (0,0) and a 25-wide box centred at (10,0) give a factor
			// of 4 and a new centre of (-40,0).
			double resizeFactor = zoomOutExtent.Width / targetWidth2;

			zoomOutExtent.Resize(resizeFactor);
			zoomOutExtent.CenterAt(centerX + (centerX - targetCenterX) * resizeFactor,
				centerY + (centerY - targetCenterY) * resizeFactor);

			return zoomOutExtent;
		}

		public override string ToString()
		{
			return "ZoomOutMapAction";
		}
	}
}
