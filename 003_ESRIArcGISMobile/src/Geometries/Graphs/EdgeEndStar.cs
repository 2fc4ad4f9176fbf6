/*
 * Keeps the edge ends of one node in a sorted dictionary and labels them for both geometries of a
 * relate. Subclasses implement Insert, and InsertEdgeEnd stores an end and drops the cached list.
 * EdgeEnds then rebuilds the list from the dictionary values in sort order and reuses it until the
 * next insertion. ComputeLabelling reads that list and should run once every end is inserted. It
 * first lets each end compute its own label, then sweeps side locations around the star for each
 * geometry, and finally fills any location still Null.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// The edge ends around one node, ordered counter-clockwise. It labels each end with the
    /// locations of both geometries around the node.
    /// </summary>
    internal abstract class EdgeEndStar
    {
        /// <summary>
        /// Keys and values are both edge ends. The key comparer fixes the order in which EdgeEnds
        /// returns them, and inserting an end equal to a stored key replaces that entry's value.
        /// </summary>
        protected SortedDictionary<EdgeEnd, EdgeEnd> m_edgeDictionary = new SortedDictionary<EdgeEnd, EdgeEnd>();
        private List<EdgeEnd> m_edgeList;

        public abstract void Insert(EdgeEnd edgeEnd);

        protected void InsertEdgeEnd(EdgeEnd edgeEnd, EdgeEnd value)
        {
            m_edgeDictionary[edgeEnd] = value;
            // Clearing the cache forces EdgeEnds to rebuild. A list fetched before this call no
            // longer reflects the star.
            m_edgeList = null;
        }

        public IList<EdgeEnd> EdgeEnds
        {
            get
            {
                if (m_edgeList == null)
                    m_edgeList = new List<EdgeEnd>(m_edgeDictionary.Values);
                return m_edgeList;
            }
        }

        public void ComputeLabelling(GeometryGraph[] graphs)
        {
            foreach (EdgeEnd edgeEnd in EdgeEnds)
                edgeEnd.ComputeLabel();
            // Side propagation runs after every end has computed its label, because it reads the
            // Left and Right locations those labels hold.
            PropagateSideLabels(0);
            PropagateSideLabels(1);

            // A geometry counts as collapsed here when any end has a line label for it with On
            // equal to Boundary. Its remaining Null locations then default to Exterior instead of
            // getting a point test.
            bool[] hasDimensionalCollapseEdge = { false, false };
            foreach (EdgeEnd edgeEnd in EdgeEnds)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (edgeEnd.Label.IsLine(i) && edgeEnd.Label.GetLocation(i) == TopologyLocation.Boundary)
                        hasDimensionalCollapseEdge[i] = true;
                }
            }
            foreach (EdgeEnd edgeEnd in EdgeEnds)
            {
                Label label = edgeEnd.Label;
                for (int i = 0; i < 2; i++)
                {
                    if (!label.IsAnyNull(i))
                        continue;
                    TopologyLocation location = TopologyLocation.Exterior;
                    // Only an area geometry without a collapsed end gets a point test at the end's
                    // coordinate. Points, lines and collapsed areas use Exterior.
                    if (!hasDimensionalCollapseEdge[i] && graphs[i].Geometry.Dimension == GeometryDimension.Area)
                        location = CoordinateLocator.RelateToGeometry(edgeEnd.Coordinate, graphs[i].Geometry);
                    label.SetAllLocationsIfNull(i, location);
                }
            }
        }

        private void PropagateSideLabels(int geometryIndex)
        {
            // The loop keeps the Left of the last area end in the star, so the sweep starts with
            // the location carried round from the end of the star.
            TopologyLocation startLocation = TopologyLocation.Null;
            foreach (EdgeEnd edgeEnd in EdgeEnds)
            {
                Label label = edgeEnd.Label;
                if (label.IsArea(geometryIndex) && label.GetLocation(geometryIndex, GeometryPosition.Left) != TopologyLocation.Null)
                    startLocation = label.GetLocation(geometryIndex, GeometryPosition.Left);
            }
            // If no area end has a Left location there is nothing to carry for this geometry. Its
            // Null entries are left for the fill step in ComputeLabelling.
            if (startLocation == TopologyLocation.Null)
                return;

            TopologyLocation currentLocation = startLocation;
            foreach (EdgeEnd edgeEnd in EdgeEnds)
            {
                Label label = edgeEnd.Label;
                // Every end, line ends included, takes the carried location as its On when that is
                // still unknown.
                if (label.GetLocation(geometryIndex, GeometryPosition.On) == TopologyLocation.Null)
                    label.SetLocation(geometryIndex, GeometryPosition.On, currentLocation);
                if (!label.IsArea(geometryIndex))
                    continue;
                TopologyLocation leftLocation = label.GetLocation(geometryIndex, GeometryPosition.Left);
                TopologyLocation rightLocation = label.GetLocation(geometryIndex, GeometryPosition.Right);
                // An end with a known Right keeps its sides and hands its Left on to the ends that
                // follow. An end with unknown Right gets both sides set to the carried location,
                // which then stays the same.
                if (rightLocation != TopologyLocation.Null)
                {
                    currentLocation = leftLocation;
                }
                else
                {
                    label.SetLocation(geometryIndex, GeometryPosition.Right, currentLocation);
                    label.SetLocation(geometryIndex, GeometryPosition.Left, currentLocation);
                }
            }
        }
    }
}
