/*
 * Describes one change to a coordinate sequence (its kind, a new and an old vertex index, and a
 * vertex count) as values set once in the constructor and read back through get-only properties.
 */
using System;

namespace ESRI.ArcGIS.Mobile.Geometries
{
	public class CoordinatesChangedEventArgs : EventArgs
	{
        private int m_oldIndex;
        private int m_newIndex;
        private int m_count;
        private CoordinatesChangedType m_changedType;

        /// <summary>
        /// Takes the new index before the old one.
        /// </summary>
        public CoordinatesChangedEventArgs(CoordinatesChangedType changedType, int newIndex, int oldIndex, int count)
        {
            m_changedType = changedType;
            m_newIndex = newIndex;
            m_oldIndex = oldIndex;
            m_count = count;
        }

        public CoordinatesChangedType CoordinatesChangedType { get { return m_changedType; } }

        public int NewVertexIndex { get { return m_newIndex; } }

        public int OldVertexIndex { get { return m_oldIndex; } }

        public int VerticesCount { get { return m_count; } }
	}
}
