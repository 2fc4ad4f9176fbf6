using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{

	[DesignerCategory("code")]
	class EsriLabel : EsriControl
	{
		Bitmap m_offScreenBitmap;
		SolidBrush m_textBrush;
		SolidBrush m_highlightBrush;
		SolidBrush m_backgroundBrush;
		bool m_fixedHeight;
		Color m_highlightColor;
		Font m_highlightFont;
		StringAlignment m_hStringAlignment;

		bool m_drawHighlighted;
		bool m_centerVertically;

		/// <summary>
		/// -1 never matches a real size, so the first resize always recalculates and records the
		/// size.
		/// </summary>
		int m_cachedWidth = -1;
		int m_cachedHeight = -1;
		
		public EsriLabel()
		{
			Height = 30;
			m_highlightColor = ForeColor;
		}
		
		/// <summary>
		/// Measures with the regular Font even when the highlight font is in use, so a larger
		/// highlight font can be clipped.
		/// </summary>
		private void CalculateHeight()
		{
			int oldHeight = this.ClientRectangle.Height;
			int newHeight = TextRenderingHelper.GetTextHeight ( Font, Width, Text, m_hStringAlignment);
			if (oldHeight != newHeight)
				Height = newHeight;
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the displayed string
		/// <seealso cref="System.Drawing.StringAlignment"/>.
		/// </summary>
		public StringAlignment HStringAlignment
		{
			get
			{
				return m_hStringAlignment;
			}
			set
			{
				m_hStringAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the font used to display the text when the label is focused or highlighted.
		/// <seealso cref="System.Drawing.Font"/>.
		/// </summary>
		public Font HighlightFont
		{
			get { return m_highlightFont; }
			// Assigning the same Font instance that is already set disposes it before storing it,
			// so callers must pass a fresh font.
			set 
			{
				if (m_highlightFont != null)
				{
					m_highlightFont.Dispose();
				}
				m_highlightFont = value;
				if (!this.FixedHeight)
					CalculateHeight();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether or not the label will automatically adjust its height depending on the font and text it contains.
		/// </summary>
		[DefaultValue(false)]
		public bool FixedHeight
		{
			get
			{
				return m_fixedHeight;
			}
			set
			{
				m_fixedHeight = value;
			}
		}

		/// <summary>
		/// Created lazily at the current size; OnResize drops it when the size changes so the next
		/// paint reallocates it.
		/// </summary>
		private Bitmap OffScreenBitmap 
		{
			get 
			{
				if (m_offScreenBitmap == null)
					m_offScreenBitmap = new Bitmap ( Width, Height );
				return m_offScreenBitmap;
			}
		}

		private Brush TextBrush 
		{
			get 
			{
				if (m_textBrush == null)
					m_textBrush = new SolidBrush ( ForeColor );
				return m_textBrush;
			}
		}

		/// <summary>
		/// Gets or sets the color of the text displayed by the label.
		/// <seealso cref="System.Drawing.Color"/>.
		/// </summary>
		public override Color ForeColor 
		{
			get { return base.ForeColor; }
			// The cached brush is dropped so the next paint creates one in the new colour.
			set 
			{
				if (m_textBrush != null) 
				{
					m_textBrush.Dispose();
				}
				m_textBrush = null;
				base.ForeColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the text displayed when the label is focused or highlighted.
		/// <seealso cref="System.Drawing.Color"/>.
		/// </summary>
		public Color HighlightColor
		{
			get { return m_highlightColor; }
			set { m_highlightColor = value; }
		}

		/// <summary>
		/// The brush is cached on first use, so changing HighlightColor afterwards does not change
		/// the drawn colour.
		/// </summary>
		private Brush HighlightBrush
		{
			get
			{
				if (m_highlightBrush == null)
					m_highlightBrush = new SolidBrush ( HighlightColor );
				return m_highlightBrush;
			}
		}

		private Brush BackgroundBrush 
		{
			get 
			{
				if (m_backgroundBrush == null)
					m_backgroundBrush = new SolidBrush ( BackColor );
				return m_backgroundBrush;
			}
		}

		/// <summary>
		/// Gets or sets the background color for the label.
		/// <seealso cref="System.Drawing.Color"/>.
		/// </summary>
		public override Color BackColor 
		{
			get { return base.BackColor; }
			// The cached brush is dropped so the next paint creates one in the new colour.
			set 
			{
				if (m_backgroundBrush != null) 
				{
					m_backgroundBrush.Dispose();
				}
				m_backgroundBrush = null;
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the label is drawn as if highlighted.  This
		/// is done automatically when the label receives focus.
		/// </summary>
		public bool DrawHighlighted
		{
			get {return m_drawHighlighted;}
			set { if (m_drawHighlighted != value) { m_drawHighlighted = value; Invalidate();}}
		}

		protected override void OnClick(EventArgs e)
		{
			if(TabStop)
				Focus();

			base.OnClick (e);
		}
		
		protected override void OnFontChanged(EventArgs e)
		{
			if (!this.FixedHeight)
				CalculateHeight();

			base.OnFontChanged (e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (!this.FixedHeight)
				CalculateHeight();

			Invalidate();
			base.OnTextChanged (e);
		}

		protected override void OnResize(EventArgs e)
		{
			// Setting Height inside CalculateHeight re-enters OnResize; this early return and the
			// cached size stop that from recursing.
			if (Width == m_cachedWidth && Height == m_cachedHeight)
				return;

			// A new height follows only from a width change, because the height depends on word
			// wrapping at the current width.
			if (Width != m_cachedWidth && !FixedHeight)
			{
				m_cachedWidth = Width;
				CalculateHeight();
			}

			if (m_offScreenBitmap != null)
			{
				if (m_offScreenBitmap.Width != Width ||
					m_offScreenBitmap.Height != Height)
				{
					m_offScreenBitmap.Dispose();
					m_offScreenBitmap = null;
				}
			}

			m_cachedWidth = Width;
			m_cachedHeight = Height;

			base.OnResize (e);
		}

		/// <summary>
		/// Gets or sets whether or not the text is centered vertically in the label.
		/// </summary>
		public bool CenterVertically 
		{
			get { return m_centerVertically; }
			set { m_centerVertically = value; }
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = Graphics.FromImage ( OffScreenBitmap );
			g.FillRectangle ( BackgroundBrush, ClientRectangle );
			RectangleF textRect = new RectangleF ( 0, 0, Width, Height );

			StringFormat sFormat = new StringFormat();
			sFormat.Alignment = m_hStringAlignment;
			if ( CenterVertically )
				sFormat.LineAlignment = StringAlignment.Center;
			
			// Without an explicit HighlightFont, an underlined copy of the current font is created
			// on first highlight and kept from then on.
			if (Focused || DrawHighlighted)
			{
				if (m_highlightFont == null)
				{
					m_highlightFont = new Font(Font.Name, Font.Size, FontStyle.Underline | Font.Style);
				}
				g.DrawString ( Text, m_highlightFont, HighlightBrush, textRect, sFormat );
			}
			else
			{
				g.DrawString ( Text, Font, TextBrush, textRect, sFormat );
			}
			// Drawing the finished bitmap in one call, with OnPaintBackground left empty, avoids
			// flicker.
			e.Graphics.DrawImage ( OffScreenBitmap, 0, 0 );
			g.Dispose();
		}
		
		/// <summary>
		/// Intentionally empty: OnPaint fills the whole area itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{

		}

		protected override void OnGotFocus(EventArgs e)
		{
			Invalidate();
			base.OnGotFocus (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();
			base.OnLostFocus (e);
		}

		protected override void Dispose(bool disposing)
		{
			// On finalization nothing is released here and base.Dispose is not called.
			if (!disposing)
				return;

			try
			{
				Utility.DisposeAndClearObject(m_textBrush);
				Utility.DisposeAndClearObject(m_highlightBrush);
				Utility.DisposeAndClearObject(m_backgroundBrush);
				Utility.DisposeAndClearObject(m_offScreenBitmap);
			}
			finally
			{
				base.Dispose (disposing);
			}
		}
	}
}
