/*
 * An owner-drawn list control that paints rows with a left image, a primary text line and, for the
 * selected or always-expanded rows, extra secondary text lines, plus a right-docked scrollbar.
 * Setting DataSource runs Bind, which points an internal BindingSource at the data (or at a
 * private BindingList when there is none), wraps its list as Items and drops the cached
 * UIDescriptor. The descriptor is rebuilt on first use and supplies every row's text, images,
 * secondary row count and value. Rows have varying heights, so every geometry helper walks rows
 * from the scrollbar's Value and adds CalculateItemHeight for each one. SelectedIndex and the
 * CurrencyManager position are kept in step in both directions, and key and mouse input move the
 * selection and then call EnsureVisible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Represents a ListView control that provides support for a left image, two lines of text, scrollbar 
    /// and binding to a list of objects.</summary>
    [DesignerCategory("code")]
    internal sealed class EsriListView : EsriControl
    {
        #region Private Fields
        /// <summary>
        /// Created lazily at client size. OnPaint renders the whole frame into it and then copies
        /// only the clip rectangle to the screen, so any stale content outside the clip is never
        /// shown.
        /// </summary>
        private Bitmap m_offScreenBitmap;
        /// <summary>
        /// Its Value is the index of the row drawn at the top, not a pixel offset. Every layout
        /// loop starts counting rows from it.
        /// </summary>
        private VScrollBar m_vScrollBar;
        /// <summary>
        /// Either a private BindingList&lt;object&gt; that callers can fill directly, or a
        /// read-only ObjectList over the bound data source's list; Bind decides which.
        /// </summary>
        private IList m_items;
        /// <summary>
        /// Cached descriptor. Setting a display member or rebinding sets it to null, and the
        /// UIDescriptor getter then rebuilds it from the current items or binding source.
        /// </summary>
        private IListItemUIDescriptor m_uiDescriptor;
        private BindingSource m_bindingSource;
        private object m_dataSource;
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int m_selectedIndex = -1;
        /// <summary>
        /// -1 means not measured yet; the SecondaryFont setter resets it so the next read measures
        /// the new font.
        /// </summary>
        private int m_secondaryFontHeight = -1;
        /// <summary>
        /// Padding above and below each row in unscaled units; UsableVerticleSpace scales it by
        /// PixelResolutionFactor.
        /// </summary>
        private int m_verticalSpace = 2;
        private int m_usableVerticalSpace = -1;
        private List<string> m_secondaryDisplayMembers = new List<string>();
        private Color m_selectedTextColor = SystemColors.HighlightText;
        private Color m_selectionColor = SystemColors.Highlight;
        private Color m_lineSeparatorColor = SystemColors.Highlight;
        private string m_displayMember = string.Empty;
        private string m_imageDisplayMember;
        private string m_highlightImageDisplayMember;
        private string m_valueMember;
        private SolidBrush m_backgroundBrush;
        private SolidBrush m_textBrush;
        private SolidBrush m_selectedTextBrush;
        private SolidBrush m_disabledTextBrush;
        private SolidBrush m_highlightBrush;
        private Pen m_lineSeparatorPen;
        private Pen m_borderPen;
        private Font m_secondaryFont;
        private Bitmap m_backgroundImage;
        /// <summary>
        /// Color.Empty means the background image's key colour has not been sampled yet; the
        /// BackgroundImage setter resets it together with the attributes and destination rectangle.
        /// </summary>
        private Color m_backgroundImageTopLeftPixel = Color.Empty;
        private ImageAttributes m_backgroundImageAttributes;
        /// <summary>
        /// Rectangle.Empty means not computed yet; OnPaint anchors the image at the bottom-right
        /// corner of the client area.
        /// </summary>
        private Rectangle m_backgroundImageDestinationRectangle = Rectangle.Empty;
        private bool m_showBorder;
        /// <summary>
        /// When true, the colour of each row image's top-left pixel is drawn as transparent.
        /// </summary>
        private bool m_checkTopLeftPixelOfImages = true;
        private bool m_hideSelection = true;
        private bool m_wrapAround = true;
        /// <summary>
        /// When true, EnsureVisible scrolls by a page, placing the target row near the edge it
        /// enters from; when false it scrolls the minimum distance.
        /// </summary>
        private bool m_newPageOnScroll = true;
        #endregion

        /// <summary>
        /// When true every row is drawn expanded with its secondary lines, not just the highlighted
        /// selected row, so every row height includes them.
        /// </summary>
        private bool m_alwaysShowSecondaryItems;
        // Whether the selected row was last painted highlighted (expanded), and whether a tap is being placed.
        private bool m_paintedHighlight;
        /// <summary>
        /// True only while OnMouseDown maps a tap to a row, so that row heights are computed with
        /// the highlight state of the last paint rather than the newly gained focus.
        /// </summary>
        private bool m_placingTap;
        /// <summary>
        /// Handlers are kept in explicit fields so the raise helpers, and the SelectedIndex setter,
        /// can test for subscribers.
        /// </summary>
        private EventHandler m_ItemActivated;
        private EventHandler m_SelectedIndexChanged;
        /// <summary>
        /// Initializes a new instance of the <see cref="EsriListView"/> class </summary>
        public EsriListView()
        {
            // The scrollbar starts hidden; SetupVScrollBar shows it only when the rows don't all
            // fit.
            m_vScrollBar = new System.Windows.Forms.VScrollBar();
            m_vScrollBar.Parent = this;
            m_vScrollBar.Visible = false;
            m_vScrollBar.SmallChange = 1;
            m_vScrollBar.ValueChanged += new EventHandler(ScrollValueChanged);
            m_vScrollBar.Dock = DockStyle.Right;

            // Bind creates the binding source and an empty item list, so Items can be used as soon
            // as the control exists.
            Bind();
        }

        /// <summary>
        /// The setter neither repaints nor recomputes the scrollbar; the new row heights apply from
        /// the next layout or paint.
        /// </summary>
        [DefaultValue(false)]
        public bool AlwaysShowSecondaryItems
        {
            get { return m_alwaysShowSecondaryItems; }
            set { m_alwaysShowSecondaryItems = value; }
        }

        /// <summary>
        /// The internal binding source; Bind swaps its DataSource and the control follows its
        /// ListChanged and PositionChanged events.
        /// </summary>
        public BindingSource BindingSource
        {
            get
            {
                return m_bindingSource;
            }
        }

        [DefaultValue(true)]
        public bool CheckTopLeftPixelOfImages
        {
            get { return m_checkTopLeftPixelOfImages; }
            set { m_checkTopLeftPixelOfImages = value; }
        }

        /// <summary>
        /// Decides both whether the selected row is highlighted and whether it is expanded
        /// (taller). While a tap is being placed it returns the state recorded at the last paint;
        /// otherwise the row is highlighted when the control has focus or HideSelection is false.
        /// </summary>
        private bool ShouldHighlightSelectedItem
        {
            get { return m_placingTap ? m_paintedHighlight : Focused || !HideSelection; }
        }

        /// <summary>
        /// Determines whether the down arrow on the last item in the list will scroll to the beginning 
        /// of the list or not.
        /// </summary>
        [DefaultValue(true)]
        public bool WrapAround
        {
            get { return m_wrapAround; }
            set { m_wrapAround = value; }
        }

        /// <summary>
        /// Determines whether a border will be drawn around the control or not.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowBorder
        {
            get { return m_showBorder; }
            set { m_showBorder = value; }
        }

        /// <summary>
        /// Measured once, through CreateGraphics and a sample string, using the secondary font,
        /// then cached until SecondaryFont is set.
        /// </summary>
        private int SecondaryFontHeight
        {
            get
            {
                if (m_secondaryFontHeight == -1)
                {
                    using (Graphics g = CreateGraphics())
                    {
                        m_secondaryFontHeight = (int)g.MeasureString(Resources.MeasureFontHeightString, this.SecondaryFont).Height;
                    }
                }

                return m_secondaryFontHeight;
            }
        }
        [DefaultValue(true)]
        public bool HideSelection
        {
            get { return m_hideSelection; }
            set { m_hideSelection = value; }
        }
        #region Properties

        #region Appearance

        /// <summary>
        /// Clearing the cached key colour, attributes and destination rectangle makes the next
        /// OnPaint derive them from the new image. The image is not disposed by this control.
        /// </summary>
        public Bitmap BackgroundImage
        {
            get { return m_backgroundImage; }
            set
            {
                m_backgroundImage = value;
                m_backgroundImageTopLeftPixel = Color.Empty;
                m_backgroundImageAttributes = null;
                m_backgroundImageDestinationRectangle = Rectangle.Empty;
            }
        }

        /// <summary>
        /// By default this is a regular-style copy of Font at the same size. The setter disposes
        /// whatever font was held before, including one a caller passed in, and Dispose disposes
        /// the current one, so a font handed to this property is owned by the control from then on.
        /// </summary>
        public Font SecondaryFont
        {
            get
            {
                if (m_secondaryFont == null)
                {
                    m_secondaryFont = new Font(this.Font.Name, this.Font.Size, FontStyle.Regular);
                }
                return m_secondaryFont;
            }
            set
            {
                if (m_secondaryFont != null)
                {
                    m_secondaryFont.Dispose();
                }

                m_secondaryFont = value;
                m_secondaryFontHeight = -1;
            }
        }

        /// <summary>
        /// Always black. Its width scales with resolution: a factor of 2 gives a 2-pixel line.
        /// </summary>
        private Pen BorderPen
        {
            get
            {
                if (m_borderPen == null)
                {
                    m_borderPen = new Pen(Color.Black);
                    m_borderPen.Width = 1 * (float)this.PixelResolutionFactor;
                }
                return m_borderPen;
            }
        }

        /// <summary>
        /// Returns null while LineSeparatorColor is Color.Empty, so DrawItem draws no separators in
        /// that case.
        /// </summary>
        private Pen LineSeparatorPen
        {
            get
            {
                if (m_lineSeparatorPen == null && m_lineSeparatorColor != Color.Empty)
                {
                    m_lineSeparatorPen = new Pen(m_lineSeparatorColor, 1 * (float)this.PixelResolutionFactor);
                }
                return m_lineSeparatorPen;
            }
        }

        /// <summary>
        /// The brushes below are created on first use from the current colours; the colour setters
        /// dispose them and set them to null so the next paint recreates them.
        /// </summary>
        private Brush BackgroundBrush
        {
            get
            {
                if (m_backgroundBrush == null)
                {
                    m_backgroundBrush = new SolidBrush(this.BackColor);
                }
                return m_backgroundBrush;
            }
        }

        private Brush TextBrush
        {
            get
            {
                if (m_textBrush == null)
                {
                    m_textBrush = new SolidBrush(this.ForeColor);
                }
                return m_textBrush;
            }
        }

        private Brush HighlightBrush
        {
            get
            {
                if (m_highlightBrush == null)
                {
                    m_highlightBrush = new SolidBrush(this.SelectionColor1);
                }
                return m_highlightBrush;
            }
        }

        private Brush SelectedTextBrush
        {
            get
            {
                if (m_selectedTextBrush == null)
                {
                    m_selectedTextBrush = new SolidBrush(SelectedTextColor);
                }
                return m_selectedTextBrush;
            }
        }

        private Brush DisabledTextBrush
        {
            get
            {
                if (m_disabledTextBrush == null)
                {
                    m_disabledTextBrush = new SolidBrush(SystemColors.GrayText);
                }
                return m_disabledTextBrush;
            }
        }

        /// <summary>
        /// The property hides base.BackColor with new rather than overriding it, so a call through
        /// a Control-typed reference skips this brush reset. An equal value returns early and keeps
        /// the cached brush.
        /// </summary>
        public new Color BackColor
        {
            get { return base.BackColor; }
            set 
            {
                if (base.BackColor == value)
                {
                    return;
                }

                Utility.DisposeAndClearObject(m_backgroundBrush);
                m_backgroundBrush = null;
                base.BackColor = value; 
            }
        }

        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                if (base.ForeColor == value)
                {
                    return;
                }

                Utility.DisposeAndClearObject(m_textBrush);
                m_textBrush = null;
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Another name for ForeColor: it reads and writes the same base colour and resets the same
        /// text brush.
        /// </summary>
        public Color TextColor
        {
            get { return base.ForeColor; }
            set
            {
                if (base.ForeColor == value)
                {
                    return;
                }

                Utility.DisposeAndClearObject(m_textBrush);
                m_textBrush = null;
                base.ForeColor = value;
            }
        }

        public Color SelectedTextColor
        {
            get { return m_selectedTextColor; }
            set
            {
                if (m_selectedTextColor == value)
                {
                    return;
                }

                Utility.DisposeAndClearObject(m_selectedTextBrush);
                m_selectedTextBrush = null;
                m_selectedTextColor = value;
            }
        }

        public Color SelectionColor1
        {
            get { return m_selectionColor; }
            set { m_selectionColor = value; }
        }

        public Color LineSeparatorColor
        {
            get { return m_lineSeparatorColor; }
            set { m_lineSeparatorColor = value; }
        }

        #endregion

        #region Data Source

        /// <summary>
        /// Gets or sets the value that specifies the primary text displayed on the list.
        /// </summary>
        public string DisplayMember
        {
            get { return m_displayMember; }
            set
            {
                m_displayMember = value;
                this.UIDescriptor = null;
            }
        }

        /// <summary>
        /// Gets or sets the value that specifies the value to display for the <see cref="DataSource"/>. 
        /// </summary>
        /// <remarks>Only used with data source bound lists.</remarks>
        public string ValueMember
        {
            get { return m_valueMember; }
            set { m_valueMember = value; }
        }

        public List<string> SecondaryDisplayMembers
        {
            get { return m_secondaryDisplayMembers; }
        }

        /// <summary>
        /// The name of the image property to display in the list. 
        /// </summary>
        public string ImageDisplayMember
        {
            get { return m_imageDisplayMember; }
            set
            {
                m_imageDisplayMember = value;
                this.UIDescriptor = null;
            }
        }

        public string HighlightImageDisplayMember
        {
            get { return m_highlightImageDisplayMember; }
            set
            {
                m_highlightImageDisplayMember = value;
                this.UIDescriptor = null;
            }
        }

        /// <summary>
        /// Any assignment rebinds, including the same object again; null switches back to a fresh,
        /// empty internal list.
        /// </summary>
        public object DataSource
        {
            get { return this.m_dataSource; }
            set
            {
                this.m_dataSource = value;
                Bind();
            }
        }

        /// <summary>
        /// The descriptor is chosen once and cached. Without a data source, a first item that is
        /// neither an EsriListViewItem nor a string selects reflection-based access; anything else,
        /// including an empty list, selects ListItemUIDescriptor. Because the choice is cached, a
        /// list that is empty at first access keeps ListItemUIDescriptor until something nulls the
        /// cache. With a data source, the binding source descriptor is always used.
        /// </summary>
        public IListItemUIDescriptor UIDescriptor
        {
            get
            {
                if (m_uiDescriptor == null)
                {
                    if (m_dataSource == null)
                    {
                        if (m_items != null && m_items.Count > 0 && !(m_items[0] is EsriListViewItem) && !(m_items[0] is string))
                        {
                            m_uiDescriptor = new ReflectionUIDescriptor(this);
                        }
                        else
                        {
                            m_uiDescriptor = new ListItemUIDescriptor(m_items);
                        }
                    }
                    else
                    {
                        m_uiDescriptor = new BindingSourceUIDescriptor(m_bindingSource, this);
                    }
                }
                return m_uiDescriptor;
            }
            private set { m_uiDescriptor = value; }
        }

        public IList Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the currently selected item
        /// </summary>
        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set
            {
                int previousSelectedIndex = m_selectedIndex;
                m_selectedIndex = value;
                if (m_selectedIndex != previousSelectedIndex)
                {
                    if (this.Visible)
                    {
                        // only invalidate the affected areas
                        InvalidateSelectedItem(m_selectedIndex, previousSelectedIndex);
                    }

                    if (m_SelectedIndexChanged != null)
                    {
                        this.OnSelectedIndexChanged(EventArgs.Empty);
                    }

                    // Mono: an emptied list keeps its old position, and setting one there throws.
                    if (m_bindingSource != null && m_bindingSource.Count > 0)
                    {
                        m_bindingSource.CurrencyManager.Position = m_selectedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the currently selected item
        /// </summary>
        public object SelectedItem
        {
            // Returns null for -1 or any index past the end of Items.
            get
            {
                if (m_selectedIndex >= 0 && m_selectedIndex < Items.Count)
                {
                    return Items[m_selectedIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the value member for the currently selected item
        /// </summary>
        public object SelectedValue
        {
            // The value comes from the descriptor, so its meaning depends on which descriptor the
            // UIDescriptor getter chose.
            get
            {
                if (this.SelectedIndex >= 0)
                {
                    return this.UIDescriptor.GetValue(this.SelectedIndex);
                }
                return null;
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Sized from ClientSize at creation; OnResize discards it when the control size changes so
        /// the next paint makes a new one.
        /// </summary>
        private Bitmap OffScreenBitmap
        {
            get
            {
                if (m_offScreenBitmap == null)
                {
                    m_offScreenBitmap = new System.Drawing.Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                }
                return m_offScreenBitmap;
            }
        }

        private VScrollBar VScrollBar
        {
            get { return m_vScrollBar; }
        }


        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// On an empty list this sets -1, and the following EnsureVisible does nothing because the
        /// scrollbar is hidden.
        /// </summary>
        public void SelectFirstItem()
        {
            if (this.Items.Count > 0)
            {
                this.SelectedIndex = 0;
            }
            else
            {
                this.SelectedIndex = -1;
            }
            EnsureVisible(this.SelectedIndex);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called from the constructor and from every DataSource assignment. The binding source and
        /// its handlers are created only once. With no data source, a new BindingList replaces the
        /// old one, so items added earlier are dropped. With a data source, Items becomes a
        /// read-only view of the binding source's list. The scrollbar is set up before ListChanged
        /// events are turned back on.
        /// </summary>
        private void Bind()
        {
            if (m_bindingSource == null)
            {
                m_bindingSource = new BindingSource();
                m_bindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(DataSourceListChanged);
                m_bindingSource.PositionChanged += new EventHandler(DataSourcePositionChanged);
            }

            // stop list changed events from propagating until we rebind the BindingSource to a new datasource
            m_bindingSource.RaiseListChangedEvents = false;

            if (m_dataSource == null)
            {
                m_items = new BindingList<object>();
                UIDescriptor = null;
                m_bindingSource.DataSource = m_items;
            }
            else
            {
                m_bindingSource.DataSource = m_dataSource;
                m_items = new ObjectList(m_bindingSource.List);
                UIDescriptor = null;
            }

            SetupVScrollBar();

            // propagate list changed events
            m_bindingSource.RaiseListChangedEvents = true;

            // TabStop is true only when there is at least one row to select.
            Refresh();

            this.TabStop = this.Items.Count > 0;
        }

        /// <summary>
        /// Keeps the selection in step when the position is moved through the binding source, for
        /// example by another control bound to the same data.
        /// </summary>
        private void DataSourcePositionChanged(object sender, EventArgs e)
        {
            this.SelectedIndex = m_bindingSource.CurrencyManager.Position;
        }

        /// <summary>
        /// An ItemChanged event repaints only that row. Adds, removes and resets can change the row
        /// count, so the scrollbar is recomputed and the whole control repainted. A selection that
        /// now points past the end is cleared to -1.
        /// </summary>
        private void DataSourceListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Mono: the binding source raises ListChanged while its events are stopped, when Bind gives it a new data
            // source: the rows of the new list would be painted with the old list's descriptor. Bind refreshes itself.
            if (!m_bindingSource.RaiseListChangedEvents)
                return;
            // redraw just the one item if possible, otherwise call Refresh
            if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged)
            {
                InvalidateItem(e.NewIndex);
            }
            else
            {
                SetupVScrollBar();
                Refresh();
            }

            this.TabStop = this.Items.Count > 0;

            if (this.SelectedIndex >= this.Items.Count)
                this.SelectedIndex = -1;
        }

        /// <summary>
        /// The row's y position is found by adding up row heights from the first visible row.
        /// Example: visible rows 5..9 with heights 20, 20, 44 and index 7 give y = top + 40 and
        /// height 44. Rows outside the view return without invalidating anything.
        /// </summary>
        private void InvalidateItem(int index)
        {
            Range itemIndexes = FindItemIndexesInView();
            if (!itemIndexes.IsInRange(index))
            {
                return;
            }

            // find the item's bounds
            Rectangle updateRectangle = new Rectangle();
            int y;
            y = 0;
            int itemHeight = 0;

            updateRectangle.X = this.ClientRectangle.X;
            updateRectangle.Width = this.ClientRectangle.Width;
            y = this.ClientRectangle.Top;
            int offset = this.ClientRectangle.Top;
            for (int i = itemIndexes.Min; i <= itemIndexes.Max; i++)
            {
                y = offset;
                itemHeight = this.CalculateItemHeight(i);
                offset += itemHeight;
                if (i == index)
                {
                    updateRectangle.Y = y;
                    updateRectangle.Height = itemHeight;
                    break;
                }
            }

            // invalidate the item
            this.Invalidate(updateRectangle);
        }

        /// <summary>
        /// Repaints only the rows at the two indices when that is enough. If the secondary row
        /// counts are equal, one row shrinking and its neighbour expanding leave their combined
        /// height unchanged, so rows below don't move. Example: normal rows 20 and expanded rows
        /// 44; selecting row 4 after row 3 invalidates from the top of row 3 with height 20 + 44 =
        /// 64, which covers both the old and the new layout. Any other case invalidates the whole
        /// control.
        /// </summary>
        private void InvalidateSelectedItem(int index, int previousIndex)
        {
            Range itemIndexes = FindItemIndexesInView();
            // Nothing to repaint when neither row is on screen.
            if (!itemIndexes.IsInRange(index) && !itemIndexes.IsInRange(previousIndex))
            {
                return;
            }

            // If either are out of range invalidate the whole control.
            if (previousIndex < 0 || previousIndex > Items.Count - 1)
            {
                this.Invalidate();
                return;
            }

            if (index < 0)
            {
                this.Invalidate();
                return;
            }

            // If the difference is 1 set the selecteditem and previousitem as the DirtyRectangle
            // otherwise we invalidate the entire control
            if (Math.Abs(index - previousIndex) > 1)
            {
                this.Invalidate();
                return;
            }

            if (!this.UIDescriptor.HasConsistentRowCount)
            {
                if (this.UIDescriptor.GetSecondaryRowCount(index) != this.UIDescriptor.GetSecondaryRowCount(previousIndex))
                {
                    this.Invalidate();
                    return;
                }
            }

            int minIndex = Math.Min(index, previousIndex);
            Rectangle updateRectangle = new Rectangle();
            int y;
            y = 0;
            int itemHeight = 0;

            updateRectangle.X = this.ClientRectangle.X;
            updateRectangle.Width = this.ClientRectangle.Width;
            y = this.ClientRectangle.Top;
            int offset = this.ClientRectangle.Top;
            for (int i = itemIndexes.Min; i <= itemIndexes.Max; i++)
            {
                y = offset;
                itemHeight = this.CalculateItemHeight(i);
                offset += itemHeight;
                if (i == minIndex)
                {
                    updateRectangle.Y = y;
                    updateRectangle.Height = itemHeight + this.CalculateItemHeight(minIndex + 1);
                    break;
                }
            }

            this.Invalidate(updateRectangle);
        }

        /// <summary>
        /// When row counts vary, heights change with the selection, so the scrollbar is recomputed
        /// before the visible range is read. Example with fully visible rows 10..15 (count 6): in
        /// page mode, index 9 sets Value = 9 - 4 = 5, leaving row 9 near the bottom, and index 16
        /// sets Value = 16, putting it at the top. In minimal mode, index 16 sets Value = 16 - 5 =
        /// 11, so rows 11..16 show.
        /// </summary>
        public void EnsureVisible(int index)
        {
            if (!this.UIDescriptor.HasConsistentRowCount)
            {
                SetupVScrollBar();
            }

            if (VScrollBar.Visible)
            {
                Range itemIndexes = FindFullVisibleItemIndexesInView();
                // if above top of range
                if (index < itemIndexes.Min)
                {
                    if (m_newPageOnScroll)
                        VScrollBar.Value = Math.Max(index - (itemIndexes.Count - 2), 0);
                    else
                        VScrollBar.Value = index;

                }
                else if (index > itemIndexes.Max)
                {
                    if (m_newPageOnScroll)
                        VScrollBar.Value = index;
                    else
                    {
                        int newValue = index - (itemIndexes.Count - 1);
                        VScrollBar.Value = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the consecutive rows whose top or bottom pixel falls inside rect and returns
        /// the top of the first one through the out parameter, so OnPaint can draw only the damaged
        /// rows. The walk stops at the first row that misses after a hit, or once a row starts
        /// below the client area. Example: rows 20 high with rect Y 30 to 50 return the rows at
        /// offsets 1..2 from the scroll value, with top 20.
        /// </summary>
        private Range GetItemIndexesInRect(Rectangle rect, out int topOfFirstFoundItem)
        {
            Range itemIndexes = Range.Empty();
            int clntHeight = this.ClientSize.Height;
            int itemTop = 0;
            topOfFirstFoundItem = 0;
            for (int i = this.VScrollBar.Value; i < Items.Count; i++)
            {
                int itemHeight = CalculateItemHeight(i);
                int itemBottom = itemTop + itemHeight - 1;

                if (itemTop > clntHeight)
                {
                    break;
                }

                if ((itemTop >= rect.Y && itemTop < rect.Bottom) ||
                    (itemBottom >= rect.Y && itemBottom < rect.Bottom))
                {
                    if (itemIndexes.IsEmpty)
                    {
                        topOfFirstFoundItem = itemTop;
                    }
                    itemIndexes.Union(i);
                }
                else if (!itemIndexes.IsEmpty)
                {
                    break;
                }

                itemTop += itemHeight;
            }

            return itemIndexes;
        }

        /// <summary>
        /// Includes a partly visible last row; this is the range used for hit testing and
        /// invalidation.
        /// </summary>
        private Range FindItemIndexesInView()
        {
            Range itemIndexes = Range.Empty();

            int clntHeight = this.ClientSize.Height;
            int itemTop = 0;

            for (int i = this.VScrollBar.Value; i < Items.Count; i++)
            {
                if (itemTop > clntHeight)
                {
                    break;
                }

                itemIndexes.Union(i);
                itemTop += CalculateItemHeight(i);
            }
            return itemIndexes;
        }

        /// <summary>
        /// Includes only rows that end within the client height. Example: height 100 and rows of
        /// 20, 20, 44 and 20 from Value 3 give running bottoms 20, 40, 84 and 104, so the range is
        /// 3..5 with a Count of 3.
        /// </summary>
        private Range FindFullVisibleItemIndexesInView()
        {
            Range itemIndexes = Range.Empty();

            int clntHeight = this.ClientSize.Height;
            int itemTop = 0;

            for (int i = this.VScrollBar.Value; i < Items.Count; i++)
            {
                itemTop += CalculateItemHeight(i);
                if (itemTop > clntHeight)
                {
                    break;
                }
                itemIndexes.Union(i);
            }
            return itemIndexes;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a row expands when it is the highlighted selection
        /// or when AlwaysShowSecondaryItems is set. Example: FontHeight 16, two secondary rows of
        /// 12 and padding 2 give 16 + 24 + 4 = 44; a plain row is 16 + 4 = 20.
        /// </summary>
        private int CalculateItemHeight(int itemIndex)
        {
            int height = this.FontHeight;
            if (itemIndex == this.SelectedIndex && ShouldHighlightSelectedItem || this.AlwaysShowSecondaryItems)
            {
                height += this.UIDescriptor.GetSecondaryRowCount(itemIndex) * SecondaryFontHeight;
            }
            height += (UsableVerticleSpace + UsableVerticleSpace); // space the top and bottom of this item
            return height;
        }

        /// <summary>
        /// Resetting the cache makes UsableVerticleSpace rescale on its next read.
        /// </summary>
        public int VerticalSpace
        {
            get { return m_verticalSpace; }
            set
            {
                m_verticalSpace = value;
                m_usableVerticalSpace = -1;
            }
        }

        /// <summary>
        /// Scaled and rounded down: 2 units at a factor of 1.5 give 3 pixels.
        /// </summary>
        public int UsableVerticleSpace
        {
            get
            {
                if (m_usableVerticalSpace == -1)
                {
                    m_usableVerticalSpace = (int)Math.Floor(m_verticalSpace * this.PixelResolutionFactor);
                }
                return m_usableVerticalSpace;
            }
             
        }

        /// <summary>
        /// Value is reset to 0 when it points beyond the list, which happens after the list
        /// shrinks. The scrollbar shows only when some rows don't fit fully. LargeChange is the
        /// number of fully visible rows counted from the current Value, so with varying heights it
        /// depends on the scroll position.
        /// </summary>
        private void SetupVScrollBar()
        {
            if (this.VScrollBar.Value > this.Items.Count)
                this.VScrollBar.Value = 0;

            Range itemIndexes = FindFullVisibleItemIndexesInView();
            if (this.Items.Count > itemIndexes.Count)
            {
                this.m_vScrollBar.Visible = true;
                this.m_vScrollBar.LargeChange = itemIndexes.Count;
                this.m_vScrollBar.Maximum = this.Items.Count;
            }
            else
            {
                this.m_vScrollBar.Visible = false;
                this.m_vScrollBar.LargeChange = this.Items.Count;
            }
        }

        private string GetText(int itemIndex)
        {
            return this.UIDescriptor.GetText(itemIndex);
        }

        private string GetSecondaryText(int itemIndex, int row)
        {
            return this.UIDescriptor.GetSecondaryText(itemIndex, row);
        }

        /// <summary>
        /// Row boundaries are inclusive at both ends, so a y exactly on a boundary maps to the
        /// upper row. A point below the last row gives -1.
        /// </summary>
        private int GetItemIndexAtCoordinate(int y)
        {
            Range itemIndexes = this.FindItemIndexesInView();

            if (itemIndexes.IsEmpty) return -1;

            int bot;
            int top;
            top = 0;
            bot = this.ClientRectangle.Top;
            for (int i = itemIndexes.Min; i <= itemIndexes.Max; i++)
            {
                top = bot;
                bot += CalculateItemHeight(i);
                if (y >= top && y <= bot)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region Events

        public event EventHandler ItemActivated
        {
            add { m_ItemActivated += value; }
            remove { m_ItemActivated -= value; }
        }

        private void OnItemActivated(EventArgs e)
        {
            if (m_ItemActivated != null)
            {
                m_ItemActivated(this, e);
            }
        }

        public event EventHandler SelectedIndexChanged
        {
            add { m_SelectedIndexChanged += value; }
            remove { m_SelectedIndexChanged -= value; }
        }

        private void OnSelectedIndexChanged(EventArgs e)
        {
            if (m_SelectedIndexChanged != null)
            {
                m_SelectedIndexChanged(this, e);
            }
        }

        #region Component Event Handlers

        /// <summary>
        /// Scrolling moves every row, so the whole control is repainted.
        /// </summary>
        private void ScrollValueChanged(object o, EventArgs e)
        {
            this.Refresh();
        }

        #endregion

        #region Control Event Overrides

        /// <summary>
        /// Set whenever a key press moves the selection and cleared on KeyUp. Held-key repeats
        /// arrive as KeyDown without KeyUp, so holding an arrow stops at the end of the list and
        /// wrapping needs a fresh press.
        /// </summary>
        private bool m_indexChangedByKeyDowSinceLastKeyUp = false;
        /// <summary>
        /// Handled is set before the base call, so KeyDown subscribers already see the key as
        /// handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!Focused)
            {
                Focus();
            }
            e.Handled = true;
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // With -1 selected and a non-empty list this branch already selects row 0; the
                    // branch for a negative index is reached only when the list is empty.
                    if (SelectedIndex < this.Items.Count - 1)
                    {
                        EnsureVisible(SelectedIndex = SelectedIndex + 1);
                        m_indexChangedByKeyDowSinceLastKeyUp = true;
                    }
                    else
                        if (SelectedIndex < 0)
                        {
                            SelectFirstItem();
                            this.EnsureVisible(this.SelectedIndex);
                            m_indexChangedByKeyDowSinceLastKeyUp = true;
                        }
                        else
                            if (!m_indexChangedByKeyDowSinceLastKeyUp && this.WrapAround)
                            {
                                SelectFirstItem();
                                this.EnsureVisible(this.SelectedIndex);
                                m_indexChangedByKeyDowSinceLastKeyUp = true;
                            }
                    break;
                case Keys.Up:
                    if (SelectedIndex > 0)
                    {
                        EnsureVisible(SelectedIndex = SelectedIndex - 1);
                        m_indexChangedByKeyDowSinceLastKeyUp = true;
                    }
                    else
                        if (SelectedIndex < 0)
                        {
                            // On an empty list this assigns -1 again.
                            this.SelectedIndex = this.Items.Count - 1;
                            this.EnsureVisible(this.SelectedIndex);
                            m_indexChangedByKeyDowSinceLastKeyUp = true;
                        }
                        else
                            if (!m_indexChangedByKeyDowSinceLastKeyUp && this.WrapAround)
                            {
                                this.SelectedIndex = this.Items.Count - 1;
                                this.EnsureVisible(this.SelectedIndex);
                                m_indexChangedByKeyDowSinceLastKeyUp = true;
                            }
                    break;
                case Keys.Enter:
                    if (SelectedIndex >= 0)
                        OnItemActivated(EventArgs.Empty);
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            m_indexChangedByKeyDowSinceLastKeyUp = false;
            base.OnKeyUp(e);

        }
        /// <summary>
        /// A tap always raises ItemActivated when it lands on a row, even one that was already
        /// selected.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused)
            {
                Focus();
            }
            base.OnMouseDown(e);

            // A tap below the rows gives -1, which clears the selection, and no activation
            // follows. The focus (given above, or by Mono before OnMouseDown) expands the selected
            // row: the tapped row is found among the rows as they were painted.
            m_placingTap = true;
            int index = GetItemIndexAtCoordinate(e.Y);
            m_placingTap = false;
            this.SelectedIndex = index;
            EnsureVisible(this.SelectedIndex);
            // Forces the repaint before ItemActivated handlers run, so they run after the new
            // selection is on screen.
            this.Update();
            if (index >= 0) this.OnItemActivated(EventArgs.Empty);

        }

        /// <summary>
        /// A discarded buffer is recreated at the new size by the next paint; the scrollbar is
        /// recomputed because a different number of rows now fits.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // offscreen buffer must match size of control
            if (m_offScreenBitmap != null)
            {
                if (m_offScreenBitmap.Width != this.Width || m_offScreenBitmap.Height != this.Height)
                {
                    m_offScreenBitmap.Dispose();
                    m_offScreenBitmap = null;
                }
            }
            this.SetupVScrollBar();
        }

        /// <summary>
        /// Focus decides highlighting and expansion when HideSelection is true, so row heights may
        /// change and the whole control is repainted.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (this.HideSelection)
            {
                this.Invalidate();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (this.HideSelection)
            {
                this.Invalidate();
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.Invalidate();
        }

        /// <summary>
        /// In design mode only a placeholder with the control's name is drawn, because no data is
        /// shown there.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Site != null && this.Site.DesignMode )
            {
                Graphics g2 = Graphics.FromImage(this.OffScreenBitmap);
                g2.FillRectangle(this.BackgroundBrush, this.ClientRectangle);
                g2.DrawRectangle(this.BorderPen, this.ClientRectangle);
                g2.DrawString(this.Name, this.Font, this.TextBrush, 5, 5);

                e.Graphics.DrawImage(this.OffScreenBitmap, 0, 0);
                g2.Dispose();

                return;
            }
            // Records the highlight state used for this paint; OnMouseDown relies on it to
            // hit-test against these exact row heights.
            m_paintedHighlight = ShouldHighlightSelectedItem;
            Graphics g = Graphics.FromImage(this.OffScreenBitmap);
            g.FillRectangle(BackgroundBrush, ClientRectangle);

            if (this.BackgroundImage != null)
            {
                if (m_backgroundImageDestinationRectangle == Rectangle.Empty)
                {
                    this.m_backgroundImageDestinationRectangle = new Rectangle(this.ClientRectangle.Width - this.BackgroundImage.Width,
                        this.ClientRectangle.Height - this.BackgroundImage.Height, this.BackgroundImage.Width, this.BackgroundImage.Height);
                }
                // The image's top-left colour is made transparent, and it is drawn only when it
                // overlaps the damaged area.
                if (this.m_backgroundImageDestinationRectangle.IntersectsWith(e.ClipRectangle))
                {

                    if (this.m_backgroundImageTopLeftPixel == Color.Empty)
                    {
                        this.m_backgroundImageTopLeftPixel = this.BackgroundImage.GetPixel(0, 0);
                    }
                    if (this.m_backgroundImageAttributes == null)
                    {
                        this.m_backgroundImageAttributes = new ImageAttributes();
                        m_backgroundImageAttributes.SetColorKey(this.m_backgroundImageTopLeftPixel, this.m_backgroundImageTopLeftPixel);
                    }
                    g.DrawImage(this.BackgroundImage, m_backgroundImageDestinationRectangle, 0, 0, this.BackgroundImage.Width, this.BackgroundImage.Height,
                        GraphicsUnit.Pixel, this.m_backgroundImageAttributes);
                }
            }

            int top;
            // Each DrawItem call returns its row height, so top advances to the start of the next
            // row.
            Range itemIndexes = this.GetItemIndexesInRect(e.ClipRectangle, out top);
            if (!itemIndexes.IsEmpty)
            {
                for (int i = itemIndexes.Min; i <= itemIndexes.Max; i++)
                {
                    top += DrawItem(g, i, top);
                }
            }

            if (this.ShowBorder)
            {
                g.DrawRectangle(this.BorderPen, this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
            }
            // Only the clip rectangle is copied, matching the rows that were redrawn.
            e.Graphics.DrawImage(this.OffScreenBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            g.Dispose();
        }

        // draws a list item inside of itemBounds and returns the used height
        private int DrawItem(Graphics gOffScreen, int index, int itemTop)
        {
            int itemHeight = CalculateItemHeight(index);
            int offsetX = (int)Math.Floor(3 * this.PixelResolutionFactor);

            int offsetY = itemTop + this.UsableVerticleSpace;

            if (index == this.SelectedIndex && ShouldHighlightSelectedItem && this.Enabled)
            {
                if (this.SelectionType == HighlightSelectionType.Background)
                {
                    gOffScreen.FillRectangle(this.HighlightBrush, 0, itemTop, ClientSize.Width - (this.VScrollBar.Visible ? this.VScrollBar.Width : 0), itemHeight);
                }
                else if (this.SelectionType == HighlightSelectionType.LineSeparators)
                {
                    gOffScreen.DrawLine(this.LineSeparatorPen, 0, itemTop, ClientSize.Width - (this.VScrollBar.Visible ? this.VScrollBar.Width : 0), itemTop);
                    gOffScreen.DrawLine(this.LineSeparatorPen, 0, itemTop + itemHeight - 1, ClientSize.Width - (this.VScrollBar.Visible ? this.VScrollBar.Width : 0), itemTop + itemHeight - 1);
                }
            }

            // The selected, highlighted row uses the descriptor's highlight image; all other rows
            // use the normal image.
            Bitmap image = index == this.SelectedIndex && ShouldHighlightSelectedItem ? this.UIDescriptor.GetHighlightImage(index) : this.UIDescriptor.GetImage(index);
            if (image != null)
            {
                ImageAttributes iatts = new ImageAttributes();
                if (CheckTopLeftPixelOfImages)
                {
                    Color c = image.GetPixel(0, 0);
                    iatts.SetColorKey(c, c);
                }
                int yOffset = (itemHeight - image.Width) / 2;
                if (yOffset < 0) yOffset = 0;
                Rectangle destRect = new Rectangle(offsetX, itemTop + yOffset, image.Width, image.Height);
                gOffScreen.DrawImage(image, destRect, 0, 0, image.Width, image.Height,
                                     GraphicsUnit.Pixel, iatts);
                offsetX = offsetX + image.Width + offsetX + offsetX;
                image = null;
            }
            
            // Disabled rows use gray text. The selected-text colour applies only in Background
            // mode; with LineSeparators the selected row keeps the normal text colour.
            Brush textBrush = (this.Enabled == false) ? DisabledTextBrush :
                (index == this.SelectedIndex && ShouldHighlightSelectedItem &&
                 this.SelectionType == HighlightSelectionType.Background) ? this.SelectedTextBrush : TextBrush;

            gOffScreen.DrawString(GetText(index), this.Font, textBrush, offsetX, offsetY);
            offsetY += FontHeight;            
            // Uses the same condition as CalculateItemHeight, so the secondary lines fill exactly
            // the space added to the row height.
            if ((index == this.SelectedIndex && ShouldHighlightSelectedItem) || this.AlwaysShowSecondaryItems)
            {
                int count = this.UIDescriptor.GetSecondaryRowCount(index);
                for (int i = 0; i < count; i++)
                {
                    gOffScreen.DrawString(this.GetSecondaryText(index, i), this.SecondaryFont, textBrush, offsetX, offsetY);
                    offsetY += this.SecondaryFontHeight;
                }
            }

            return itemHeight;
        }

        /// <summary>
        /// Skipping the erase avoids clearing the screen before the buffered image is copied over
        /// it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // don't paint the background because we're doing it in OnPaint
        }
        #endregion

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Handlers are removed before the binding source is disposed. Removing with new delegate
        /// instances works because delegates compare equal by target and method. The background
        /// image is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing) return;

            try
            {
                if (this.m_bindingSource != null)
                {
                    this.m_bindingSource.ListChanged -= new System.ComponentModel.ListChangedEventHandler(DataSourceListChanged);
                    this.m_bindingSource.PositionChanged -= new EventHandler(DataSourcePositionChanged);
                }

                Utility.DisposeAndClearObject(this.m_vScrollBar);
                Utility.DisposeAndClearObject(this.m_bindingSource);
                Utility.DisposeAndClearObject(this.m_backgroundBrush);
                Utility.DisposeAndClearObject(this.m_textBrush);
                Utility.DisposeAndClearObject(this.m_selectedTextBrush);
                Utility.DisposeAndClearObject(this.m_highlightBrush);
                Utility.DisposeAndClearObject(this.m_lineSeparatorPen);
                Utility.DisposeAndClearObject(this.m_borderPen);
                Utility.DisposeAndClearObject(this.m_disabledTextBrush);
                Utility.DisposeAndClearObject(this.m_offScreenBitmap);
                Utility.DisposeAndClearObject(this.m_secondaryFont);

                this.m_dataSource = null;
                this.m_items = null;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        /// <summary>
        /// The default is Background, the enum's first value.
        /// </summary>
        private HighlightSelectionType m_selectionType;

        internal enum HighlightSelectionType
        {
            Background,
            LineSeparators
        }

        public HighlightSelectionType SelectionType
        {
            get { return this.m_selectionType; }
            set { m_selectionType = value; }
        }

        /// <summary>
        /// Built with a list, it is a read-only view: every mutating member throws, and reads pass
        /// through to the wrapped list. Bind wraps the bound source's list this way, so bound data
        /// is changed through the data source, whose ListChanged events reach the control.
        /// </summary>
        private sealed class ObjectList : IList
        {
            private IList m_list;
            private bool m_isReadOnly;

            public ObjectList(IList list)
            {
                m_list = list;
                m_isReadOnly = true;
            }
            public ObjectList()
            {
                m_list = new System.Collections.ArrayList();
            }

            public int Add(object value)
            {
                if (m_isReadOnly)
                {
                    throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                }

                return m_list.Add(value);
            }

            public void Clear()
            {
                if (m_isReadOnly)
                {
                    throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                }

                m_list.Clear();
            }

            public bool Contains(object value)
            {
                return m_list.Contains(value);
            }

            public int IndexOf(object value)
            {
                return this.m_list.IndexOf(value);
            }

            public void Insert(int index, object value)
            {
                if (m_isReadOnly)
                {
                    throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                }
                this.m_list.Insert(index, value);

            }

            public bool IsFixedSize
            {
                get { return m_list.IsFixedSize; }
            }

            public bool IsReadOnly
            {
                get { return m_list.IsReadOnly; }
            }

            public void Remove(object value)
            {
                if (m_isReadOnly)
                {
                    throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                }
                this.m_list.Remove(value);
            }

            public void RemoveAt(int index)
            {
                if (m_isReadOnly)
                {
                    throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                }
                this.m_list.RemoveAt(index);
            }

            public object this[int index]
            {
                get
                {
                    return this.m_list[index];
                }
                set
                {
                    if (m_isReadOnly)
                    {
                        throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                    }
                    this.m_list[index] = value;
                }
            }

            public void CopyTo(Array array, int index)
            {
                if (m_isReadOnly)
                {
                    throw new InvalidOperationException(Resources.InvalidOperationException_ReadOnlyList);
                }
                m_list.CopyTo(array, index);
            }

            public int Count
            {
                get { return m_list.Count; }
            }

            public bool IsSynchronized
            {
                get { return m_list.IsSynchronized; }
            }

            public object SyncRoot
            {
                get { return m_list.SyncRoot; }
            }

            public IEnumerator GetEnumerator()
            {
                return m_list.GetEnumerator();
            }
        }

        /// <summary>
        /// An inclusive index range in which (-1, -1) means empty. Union grows it to include a
        /// value; Count is Max - Min + 1, so 3..5 counts 3.
        /// </summary>
        private struct Range
        {
            public int Min;
            public int Max;

            public static Range Empty()
            {
                return new Range(-1, -1);
            }

            private Range(int min, int max)
            {
                this.Min = min;
                this.Max = max;
            }

            public void Union(int value)
            {
                // An empty range is seeded with the value first, so -1 is not taken as a real
                // bound by the Min and Max that follow.
                if (this.IsEmpty)
                {
                    this.Min = value;
                    this.Max = value;
                }
                this.Min = Math.Min(this.Min, value);
                this.Max = Math.Max(this.Max, value);
            }

            public bool IsInRange(int value)
            {
                return value >= Min && value <= Max;
            }

            public bool IsEmpty
            {
                get { return Min == -1 && Max == -1; }
            }

            public int Count
            {
                get
                {
                    if (IsEmpty)
                    {
                        return 0;
                    }
                    return Max - Min + 1;
                }
            }
        }

    }

}
