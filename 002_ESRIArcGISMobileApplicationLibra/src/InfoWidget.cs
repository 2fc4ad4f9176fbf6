/*
 * Draws a bar across the bottom of the map with one line of text and an optional right-aligned
 * image, over a cached background bitmap. Sizes scale by PixelResolutionFactor and are computed
 * when the map is set. MapResized records the map size and recomputes the rectangles. The Text and
 * Bitmap setters repaint only the area their change affects. MapPainted draws only when the widget
 * is visible and the clip region meets the panel. The background is built on demand and rebuilt
 * when the map width changes.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using System.Drawing;
using System.Drawing.Imaging;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	internal class InfoWidget : MapWidget
	{
		private int m_panelHeight;
		private int m_xOffset;
		private int m_yTextOffset;
		private int m_mapWidth = -1;
		private int m_mapHeight = -1;
		private Bitmap m_alphaBitmap;
		private Font m_font;
		private SolidBrush m_textBrush;
		private Pen m_linePen;
		private Rectangle m_textRect = Rectangle.Empty;
		private Rectangle m_imageRect = Rectangle.Empty;
		private Rectangle m_panelRect = Rectangle.Empty;
		private string m_text;
		private Bitmap m_bitmap;

		public InfoWidget()
		{
		}

		protected override void OnSetMap(EventArgs e)
		{
			// A zero panel height means the sizes are not yet computed, so they are set once. For
			// example, a factor of 2.0 gives a panel of 70, an x offset of 16 and a text offset of
			// 8.
			if (m_panelHeight == 0)
			{
				m_panelHeight = (int)Math.Floor(35.0 * PixelResolutionFactor);
				m_xOffset = (int)Math.Floor(8.0 * PixelResolutionFactor);
				m_yTextOffset = (int)Math.Floor(4.0 * PixelResolutionFactor);
			}
			base.OnSetMap(e);
		}

		protected override void MapResized(object sender, EventArgs e)
		{
			m_mapWidth = Map.Width;
			m_mapHeight = Map.Height;

			CalculateRectangles();

			// The background's height is always the panel height, so only a width change requires
			// rebuilding it.
			if (m_alphaBitmap != null && m_alphaBitmap.Width != m_mapWidth)
			{
				m_alphaBitmap.Dispose();
				m_alphaBitmap = null;
			}

			base.MapResized(sender, e);
		}

		public string Text
		{
			get { return m_text; }
			set
			{
				if (m_text == value) return;
				m_text = value;
				Invalidate(m_textRect);
			}
		}

		public Bitmap Bitmap
		{
			get { return m_bitmap; }
			set
			{
				if (m_bitmap == value) return;

				if (value == null && m_bitmap == null) return;

				// When an image appears or disappears, the text width changes, so the layout is
				// recomputed and the whole panel repainted.
				if (value == null || m_bitmap == null)
				{
					m_bitmap = value;
					CalculateRectangles();
					Invalidate(m_panelRect);
					return;
				}

				// An image of the same size keeps the layout, so only the image area is repainted.
				if (value != null && m_bitmap.Width == value.Width && m_bitmap.Height == value.Height)
				{
					m_bitmap = value;
					Invalidate(m_imageRect);
					return;
				}

				m_bitmap = value;
				CalculateRectangles();
				Invalidate(m_panelRect);
			}
		}

		public override Rectangle Rectangle
		{
			get { return m_panelRect; }
		}

		private void CalculateRectangles()
		{
			// A 240x320 map with a 35-pixel panel gives a panel at y 285 spanning the full width.
			m_panelRect = new Rectangle(0, m_mapHeight - m_panelHeight, m_mapWidth, m_panelHeight);

			if (m_bitmap != null)
			{
				int width = m_bitmap.Width;
				int height = m_bitmap.Height;
				// Shifting right by one halves the spare height to center the image vertically. A
				// 35-pixel panel and a 16-pixel image give an offset of 9.
				int yOffset = (m_panelHeight - height) >> 1;

				int x = m_mapWidth - width - m_xOffset;
				m_imageRect = new Rectangle(x, m_panelRect.Top + yOffset, width, height);
			}
			else
			{
				m_imageRect = Rectangle.Empty;
			}

			int textWidth = 0;
			if (m_bitmap == null)
				textWidth = m_mapWidth - m_xOffset - m_xOffset;
			else
				textWidth = m_mapWidth - m_xOffset * 3 - m_bitmap.Width;

			m_textRect = new Rectangle(m_xOffset, m_panelRect.Top + m_yTextOffset, textWidth, m_panelHeight - m_yTextOffset - m_yTextOffset);
		}

		protected override void MapPainted(object sender, MapPaintEventArgs e)
		{
			if (Visible == false) return;

			// Rectangle returns the panel rectangle, so paints that miss the bar are skipped.
			if (Rectangle.IntersectsWith(e.ClipRectangle) == false) return;

			Utility.DrawAlpha(e.Graphics, AlphaBitmap, 215, 0, m_mapHeight - m_panelHeight);
			e.Graphics.DrawString(m_text, Font, TextBrush, m_textRect);

			if (m_bitmap != null)
			{
				ImageAttributes imageAttributes = new ImageAttributes();
				// The top-left pixel's color is keyed out as transparent when the image is drawn.
				Color transparentColor = m_bitmap.GetPixel(0, 0);
				imageAttributes.SetColorKey(transparentColor, transparentColor);
				e.Graphics.DrawImage(m_bitmap,
						  m_imageRect,
						  0, 0, m_bitmap.Width, m_bitmap.Height,
						  GraphicsUnit.Pixel,
						  imageAttributes);
			}

			base.MapPainted(sender, e);
		}


		private Bitmap AlphaBitmap
		{
			get
			{
				if (m_alphaBitmap == null)
				{
					// The background spans the map width and panel height, with a line along its
					// top edge.
					m_alphaBitmap = new Bitmap(m_mapWidth, m_panelHeight);


					using (Graphics graphics = Graphics.FromImage(m_alphaBitmap))
					{
						graphics.Clear(SystemColors.Control);
						graphics.DrawLine(LinePen, 0, 0, m_alphaBitmap.Width, 0);
					}
				}
				return m_alphaBitmap;
			}
		}

		private Font Font
		{
			get
			{
				if (m_font == null) m_font = new Font("Tahoma", 8f, FontStyle.Regular);
				return m_font;
			}
		}

		private SolidBrush TextBrush
		{
			get
			{
				if (m_textBrush == null) m_textBrush = new SolidBrush(SystemColors.ControlText);
				return m_textBrush;
			}
		}

		private Pen LinePen
		{
			get
			{
				if (m_linePen == null) m_linePen = new Pen(Color.White);
				return m_linePen;
			}
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// Managed drawing objects are released only when disposing, and base.Dispose runs
				// either way through finally.
				if (!disposing) return;

				Utility.DisposeAndClearObject(m_alphaBitmap);
				Utility.DisposeAndClearObject(m_font);
				Utility.DisposeAndClearObject(m_textBrush);
				Utility.DisposeAndClearObject(m_linePen);
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

}
