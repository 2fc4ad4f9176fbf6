/*
 * Builds, once at construction, the list of vertex indexes where the quadrant of successive
 * segments changes. It answers x-range queries per chain from that chain's two end vertices.
 * Adjacent chains share their boundary vertex, so the list holds one more index than there are
 * chains.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// Splits an edge into chains whose segments all point into the same quadrant, so that each
    /// chain's x-range is given by its end coordinates. Chain i runs from ChainStartIndexList[i] to
    /// ChainStartIndexList[i + 1].
    /// </summary>
    internal class MonotoneChains
    {
        private readonly Edge m_edge;
        private readonly List<int> m_startIndexes = new List<int>();

        public MonotoneChains(Edge edge)
        {
            m_edge = edge;
            CoordinateCollection coordinates = edge.Coordinates;
            // Index 0 is always the first start. An edge with a single coordinate yields just 0
            // and no chains, so GetMinX and GetMaxX need chainIndex below Count - 1.
            int start = 0;
            m_startIndexes.Add(start);
            while (start < coordinates.Count - 1)
            {
                int quadrant = QuadrantLocator.ComputeQuadrantLocation(coordinates[start], coordinates[start + 1]);
                int last = start + 1;
                // Example: with four coordinates where segments 0 and 1 share a quadrant and
                // segment 2 does not, the first pass stops at 2 and the second at 3. That gives
                // the start list 0, 2, 3.
                while (last < coordinates.Count - 1 &&
                       QuadrantLocator.ComputeQuadrantLocation(coordinates[last], coordinates[last + 1]) == quadrant)
                {
                    last++;
                }
                m_startIndexes.Add(last);
                start = last;
            }
        }

        public Edge Edge
        {
            get { return m_edge; }
        }

        public IList<int> ChainStartIndexList
        {
            get { return m_startIndexes; }
        }

        /// <summary>
        /// Reads the x of the chain's first and last vertex. Chain i ends where chain i + 1 starts.
        /// </summary>
        public double GetMinX(int chainIndex)
        {
            return Math.Min(m_edge.Coordinates[m_startIndexes[chainIndex]].X, m_edge.Coordinates[m_startIndexes[chainIndex + 1]].X);
        }

        public double GetMaxX(int chainIndex)
        {
            return Math.Max(m_edge.Coordinates[m_startIndexes[chainIndex]].X, m_edge.Coordinates[m_startIndexes[chainIndex + 1]].X);
        }
    }
}
