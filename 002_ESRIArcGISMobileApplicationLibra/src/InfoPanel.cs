/*
 * Owner-drawn strip that shows text with an optional image at its right edge. All drawing goes
 * into a lazily created off-screen bitmap that is then copied to the screen in one step.
 * CalculateRectangles derives the image and text areas from the control size, a resolution-scaled
 * margin and the image size. OnResize and the Image setter rerun it, and repaints are limited to
 * the changed area where possible. Brushes, pen and buffer are created on first use and released
 * in Dispose. When the panel is docked top or bottom, a border line is drawn on the edge that
 * faces the rest of the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.Mobile;
using Microsoft.WindowsCE.Forms;
using System.Drawing.Imaging;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    [DesignerCategory("code")]
    internal sealed class InfoPanel : EsriControl
    {
        private Bitmap m_offScreenBitmap;
        private SolidBrush m_textBrush;
        private SolidBrush m_backgroundBrush;
        private Pen m_borderPen;
        private Bitmap m_image;
        /// <summary>
        /// Margin scaled for display resolution: Math.Floor(3 * factor) gives 3 pixels at factor 1
        /// and 6 at factor 2.
        /// </summary>
        private int m_xOffset = 0;
        private Rectangle m_textRect = new Rectangle();
        private Rectangle m_imageRect = new Rectangle();

        public InfoPanel()
        {
            BackColor = SystemColors.InactiveCaption;
            TabStop = false;
            m_xOffset = (int)Math.Floor(3 * PixelResolutionFactor);
        }

        public Bitmap Image
        {
            get
            {
                return m_image;
            }
            set
            {
                // Same reference, or both null, means nothing to do. Adding or removing an image
                // changes the text width, so the layout is recomputed and the whole control is
                // repainted. A new image of the same size only repaints its own rectangle.
                if ((Object)m_image == (Object)value)
                {
                    return;
                }
                else if (value == null && m_image == null)
                {
                    return;
                }
                else if (value == null || m_image == null)
                {
                    m_image = value;
                    CalculateRectangles();
                    this.Invalidate();
                    return;
                }
                else if (value != null && m_image.Width == value.Width && m_image.Height == value.Height)
                {
                    m_image = value;
                    this.Invalidate(m_imageRect);
                    return;
                }
                else
                {
                    m_image = value;
                    CalculateRectangles();
                    this.Invalidate();
                }
            }
        }

        private Bitmap OffScreenBitmap
        {
            get
            {
                if (m_offScreenBitmap == null)
                {
                    // Sized to the control on first use. OnResize discards it when the size
                    // changes, so the next paint recreates it.
                    m_offScreenBitmap = new Bitmap(Width, Height);
                }
                return m_offScreenBitmap;
            }
        }

        private Pen BorderPen
        {
            get
            {
                if (m_borderPen == null)
                {
                    // Built from ForeColor on first use and kept until Dispose, with the width
                    // scaled like the margin.
                    m_borderPen = new Pen(ForeColor);
                    m_borderPen.Width = (float)(1 * PixelResolutionFactor);
                }
                return m_borderPen;
            }
        }

        private Brush TextBrush
        {
            get
            {
                if (m_textBrush == null)
                {
                    m_textBrush = new SolidBrush(ForeColor);
                }
                return m_textBrush;
            }
        }

        private Brush BackgroundBrush
        {
            get
            {
                if (m_backgroundBrush == null)
                {
                    m_backgroundBrush = new SolidBrush(BackColor);
                }
                return m_backgroundBrush;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Only the text area is repainted, since the layout does not depend on the text.
            Invalidate(m_textRect);
            base.OnTextChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_offScreenBitmap != null)
            {
                if (m_offScreenBitmap.Width != Width || m_offScreenBitmap.Height != Height)
                {
                    m_offScreenBitmap.Dispose();
                    m_offScreenBitmap = null;
                }
            }
            CalculateRectangles();
        }

        /// <summary>
        /// Example with a 200 by 30 client area, a margin of 3 and a 16 by 16 image: the image sits
        /// at (181, 7), and the text gets (3, 3, 175, 24), leaving a 3 pixel gap before the image.
        /// Without an image, the text width is 194.
        /// </summary>
        private void CalculateRectangles()
        {
            if (m_image != null)
            {
                int imageWidth = m_image.Width;
                int imageHeight = m_image.Height;

                // Shifting right by one halves the spare height, which centers the image
                // vertically.
                int imageY = (Height - imageHeight) >> 1;
                int imageX = Width - imageWidth - m_xOffset;
                m_imageRect = new Rectangle(imageX, imageY, imageWidth, imageHeight);
            }
            else
            {
                m_imageRect = Rectangle.Empty;
            }

            // the text
            int textX = m_xOffset;
            int textWidth = 0;
            if (m_image == null)
            {
                textWidth = this.ClientRectangle.Width - m_xOffset * 2;
            }
            else
            {
                textWidth = this.ClientRectangle.Width - m_xOffset * 3 - m_image.Width;
            }

            float textHeight = this.ClientRectangle.Height - textX * 2;
            m_textRect = new Rectangle(m_xOffset, textX, textWidth, (int)textHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the clip rectangle is cleared in the buffer, so areas outside it keep the
            // previous frame's pixels when the whole buffer is copied below.
            Graphics graphics = Graphics.FromImage(OffScreenBitmap);
            graphics.FillRectangle(BackgroundBrush, e.ClipRectangle);

            if (m_image != null)
            {
                if (e.ClipRectangle.IntersectsWith(m_imageRect))
                {
                    ImageAttributes imageAttributes = new ImageAttributes();
                    // The top-left pixel's color is used as the transparent color key for the
                    // whole image.
                    Color transparentColor = m_image.GetPixel(0, 0);
                    imageAttributes.SetColorKey(transparentColor, transparentColor);
                    graphics.DrawImage(m_image,
                                        m_imageRect,
                                        0,
                                        0,
                                        m_image.Width,
                                        m_image.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttributes);
                }
            }
            
            if (e.ClipRectangle.IntersectsWith(m_textRect))
            {
                RectangleF textRect = new RectangleF(m_textRect.X, m_textRect.Y, m_textRect.Width, m_textRect.Height);
                graphics.DrawString(Text, Font, TextBrush, textRect);
            }

            // The border line is drawn only when the clip rectangle reaches the edge that faces
            // away from the dock side.
            if (Dock == DockStyle.Top)
            {
                if (e.ClipRectangle.Bottom == ClientRectangle.Bottom)
                {
                    graphics.DrawLine(BorderPen, e.ClipRectangle.X, e.ClipRectangle.Bottom - 1, e.ClipRectangle.Right - 1, e.ClipRectangle.Bottom - 1);
                }
            }
            else if (Dock == DockStyle.Bottom)
            {
                if (e.ClipRectangle.Top == ClientRectangle.Top)
                {
                    graphics.DrawLine(BorderPen, e.ClipRectangle.X, e.ClipRectangle.Top, e.ClipRectangle.Right - 1, e.ClipRectangle.Top);
                }
            }

            e.Graphics.DrawImage(OffScreenBitmap, 0, 0);

            graphics.Dispose();            
        }

        /// <summary>
        /// Left empty so the background is not erased before OnPaint, which fills it through the
        /// buffer itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do not paint the background by design
        }

        protected override void Dispose(bool disposing)
        {
            // Only the resources created here are released. The bitmap assigned to Image is left
            // to whoever supplied it.
            if (!disposing) return;

            try
            {
                Utility.DisposeAndClearObject(m_textBrush);
                Utility.DisposeAndClearObject(m_backgroundBrush);
                Utility.DisposeAndClearObject(m_borderPen);
                Utility.DisposeAndClearObject(m_offScreenBitmap);
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
