/*
 * Draws a bindable, scrollable list of nodes, optionally grouped under bold header nodes, with
 * mouse and arrow-key selection. Setting DataSource rebinds a BindingSource, and the Nodes tree is
 * built lazily from its list. YMappings flattens that tree depth-first into pairs of node and top
 * y. The scroll bar works in rows: its Value is the flat index of the top visible node, and hit
 * tests, invalidation and painting all turn flat indexes into client rectangles through YMappings.
 * Nodes and YMappings are caches set to null on list, grouping or width changes and rebuilt on
 * their next read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// A custom TreeView.
	/// </summary>
	/// <remarks>
	/// Used to display a hierarchy structure of nodes, images and strings.
	/// </remarks>
	[DesignerCategory("code")]
	internal sealed class EsriTreeView : EsriControl, INodeContainer
	{
		/// <summary>
		/// The constructor.
		/// </summary>
		public EsriTreeView()
		{
			// Horizontal gap and per-depth indent are scaled once here and kept readonly; a factor
			// of 2 gives an offset of 6 and an indent of 20 pixels.
			m_hOffset = (int)Math.Floor(3 * PixelResolutionFactor);
			m_indent = (int)Math.Floor(10 * PixelResolutionFactor);

			// The scroll bar is a child docked to the right; its Value counts rows (flat node
			// indexes), not pixels, so a SmallChange of 1 scrolls by one node.
			m_vScrollBar = new VScrollBar();
			m_vScrollBar.Parent = this;
			m_vScrollBar.Visible = false;
			m_vScrollBar.Minimum = 0;
			m_vScrollBar.SmallChange = 1;
			m_vScrollBar.ValueChanged += ScrollValueChanged;
			m_vScrollBar.Dock = DockStyle.Right;
			// Bind runs with a null data source here, so the view starts empty but already has a
			// subscribed BindingSource.
			Bind();
		}

		#region Bind

		/// <summary>
		/// Creates and subscribes the BindingSource on the first call only, then points it at
		/// m_dataSource and drops every cache that depends on the list.
		/// </summary>
		private void Bind()
		{
			if (m_bindingSource == null)
			{
				m_bindingSource = new BindingSource();
				m_bindingSource.ListChanged += DataSourceListChanged;
				m_bindingSource.PositionChanged += DataSourcePositionChanged;
			}

			// List-change events are muted while the data source is swapped, so
			// DataSourceListChanged does not rebuild caches midway; they are switched back on
			// before Refresh.
			m_bindingSource.RaiseListChangedEvents = false;
			m_bindingSource.DataSource = m_dataSource;
			// Nulling Nodes, the helper and YMappings forces a rebuild from the new list;
			// SetupVScrollBar reads Nodes and YMappings and so triggers that rebuild.
			Nodes = null;
			BindingSourceHelper = null;
			YMappings = null;
			SetupVScrollBar();
			m_bindingSource.RaiseListChangedEvents = true;
			Refresh();
			// only allow the TreeView to get focus when there are items in it
			TabStop = Nodes.Count > 0;
		}

		/// <summary>
		/// Catches list changed notification from the BindingSource.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataSourceListChanged(object sender, ListChangedEventArgs e)
		{
			// A single item change keeps the tree shape, so only that item's row is repainted; any
			// other change type discards the node tree and layout.
			if (e.ListChangedType == ListChangedType.ItemChanged)
			{
				DataNode node;
				int index = -1;
				// Finds the flat row whose DataNode wraps the changed list item, comparing by
				// reference; nodes that are not DataNode fail the cast and are skipped.
				for (int i = 0; i < YMappings.Count; i++)
				{
					node = YMappings[i].Key as DataNode;
					if (node != null && node.Data == BindingSource.List[e.NewIndex])
					{
						index = i;
						break;
					}
				}
				// only refresh the node if it's in the view
				if (index >= 0)
					Invalidate(GetClientRect(index));
			}
			else
			{
				// Nulling the caches lets SetupVScrollBar rebuild them from the changed list
				// before the full repaint.
				Nodes = null;
				YMappings = null;
				SetupVScrollBar();
				Refresh();
			}
			// only allow the TreeView to get focus when there are items in it
			TabStop = Nodes.Count > 0;
		}

		private void DataSourcePositionChanged(object sender, EventArgs e)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Created lazily over the current BindingSource; DisplayMember, BitmapDisplayMember and
		/// Bind set it to null so the next read uses the new settings.
		/// </summary>
		public BindingSourceHelper BindingSourceHelper 
		{
			get
			{
				if (m_bindingSourceHelper == null)
					m_bindingSourceHelper = new BindingSourceHelper(m_bindingSource, this);
				return m_bindingSourceHelper;
			}
			private set
			{
				m_bindingSourceHelper = value;
			}
		}

		/// <summary>
		/// Each entry pairs a node with its top y in content coordinates, in depth-first order, so
		/// an entry's list index is the node's flat row index.
		/// </summary>
		private List<KeyValuePair<Node, int>> YMappings
		{
			get
			{
				if (m_yMappings == null)
				{
					// Walks the top-level nodes from y 0; a bold header of height 24 with two
					// children of height 20 yields (header, 0), (child1, 24), (child2, 44).
					m_yMappings = new List<KeyValuePair<Node, int>>(Nodes.Count);
					int y = 0;
					for (int i = 0; i < Nodes.Count; i++)
						AddToYMappings(Nodes[i], ref y);
				}
				return m_yMappings;
			}
			set
			{
				m_yMappings = value;
			}
		}
		#endregion

		/// <summary>
		/// Records the node at currentY, advances currentY by the node's height, then recurses into
		/// its children, so parents precede children and y only grows. Writes m_yMappings directly,
		/// so it is called only while the YMappings getter builds the list.
		/// </summary>
		private void AddToYMappings(Node node, ref int currentY)
		{
			m_yMappings.Add(new KeyValuePair<Node, int>(node, currentY));
			currentY += GetNodeHeight(node);
			for (int i = 0; i < node.Nodes.Count; i++)
				AddToYMappings(node.Nodes[i], ref currentY);
		}

		/// <summary>
		/// Gets the node indexes that are fully visible in the current view.
		/// </summary>
		/// <returns></returns>
		private List<int> GetFullVisibleNodesInView()
		{
			// Sums row heights from the top visible row and stops before the first row that would
			// pass the client height, so a partly shown last row is left out.
			List<int> visibleNodes = new List<int>();
			if (Nodes.Count == 0)
				return visibleNodes;

			int viewHeight = ClientSize.Height;

			int viewBottom = 0;

			for (int n = VScrollBar.Value; n < YMappings.Count; n++)
			{
				var yMapping = YMappings[n];
				var node = yMapping.Key;
				viewBottom += GetNodeHeight(node);
				if (viewBottom > viewHeight)
					break;
				visibleNodes.Add(n);
			}
			return visibleNodes;
		}

		/// <summary>
		/// Gets the correct scroll bar setting, depending on the total height of the nodes.
		/// </summary>
		private void SetupVScrollBar()
		{
			// With no nodes the bar is hidden and reset to the first row.
			if (Nodes.Count == 0)
			{
				m_vScrollBar.Visible = false;
				m_vScrollBar.Value = 0;
				return;
			}

			// Total content height is the last entry's top plus its height; the bar is shown only
			// when that exceeds the client height.
			var lastNodeKeyValue = YMappings[YMappings.Count - 1];
			var lastNode = lastNodeKeyValue.Key;
			int lastNodeY = YMappings[YMappings.Count - 1].Value;
			if (lastNodeY + GetNodeHeight(lastNode) > ClientRectangle.Height)
			{
				m_vScrollBar.Visible = true;

				// pageSize is how many screens the content spans, rounded up, and LargeChange is
				// the row count divided by it: 30 rows over 600 pixels in a 250 pixel view give
				// pageSize 3 and LargeChange 10.
				int pageSize = Convert.ToInt32(
					Math.Ceiling(
						(double)(lastNodeY + GetNodeHeight(lastNode)) / ClientRectangle.Height));

				int largeChangeV = Math.Max(1, Convert.ToInt32((double)YMappings.Count / pageSize));

				m_vScrollBar.LargeChange = largeChangeV;
				m_vScrollBar.SmallChange = 1;
				// Maximum is the last row index; with LargeChange subtracted, the top row can reach
				// only Count - LargeChange.
				m_vScrollBar.Maximum = YMappings.Count - 1;
			}
			else
			{
				// Everything fits, so the bar is hidden and the view starts at row 0.
				m_vScrollBar.Visible = false;
				m_vScrollBar.Value = 0;
			}
		}

		/// <summary>
		/// Scrolls the TreeView up or down to ensure a <see cref="Node"/> is visible.
		/// </summary>
		/// <param name="node"></param>
		public void EnsureVisible(Node node)
		{
			// A hidden bar means every row already fits, so there is nothing to scroll.
			if (node == null || !VScrollBar.Visible)
				return;

			// Returns -1 for a node that is not in the current layout.
			int flatIndex = FindFlatIndex(node);
			if (flatIndex == -1)
				return;
			
			var fullVisibleNodes = GetFullVisibleNodesInView();

			// A node below the fully visible rows becomes the new top row; with rows 5 to 12 fully
			// visible and target 15, Value becomes 15.
			if (VScrollBar.Value < flatIndex && flatIndex > fullVisibleNodes[fullVisibleNodes.Count - 1])
			{
				VScrollBar.Value = flatIndex;
			}
			else if (VScrollBar.Value > flatIndex)
			{
				// A node above the view: first is the content y the view top needs so the node's
				// bottom meets the view bottom; a row bottom of 300 in a 250 pixel view gives
				// first 50.
				var keyValue = YMappings[flatIndex];
				int lastY = keyValue.Value + GetNodeHeight(YMappings[flatIndex].Key); ;
				int first = lastY - this.ClientRectangle.Height;
				// If the node's bottom lies within the first screen of content, the top row is
				// simply row 0.
				if (first <= 0)
				{
					VScrollBar.Value = 0;
					return;
				}
				// Scanning upward, the first row whose top lies above first is one row too far, so
				// the row after it becomes the top.
				for (int i = flatIndex; i > 1; i--)
				{
					if (YMappings[i].Value < first)
					{
						VScrollBar.Value = i + 1;
						return; ;
					}
				}
			}
		}

		/// <summary>
		/// Finds the index location of a <see cref="Node"/>.
		/// </summary>
		/// <param name="node"></param>
		/// <returns>
		/// The zero based index, or -1 if not present.
		/// </returns>
		private int FindFlatIndex(Node node)
		{
			// Linear search by reference over the flattened layout; reading YMappings builds it if
			// needed.
			int retVal = -1;
			for (int i = 0; i < YMappings.Count; i++)
			{
				if (YMappings[i].Key == node)
				{
					retVal = i;
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Gets the bounding rectangle of the <see cref="Node"/> given it's index.
		/// </summary>
		/// <remarks>
		/// When the supplied <see cref="Node"/> is not present then
		/// <see cref="Rectangle.Empty"/> is returned.
		/// </remarks>
		/// <param name="node"></param>
		/// <returns></returns>
		private Rectangle GetClientRect(Node node)
		{
			// Null maps to Rectangle.Empty; a node missing from the layout gives index -1, which
			// the overload also maps to Empty.
			if (node == null)
				return Rectangle.Empty;
			return GetClientRect(FindFlatIndex(node));
		}

		/// <summary>
		/// Gets the bounding rectangle of the <see cref="Node"/> given it's index.
		/// </summary>
		/// <remarks>When the <see cref="Node"/> is not present then <see cref="Rectangle.Empty"/> is returned.</remarks>
		/// <param name="nodeFlatIndex"></param>
		/// <returns></returns>
		private Rectangle GetClientRect(int nodeFlatIndex)
		{
			if (nodeFlatIndex == -1)
				return Rectangle.Empty;
			
			// Content y becomes client y by subtracting the top visible row's content y; with the
			// top row at 100, a node at 180 is drawn at client y 80.
			int nodeY = YMappings[nodeFlatIndex].Value;
			int viewTop = YMappings[VScrollBar.Value].Value;
			int viewBottom = viewTop + ClientRectangle.Height;

			// Rows starting above the top row or past the view bottom get Rectangle.Empty; hit
			// tests and paint loops rely on that empty rectangle to skip them.
			if (nodeY < viewTop || nodeY > viewBottom)
				return Rectangle.Empty;

			Rectangle retVal = new Rectangle();
			retVal.X = ClientRectangle.X;
			retVal.Width = ClientRectangle.Width;
			retVal.Y = nodeY - viewTop;
			retVal.Height = Math.Min(GetNodeHeight(YMappings[nodeFlatIndex].Key), viewBottom - retVal.Y);
			return retVal;
		}
		
		/// <summary>
		/// Invalidates the specified region of the previously selected node and the newly selected node
		/// </summary>
		/// <param name="previous"></param>
		/// <param name="node"></param>
		private void InvalidateSelectedNode(Node previous, Node node)
		{
			// When only one side is non-null, just that row is repainted; the SelectedNode setter
			// never passes two equal nodes, so both null does not arrive from there.
			if (previous == null && node != null)
			{
				Invalidate(GetClientRect(node));
				return;
			}
			else if (node == null && previous != null)
			{
				Invalidate(GetClientRect(previous));
				return;
			}

			int nodeIndex = FindFlatIndex(node);
			int prevNodeIndex = FindFlatIndex(previous);
			// Adjacent rows, as after an arrow key, are merged into one invalidation rectangle;
			// other pairs are invalidated separately so the rows between are not repainted.
			if (Math.Abs(nodeIndex - prevNodeIndex) == 1)
			{
				var rect = Rectangle.Union(GetClientRect(prevNodeIndex), GetClientRect(nodeIndex));

				Invalidate(rect);
			}
			else
			{
				Invalidate(GetClientRect(prevNodeIndex));
				Invalidate(GetClientRect(nodeIndex));
			}
		}

		#region Data

		private BindingSource m_bindingSource;

		private object m_dataSource;

		private string m_bitmapDisplayMember;

		private bool m_showGroups;

		/// <summary>
		/// -1 marks the bold font height as not yet measured.
		/// </summary>
		private int m_boldFontHeight = -1;

		private readonly int m_hOffset;

		private readonly int m_indent;

		private string m_displayMember = string.Empty;
		
		private int m_verticalPad = 2;

		/// <summary>
		/// -1 marks the scaled pad as not yet computed.
		/// </summary>
		private int m_usableVerticalPad = -1;

		private Bitmap m_offScreenBitmap;

		/// <summary>
		/// Color.Empty marks the background image's top-left pixel as not yet sampled.
		/// </summary>
		private Color m_backgroundImageTopLeftPixel = Color.Empty;

		private Bitmap m_backgroundImage;

		private bool m_showBorder;

		private Node m_selectedNode;

		private VScrollBar m_vScrollBar;

		private Font m_boldFont;

		private NodeCollection m_nodes;

		private SolidBrush m_backgroundBrush;

		private SolidBrush m_textBrush;

		private SolidBrush m_selectedTextBrush;

		private SolidBrush m_highlightBrush;

		private Pen m_borderPen;

		private Color m_selectedTextColor = SystemColors.HighlightText;

		private Color m_selectionColor = SystemColors.Highlight;

		/// <summary>
		/// Set by arrow-key downs and cleared on key up; while set, moving past either end stays
		/// put instead of wrapping, so a held key stops at the end.
		/// </summary>
		private bool m_indexChangedByKeyDowSinceLastKeyUp;

		private BindingSourceHelper m_bindingSourceHelper;

		private bool m_checkTopLeftPixelOfImages = true;

		/// <summary>
		/// Starting at -1 makes the first resize count as a width and height change.
		/// </summary>
		private int m_lastWidth = -1;

		private int m_lastHeight = -1;

		/// <summary>
		/// Null means the flattened layout must be rebuilt on next read.
		/// </summary>
		private List<KeyValuePair<Node, int>> m_yMappings;
		#endregion

		#region Properties

		/// <summary>
		/// The view is the root container at depth -1, so top-level nodes get Depth 0 and no
		/// indent.
		/// </summary>
		public int Depth 
		{
			get { return - 1; }
		}

		/// <summary>
		/// Gets or sets the amount of pixels between <see cref="Node"/>'s vertically.
		/// </summary>
		/// <remarks>The value is scaled with the screen resolution.</remarks>
		public int VerticalPad
		{
			get
			{
				return m_verticalPad;
			}
			set
			{

				m_verticalPad = value;
				// Resetting to -1 makes UsableVerticalPad rescale the new value on its next read.
				m_usableVerticalPad = -1;
			}
		}

		private int UsableVerticalPad
		{
			get
			{
				// has to be done because PixelResolutionFactor may
				// not be set on instantiation
				if (m_usableVerticalPad == -1)
					m_usableVerticalPad = (int)Math.Floor(m_verticalPad * PixelResolutionFactor);

				return m_usableVerticalPad;
			}
		}

		public BindingSource BindingSource
		{
			get
			{
				return m_bindingSource;
			}
		}

		public Node SelectedNode
		{
			get
			{
				return m_selectedNode;
			}
			set
			{
				// Assigning the current node does nothing; otherwise only the old and new rows are
				// repainted, not the whole control.
				if (m_selectedNode == value)
					return;
				
				Node previousNode = m_selectedNode;
				m_selectedNode = value;
				InvalidateSelectedNode(previousNode, m_selectedNode);
			}
		}

		[DefaultValue(false)]
		public bool ShowGroups
		{
			get
			{
				return m_showGroups;
			}
			set
			{
				// Grouping changes the tree shape, so nodes, layout and scroll bar are rebuilt and
				// the whole control is repainted.
				if (value == m_showGroups)
					return;
				m_showGroups = value;
				Nodes = null;
				YMappings = null;
				SetupVScrollBar();
				Refresh();
			}
		}

		public string DisplayMember
		{
			get
			{
				return m_displayMember;
			}
			set
			{
				m_displayMember = value;
				// Dropping the helper makes the next text or bitmap lookup use the new member
				// name; no repaint is requested here.
				BindingSourceHelper = null;
			}
		}
		
		public string BitmapDisplayMember
		{
			get
			{
				return m_bitmapDisplayMember;
			}
			set
			{
				m_bitmapDisplayMember = value;
				BindingSourceHelper = null;
			}
		}

		public object DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				// Every assignment rebinds, even when the same source is set again.
				m_dataSource = value;
				Bind();
			}
		}

		public NodeCollection Nodes
		{
			get
			{
				if (m_nodes == null)
				{
					// The view is both owner and parent container of the top level.
					m_nodes = new NodeCollection(this, this);

					if (BindingSource != null)
					{
						IList list = BindingSource.List;
						// m_nodes is already stored, so a null list leaves it empty until the next
						// reset.
						if (list == null)
							return m_nodes;

						// add as many new nodes needed
						if (ShowGroups)
						{
							// Only consecutive items with equal group text share a header, since
							// each item is compared with the current header alone; group texts A,
							// A, B, A give three headers: A, B and A.
							TextNode node = null;
							for (int i = 0; i < list.Count; i++)
							{
								if (node == null || node.Text != BindingSourceHelper.GetGroupText(list[i]))
								{
									node = new TextNode(BindingSourceHelper.GetGroupText(list[i]));
									node.Style = NodeStyle.Bold;
									m_nodes.Add(node);
								}
								node.Nodes.Add(new DataNode(list[i]));
							}
						}
						else
						{
							for (int i = 0; i < list.Count; i++)
							{
								m_nodes.Add(new DataNode(list[i]));
							}
						}
					}
				}
				return m_nodes;
			}
			private set
			{
				m_nodes = value;
			}
		}

		private VScrollBar VScrollBar
		{
			get
			{
				return m_vScrollBar;
			}
		}

		[DefaultValue(false)]
		public bool ShowBorder
		{
			get
			{
				return m_showBorder;
			}
			set
			{
				m_showBorder = value;
			}
		}

		public Bitmap BackgroundImage
		{
			get
			{
				return m_backgroundImage;
			}
			set
			{
				m_backgroundImage = value;
				m_backgroundImageTopLeftPixel = Color.Empty;
			}
		}
		[DefaultValue(true)]
		public bool CheckTopLeftPixelOfImages
		{
			get
			{
				return m_checkTopLeftPixelOfImages;
			}
			set
			{
				m_checkTopLeftPixelOfImages = value;
			}
		}

		public Font BoldFont
		{
			get
			{
				if (m_boldFont == null)
					m_boldFont = new Font(Font.Name, Font.Size, FontStyle.Bold);
				return m_boldFont;
			}
			set
			{
				// Replacing the font disposes the previous one, whether it was created here or
				// assigned, and clears the cached height so it is measured again.
				if (value == m_boldFont)
					return;
				if (m_boldFont != null)
					m_boldFont.Dispose();
				m_boldFont = value;
				m_boldFontHeight = -1;
			}
		}

		internal int BoldFontHeight
		{
			get
			{
				if (m_boldFontHeight == -1)
				{
					using (Graphics graphics = this.CreateGraphics())
					{
						// Measured once with a graphics context of this control and cached until
						// BoldFont changes.
						m_boldFontHeight = (int)graphics.MeasureString(Properties.Resources.MeasureFontHeightString, BoldFont).Height;
					}
				}
				return m_boldFontHeight;
			}
		}

		private Bitmap OffScreenBitmap
		{
			get
			{
				// Sized to the whole control; OnResize disposes it when the size changes so the
				// next paint creates a matching one.
				if (m_offScreenBitmap == null)
					m_offScreenBitmap = new Bitmap(Width, Height);
				return m_offScreenBitmap;
			}
		}

		private Pen BorderPen
		{
			get
			{
				if (m_borderPen == null)
				{
					// Created once from the BackColor at that moment, with its width scaled by
					// PixelResolutionFactor.
					m_borderPen = new Pen(BackColor);
					m_borderPen.Width = 1f * (float)PixelResolutionFactor; // scale width
				}
				return m_borderPen;
			}
		}

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
		public new Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				if (base.ForeColor == value)
					return;
				// Disposing and clearing the cached brush makes TextBrush recreate it in the new
				// color on next use; the same pattern serves the other color properties.
				Utility.DisposeAndClearObject(m_textBrush);
				m_textBrush = null;
				base.ForeColor = value;
			}
		}

		private Brush TextBrush
		{
			get
			{
				if (m_textBrush == null)
					m_textBrush = new SolidBrush(ForeColor);
				return m_textBrush;
			}
		}

		public Color SelectedTextColor
		{
			get
			{
				return m_selectedTextColor;
			}
			set
			{
				if (m_selectedTextColor == value)
					return;

				Utility.DisposeAndClearObject(m_selectedTextBrush);
				m_selectedTextBrush = null;
				m_selectedTextColor = value;
			}
		}

		private Brush SelectedTextBrush
		{
			get
			{
				if (m_selectedTextBrush == null)
					m_selectedTextBrush = new SolidBrush(SelectedTextColor);
				return m_selectedTextBrush;
			}
		}

		public new Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				if (base.BackColor == value)
					return;
				Utility.DisposeAndClearObject(m_backgroundBrush);
				m_backgroundBrush = null;
				base.BackColor = value;
			}
		}

		private Brush BackgroundBrush
		{
			get
			{
				if (m_backgroundBrush == null)
					m_backgroundBrush = new SolidBrush(BackColor);
				return m_backgroundBrush;
			}
		}

		public Color SelectionColor
		{
			get
			{
				return m_selectionColor;
			}
			set
			{
				if (m_selectionColor == value)
					return;
				Utility.DisposeAndClearObject(m_highlightBrush);
				m_highlightBrush = null;
				m_selectionColor = value;
			}
		}

		private Brush HighlightBrush
		{
			get
			{
				if (m_highlightBrush == null)
					m_highlightBrush = new SolidBrush(SelectionColor);
				return m_highlightBrush;
			}
		}
		#endregion

		#region EventHandling

		private void ScrollValueChanged(object o, EventArgs e)
		{
			// A scroll shifts every row's client position, so the whole control is repainted.
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			if (m_offScreenBitmap != null)
			{
				// The off-screen buffer is discarded only when its size no longer matches, so the
				// next paint recreates it.
				if(m_offScreenBitmap.Width != Width || m_offScreenBitmap.Height != Height)
				{
					m_offScreenBitmap.Dispose();
					m_offScreenBitmap = null;
				}
            }
			base.OnResize(e);
			// A width change raises WidthChanged and drops YMappings before the scroll bar is
			// redone; a height change only redoes the scroll bar settings.
			if (ClientRectangle.Width != m_lastWidth)
			{
				m_lastWidth = ClientRectangle.Width;
				RaiseWidthChanged();
				YMappings = null;
				SetupVScrollBar();
			}
			if (ClientRectangle.Height != m_lastHeight)
			{
				m_lastHeight = ClientRectangle.Height;
				SetupVScrollBar();
			}
		}

		public Node SelectFirstNode()
		{
			if (Nodes.Count > 0)
			{
				SelectedNode = Nodes[0];
			}
			else
			{
				SelectedNode = null;
			}
			return SelectedNode;
		}

		public Node SelectLastNode()
		{
			if (Nodes.Count > 0)
			{
				// If the last top-level node is a TextNode with children, its last child is
				// selected instead, one level down only.
				Node node = Nodes[Nodes.Count - 1];
				TextNode tNode = node as TextNode;

				if (tNode != null && tNode.Nodes.Count > 0)
				{
					node = tNode.Nodes[tNode.Nodes.Count - 1];
				}
				SelectedNode = node;
			}
			else
			{
				SelectedNode = null;
			}
			return SelectedNode;
		}

		private Node SelectNextNode()
		{
			// Steps in depth-first order: first child, else next sibling, else the next sibling of
			// the node's top-level ancestor.
			Node node = SelectedNode;
			if (node == null)
			{
				return SelectFirstNode();
			}
			if (node.Nodes.Count > 0)
			{
				SelectedNode = node.Nodes[0];
				return SelectedNode;
			}
			if (node.NextSibling != null)
			{
				SelectedNode = node.NextSibling;
				return SelectedNode;
			}
			// go back 1 depth to the parent and select the next sibling
			Node rootNode = node.Root;
			if (rootNode.NextSibling != null)
			{
				SelectedNode = rootNode.NextSibling;
				return SelectedNode;
			}

			// At the end, the first key down of a press wraps to the first node; repeated key
			// downs before release stay on the last node.
			if (!m_indexChangedByKeyDowSinceLastKeyUp)
				return SelectFirstNode();

			return SelectedNode;
		}

		private Node SelectPreviousNode()
		{
			Node node = SelectedNode;
			if (node == null)
			{
				return SelectLastNode();
			}
			// A first child moves up to its parent; a top-level first node wraps to the last node
			// only on the first key down of a press.
			if (node.PreviousSibling == null)
			{
				Node parent = node.ParentContainer as Node;
				if (parent != null)
				{
					SelectedNode = parent;
					return SelectedNode;
				}

				if (!m_indexChangedByKeyDowSinceLastKeyUp)
					return SelectLastNode();

				return SelectedNode;
			}

			// Otherwise the previous row in depth-first order is the previous sibling's last
			// descendant, or the sibling itself when it has no children.
			Node last = node.PreviousSibling.LastDescendent;
			if (last != null)
			{
				SelectedNode = last;
				return SelectedNode;
			}

			SelectedNode = node.PreviousSibling;
			return SelectedNode;
		}

		#region Item Activation
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!Focused)
				Focus();
			base.OnMouseDown(e);

			Node newSelectedNode = null;
			Rectangle rect;
			int viewStart = VScrollBar.Value;
			// Keeps the last row from the top one whose client rectangle contains the click y;
			// off-screen rows have empty rectangles and never match, and a click below every row
			// clears the selection.
			for (int i = viewStart; i < YMappings.Count; i++)
			{
				rect = GetClientRect(i);
				if (e.Y >= rect.Top && e.Y < rect.Bottom)
				{
					newSelectedNode = YMappings[i].Key;
				}
			}

			SelectedNode = newSelectedNode;

			EnsureVisible(newSelectedNode);
			// Update paints the invalidated rows at once, before ItemActivated handlers run.
			Update();

			if (newSelectedNode != null)
			{
				RaiseItemActivated(EventArgs.Empty);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (!Focused)
				Focus();

            // Every key is marked handled before the base call.
            e.Handled = true;
			base.OnKeyDown(e);
			switch (e.KeyCode)
			{
				case Keys.Down:
					EnsureVisible(SelectNextNode());
					// The flag is set after the move, so the first key down of a press can still
					// wrap at either end.
					m_indexChangedByKeyDowSinceLastKeyUp = true;
					break;
				case Keys.Up:
					EnsureVisible(SelectPreviousNode());
					m_indexChangedByKeyDowSinceLastKeyUp = true;
					break;
				case Keys.Enter:
					if (SelectedNode != null)
					{
						RaiseItemActivated(EventArgs.Empty);
					}
					break;
				case Keys.Right:
					break;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			m_indexChangedByKeyDowSinceLastKeyUp = false;
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics gOffScreen;

			// In the designer only a background, a border and the control's name are drawn.
			if (Site != null && Site.DesignMode)
			{
				gOffScreen = Graphics.FromImage(OffScreenBitmap);
				gOffScreen.FillRectangle(BackgroundBrush, ClientRectangle);
				gOffScreen.DrawRectangle(BorderPen, ClientRectangle);
				gOffScreen.DrawString(Name, Font, TextBrush, 5, 5);
				e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
				gOffScreen.Dispose();
				return;
			}

			// Drawing goes to the off-screen bitmap first; only the clip rectangle is then copied
			// to the screen, and OnPaintBackground is left empty.
			gOffScreen = Graphics.FromImage(OffScreenBitmap);
			Rectangle clipRect = e.ClipRectangle;

			gOffScreen.FillRectangle(BackgroundBrush, clipRect);

			Rectangle imageRect;
			if (BackgroundImage != null)
			{
				// The background image is anchored to the bottom-right corner, and its top-left
				// pixel color, sampled once and cached, is drawn transparent.
				imageRect = new Rectangle(ClientRectangle.Width - BackgroundImage.Width, ClientRectangle.Height - BackgroundImage.Height, BackgroundImage.Width, BackgroundImage.Height);
				if (imageRect.IntersectsWith(clipRect))
				{
					if (m_backgroundImageTopLeftPixel == Color.Empty)
						m_backgroundImageTopLeftPixel = BackgroundImage.GetPixel(0, 0);

					var attributes = new ImageAttributes();
					attributes.SetColorKey(m_backgroundImageTopLeftPixel, m_backgroundImageTopLeftPixel);
					gOffScreen.DrawImage(BackgroundImage, imageRect, 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, attributes);
				}
			}

			Rectangle nodeRect;
			Node node = null;
			bool drawing = false;
			// Rows are in ascending y order, so once a drawn row is followed by one outside the
			// clip, the rest are skipped.
			for (int i = VScrollBar.Value; i < YMappings.Count; i++)
			{
				var yMapping = YMappings[i];
				node = yMapping.Key;
				nodeRect = GetClientRect(i);
				if (nodeRect.IntersectsWith(clipRect))
				{
					drawing = true;
					DrawNode(gOffScreen, node, nodeRect.Y);
				}
				else if (drawing) // we've drawn some already and are now beyond the clip
					break;
			}

			if (ShowBorder)
			{
				// Width and height are reduced by 1 so the right and bottom border edges fall
				// inside the control.
				imageRect = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
				if (imageRect.IntersectsWith(clipRect))
				{
					gOffScreen.DrawRectangle(BorderPen, imageRect);
				}
			}

			e.Graphics.DrawImage(OffScreenBitmap, clipRect, clipRect, GraphicsUnit.Pixel);
			gOffScreen.Dispose();
		}

		private int GetNodeHeight(Node node)
		{
			// A row is the font height with the scaled pad above and below; a pad of 3 and a font
			// height of 14 give 20, and bold rows use the measured bold height.
			if (node.Style == NodeStyle.Bold)
				return UsableVerticalPad + BoldFontHeight + UsableVerticalPad;
			else
				return UsableVerticalPad + FontHeight + UsableVerticalPad;
		}

		private void DrawNode(Graphics gOffScreen, Node node, int nodeTop)
		{
			int nodeTextTop = nodeTop + UsableVerticalPad;
			// Indent grows by m_indent per depth level: with an offset of 3 and an indent of 10, a
			// depth-1 child starts at x 13.
			int nodeLeft = m_hOffset;
			nodeLeft += (m_indent * node.Depth);
			Font nodeFont = node.Style == NodeStyle.Bold ? BoldFont : Font;
			// The highlight shows only while the control has focus, and stops short of the scroll
			// bar when it is visible.
			if (node == SelectedNode && Focused)
			{
				//        Rectangle(left,   top,                                             width,                        height)
				Rectangle  selectionRect = new Rectangle(0, nodeTop, ClientSize.Width - (VScrollBar.Visible ? VScrollBar.Width : 0), GetNodeHeight(node));
				gOffScreen.FillRectangle(HighlightBrush, selectionRect);
			}

			Bitmap nodeBitmap = node.Bitmap;
			if (nodeBitmap != null)
			{
				var attributes = new ImageAttributes();
				if (CheckTopLeftPixelOfImages)
				{
					// Turn the image's top left pixel into the transparent color.
					Color trans = nodeBitmap.GetPixel(0, 0);
					attributes.SetColorKey(trans, trans);
				}
				// Centers the bitmap vertically, clamped to the row top when it is taller; a 16
				// pixel image in a 20 pixel row sits 2 pixels down.
				int y = (GetNodeHeight(node) - nodeBitmap.Height) >> 1; // divide by 2
				if (y < 0)
					y = 0;
				Rectangle destRect = new Rectangle(nodeLeft, nodeTop + y, nodeBitmap.Width, nodeBitmap.Height);
				gOffScreen.DrawImage(nodeBitmap, destRect, 0, 0, nodeBitmap.Width, nodeBitmap.Height, GraphicsUnit.Pixel, attributes);
				// Text starts after the bitmap plus two horizontal offsets.
				nodeLeft += nodeBitmap.Width + m_hOffset + m_hOffset;
				nodeBitmap = null;
			}

			Brush textBrush = node == SelectedNode && Focused ? SelectedTextBrush : TextBrush;
			gOffScreen.DrawString(node.Text, nodeFont, textBrush, nodeLeft, nodeTextTop);
			textBrush = null;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// handled in OnPaint
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Highlight and text color depend on Focused, so every focus change repaints the
			// control.
			Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();
			base.OnLostFocus(e);
		}

		event EventHandler widthChanged;
		public event EventHandler WidthChanged
		{
			add
			{
				widthChanged += value;
			}
			remove
			{
				widthChanged -= value;
			}
		}

		private void RaiseWidthChanged()
		{
			if (widthChanged != null)
				widthChanged(this, EventArgs.Empty);
		}


		event EventHandler onItemActivated;
		public event EventHandler ItemActivated
		{
			add
			{
				onItemActivated += value;
			}
			remove
			{
				onItemActivated -= value;
			}
		}

		private void RaiseItemActivated(EventArgs e)
		{
			if (onItemActivated != null)
				onItemActivated(this, e);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// The Disposing parameter is false when called from a finalizer.
			if (disposing)
			{
				try
				{
				// Get rid of managed resources, call Dispose on member variables...
				if (m_bindingSource != null)
				{
					// Handlers are detached before the binding source is disposed.
					m_bindingSource.ListChanged -= DataSourceListChanged;
					m_bindingSource.PositionChanged -= DataSourcePositionChanged;
				}
				Utility.DisposeAndClearObject(m_vScrollBar);
				Utility.DisposeAndClearObject(m_bindingSource);
				Utility.DisposeAndClearObject(m_textBrush);
				Utility.DisposeAndClearObject(m_selectedTextBrush);
				Utility.DisposeAndClearObject(m_borderPen);
				Utility.DisposeAndClearObject(m_backgroundBrush);
				Utility.DisposeAndClearObject(m_offScreenBitmap);

				m_dataSource = null;
				if (Nodes != null)
					Nodes.Clear();
				Nodes = null;

				}
				finally
				{
					// Call Dispose on your base class.
					base.Dispose(disposing);
				}

			}
		}
	}
}
