namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>A graph node at one coordinate, with the edge ends that start there.</summary>
    internal class Node : GraphElement
    {
        protected Coordinate m_coordinate;
        protected EdgeEndStar m_edgeEnds;

        public Node(Coordinate coordinate, EdgeEndStar edgeEnds)
        {
            m_coordinate = coordinate;
            m_edgeEnds = edgeEnds;
            m_label = new Label(0, TopologyLocation.Null);
        }

        public Coordinate Coordinate
        {
            get { return m_coordinate; }
        }

        public EdgeEndStar EdgeEnds
        {
            get { return m_edgeEnds; }
        }

        /// <summary>A node is isolated when only one geometry has labelled it.</summary>
        public new bool IsIsolated
        {
            get { return m_label.GeometryCount == 1; }
        }

        public void Add(EdgeEnd edgeEnd)
        {
            m_edgeEnds.Insert(edgeEnd);
            edgeEnd.Node = this;
        }

        public void SetLabel(int geometryIndex, TopologyLocation onLocation)
        {
            m_label.SetLocation(geometryIndex, onLocation);
        }

        /// <summary>Applies the mod-2 rule: a second boundary hit makes the node interior.</summary>
        public void SetLabelBoundary(int geometryIndex)
        {
            TopologyLocation location = m_label.GetLocation(geometryIndex);
            m_label.SetLocation(geometryIndex, location == TopologyLocation.Boundary ? TopologyLocation.Interior : TopologyLocation.Boundary);
        }

        protected override void ComputeRelationship(GeometricRelationship geometricRelationship)
        {
        }
    }
}
