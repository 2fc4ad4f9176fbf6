// Part of the stand-in for the GIS server's SOAP end points: the geometry the map services compute with. Stored
// features (WKT parts, see stubs/GisServer/MapDocument.cs) become SOAP geometries and back, and two geometries are
// tested for the spatial relations a query or identify asks (intersects, envelope intersects, contains, within).
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// Holds a geometry as a kind name plus lists of x, y vertex parts, read in from SOAP
    /// geometries (an envelope becomes a closed five-vertex polygon ring) and written back, with
    /// any kind besides Point, Multipoint and Polyline written as a polygon. Relates compares
    /// bounding boxes for the two envelope relations, checks one shape's vertices with Covers for
    /// Contains and Within, and otherwise calls Intersects. Intersects rejects disjoint boxes, then
    /// looks for a covered vertex, then for crossing segments, so points and multipoints meet other
    /// shapes only through their vertices.
    /// </summary>
    internal class Shape
    {
        /// <summary>Point, Multipoint, Polyline or Polygon.</summary>
        public string Kind;
        public List<List<double[]>> Parts = new List<List<double[]>>();

        public bool IsArea { get { return Kind == "Polygon"; } }
        public bool IsLine { get { return Kind == "Polyline"; } }

        public static Shape FromStore(string kind, List<List<double[]>> parts)
        {
            return new Shape { Kind = kind, Parts = parts };
        }

        public static Shape FromGeometry(Geometry g)
        {
            Shape s = new Shape();
            if (g is PointN)
            {
                s.Kind = "Point";
                s.Parts.Add(new List<double[]> { XY((PointN)g) });
            }
            else if (g is MultipointN)
            {
                s.Kind = "Multipoint";
                s.Parts.Add(Points(((MultipointN)g).PointArray));
            }
            else if (g is PolylineN)
            {
                s.Kind = "Polyline";
                foreach (Path p in ((PolylineN)g).PathArray ?? new Path[0])
                    s.Parts.Add(Points(p.PointArray));
            }
            else if (g is PolygonN)
            {
                s.Kind = "Polygon";
                foreach (Ring r in ((PolygonN)g).RingArray ?? new Ring[0])
                    s.Parts.Add(Points(r.PointArray));
            }
            else if (g is EnvelopeN)
            {
                EnvelopeN e = (EnvelopeN)g;
                s.Kind = "Polygon";
                s.Parts.Add(Box(e.XMin, e.YMin, e.XMax, e.YMax));
            }
            else
                throw new ArgumentException("Unsupported geometry: " + (g == null ? "null" : g.GetType().Name));
            return s;
        }

        public Geometry ToGeometry(SpatialReference sr)
        {
            switch (Kind)
            {
                case "Point":
                    return Point(Parts[0][0], sr);
                case "Multipoint":
                    return new MultipointN { PointArray = Array(Parts[0], sr), SpatialReference = sr };
                case "Polyline":
                    List<Path> paths = new List<Path>();
                    foreach (List<double[]> part in Parts)
                        paths.Add(new Path { PointArray = Array(part, sr) });
                    return new PolylineN { PathArray = paths.ToArray(), SpatialReference = sr };
                default:
                    List<Ring> rings = new List<Ring>();
                    foreach (List<double[]> part in Parts)
                        rings.Add(new Ring { PointArray = Array(part, sr) });
                    return new PolygonN { RingArray = rings.ToArray(), SpatialReference = sr };
            }
        }

        public static PointN Point(double[] xy, SpatialReference sr)
        {
            return new PointN { X = xy[0], Y = xy[1], SpatialReference = sr };
        }

        public static List<double[]> Box(double xmin, double ymin, double xmax, double ymax)
        {
            return new List<double[]> { new[] { xmin, ymin }, new[] { xmin, ymax }, new[] { xmax, ymax }, new[] { xmax, ymin }, new[] { xmin, ymin } };
        }

        /// <summary>xmin, ymin, xmax, ymax.</summary>
        public double[] Envelope()
        {
            double[] e = { double.MaxValue, double.MaxValue, double.MinValue, double.MinValue };
            foreach (List<double[]> part in Parts)
                foreach (double[] p in part)
                {
                    e[0] = Math.Min(e[0], p[0]); e[1] = Math.Min(e[1], p[1]);
                    e[2] = Math.Max(e[2], p[0]); e[3] = Math.Max(e[3], p[1]);
                }
            return e;
        }

        public Shape EnvelopeShape()
        {
            double[] e = Envelope();
            return new Shape { Kind = "Polygon", Parts = { Box(e[0], e[1], e[2], e[3]) } };
        }

        public bool Relates(Shape other, esriSpatialRelEnum relation)
        {
            switch (relation)
            {
                case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
                case esriSpatialRelEnum.esriSpatialRelIndexIntersects:
                    return EnvelopeShape().Intersects(other.EnvelopeShape());
                case esriSpatialRelEnum.esriSpatialRelContains:
                    return Contains(other);
                case esriSpatialRelEnum.esriSpatialRelWithin:
                    return other.Contains(this);
                default:
                    return Intersects(other);
            }
        }

        public bool Intersects(Shape other)
        {
            double[] a = Envelope(), b = other.Envelope();
            if (a[0] > b[2] || b[0] > a[2] || a[1] > b[3] || b[1] > a[3])
                return false;
            if (AnyVertexIn(other) || other.AnyVertexIn(this))
                return true;
            foreach (double[][] s in Segments())
                foreach (double[][] t in other.Segments())
                    if (Cross(s[0], s[1], t[0], t[1]))
                        return true;
            return false;
        }

        /// <summary>Every vertex of the other shape lies in this area (or on this line or point).</summary>
        public bool Contains(Shape other)
        {
            foreach (List<double[]> part in other.Parts)
                foreach (double[] p in part)
                    if (!Covers(p))
                        return false;
            // Containment rests on vertices alone, so a line whose vertices all lie inside a
            // concave area still counts as contained even where a segment leaves the area; the GIS
            // server tests the whole geometry instead.
            return other.Parts.Count > 0;
        }

        private bool AnyVertexIn(Shape other)
        {
            foreach (List<double[]> part in Parts)
                foreach (double[] p in part)
                    if (other.Covers(p))
                        return true;
            return false;
        }

        /// <summary>The point lies in this area, on this line, or on one of these points.</summary>
        public bool Covers(double[] p)
        {
            if (IsArea)
            {
                bool inside = false;
                foreach (List<double[]> ring in Parts)
                    for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                        if ((ring[i][1] > p[1]) != (ring[j][1] > p[1]) &&
                            p[0] < (ring[j][0] - ring[i][0]) * (p[1] - ring[i][1]) / (ring[j][1] - ring[i][1]) + ring[i][0])
                            inside = !inside;
                if (inside)
                    return true;
            }
            foreach (double[][] s in Segments())
                if (OnSegment(p, s[0], s[1]))
                    return true;
            foreach (List<double[]> part in Parts)
                foreach (double[] q in part)
                    if (q[0] == p[0] && q[1] == p[1])
                        return true;
            return false;
        }

        private IEnumerable<double[][]> Segments()
        {
            if (!IsArea && !IsLine)
                yield break;
            foreach (List<double[]> part in Parts)
                for (int i = 1; i < part.Count; i++)
                    yield return new[] { part[i - 1], part[i] };
        }

        private static double Side(double[] a, double[] b, double[] p)
        {
            return (b[0] - a[0]) * (p[1] - a[1]) - (b[1] - a[1]) * (p[0] - a[0]);
        }

        private static bool OnSegment(double[] p, double[] a, double[] b)
        {
            return Math.Abs(Side(a, b, p)) < 1e-9 &&
                Math.Min(a[0], b[0]) <= p[0] && p[0] <= Math.Max(a[0], b[0]) &&
                Math.Min(a[1], b[1]) <= p[1] && p[1] <= Math.Max(a[1], b[1]);
        }

        private static bool Cross(double[] a, double[] b, double[] c, double[] d)
        {
            double d1 = Side(c, d, a), d2 = Side(c, d, b), d3 = Side(a, b, c), d4 = Side(a, b, d);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
                return true;
            return OnSegment(a, c, d) || OnSegment(b, c, d) || OnSegment(c, a, b) || OnSegment(d, a, b);
        }

        private static double[] XY(PointN p)
        {
            return new[] { p.X, p.Y };
        }

        private static List<double[]> Points(Point[] points)
        {
            List<double[]> list = new List<double[]>();
            foreach (Point p in points ?? new Point[0])
                list.Add(XY((PointN)p));
            return list;
        }

        private static Point[] Array(List<double[]> part, SpatialReference sr)
        {
            Point[] points = new Point[part.Count];
            for (int i = 0; i < points.Length; i++)
                points[i] = Point(part[i], sr);
            return points;
        }
    }
}
