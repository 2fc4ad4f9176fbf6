using System.Collections;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// The intersections found on one edge, kept in order along the edge (segment index, then
    /// distance). An intersection at the same place is stored once.
    /// </summary>
    internal class EdgeIntersectionCollection : IEnumerable<EdgeIntersection>
    {
        private readonly Edge m_edge;
        private readonly List<EdgeIntersection> m_intersections = new List<EdgeIntersection>();

        public EdgeIntersectionCollection(Edge edge)
        {
            m_edge = edge;
        }

        public EdgeIntersection Add(Coordinate coordinate, int segmentIndex, double distance)
        {
            EdgeIntersection intersection = new EdgeIntersection(coordinate, segmentIndex, distance);
            int index = m_intersections.BinarySearch(intersection);
            if (index >= 0)
                return m_intersections[index];
            m_intersections.Insert(~index, intersection);
            return intersection;
        }

        /// <summary>Adds the first and last coordinate of the edge as intersections.</summary>
        public void AddEndpoints()
        {
            CoordinateCollection coordinates = m_edge.Coordinates;
            int maxSegmentIndex = coordinates.Count - 1;
            Add(coordinates[0], 0, 0.0);
            Add(coordinates[maxSegmentIndex], maxSegmentIndex, 0.0);
        }

        public IEnumerator<EdgeIntersection> GetEnumerator()
        {
            return m_intersections.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
