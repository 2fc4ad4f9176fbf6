/*
 * Represents one end of a graph edge at a node, holding the start coordinate, the next coordinate
 * that fixes its direction, and the direction vector with its quadrant, all derived once in the
 * constructor. CompareTo sorts ends around a node by quadrant and then by the side of the other
 * end's line on which this end's directed coordinate lies. Ends with exactly equal vectors compare
 * as equal. Node is assigned after construction, and ComputeLabel is empty here for subclasses to
 * override.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// The start of an edge at a node, directed towards the next coordinate. Edge ends around a node
    /// are ordered by the angle of their direction.
    /// </summary>
    internal class EdgeEnd : IComparable<EdgeEnd>
    {
        protected Edge m_edge;
        protected Label m_label;
        private Node m_node;
        private Coordinate m_coordinate;
        private Coordinate m_directedCoordinate;
        private double m_dx;
        private double m_dy;
        private int m_quadrant;

        public EdgeEnd(Edge edge, Coordinate coordinate, Coordinate directedCoordinate, Label label)
        {
            m_edge = edge;
            m_label = label;
            m_coordinate = coordinate;
            m_directedCoordinate = directedCoordinate;
            // The vector and quadrant are cached because CompareTo uses them on every comparison
            // while ends are sorted.
            m_dx = directedCoordinate.X - coordinate.X;
            m_dy = directedCoordinate.Y - coordinate.Y;
            m_quadrant = QuadrantLocator.ComputeQuadrantLocation(m_dx, m_dy);
        }

        public Edge Edge
        {
            get { return m_edge; }
        }

        public Label Label
        {
            get { return m_label; }
        }

        public Node Node
        {
            get { return m_node; }
            set { m_node = value; }
        }

        public Coordinate Coordinate
        {
            get { return m_coordinate; }
        }

        public Coordinate DirectedCoordinate
        {
            get { return m_directedCoordinate; }
        }

        /// <summary>Orders by quadrant, then counter-clockwise within the quadrant.</summary>
        public int CompareTo(EdgeEnd other)
        {
            // Only an exactly equal vector gives 0, so two ends along one direction at different
            // lengths still compare by side, which can return 0 when collinear.
            if (m_dx == other.m_dx && m_dy == other.m_dy)
                return 0;
            if (m_quadrant > other.m_quadrant)
                return 1;
            if (m_quadrant < other.m_quadrant)
                return -1;
            // Within one quadrant the order comes from the orientation test of this end's directed
            // coordinate against the other end's line.
            return AlgorithmLibrary.SideOfCoordinateAlongLine(other.m_coordinate, other.m_directedCoordinate, m_directedCoordinate);
        }

        public virtual void ComputeLabel()
        {
        }
    }
}
