/*
 * Holds a graph's edges in a list and its nodes in a NodeDictionary. AddNode and Add forward to
 * that dictionary, which uses the given factory for new nodes.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>Edges and nodes of a graph; nodes are created by the factory given at construction.</summary>
    internal class PlanarGraph
    {
        protected List<Edge> m_edges = new List<Edge>();
        protected NodeDictionary m_nodes;

        public PlanarGraph(NodeFactory nodeFactory)
        {
            m_nodes = new NodeDictionary(nodeFactory);
        }

        /// <summary>
        /// Returns the live list, so edges added through it become part of the graph.
        /// </summary>
        public IList<Edge> Edges
        {
            get { return m_edges; }
        }

        public IList<Node> Nodes
        {
            get { return m_nodes.Values; }
        }

        public Node AddNode(Coordinate coordinate)
        {
            return m_nodes.AddNode(coordinate);
        }

        public void Add(EdgeEnd edgeEnd)
        {
            m_nodes.Add(edgeEnd);
        }
    }
}
