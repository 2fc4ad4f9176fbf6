/*
 * Intermediate node of an STR tree: it holds child boundables added through AddChild and reports
 * their combined extent. That extent is the union of every child's extent, computed on the first
 * GetExtent call and then cached.
 */
using System.Security.Permissions;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Geometries
{
	/// <summary>
	/// TreeNode - for an STR (STR-Tree) implementation; it serves as an intermediate node
	/// </summary>
	internal class TreeNode: IBoundable
	{
		public TreeNode()
		{
		}

		public void AddChild(IBoundable child)
		{
			m_children.Add(child);
		}

		private Envelope ComputeEnvelope()
		{
			Envelope computedEnvelope = new Envelope();
			foreach (IBoundable child in m_children)
			{
				computedEnvelope.Union(child.GetExtent());
			}
			return computedEnvelope;
		}

		public ICollection<IBoundable> Children
		{
			get
			{
				return m_children;
			}
		}

		#region IBoundable Members

		public Envelope GetExtent()
		{
			// The cached envelope is never cleared, so children added after the first call are not
			// included in it.
			if (m_envelope == null)
			{
				m_envelope = ComputeEnvelope();
			}
			return m_envelope;
		}

		#endregion

		List<IBoundable> m_children = new List<IBoundable>();
		private Envelope m_envelope; // null until calculated
	}
}
