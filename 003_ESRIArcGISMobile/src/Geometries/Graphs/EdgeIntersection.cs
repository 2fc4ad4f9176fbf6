/*
 * Records one intersection point on an edge together with the segment it lies on and a distance
 * value, and orders such records by position along the edge: first by segment index, then by
 * distance within that segment.
 */
using System;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    class EdgeIntersection : IComparable<EdgeIntersection>
    {
        #region Member Variables
        private Coordinate m_coordinate;
        private double m_distance;
        //the index of the source segment in the Edge: edge.Coords[segmentIndex, segmentIndex+1].
        private int m_segmentIndex;
        #endregion

        #region Constructor

        public EdgeIntersection(Coordinate coordinate, int segmentIndex, double dist)
        {
            m_coordinate = coordinate;
            m_segmentIndex = segmentIndex;
            m_distance = dist;
        }

        #endregion

        #region Properties

        public Coordinate Coordinate
        {
            get
            {
                return m_coordinate;
            }
        }

        public double Distance
        {
            get
            {
                return m_distance;
            }
        }

        public int SegmentIndex
        {
            get
            {
                return m_segmentIndex;
            }
        }
        #endregion

        #region Member Functions

        /// <summary>
        /// Compares against a raw segment index and distance, so no second instance is needed; e.g.
        /// segment 2 at distance 0.5 sorts before segment 3 at 0.1, and equal index and distance
        /// give 0.
        /// </summary>
        public int Compare(int segmentIndex, double distance)
        {
            if (m_segmentIndex < segmentIndex) return -1;
            if (m_segmentIndex > segmentIndex) return 1;
            if (m_distance < distance) return -1;
            if (m_distance > distance) return 1;
            return 0;
        }

        #endregion

        #region IComparable Implementation

        public int CompareTo(EdgeIntersection other)
        {
            return this.Compare(other.SegmentIndex, other.Distance);
        }

        #endregion
    }
}
