/*
 * Draws a fixed-size shaded panel in the top-right corner of the map. OnSetMap sizes it from
 * PixelResolutionFactor. The bitmap, with a gradient fill and a white border, is built on first
 * paint and reused. Each map paint that touches the panel blends it onto the map through
 * Utility.DrawAlpha. The panel's rectangle is cached and reset whenever the map is resized, so it
 * tracks the map's right edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// The container control for all of the alpha map widgets.
    /// </summary>
    internal class AlphaWidget : MapWidget
    {
        #region private members

        /// <summary>
        /// Built once, on first access to AlphaBitmap, at m_width by m_height, so OnSetMap must
        /// have run before the first paint.
        /// </summary>
        private Bitmap m_alphaBitmap;
        private Pen m_linePen;

        /// <summary>
        /// Both stay zero until OnSetMap computes them.
        /// </summary>
        private int m_width, m_height;

        // m_mapWidth and m_mapHeight are cached values for
        // the width and height of the map when the widget
        // is drawn.
        private int m_mapWidth = -1, m_mapHeight = -1;

        /// <summary>
        /// Rectangle.Empty marks the rectangle as not yet computed, for the Rectangle getter and
        /// MapResized.
        /// </summary>
        private Rectangle m_rect = Rectangle.Empty;

        #endregion // private members

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AlphaWidget"/> class.
        /// </summary>
        public AlphaWidget()
            : base()
        {
            
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the <see cref="Rectangle"/> that the alpha bitmap is to be drawn in.
        /// </summary>
        public override Rectangle Rectangle
        {
            get
            {
                if (m_rect == Rectangle.Empty)
                {
                    // Anchors the panel to the map's right edge: a map 240 wide with m_width 30
                    // gives x = 210, y = 0.
                    m_rect = new Rectangle(Map.Width - m_width, 0, m_width, m_height);
                }
                return m_rect;
            }
        }

        #endregion // properties

        #region protected virtual methods

        protected override void OnSetMap(EventArgs e)
        {
            // Size is computed only on the first map assignment; later assignments keep the first
            // values.
            if (m_width == 0)
            {
                // With a PixelResolutionFactor of 2 this gives 60 by 112 pixels; Math.Floor drops
                // any fraction.
                m_width = (int)Math.Floor(30 * PixelResolutionFactor);
                m_height = (int)Math.Floor(56 * PixelResolutionFactor);
            }

            base.OnSetMap(e);
        }

        protected override void MapResized(object sender, EventArgs e)
        {
            m_mapWidth = Map.Width;
            m_mapHeight = Map.Height;

            // Clearing the cache makes the next Rectangle read recompute x from the new Map.Width.
            m_rect = Rectangle.Empty;

            base.MapResized(sender, e);
        }

        protected override void MapPainted(object sender, MapPaintEventArgs e)
        {
            if (!Visible)
                return;

            Rectangle rect = Rectangle;
            // Skips the blend when the repainted region does not touch the panel.
            if(!rect.IntersectsWith(e.ClipRectangle))
            {
                return;
            }
            
            Utility.DrawAlpha(e.Graphics, AlphaBitmap, 215, Rectangle.X, Rectangle.Y);

            base.MapPainted(sender, e);
        }

        #endregion // protected virtual methods

        #region private methods

        private Bitmap AlphaBitmap
        {
            get
            {
                if (m_alphaBitmap == null)
                {
                    m_alphaBitmap = new Bitmap(m_width, m_height);
                    using (Graphics graph = Graphics.FromImage(m_alphaBitmap))
                    {
                        Utility.CustomGradientFillVertical3(graph, new Rectangle(0, 0, m_width, m_height), SystemColors.Control);
                        // The border is drawn one pixel smaller than the bitmap because GDI+
                        // DrawRectangle covers width + 1 by height + 1 pixels, and the full size
                        // would clip the right and bottom edges.
                        graph.DrawRectangle(LinePen, new Rectangle(0,0, m_width - 1, m_height -1));
                    }
                }
                return m_alphaBitmap;
            }
        }

        private Pen LinePen
        {
            get
            {
                if (m_linePen == null)
                {
                    m_linePen = new Pen(Color.White);
                }
                return m_linePen;
            }
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The finally block runs base.Dispose even when disposing is false and the early
            // return skips releasing the bitmap and pen.
            try
            {
                if (!disposing)
                {
                    return;
                }

                Utility.DisposeAndClearObject(m_alphaBitmap);
                Utility.DisposeAndClearObject(m_linePen);
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
