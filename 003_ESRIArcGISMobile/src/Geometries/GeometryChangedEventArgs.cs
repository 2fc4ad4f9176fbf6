using System;

namespace ESRI.ArcGIS.Mobile.Geometries
{
	/// <summary>
	/// Defines the parameters for the GeometryChangedEventHandler event.
	/// </summary>
	public class GeometryChangedEventArgs : EventArgs
	{
		/// <summary>
		/// All values are fixed at construction and exposed through getters only.
		/// </summary>
		GeometryChangedType	m_type;
		int						m_newPartIndex;
		int						m_oldPartIndex;
		int						m_newVertexIndex;
		int						m_oldVertexIndex;
		int						m_count;

		/// <summary>
		/// Constructor for the GeometryChangedEventArgs structure.
		/// </summary>
		/// <param name="type">the reason the Polyline's geometry changed</param>
		/// <param name="newPartIndex">the new part index of the part that was changed</param>
		/// <param name="oldPartIndex">the old part index of the part that wase changed</param>
		/// <param name="newVertexIndex">the new vertex index of the vertex that was changed</param>
		/// <param name="oldVertexIndex">the old vertex index of the vertex that was changed</param>
		/// <param name="count">the number of vertices affected</param>
		public GeometryChangedEventArgs(GeometryChangedType	type,
										 int newPartIndex,
										 int oldPartIndex,
										 int newVertexIndex,
										 int oldVertexIndex,
										 int count)
		{
			// Nothing is validated: indexes and count are stored exactly as given, and
			// VerticesCount returns the count argument.
			m_type = type;
			m_newPartIndex = newPartIndex;
			m_oldPartIndex = oldPartIndex;
			m_newVertexIndex = newVertexIndex;
			m_oldVertexIndex = oldVertexIndex;
			m_count = count;
		}

		/// <summary>
		/// The reason the geometry changed.
		/// </summary>
		public GeometryChangedType GeometryChangedType
		{
			get
			{
				return m_type;
			}
		}

		/// <summary>
		/// The new part index of the changed part.
		/// </summary>
		public int NewPartIndex
		{
			get
			{
				return m_newPartIndex;
			}
		}

		/// <summary>
		/// The old part index of the changed part.
		/// </summary>
		public int OldPartIndex
		{
			get
			{
				return m_oldPartIndex;
			}
		}

		/// <summary>
		/// The new vertex index of the vertex changed.
		/// </summary>
		public int NewVertexIndex
		{
			get
			{
				return m_newVertexIndex;
			}
		}

		/// <summary>
		/// The old vertex index of the vertex changed.
		/// </summary>
		public int OldVertexIndex
		{
			get
			{
				return m_oldVertexIndex;
			}
		}

		/// <summary>
		/// The number of vertices in the change.
		/// </summary>
		public int VerticesCount
		{
			get
			{
				return m_count;
			}
		}
	}
}
