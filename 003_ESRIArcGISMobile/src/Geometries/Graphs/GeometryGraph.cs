namespace ESRI.ArcGIS.Mobile.Geometries.Graphs {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A GeometryGraph is a graph that models an IGeometry
	/// </summary>
    class GeometryGraph : PlanarGraph {
		protected IGeometry m_geometry;
		protected int m_geometryIndex;
		/// <summary>
		/// If this flag is true, the Boundary Determination Rule will used when deciding whether nodes are in the boundary or not
		/// </summary>
        private bool m_useBoundaryDeterminationRule;

		private IList<Node> m_boundaryNodes;

		public GeometryGraph(int geometryIndex, IGeometry geometry) : base(new NodeFactory()) {
			m_geometry = geometry;
			// A degenerate envelope is replaced so the graph never holds a zero-area ring. A
			// zero-size envelope becomes a point, and a zero-width or zero-height one becomes a
			// two-point line.
			if (geometry.GeometryType == GeometryType.Envelope) {
				Envelope envelope = geometry as Envelope;
				double width = envelope.Width;
				double height = envelope.Height;
				if (width == 0 || height == 0) {
					if (envelope.Width == 0 && envelope.Height == 0) {
						m_geometry = new Point(envelope.GetBottomLeft());
					} else {
						CoordinateCollection coords = new CoordinateCollection(envelope.GetBottomLeft());
						if (envelope.Width == 0) {
							coords.Add(envelope.GetUpperLeft());
						} else {
							coords.Add(envelope.GetBottomRight());
						}
						m_geometry = new Polyline(coords);
					}
				}
			}
			m_geometryIndex = geometryIndex;
			if (!m_geometry.IsEmpty) {
				Add(m_geometry);
			}
		}

		public IGeometry Geometry {
			get { return m_geometry; }
		}

		private void Add(IGeometry geometry) {
			if (geometry.IsEmpty) {
				return;
			}
			switch (geometry.GeometryType) {
				case GeometryType.Point:
					InsertCoordinate(((Point)geometry).Coordinate, TopologyLocation.Interior);
					return;
				case GeometryType.Multipoint:
                case GeometryType.Polyline:
                case GeometryType.Polygon:
                case GeometryType.Envelope:
                    // Polygons, Lines and Multipoints
				    if (geometry.GeometryType == GeometryType.Multipoint || geometry.GeometryType == GeometryType.Polyline) {
						// For lines and multipoints, endpoint nodes follow the mod-2 rule below
						// instead of a fixed boundary location.
						m_useBoundaryDeterminationRule = true;
                    }
                    AddCollection(geometry);
                    break;
                default:
                    throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidGeometryType);
            }
		}

		/// <summary>
		/// Adds a node for the start point of this edge to the edge end list.
		/// </summary>
		/// <param name="coordinate"></param>
		/// <param name="onLocation"></param>
		private void InsertCoordinate(Coordinate coordinate, TopologyLocation onLocation) {
			Node node = AddNode(coordinate);
			node.Label.SetLocation(m_geometryIndex, onLocation);
		}

		private void AddCollection(IGeometry geometry) {
			GeometryType geometryType = geometry.GeometryType;
			IList<CoordinateCollection> parts = geometry.Parts;
			for (int cnt = parts.Count, i = 0; i < cnt; i++) {
				// create a <see cref="CoordinateCollection"/> from each geometry part without duplicated coordinates
				CoordinateCollection coords = new CoordinateCollection(parts[i]);
				// Removing duplicates first keeps repeated vertices from producing zero-length
				// segments. It can also drop a part below the ring or line minimum checked next.
				coords.RemoveDuplicatedCoordinates();

				switch (geometryType) {
					case GeometryType.Polyline:
						AddLine(coords);
						break;
					case GeometryType.Polygon:
						AddRing(coords);
						break;
                    case GeometryType.Envelope:
                        AddRing(coords);
						break;
                    default:
						AddCoordinates(coords);
						break;
				}
			}
		}

		private void AddCoordinates(CoordinateCollection coordinates) {
			foreach (Coordinate coordinate in coordinates) {
				InsertCoordinate(coordinate, TopologyLocation.Interior);
			}
		}

		private void AddRing(CoordinateCollection ring) {
			// Fewer than three distinct coordinates cannot form a ring, so the points are added as
			// isolated interior nodes.
			if (ring.Count < 3) {
				AddCoordinates(ring);
				return;
			}
			TopologyLocation locLeft = TopologyLocation.Exterior;
			TopologyLocation locRight = TopologyLocation.Interior;
			// A hole is labelled interior on the left side instead of the right, the reverse of an
			// outer ring.
			if (ring.IsAHole) {
				locLeft = TopologyLocation.Interior;
				locRight = TopologyLocation.Exterior;
			}
			Edge edge = new Edge(ring, new Label(m_geometryIndex, TopologyLocation.Boundary, locLeft, locRight));
			m_edges.Add(edge);
			InsertCoordinate(ring[0], TopologyLocation.Boundary); // insert the endpoint as a node, to mark that it is on the boundary
		}

		private void AddLine(CoordinateCollection line) {
			if (line.Count < 2) {
				AddCoordinates(line);
				return; // don't add lines with a single point
			}
			Edge e = new Edge(line, new Label(m_geometryIndex, TopologyLocation.Interior));
			m_edges.Add(e);

			// for polylines the endpoints are always Boundary nodes
			InsertBoundaryCoordinate(line[0]);
			InsertBoundaryCoordinate(line[line.LastIndex]);
		}

		private void InsertBoundaryCoordinate(Coordinate coordinate) {
			Node node = AddNode(coordinate);

			// the new node is a Boundary node if it is the first point in the input list
			// or alternatively if the node is "On" the boundary by
			// definition of the Boundary Determination Rule
			// count the On location in the label and test if the new node lies on the boundary
			int boundaryCount = 1;

			TopologyLocation currLoc = node.Label.GetLocation(m_geometryIndex, GeometryPosition.On);
			if (currLoc == TopologyLocation.Boundary) {
				boundaryCount++;
			}
			TopologyLocation newLoc = DetermineBoundary(boundaryCount);
			node.Label.SetLocation(m_geometryIndex, newLoc);
		}

		/// <summary>
		/// Gets a collection of boundary Nodes for this Geometry graph.
		/// </summary>
		public IList<Node> BoundaryNodes {
			get {
				if (m_boundaryNodes == null) {
					// Cached on first access, so nodes added after that are not reflected.
					m_boundaryNodes = m_nodes.GetBoundaryNodes(m_geometryIndex);
				}
				return m_boundaryNodes;
			}
		}

		/// <summary>
		/// Determine the boundary using the mod-2 rule
		/// </summary>
		/// <param name="boundaryCount"></param>
		/// <returns></returns>
		public static TopologyLocation DetermineBoundary(int boundaryCount) {
			// the "mod-2 rule"
			if (!IsInBoundary(boundaryCount)) {
				return TopologyLocation.Interior;
			}
			return TopologyLocation.Boundary;
		}

		public static bool IsInBoundary(int boundaryCount) {
			// the "mod-2 rule"
			return boundaryCount % 2 == 1;
		}

		// computes the intersections of the points in this geometry with the edges of
		// the argument geometry
        internal Algorithms.SegmentIntersector ComputeSelfNodes(bool computeRingSelfIntersectingNodes) {
            Algorithms.SegmentIntersector intersector = new Algorithms.SegmentIntersector(true, false);
            // optimized test for Polygons and Lines
			MonotoneChainSweepLineIntersector.ComputeEdgesIntersections(m_edges, intersector, !computeRingSelfIntersectingNodes && m_geometry.Dimension == GeometryDimension.Area);
			AddSelfIntersectionNodes();
			return intersector;
		}

		private void AddSelfIntersectionNodes() {
			TopologyLocation loc;
			foreach (Edge e in m_edges) {
				loc = e.Label.GetLocation(m_geometryIndex);
				foreach (EdgeIntersection ei in e.EdgeIntersections) {
					AddSelfIntersectionNode(ei.Coordinate, loc);
				}
			}
		}

		public bool IsBoundaryNode(Coordinate coordinate) {
			Node node;
			if (!m_nodes.TryGetValue(coordinate, out node)) {
				return false;
			}
			Label label = node.Label;
			if (label != null && label.GetLocation(m_geometryIndex) == TopologyLocation.Boundary) {
				return true;
			} else {
				return false;
			}
		}

		private void AddSelfIntersectionNode(Coordinate coordinate, TopologyLocation location) {
			// don't add intersections for nodes which are already known to be on the boundary
			if (IsBoundaryNode(coordinate)) {
				return;
			}

			if (location == TopologyLocation.Boundary && m_useBoundaryDeterminationRule) {
				InsertBoundaryCoordinate(coordinate); // insert the endpoint as a node, to mark that it is on the boundary
			} else {
				InsertCoordinate(coordinate, location);
            }
		}

        public Algorithms.SegmentIntersector ComputeEdgeIntersections(GeometryGraph g) {
            Algorithms.SegmentIntersector intersector = new Algorithms.SegmentIntersector(false, true);
            // Boundary nodes of both graphs are supplied to the intersector. This forces both
            // BoundaryNodes caches to fill now.
            intersector.SetBoundaryNodes(this.BoundaryNodes, g.BoundaryNodes);
            MonotoneChainSweepLineIntersector.ComputeEdgesIntersections(this.m_edges, g.Edges, intersector);
            return intersector;
        }
	}
}
