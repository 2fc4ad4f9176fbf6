/*
 * Base for tree entries: each node holds its parent container and owning view, which
 * NodeCollection assigns on insert, and a lazily created child collection. Depth and the sibling
 * links are derived by walking up through the container, and each sibling query looks the node up
 * by index in the parent's collection again.
 */
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	internal abstract class Node : INodeContainer
	{
		private INodeContainer m_parentContainer;
		private EsriTreeView m_parentView;
		private NodeCollection m_nodes;
		private NodeStyle m_style;
		private string m_text;
		private Bitmap m_bitmap;

		#region Construction/Destruction
		protected Node()
		{
		}

		protected Node(string text, Bitmap bitmap)
		{
			m_text = text;
			m_bitmap = bitmap;
		}
		#endregion
		
		public NodeCollection Nodes
		{
			get
			{
				// Children share this node's view; ParentView is assigned on insertion, so reading
				// Nodes before then passes a null view, which NodeCollection rejects.
				if (m_nodes == null)
					m_nodes = new NodeCollection(ParentView, this);
				return m_nodes;
			}
		}

		public EsriTreeView ParentView
		{
			get
			{
				return m_parentView;
			}
			protected internal set
			{
				m_parentView = value;
			}
		}

		public INodeContainer ParentContainer
		{
			get
			{
				return m_parentContainer;
			}
			protected internal set
			{
				m_parentContainer = value;
			}
		}
		
		public NodeStyle Style
		{
			get
			{
				return m_style;
			}
			set
			{
				m_style = value;
			}
		}
		
		public virtual string Text
		{
			get
			{
				return m_text;
			}
		}
		
		public virtual Bitmap Bitmap
		{
			get
			{
				return m_bitmap;
			}
		}

		public int Depth
		{
			// Counts up from the view, whose Depth is -1, so top-level nodes are 0 and their
			// children 1.
			get { return ParentContainer.Depth + 1; }
		}
		
		public Node NextSibling
		{
			get
			{
				int index = ParentContainer.Nodes.IndexOf(this);
				if (index == ParentContainer.Nodes.Count - 1)
					return null;
				return ParentContainer.Nodes[index + 1];
			}
		}

		public Node PreviousSibling
		{
			get
			{
				int index = ParentContainer.Nodes.IndexOf(this);
				if (index <= 0)
					return null;
				return ParentContainer.Nodes[index - 1];
			}
		}

		public Node FirstSibling
		{
			get
			{
				if (ParentContainer.Nodes.Count > 0)
					return ParentContainer.Nodes[0];
				return null;
			}
		}

		public Node LastSibling
		{
			get
			{
				if (ParentContainer.Nodes.Count > 0)
					return ParentContainer.Nodes[ParentContainer.Nodes.Count - 1];
				return null;
			}
		}

		public Node LastDescendent
		{
			get
			{
				if (Nodes.Count > 0)
				{
					// Recurses into the last child until reaching a node with no children; returns
					// null only when this node itself has none.
					Node last = Nodes[Nodes.Count - 1];
					Node next = last.LastDescendent;
					if (next != null)
						return next;
					return last;
				}
				return null;
			}
		}

		public Node Root
		{
			get
			{
				Node node = this;
				// Walks up Depth steps, so a top-level node returns itself and a depth-1 child
				// returns its parent.
				for (int i = node.Depth; i > 0; i--)
				{
					node = node.ParentContainer as Node;
				}
				return node;
			}
		}
	}
}
