/*
 * Draws a one-pixel-high black horizontal rule. OnPaint draws a line along the top row across the
 * full width, and the pen is created on the first paint and released on dispose.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    [System.ComponentModel.DesignerCategory("code")]
    internal sealed class EsriHLineControl : EsriControl
    {
        private System.Drawing.Pen m_pen;

        public EsriHLineControl()
            : base()
        {
            this.Height = 1;
            this.TabStop = false;
        }

        private System.Drawing.Pen Pen
        {
            get
            {
                // The pen is created once and reused by every later paint.
                if (m_pen == null)
                {          
                    m_pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
                }

                return m_pen;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawLine(this.Pen, 0, 0, this.Width, 0);
        }

        /// <summary>
        /// Left empty so that no background is painted and only the line is drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    Utility.DisposeAndClearObject(m_pen);
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }      
    }
}
