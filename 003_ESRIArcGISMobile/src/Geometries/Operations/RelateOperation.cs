/*
 * Builds the intersection matrix of two geometries. Each static Relate call creates one operation.
 * ComputeRelationship first compares extents, then nodes both geometry graphs and merges their
 * nodes into one dictionary built with RelateNodeFactory. It then splits the edges at their
 * intersections into edge ends and labels every node and end for both geometries. Finally,
 * isolated edges and every node add their part to the matrix. The steps share the node dictionary
 * and the isolated-edge list, which fill up as the steps run.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries.Operations
{
    /// <summary>
    /// Computes the GeometricRelationship of two geometries: it nodes both geometry graphs at their
    /// intersections, labels every node and edge end with its location in both geometries, and adds
    /// each labelled component to the matrix.
    /// </summary>
    internal class RelateOperation : GeometryGraphOperation
    {
        /// <summary>
        /// Nodes of both geometries are added here through AddNode with their coordinate. The
        /// labels for geometry 0 and geometry 1 are set on the node it returns.
        /// </summary>
        private readonly NodeDictionary m_nodes = new NodeDictionary(new RelateNodeFactory());
        private readonly List<Edge> m_isolatedEdges = new List<Edge>();

        public RelateOperation(IGeometry geometry0, IGeometry geometry1)
            : base(geometry0, geometry1)
        {
        }

        public static GeometricRelationship Relate(IGeometry geometry0, IGeometry geometry1)
        {
            if (geometry1 == null)
                throw new System.ArgumentNullException("geometry");
            return new RelateOperation(geometry0, geometry1).ComputeRelationship();
        }

        /// <summary>Tests one relationship type; Any is always true, Undefined never.</summary>
        public static bool Relate(IGeometry geometry0, IGeometry geometry1, GeometricRelationshipType relationshipType)
        {
            switch (relationshipType)
            {
                case GeometricRelationshipType.Any:
                    return true;
                case GeometricRelationshipType.Intersect:
                    // When the boxes do not overlap, this returns false without building any
                    // graph.
                    if (!geometry0.GetExtent().Intersects(geometry1.GetExtent()))
                        return false;
                    return Relate(geometry0, geometry1).IsIntersects();
                case GeometricRelationshipType.Tangency:
                    // Tangency passes both dimensions because the touch test depends on them.
                    return Relate(geometry0, geometry1).IsTouches(geometry0.Dimension, geometry1.Dimension);
                case GeometricRelationshipType.Disjoint:
                    return Relate(geometry0, geometry1).IsDisjoint();
                default:
                    // Undefined and every other type land here.
                    return false;
            }
        }

        public GeometricRelationship ComputeRelationship()
        {
            GeometricRelationship relationship = new GeometricRelationship();
            // Every result starts with the two exteriors meeting in an area, since two geometries
            // in the plane always leave a shared outside region.
            relationship.Set(TopologyLocation.Exterior, TopologyLocation.Exterior, GeometryDimension.Area);

            IGeometry geometry0 = GetGeometry(0);
            IGeometry geometry1 = GetGeometry(1);
            if (!geometry0.GetExtent().Intersects(geometry1.GetExtent()))
            {
                // Disjoint extents skip all graph work. Only the cells against the exteriors are
                // set.
                ComputeDisjointRelationship(relationship, geometry0, geometry1);
                return relationship;
            }

            m_graphs[0].ComputeSelfNodes(false);
            m_graphs[1].ComputeSelfNodes(false);
            // The returned intersector is kept only for its proper-intersection flags used below.
            SegmentIntersector intersector = m_graphs[0].ComputeEdgeIntersections(m_graphs[1]);

            // Order matters here. Intersection nodes come first, then graph nodes are copied over
            // them, so a graph node's own label for a geometry overwrites the one derived from
            // intersections. Isolated nodes can be found only once both sets are in.
            ComputeIntersectionNodes(0);
            ComputeIntersectionNodes(1);
            CopyNodesAndLabels(0);
            CopyNodesAndLabels(1);
            LabelIsolatedNodes();
            ComputeProperIntersection(intersector, relationship, geometry0.Dimension, geometry1.Dimension);

            // Edge ends are inserted only after all nodes exist. ComputeLabelling runs only after
            // both geometries' ends are in each star, because side propagation walks the whole
            // star.
            InsertEdgeEnds(0);
            InsertEdgeEnds(1);
            foreach (Node node in m_nodes.Values)
                node.EdgeEnds.ComputeLabelling(m_graphs);
            // Isolated edges are labelled after the stars, each against the other geometry.
            LabelIsolatedEdges(0, 1);
            LabelIsolatedEdges(1, 0);

            foreach (Edge edge in m_isolatedEdges)
                edge.UpdateRelationship(relationship);
            foreach (Node node in m_nodes.Values)
            {
                // The cast relies on RelateNodeFactory making every node in m_nodes a RelateNode.
                node.UpdateRelationship(relationship);
                ((RelateNode)node).UpdateRelationshipFromEdges(relationship);
            }
            return relationship;
        }

        private static void ComputeDisjointRelationship(GeometricRelationship relationship, IGeometry geometry0, IGeometry geometry1)
        {
            if (!geometry0.IsEmpty)
            {
                // A non-empty geometry 0 lies wholly outside geometry 1. Its interior and boundary
                // therefore meet that exterior with their own dimensions.
                relationship.Set(TopologyLocation.Interior, TopologyLocation.Exterior, geometry0.Dimension);
                relationship.Set(TopologyLocation.Boundary, TopologyLocation.Exterior, geometry0.BoundaryDimension);
            }
            if (!geometry1.IsEmpty)
            {
                relationship.Set(TopologyLocation.Exterior, TopologyLocation.Interior, geometry1.Dimension);
                relationship.Set(TopologyLocation.Exterior, TopologyLocation.Boundary, geometry1.BoundaryDimension);
            }
        }

        /// <summary>
        /// When the intersector flags a proper intersection, the matrix is raised with SetAtLeast
        /// to a fixed pattern chosen by the dimension pair. Area-area uses only the proper flag,
        /// and line-line uses only the proper-interior flag. Any pair with a point adds nothing
        /// here.
        /// </summary>
        private static void ComputeProperIntersection(SegmentIntersector intersector, GeometricRelationship relationship, GeometryDimension dimension0, GeometryDimension dimension1)
        {
            bool hasProper = intersector.HasProperIntersection;
            bool hasProperInterior = intersector.HasProperInteriorIntersection;
            if (dimension0 == GeometryDimension.Area && dimension1 == GeometryDimension.Area)
            {
                if (hasProper) relationship.SetAtLeast("212101212");
            }
            else if (dimension0 == GeometryDimension.Area && dimension1 == GeometryDimension.Line)
            {
                if (hasProper) relationship.SetAtLeast("FFF0FFFF2");
                if (hasProperInterior) relationship.SetAtLeast("1FFFFF1FF");
            }
            else if (dimension0 == GeometryDimension.Line && dimension1 == GeometryDimension.Area)
            {
                if (hasProper) relationship.SetAtLeast("F0FFFFFF2");
                if (hasProperInterior) relationship.SetAtLeast("1F1FFFFFF");
            }
            else if (dimension0 == GeometryDimension.Line && dimension1 == GeometryDimension.Line)
            {
                if (hasProperInterior) relationship.SetAtLeast("0FFFFFFFF");
            }
        }

        /// <summary>Every intersection found on an edge becomes a node labelled with the edge's location.</summary>
        private void ComputeIntersectionNodes(int geometryIndex)
        {
            foreach (Edge edge in m_graphs[geometryIndex].Edges)
            {
                // The edge's On location for its own geometry decides how each of its
                // intersections labels the node.
                TopologyLocation edgeLocation = edge.Label.GetLocation(geometryIndex);
                foreach (EdgeIntersection intersection in edge.EdgeIntersections)
                {
                    Node node = m_nodes.AddNode(intersection.Coordinate);
                    // For a boundary edge, each hit flips the node. Null becomes Boundary, a
                    // second boundary hit makes it Interior, and a third makes it Boundary again.
                    // Otherwise Interior is written only into an empty label, so a Boundary set
                    // earlier is kept.
                    if (edgeLocation == TopologyLocation.Boundary)
                        node.SetLabelBoundary(geometryIndex);
                    else if (node.Label.IsNull(geometryIndex))
                        node.SetLabel(geometryIndex, TopologyLocation.Interior);
                }
            }
        }

        private void CopyNodesAndLabels(int geometryIndex)
        {
            foreach (Node graphNode in m_graphs[geometryIndex].Nodes)
            {
                Node node = m_nodes.AddNode(graphNode.Coordinate);
                // This overwrites any On location the intersection step set for this geometry.
                node.SetLabel(geometryIndex, graphNode.Label.GetLocation(geometryIndex));
            }
        }

        /// <summary>A node of only one geometry gets its location in the other from a point test.</summary>
        private void LabelIsolatedNodes()
        {
            foreach (Node node in m_nodes.Values)
            {
                // Node.IsIsolated is true only when exactly one geometry labelled the node. Nodes
                // labelled by both geometries, or by neither, are skipped.
                if (!node.IsIsolated)
                    continue;
                // The geometry whose label is still Null is the one tested, and all of its entries
                // take the located value.
                int targetIndex = node.Label.IsNull(0) ? 0 : 1;
                node.Label.SetAllLocations(targetIndex, Locate(node.Coordinate, GetGeometry(targetIndex)));
            }
        }

        /// <summary>Splits each edge at its intersections and adds both ends of every piece to the nodes.</summary>
        private void InsertEdgeEnds(int geometryIndex)
        {
            foreach (Edge edge in m_graphs[geometryIndex].Edges)
            {
                // Adding the first and last coordinate makes the pieces cover the whole edge. Add
                // returns the existing entry when an endpoint is already an intersection.
                edge.EdgeIntersections.AddEndpoints();
                EdgeIntersection previous = null;
                // Consecutive intersections in along-edge order bound each piece, so n
                // intersections give n - 1 pieces.
                foreach (EdgeIntersection current in edge.EdgeIntersections)
                {
                    if (previous != null)
                    {
                        AddEdgeEnds(edge, previous, current);
                    }
                    previous = current;
                }
            }
        }

        private void AddEdgeEnds(Edge edge, EdgeIntersection start, EdgeIntersection end)
        {
            CoordinateCollection coordinates = edge.Coordinates;
            // Next is the first point after start. It is the end itself when both lie in one
            // segment, otherwise the vertex that opens the following segment.
            Coordinate next = start.SegmentIndex == end.SegmentIndex ? end.Coordinate : coordinates[start.SegmentIndex + 1];
            // An intersection with Distance 0 sits on vertex SegmentIndex, as AddEndpoints records
            // the last coordinate, so the vertex before it is SegmentIndex - 1. Example: start in
            // segment 1 and end in segment 3 at distance 0 give next = coordinates[2] and
            // previousIndex 2, so previous = coordinates[2].
            int previousIndex = end.Distance == 0.0 ? end.SegmentIndex - 1 : end.SegmentIndex;
            // If that index is not past start's segment, there is no vertex between them and
            // previous is start itself. Example: both in segment 2 with a nonzero end distance
            // gives previousIndex 2, so previous = start.
            Coordinate previous = previousIndex <= start.SegmentIndex ? start.Coordinate : coordinates[previousIndex];
            // A piece whose two ends coincide has no direction and adds no ends.
            if (start.Coordinate.Equals(end.Coordinate))
                return;
            // An end is added only when its direction point differs from its origin, which drops
            // ends made degenerate by repeated coordinates.
            if (!next.Equals(start.Coordinate))
                m_nodes.Add(new EdgeEnd(edge, start.Coordinate, next, new Label(edge.Label)));
            if (!previous.Equals(end.Coordinate))
            {
                Label label = new Label(edge.Label);
                // The end at the far point runs backwards along the edge, so its sides are swapped
                // on its own copy of the edge label.
                label.Flip();
                m_nodes.Add(new EdgeEnd(edge, end.Coordinate, previous, label));
            }
        }

        private void LabelIsolatedEdges(int geometryIndex, int targetIndex)
        {
            IGeometry target = GetGeometry(targetIndex);
            foreach (Edge edge in m_graphs[geometryIndex].Edges)
            {
                if (!edge.IsIsolated)
                    continue;
                // A point target gives Exterior without a test. For a line or area target, the
                // edge's first coordinate is located and that result is set for the whole edge.
                TopologyLocation location = target.Dimension > GeometryDimension.Point
                    ? Locate(edge.Coordinates[0], target)
                    : TopologyLocation.Exterior;
                edge.Label.SetAllLocations(targetIndex, location);
                // Edges collected here are added to the matrix directly by ComputeRelationship.
                // Other edges contribute only through the node stars.
                m_isolatedEdges.Add(edge);
            }
        }

        private static TopologyLocation Locate(Coordinate coordinate, IGeometry geometry)
        {
            // Point geometries are located by vertex match alone: Interior on any vertex of any
            // part, otherwise Exterior, and never Boundary.
            if (geometry.Dimension == GeometryDimension.Point)
            {
                foreach (CoordinateCollection part in geometry.Parts)
                {
                    if (AlgorithmLibrary.IsCoordinateOnVertex(coordinate, part))
                        return TopologyLocation.Interior;
                }
                return TopologyLocation.Exterior;
            }
            return CoordinateLocator.RelateToGeometry(coordinate, geometry);
        }
    }
}
