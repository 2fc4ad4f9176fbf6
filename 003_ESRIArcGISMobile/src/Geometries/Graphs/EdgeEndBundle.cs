/*
 * Merges edge ends at one node that share a direction into a single end. The bundle takes the
 * first end's edge, coordinates and a copy of its label, and later members are added with Insert.
 * ComputeLabel rebuilds the label from all members for both geometries. The on-edge location is
 * Interior if any member is interior, but the boundary rule of GeometryGraph decides it when any
 * member lies on a boundary. Side locations are set only for an area label. UpdateRelationship
 * then feeds the merged label into the relationship matrix.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// The edge ends at one node that leave in the same direction, merged into one end whose label
    /// combines theirs.
    /// </summary>
    internal class EdgeEndBundle : EdgeEnd
    {
        private readonly List<EdgeEnd> m_edgeEnds = new List<EdgeEnd>();

        public EdgeEndBundle(EdgeEnd edgeEnd)
            : base(edgeEnd.Edge, edgeEnd.Coordinate, edgeEnd.DirectedCoordinate, new Label(edgeEnd.Label))
        {
            Insert(edgeEnd);
        }

        public void Insert(EdgeEnd edgeEnd)
        {
            m_edgeEnds.Add(edgeEnd);
        }

        public override void ComputeLabel()
        {
            // One area member makes the whole bundle an area label, so a line end bundled with a
            // polygon edge end gets side locations too.
            bool isArea = false;
            foreach (EdgeEnd edgeEnd in m_edgeEnds)
            {
                if (edgeEnd.Label.IsArea())
                    isArea = true;
            }
            m_label = new Label(isArea);
            for (int i = 0; i < 2; i++)
            {
                ComputeLabelOn(i);
                if (isArea)
                {
                    ComputeLabelSide(i, GeometryPosition.Left);
                    ComputeLabelSide(i, GeometryPosition.Right);
                }
            }
        }

        private void ComputeLabelOn(int geometryIndex)
        {
            int boundaryCount = 0;
            bool foundInterior = false;
            foreach (EdgeEnd edgeEnd in m_edgeEnds)
            {
                TopologyLocation location = edgeEnd.Label.GetLocation(geometryIndex);
                if (location == TopologyLocation.Boundary)
                    boundaryCount++;
                if (location == TopologyLocation.Interior)
                    foundInterior = true;
            }
            TopologyLocation result = TopologyLocation.Null;
            if (foundInterior)
                result = TopologyLocation.Interior;
            // A boundary count overrides an interior: with two boundary ends and one interior end
            // the result is DetermineBoundary(2); with no members at either location it stays
            // Null.
            if (boundaryCount > 0)
                result = GeometryGraph.DetermineBoundary(boundaryCount);
            m_label.SetLocation(geometryIndex, result);
        }

        private void ComputeLabelSide(int geometryIndex, GeometryPosition side)
        {
            foreach (EdgeEnd edgeEnd in m_edgeEnds)
            {
                // Line ends carry no side locations, so they are skipped.
                if (!edgeEnd.Label.IsArea())
                    continue;
                TopologyLocation location = edgeEnd.Label.GetLocation(geometryIndex, side);
                // Interior on a side wins at once, while Exterior holds only until a later member
                // reports Interior; a Null location leaves the side as it was.
                if (location == TopologyLocation.Interior)
                {
                    m_label.SetLocation(geometryIndex, side, TopologyLocation.Interior);
                    return;
                }
                if (location == TopologyLocation.Exterior)
                    m_label.SetLocation(geometryIndex, side, TopologyLocation.Exterior);
            }
        }

        public void UpdateRelationship(GeometricRelationship geometricRelationship)
        {
            geometricRelationship.Update(m_label);
        }
    }
}
