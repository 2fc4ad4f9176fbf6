/*
 * Draws one image centered in a small focusable control by painting into a cached off-screen
 * bitmap and copying that to the screen in a single call. The bitmap is created lazily at the
 * control's size, dropped on resize so the next paint rebuilds it, and disposed along with the
 * border pen. Focus changes trigger a repaint so a light gray border shows only while focused, and
 * Enter acts as a click.
 */
#pragma warning disable 1591

using System;
using System.Drawing;

using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;

using System.Resources;

using ESRI.ArcGIS.Mobile;



namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	#region EsriPictureBox
	[DesignerCategory( "code" )]
	internal sealed class EsriPictureBox : EsriControl
	{
		public EsriPictureBox()
		{
			// This is only the default height. The off-screen bitmap takes whatever size the
			// control has when it is first used.
			this.Height = 30;		
		}

		private Bitmap m_offScreenBitmap;
		private Bitmap OffScreenBitmap
		{
			get
			{
				if (m_offScreenBitmap == null)
				{
					m_offScreenBitmap = new Bitmap( this.Width, this.Height );
				}
				return m_offScreenBitmap;

			}
		}

		private Pen m_borderPen;
		private Pen BorderPen
		{
			get
			{
				if (m_borderPen == null)
				{
					m_borderPen = new Pen( Color.LightGray, 1.0f );
				}
				return m_borderPen;
			}
		}
		
		private Image m_image;

		public Image Image
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = value;
			}
		}


		/// <summary>
		/// Overridden to call focus if possible
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnClick( EventArgs e )
		{
			base.OnClick( e );
			if (this.TabStop)
			{
				Focus();
			}
		}

		/// <summary>
		/// Overridden to simulate Click event when ENTER key is pressed
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		protected override void OnKeyDown( KeyEventArgs e )
		{
			if (e.KeyCode == Keys.Return)
			{
				// Enter goes through OnClick, so it raises Click and takes focus just as a tap
				// would.
				this.OnClick( EventArgs.Empty );
			}
			base.OnKeyDown( e );
		}


		/// <summary>
		/// Overridden to force recreation of the offscreen bitmap
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnResize( EventArgs e )
		{
			if (m_offScreenBitmap != null)
			{
				if (m_offScreenBitmap.Width != this.Width ||
					m_offScreenBitmap.Height != this.Height)
				{
					m_offScreenBitmap.Dispose();
					m_offScreenBitmap = null;
				}
			}
			base.OnResize( e );
		}

		protected override void OnPaint( PaintEventArgs e )
		{	
			Graphics offGraph = Graphics.FromImage( this.OffScreenBitmap );
			offGraph.Clear( BackColor );
			
			
			Rectangle destRect = Rectangle.Empty;
			// destRect starts empty, so this branch runs whenever an image is set. A 100x30
			// control with a 16x16 image gives x = 42 and y = 7.
			if (destRect == Rectangle.Empty && m_image != null)
			{
				int x = Math.Abs( this.Width - m_image.Width ) / 2;
				int y = Math.Abs( this.Height - m_image.Height ) / 2;
				destRect = new Rectangle( x, y, m_image.Width, m_image.Height );
			}
			System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
			// Fuchsia pixels in the image are treated as transparent, so the back color shows
			// through them.
			attr.SetColorKey( Color.Fuchsia,Color.Fuchsia );
			if (m_image != null)
				offGraph.DrawImage( m_image, 
					destRect,
					0, 0, m_image.Width, m_image.Height,
					GraphicsUnit.Pixel,
					attr );

			if (Focused)
			{
				// Width - 1 and Height - 1 keep the one-pixel border inside the bitmap's last
				// column and row.
				offGraph.DrawRectangle( this.BorderPen, 0, 0, this.Width - 1, this.Height - 1 );
			}
			e.Graphics.DrawImage( this.OffScreenBitmap, 0, 0 );

			offGraph.Dispose();

		}

		protected override void OnPaintBackground( PaintEventArgs e )
		{
			//Don't paint background do to blinking with other things...
		}

		protected override void OnGotFocus( EventArgs e )
		{
			// Repaint on gaining or losing focus so the focus border is added or removed.
			Invalidate();
			base.OnGotFocus( e );
		}
		protected override void OnLostFocus( EventArgs e )
		{
			Invalidate();
			base.OnLostFocus( e );
		}

		protected override void Dispose( bool disposing )
		{
			try 
			{
				if (disposing)
				{
					// Only the pen and bitmap created here are released. The Image assigned by the
					// caller is not disposed.
					Utility.DisposeAndClearObject( m_borderPen );
					Utility.DisposeAndClearObject( m_offScreenBitmap );
				}
			} 
			finally 
			{
				base.Dispose( disposing );
			}
		}

	}
	#endregion
}
