/*
 * A child list that stamps each node it receives, by insert or replace, with the collection's
 * owning view and parent container, so a node's Depth, sibling links and drawing can reach their
 * context. Both owners are required at construction.
 */
using System;
using System.Collections.ObjectModel;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	internal class NodeCollection : Collection<Node>
	{
		private EsriTreeView m_parentView;
		private INodeContainer m_parentContainer;

		public NodeCollection(EsriTreeView parentView, INodeContainer parentContainer)
		{
			if (parentView == null)
				throw new ArgumentNullException("parentView");
			m_parentView = parentView;

			if (parentContainer == null)
				throw new ArgumentNullException("parentContainer");
			m_parentContainer = parentContainer;
		}

		public EsriTreeView ParentView
		{
			get
			{
				return m_parentView;
			}
		}


		public INodeContainer ParentContainer
		{
			get
			{
				return m_parentContainer;
			}
		}

		protected override void InsertItem(int index, Node item)
		{
			item.ParentContainer = ParentContainer;
			item.ParentView = ParentView;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, Node item)
		{
			item.ParentContainer = ParentContainer;
			item.ParentView = ParentView;
			base.SetItem(index, item);
		}
	}
}
