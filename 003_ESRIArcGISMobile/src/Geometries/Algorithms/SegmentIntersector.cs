using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
    /// <summary>
    /// Intersects the segments of monotone chain pairs and records the intersections on both edges.
    /// It also notes whether a proper intersection (one in the interior of both segments) was seen,
    /// and whether such an intersection lies off the boundary nodes.
    /// </summary>
    internal class SegmentIntersector
    {
        private readonly bool m_includeProper;
        private readonly bool m_recordIsolated;
        private bool m_hasIntersection;
        private bool m_hasProper;
        private bool m_hasProperInterior;
        private IList<Node>[] m_boundaryNodes;

        public SegmentIntersector(bool includeProper, bool recordIsolated)
        {
            m_includeProper = includeProper;
            m_recordIsolated = recordIsolated;
        }

        public bool HasIntersection
        {
            get { return m_hasIntersection; }
        }

        public bool HasProperIntersection
        {
            get { return m_hasProper; }
        }

        public bool HasProperInteriorIntersection
        {
            get { return m_hasProperInterior; }
        }

        public void SetBoundaryNodes(IList<Node> boundaryNodes0, IList<Node> boundaryNodes1)
        {
            m_boundaryNodes = new IList<Node>[] { boundaryNodes0, boundaryNodes1 };
        }

        /// <summary>Tests every segment of one chain range against every segment of the other.</summary>
        public void Overlap(Edge edge0, int start0, int end0, Edge edge1, int start1, int end1)
        {
            for (int i = start0; i < end0; i++)
            {
                for (int j = start1; j < end1; j++)
                {
                    AddIntersections(edge0, i, edge1, j);
                }
            }
        }

        private void AddIntersections(Edge edge0, int segmentIndex0, Edge edge1, int segmentIndex1)
        {
            if (edge0 == edge1 && segmentIndex0 == segmentIndex1)
                return;

            CoordinateCollection coordinates0 = edge0.Coordinates;
            CoordinateCollection coordinates1 = edge1.Coordinates;
            LineIntersection intersection = LineIntersector.ComputeIntersection(
                coordinates0[segmentIndex0], coordinates0[segmentIndex0 + 1],
                coordinates1[segmentIndex1], coordinates1[segmentIndex1 + 1]);
            if (!intersection.HasIntersection)
                return;

            if (m_recordIsolated)
            {
                edge0.IsIsolated = false;
                edge1.IsIsolated = false;
            }
            if (IsTrivialIntersection(intersection, edge0, segmentIndex0, edge1, segmentIndex1))
                return;

            m_hasIntersection = true;
            if (m_includeProper || !intersection.IsProper)
            {
                edge0.AddIntersections(intersection, segmentIndex0, 0);
                edge1.AddIntersections(intersection, segmentIndex1, 1);
            }
            if (intersection.IsProper)
            {
                m_hasProper = true;
                if (!IsBoundaryPoint(intersection))
                    m_hasProperInterior = true;
            }
        }

        /// <summary>Adjacent segments of one edge always meet at their shared vertex.</summary>
        private static bool IsTrivialIntersection(LineIntersection intersection, Edge edge0, int segmentIndex0, Edge edge1, int segmentIndex1)
        {
            if (edge0 != edge1 || intersection.IntersectionCount != 1)
                return false;
            if (Math.Abs(segmentIndex0 - segmentIndex1) == 1)
                return true;
            if (edge0.Coordinates.IsARing)
            {
                int maxSegmentIndex = edge0.Coordinates.Count - 2;
                if ((segmentIndex0 == 0 && segmentIndex1 == maxSegmentIndex) || (segmentIndex1 == 0 && segmentIndex0 == maxSegmentIndex))
                    return true;
            }
            return false;
        }

        private bool IsBoundaryPoint(LineIntersection intersection)
        {
            if (m_boundaryNodes == null)
                return false;
            foreach (IList<Node> nodes in m_boundaryNodes)
            {
                foreach (Node node in nodes)
                {
                    if (intersection.IsIntersection(node.Coordinate))
                        return true;
                }
            }
            return false;
        }
    }
}
