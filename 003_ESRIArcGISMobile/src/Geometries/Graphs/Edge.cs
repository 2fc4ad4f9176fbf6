/*
 * Represents one labelled edge of a geometry graph: its coordinate sequence, the intersection
 * points found along it, and monotone chains built on demand. Intersection results from a
 * LineIntersection are added per segment, with the caller giving the segment index on this edge
 * and which geometry's edge distance to read. Each point is stored with a segment index and
 * distance. A point lying on a segment's end vertex is filed under the following segment at
 * distance zero.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    internal class Edge : GraphElement, IEquatable<Edge>
    {
        CoordinateCollection m_coordinates;

        MonotoneChains m_monotoneChains;

        EdgeIntersectionCollection m_edgeIntersections;

        public Edge(CoordinateCollection coordinates, Label label)
        {
            // The intersection collection receives this edge as its owner.
            m_edgeIntersections = new EdgeIntersectionCollection(this);
            m_label = label;
            m_coordinates = coordinates;
        }

        public CoordinateCollection Coordinates
        {
            get
            {
                return m_coordinates;
            }
        }

        protected override void ComputeRelationship(GeometricRelationship geometricRelationship)
        {
            geometricRelationship.Update(m_label);
        }

        public MonotoneChains MonotoneChains
        {
            get
            {
                if (m_monotoneChains == null)
                {
                    // Built on first access and then reused.
                    m_monotoneChains = new MonotoneChains(this);
                }
                return m_monotoneChains;
            }
        }

        public void AddIntersections(LineIntersection lineIntersection, int segmentIndex, int geometryIndex)
        {
            for (int i = 0; i < lineIntersection.IntersectionCount; i++)
            {
                AddIntersection(lineIntersection, segmentIndex, geometryIndex, i);
            }
        }

        public void AddIntersection(LineIntersection lineIntersection, int segmentIndex, int geometryIndex, int intersectionIndex)
        {
            int index = segmentIndex;
            double distance = lineIntersection.GetEdgeDistance(geometryIndex, intersectionIndex);
            int nextIntersectionIndex = index + 1;
            // Skips the vertex check when segmentIndex + 1 is past the last coordinate.
            if (nextIntersectionIndex < m_coordinates.Count)
            {
                // Example: segment 2 of a five-point edge, crossing exactly at vertex 3, is stored
                // as index 3 with distance 0.
                if (lineIntersection.IntersectionCoordinates[intersectionIndex].Equals(m_coordinates[nextIntersectionIndex]))
                {
                    index = nextIntersectionIndex;
                    distance = 0.0;
                }
            }
            m_edgeIntersections.Add(lineIntersection.IntersectionCoordinates[intersectionIndex], index, distance);
        }

        public EdgeIntersectionCollection EdgeIntersections
        {
            get
            {
                return m_edgeIntersections;
            }
        }

        public override int GetHashCode()
        {
            // Every edge hashes alike, so hashed lookups always fall through to Equals, which
            // compares coordinate collections.
            return 1;
        }

        public bool Equals(Edge other)
        {
            return Coordinates.Equals(other.Coordinates);
        }
    }
}
