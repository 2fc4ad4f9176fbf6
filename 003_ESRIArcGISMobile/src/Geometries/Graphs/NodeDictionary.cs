/*
 * Stores graph nodes sorted by coordinate, with at most one node per coordinate. New nodes come
 * from the factory given to the public constructor, and edge ends are attached to the node at
 * their coordinate, which is created if needed.
 */
using System.Collections;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// A map of {@link Node}s, indexed by the coordinate of the node.
    /// </summary>
    class NodeDictionary : SortedList<Coordinate, Node>
    {
        private NodeFactory m_nodeFactory = null;

        private NodeDictionary()
        { }

        public NodeDictionary(NodeFactory factory)
        {
            m_nodeFactory = factory;
        }

        public IList<Node> GetBoundaryNodes(int geometryIndex)
        {
            List<Node> nodes = new List<Node>();
            // Values come in coordinate key order, so the returned boundary nodes keep that order.
            foreach (Node node in this.Values)
            {
                if (node.Label.GetLocation(geometryIndex) == TopologyLocation.Boundary)
                    nodes.Add(node);
            }
            return nodes;
        }

        public Node AddNode(Coordinate coordinate)
        {
            Node node = null;

            // An existing node at this coordinate is returned as is, so repeated coordinates share
            // one node.
            if (TryGetValue(coordinate, out node))
                return node;

            node = m_nodeFactory.NewNode(coordinate);

            Add(coordinate, node);

            return node;
        }

        public void Add(EdgeEnd e)
        {
            Node node = AddNode(e.Coordinate);
            node.Add(e);
        }
    }
}
