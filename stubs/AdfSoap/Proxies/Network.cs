// Part of the stand-in for the GIS server's SOAP end points: the street network that a network service solves on,
// built from a document's street layer (see MapDocument.Network.cs). Streets that share a vertex meet there; each
// segment is an edge both ways, costing its length in meters and its minutes at the street's speed. A location is
// snapped onto the nearest edge (which is split there), a barrier closes the nearest edge, and the shortest path
// between two snapped locations is found by Dijkstra's method on the asked cost.
using System;
using System.Collections.Generic;
using System.Globalization;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    internal class Network
    {
        private const double EarthRadius = 6371008.8;

        public class Edge
        {
            public int From, To;
            public double Length, Minutes, Speed;
            public string Name;
            /// <summary>The edge's vertices, from its From node to its To node.</summary>
            public List<double[]> Points;
        }

        /// <summary>An edge as walked: its vertices in the walking order.</summary>
        public class Step
        {
            public Edge Edge;
            public List<double[]> Points;
        }

        private readonly bool geographic;
        private readonly List<double[]> nodes = new List<double[]>();
        private readonly Dictionary<string, int> nodeIds = new Dictionary<string, int>();
        private readonly List<Edge> edges = new List<Edge>();

        public Network(StoreMap map, NetworkLayer definition)
        {
            geographic = map.SpatialReference is GeographicCoordinateSystem;
            Layer streets = map.Document.Layers.Find(l => l.Name == definition.Streets);
            if (streets == null)
                throw new ArgumentException("The network's street layer '" + definition.Streets + "' does not exist.");
            int nameIndex = streets.FieldIndex(definition.NameField), speedIndex = streets.FieldIndex(definition.SpeedField);
            foreach (Feature feature in streets.Features)
            {
                string name = nameIndex < 0 ? "" : Convert.ToString(map.GetValue(streets, feature, nameIndex, map.Document.Wkid), CultureInfo.InvariantCulture);
                object speed = speedIndex < 0 ? null : map.GetValue(streets, feature, speedIndex, map.Document.Wkid);
                foreach (List<double[]> part in feature.GetParts())
                    for (int i = 1; i < part.Count; i++)
                        Add(Node(part[i - 1]), Node(part[i]), new List<double[]> { part[i - 1], part[i] }, name, speed == null ? 50 : Convert.ToDouble(speed));
            }
        }

        private int Node(double[] p)
        {
            string key = p[0].ToString("R", CultureInfo.InvariantCulture) + " " + p[1].ToString("R", CultureInfo.InvariantCulture);
            int id;
            if (!nodeIds.TryGetValue(key, out id))
            {
                id = nodes.Count;
                nodes.Add(p);
                nodeIds.Add(key, id);
            }
            return id;
        }

        private void Add(int from, int to, List<double[]> points, string name, double speed)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
                length += Distance(points[i - 1], points[i]);
            edges.Add(new Edge { From = from, To = to, Points = points, Name = name, Speed = speed, Length = length, Minutes = length / (speed * 1000 / 60) });
        }

        /// <summary>Meters between two points (great circle distance on a geographic reference).</summary>
        public double Distance(double[] a, double[] b)
        {
            if (!geographic)
                return Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]));
            double rad = Math.PI / 180, dLat = (b[1] - a[1]) * rad, dLon = (b[0] - a[0]) * rad;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(a[1] * rad) * Math.Cos(b[1] * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>The nearest edge's segment to a point: the edge, the segment's index and the nearest point on it.</summary>
        private Edge Nearest(double[] p, out int segment, out double[] onEdge)
        {
            Edge best = null;
            segment = -1;
            onEdge = null;
            double bestDistance = double.MaxValue;
            foreach (Edge edge in edges)
                for (int i = 1; i < edge.Points.Count; i++)
                {
                    double[] a = edge.Points[i - 1], b = edge.Points[i];
                    double dx = b[0] - a[0], dy = b[1] - a[1], len = dx * dx + dy * dy;
                    double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p[0] - a[0]) * dx + (p[1] - a[1]) * dy) / len));
                    double[] q = { a[0] + t * dx, a[1] + t * dy };
                    double d = Distance(p, q);
                    if (d < bestDistance)
                    {
                        bestDistance = d;
                        best = edge;
                        segment = i;
                        onEdge = q;
                    }
                }
            return best;
        }

        /// <summary>Snaps a point onto the nearest edge, splitting it there; gives the node of the snapped point.</summary>
        public int Snap(double[] p)
        {
            int segment;
            double[] q;
            Edge edge = Nearest(p, out segment, out q);
            if (edge == null)
                throw new InvalidOperationException("The network has no streets to locate on.");
            int node = Node(q);
            if (node == edge.From || node == edge.To)
                return node;
            edges.Remove(edge);
            List<double[]> first = edge.Points.GetRange(0, segment), second = edge.Points.GetRange(segment, edge.Points.Count - segment);
            first.Add(q);
            second.Insert(0, q);
            Add(edge.From, node, first, edge.Name, edge.Speed);
            Add(node, edge.To, second, edge.Name, edge.Speed);
            return node;
        }

        /// <summary>Closes the edge nearest to a point barrier.</summary>
        public void Block(double[] p)
        {
            int segment;
            double[] q;
            Edge edge = Nearest(p, out segment, out q);
            if (edge != null)
                edges.Remove(edge);
        }

        public double[] NodeAt(int node)
        {
            return nodes[node];
        }

        /// <summary>The cheapest walk between two nodes on the cost (Minutes or Length), or null when none exists.</summary>
        public List<Step> ShortestPath(int from, int to, string impedance)
        {
            bool minutes = impedance != "Length";
            double[] cost = new double[nodes.Count];
            Step[] via = new Step[nodes.Count];
            int[] previous = new int[nodes.Count];
            bool[] done = new bool[nodes.Count];
            for (int i = 0; i < cost.Length; i++)
                cost[i] = double.MaxValue;
            cost[from] = 0;
            while (true)
            {
                int current = -1;
                for (int i = 0; i < cost.Length; i++)
                    if (!done[i] && cost[i] < double.MaxValue && (current < 0 || cost[i] < cost[current]))
                        current = i;
                if (current < 0)
                    return null;
                if (current == to)
                    break;
                done[current] = true;
                foreach (Edge edge in edges)
                {
                    if (edge.From != current && edge.To != current)
                        continue;
                    bool forward = edge.From == current;
                    int next = forward ? edge.To : edge.From;
                    double c = cost[current] + (minutes ? edge.Minutes : edge.Length);
                    if (!done[next] && c < cost[next])
                    {
                        cost[next] = c;
                        List<double[]> points = new List<double[]>(edge.Points);
                        if (!forward)
                            points.Reverse();
                        via[next] = new Step { Edge = edge, Points = points };
                        previous[next] = current;
                    }
                }
            }
            List<Step> path = new List<Step>();
            for (int node = to; node != from; node = previous[node])
                path.Insert(0, via[node]);
            return path;
        }
    }
}
