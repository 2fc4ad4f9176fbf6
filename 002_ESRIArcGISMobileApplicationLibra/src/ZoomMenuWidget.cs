/*
 * Draws a small menu centred over the map, with a header and three rows (zoom in, zoom out,
 * cancel), and reports a choice through ItemActivated. Sizes are fixed base pixel values scaled by
 * PixelResolutionFactor in OnSetMap. MapResized stores the map size and recomputes the rectangles
 * that both MapPainted and OnMouseDown use, so it depends on those scaled sizes already being set.
 * The selection moves with the Up and Down keys, wrapping around, and SelectedItem repaints the
 * panel. Return or a tap on a row activates it, which hides the widget before handlers run;
 * handlers then read SelectedItem. Fonts, brushes, the pen and the panel bitmap are created on
 * first use and released in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Class widget instance has the logic to provide user with menu for zoom in and zoom out
    /// </summary>
    internal class ZoomMenuWidget : MapWidget
    {
        #region Private Fields

        /// <summary>
        /// Base sizes scaled in OnSetMap: header 21, panel 102 by 160, text offsets 8 and 4, rows
        /// 27. The panel height equals the header plus three rows (21 + 3 × 27 = 102).
        /// </summary>
        private int m_topPanelHeight;
        private int m_panelHeight;
        private int m_panelWidth;
        private int m_xTextOffset;
        private int m_yTextOffset;
        private int m_textRectHeight;

        /// <summary>
        /// Cached panel background at panel size, built by AlphaBitmap and dropped in MapResized.
        /// </summary>
        private Bitmap m_alphaBitmap = null;

        private Font m_menuFont = null;
        private Font m_headerFont = null;
        private SolidBrush m_menuItemTextBrush = null;
        private SolidBrush m_headerTextBrush = null;
        private SolidBrush m_backgroundBrush = null;
        private SolidBrush m_highlightTextBrush = null;
        private SolidBrush m_highlightBrush = null;
        private Pen m_linePen = null;
        /// <summary>
        /// Private backing event behind the public ItemActivated accessors; OnItemActivated raises
        /// it.
        /// </summary>
        private event EventHandler ItemActivatedInternal;

        /// <summary>
        /// Map size saved by MapResized; CalculateRectangles centres the panel in it.
        /// </summary>
        private int m_mapWidth = -1;
        private int m_mapHeight = -1;

        /// <summary>
        /// Hit and paint areas for the three rows, the whole panel and its header; they stay empty
        /// until MapResized runs, so taps before then match nothing.
        /// </summary>
        private Rectangle m_textRect1 = Rectangle.Empty;
        private Rectangle m_textRect2 = Rectangle.Empty;
        private Rectangle m_textRect3 = Rectangle.Empty;
        private Rectangle m_panelRect = Rectangle.Empty;
        private Rectangle m_topPanelRect = Rectangle.Empty;

        internal enum ZoomMenuItem
        {
            ZoomIn,
            ZoomOut,
            Cancel
        }
        /// <summary>
        /// Defaults to ZoomIn, the enum's zero value, so the first row is highlighted until the
        /// user changes it.
        /// </summary>
        private ZoomMenuItem m_selectedItem;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ZoomMenuWidget()
        {
            // Opts in to mouse-down delivery so OnMouseDown can hit-test the rows.
            CanReceiveMouseDown = true;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Raises when the <see cref="SetMap" /> is calles
        /// </summary>
        protected override void OnSetMap(EventArgs e)
        {
            // A zero header height means the sizes were never scaled, so the scaling runs only on
            // the first map assignment. Example: with a factor of 1.5, the sizes become 31, 153,
            // 240, 12, 6 and 40, and the header plus three rows end two pixels above the panel
            // bottom because each value is floored separately.
            if (m_topPanelHeight == 0)
            {
                m_topPanelHeight = (int)Math.Floor(21 * PixelResolutionFactor);
                m_panelHeight = (int)Math.Floor(102 * PixelResolutionFactor);
                m_panelWidth = (int)Math.Floor(160 * PixelResolutionFactor);
                m_xTextOffset = (int)Math.Floor(8 * PixelResolutionFactor);
                m_yTextOffset = (int)(Math.Floor(4 * PixelResolutionFactor));
                m_textRectHeight = (int)Math.Floor(27 * PixelResolutionFactor);
            }
            
            base.OnSetMap(e);
        }

        /// <summary>
        /// Mouse down event
        /// </summary>
        /// <param name="e">Mouse event args</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            // Hidden menus ignore taps. A tap on the header or outside the rows changes nothing,
            // and the base handler is still called.
            if (!Visible)
                return;

            if (m_textRect1.Contains(e.X, e.Y))
            {
                // Sets the field directly instead of SelectedItem, so no Invalidate call is made
                // before OnItemActivated hides the widget.
                m_selectedItem = ZoomMenuItem.ZoomIn;
                OnItemActivated(EventArgs.Empty);
            }
            else if (m_textRect2.Contains(e.X, e.Y))
            {
                m_selectedItem = ZoomMenuItem.ZoomOut;
                OnItemActivated(EventArgs.Empty);
            }
            else if (m_textRect3.Contains(e.X, e.Y))
            {
                m_selectedItem = ZoomMenuItem.Cancel;
                OnItemActivated(EventArgs.Empty);
            }
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return activates whatever row is currently selected, without any hit test.
            if (e.KeyCode == Keys.Return)
            {
                OnItemActivated(EventArgs.Empty);
            }
            else if (e.KeyCode == Keys.Down)
            {
                // Down cycles ZoomIn to ZoomOut to Cancel and back to ZoomIn; the Up branch below
                // runs the same cycle in reverse. Each goes through SelectedItem so the highlight
                // is repainted.
                if (SelectedItem == ZoomMenuItem.ZoomIn)
                    SelectedItem = ZoomMenuItem.ZoomOut;
                else if (SelectedItem == ZoomMenuItem.ZoomOut)
                    SelectedItem = ZoomMenuItem.Cancel;
                else if (SelectedItem == ZoomMenuItem.Cancel)
                    SelectedItem = ZoomMenuWidget.ZoomMenuItem.ZoomIn;
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (SelectedItem == ZoomMenuItem.ZoomIn)
                    SelectedItem = ZoomMenuItem.Cancel;
                else if (SelectedItem == ZoomMenuItem.ZoomOut)
                    SelectedItem = ZoomMenuItem.ZoomIn;
                else if (SelectedItem == ZoomMenuItem.Cancel)
                    SelectedItem = ZoomMenuWidget.ZoomMenuItem.ZoomOut;
            }
            base.OnKeyDown(e);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the selected button
        /// </summary>
        public ZoomMenuItem SelectedItem
        {
            get {return m_selectedItem; }
            // Invalidating the panel area makes MapPainted redraw the highlight for the new row.
            set { m_selectedItem = value; Invalidate(m_panelRect);}
        }

        /// <summary>
        /// Gets the rectangle of the panel
        /// </summary>
        public override Rectangle Rectangle
        {
            // MapPainted uses this to skip painting when the clip area misses the panel.
            get { return m_panelRect; }
        }

        /// <summary>
        /// Event raises when the Item is activated
        /// </summary>
        public event EventHandler ItemActivated
        {
            // Forwards subscriptions to the private event that OnItemActivated raises.
            add
            {
                ItemActivatedInternal += value;
            }
            remove
            {
                ItemActivatedInternal -= value;
            }
        }

        #endregion // Public Properties

        #region Private Methods

        /// <summary>
        /// Raises the <see cref="ItemActivatedInternal"/> event
        /// </summary>
        /// <param name="e">EventArgs</param>
        private void OnItemActivated(EventArgs e)
        {
            // The widget is hidden before handlers run, so a handler can show it again; the choice
            // is read from SelectedItem, since the event carries empty arguments.
            Visible = false;
            if (this.ItemActivatedInternal != null)
            {
                ItemActivatedInternal(this, e);
            }
        }

        /// <summary>
        /// Initialize the rectangles required for drawing
        /// </summary>
        protected override void MapResized(object sender, EventArgs e)
        {
            // Map size is cached for CalculateRectangles.
            m_mapWidth = Map.Width;
            m_mapHeight = Map.Height;
            // A cached bitmap whose width differs from the map width is disposed and set to null,
            // and AlphaBitmap builds a new one on the next paint.
            if (m_alphaBitmap != null && m_alphaBitmap.Width != m_mapWidth)
            {
                m_alphaBitmap.Dispose();
                m_alphaBitmap = null;
            }
            CalculateRectangles();
            base.MapResized(sender, e);
        }

        /// <summary>
        /// Method to calculate rectangles
        /// </summary>
        private void CalculateRectangles()
        {
            //calculate panel rectangles
            m_panelRect = new Rectangle(((m_mapWidth - m_panelWidth) >> 1),
                                        ((m_mapHeight - m_panelHeight) >> 1),
                                        m_panelWidth,
                                        m_panelHeight);

            // The panel above is centred by halving the spare space with a right shift. Example: a
            // 480 × 640 map with a 240 × 153 panel gives left (480 − 240) >> 1 = 120 and top (640
            // − 153) >> 1 = 243. A map smaller than the panel gives a negative offset, and odd
            // negative values round down. The header and rows below are stacked from that top
            // edge.
            m_topPanelRect = new Rectangle(m_panelRect.Left,
                                           m_panelRect.Top,
                                           m_panelWidth,
                                           m_topPanelHeight);

            // Each row starts at the previous rectangle's bottom. Continuing the example: header
            // 243–274, then rows 274–314, 314–354 and 354–394.
            m_textRect1 = new Rectangle(m_panelRect.Left,
                                        m_topPanelRect.Bottom,
                                        m_panelWidth,
                                        m_textRectHeight);

            m_textRect2 = new Rectangle(m_panelRect.Left,
                                        m_textRect1.Bottom,
                                        m_panelWidth,
                                        m_textRectHeight);

            m_textRect3 = new Rectangle(m_panelRect.Left,
                                        m_textRect2.Bottom,
                                        m_panelWidth,
                                        m_textRectHeight);
        }

        /// <summary>
        /// Paints the text rectangles and values inside the rectangles
        /// </summary>
        /// <param name="e">Paint Event args</param>
        protected override void MapPainted(object sender, MapPaintEventArgs e)
        {
            // Nothing is drawn while hidden or when the repainted area does not touch the panel.
            if (!Visible)
                return;

            if (!Rectangle.IntersectsWith(e.ClipRectangle))
                return;

            // The cached background goes first so the header text, highlight and row text are
            // drawn on top of it.
            Utility.DrawAlpha(e.Graphics, AlphaBitmap, 215, m_panelRect.X, m_panelRect.Y);
         
            e.Graphics.DrawString(Resources.ChooseZoomOption, HeaderFont, HeaderTextBrush, m_topPanelRect.X + m_xTextOffset, m_topPanelRect.Y + m_yTextOffset);

            Rectangle selectedRect = Rectangle.Empty;
            // Exactly one of the three enum values matches, so one row always gets the highlight
            // fill.
            if (m_selectedItem == ZoomMenuItem.ZoomIn)
                selectedRect = m_textRect1;
            if (m_selectedItem == ZoomMenuItem.ZoomOut)
                selectedRect = m_textRect2;
            if (m_selectedItem == ZoomMenuItem.Cancel)
                selectedRect = m_textRect3;
            
            e.Graphics.FillRectangle(HighlightBrush, selectedRect);
            // Width and height are reduced by one because DrawRectangle's outline covers one pixel
            // more than the given size; this keeps the border inside the row.
            e.Graphics.DrawRectangle(LinePen, selectedRect.X, selectedRect.Y, selectedRect.Width - 1, selectedRect.Height - 1);

            //draw text
            if (m_selectedItem == ZoomMenuItem.ZoomIn)
                e.Graphics.DrawString(Resources.ZoomIn, MenuFont, HighlightTextBrush, m_textRect1.X + m_xTextOffset, m_textRect1.Y + m_yTextOffset);
            else
                e.Graphics.DrawString(Resources.ZoomIn, MenuFont, MenuItemTextBrush, m_textRect1.X + m_xTextOffset, m_textRect1.Y + m_yTextOffset);

            // The selected row's text uses the highlight text brush so it stays readable on the
            // highlight fill; the other rows use the menu text brush.
            if (m_selectedItem == ZoomMenuItem.ZoomOut)
                e.Graphics.DrawString(Resources.ZoomOut, MenuFont, HighlightTextBrush, m_textRect2.X + m_xTextOffset, m_textRect2.Y + m_yTextOffset);
            else
                e.Graphics.DrawString(Resources.ZoomOut, MenuFont, MenuItemTextBrush, m_textRect2.X + m_xTextOffset, m_textRect2.Y + m_yTextOffset);

            if (m_selectedItem == ZoomMenuItem.Cancel)
                e.Graphics.DrawString(Resources.Cancel, MenuFont, HighlightTextBrush, m_textRect3.X + m_xTextOffset, m_textRect3.Y + m_yTextOffset);
            else
                e.Graphics.DrawString(Resources.Cancel, MenuFont, MenuItemTextBrush, m_textRect3.X + m_xTextOffset, m_textRect3.Y + m_yTextOffset);

            base.MapPainted(sender, e);
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Gets the bitmap drawn with alpha blend
        /// </summary>
        private Bitmap AlphaBitmap
        {
            get
            {
                if (m_alphaBitmap == null)
                {
                    // Built once at panel size. It holds the menu background, a gradient header, a
                    // line under the header and a border inset by one pixel for the same outline
                    // reason as in MapPainted.
                    m_alphaBitmap = new Bitmap(m_panelWidth, m_panelHeight);

                    using (Graphics g = Graphics.FromImage(m_alphaBitmap))
                    {
                        g.Clear(SystemColors.Menu);
                        Utility.CustomGradientFillVertical3(g,
                                                            new Rectangle(0, 0, m_panelWidth, m_topPanelHeight), SystemColors.Control);

                        g.DrawLine(LinePen, 0, m_topPanelHeight, m_panelWidth, m_topPanelHeight);
                        g.DrawRectangle(LinePen, 0, 0, m_panelWidth - 1, m_panelHeight - 1);
                    }
                }

                return m_alphaBitmap;
            }
        }

        /// <summary>
        /// Get menu font
        /// </summary>
        private Font MenuFont
        {
            get
            {
                if (m_menuFont == null)
                    m_menuFont = new Font("Tahoma", 11, FontStyle.Bold);

                return m_menuFont;
            }
        }

        /// <summary>
        /// Get HeaderFont
        /// </summary>
        private Font HeaderFont
        {
            get
            {
                if (m_headerFont == null)
                    m_headerFont = new Font("Tahoma", 8, FontStyle.Bold);
                return m_headerFont;
            }
        }

        /// <summary>
        /// Gets menuitem's text brush
        /// </summary>
        private SolidBrush MenuItemTextBrush
        {
            get
            {
                if (m_menuItemTextBrush == null)
                {
                    m_menuItemTextBrush = new SolidBrush(SystemColors.MenuText);
                }

                return m_menuItemTextBrush;
            }
        }

        /// <summary>
        /// The brush for panel header text
        /// </summary>
        private SolidBrush HeaderTextBrush
        {
            get
            {
                if (m_headerTextBrush == null)
                {
                    m_headerTextBrush = new SolidBrush(SystemColors.ControlText);
                }
                return m_headerTextBrush;
            }
        }

        /// <summary>
        /// Brush for background color
        /// </summary>
        private SolidBrush BackgroundBrush
        {
            get
            {
                if (m_backgroundBrush == null)
                {
                    m_backgroundBrush = new SolidBrush(SystemColors.Menu);
                }
                return m_backgroundBrush;
            }
        }


        /// <summary>
        /// Gets highlight bush
        /// </summary>
        private SolidBrush HighlightBrush
        {
            get
            {
                if (m_highlightBrush == null)
                {
                    m_highlightBrush = new SolidBrush(SystemColors.Highlight);
                }
                return m_highlightBrush;
            }
        }

        /// <summary>
        /// Brush for highlight text
        /// </summary>
        private SolidBrush HighlightTextBrush
        {
            get
            {
                if (m_highlightTextBrush == null)
                {
                    m_highlightTextBrush = new SolidBrush(SystemColors.HighlightText);
                }

                return m_highlightTextBrush;
            }
        }

        /// <summary>
        /// Gets line pen
        /// </summary>
        private Pen LinePen
        {
            get
            {
                if (m_linePen == null)
                {
                    m_linePen = new Pen(Color.Black);
                }
                return m_linePen;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        ///  Handles disposing resources used by the object
        /// </summary>
        /// <param name="disposing"> true if called from Dispose, otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only an explicit Dispose releases the cached drawing objects; base.Dispose runs
                // in finally in both cases.
                if (!disposing)
                    return;

                Utility.DisposeAndClearObject(m_alphaBitmap);

                Utility.DisposeAndClearObject(m_menuFont);
                Utility.DisposeAndClearObject(m_headerFont);
                Utility.DisposeAndClearObject(m_menuItemTextBrush);
                Utility.DisposeAndClearObject(m_backgroundBrush);
                Utility.DisposeAndClearObject(m_highlightBrush);
                Utility.DisposeAndClearObject(m_highlightTextBrush);
                Utility.DisposeAndClearObject(m_linePen);
                Utility.DisposeAndClearObject(m_headerTextBrush);
                
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
