// Part of the stand-in for the GIS server's SOAP end points: the geometry engine that the geometry, geoprocessing and
// network services compute with is the served package NetTopologySuite; this turns SOAP geometries into its
// geometries and back (rings as the server gives them: outer rings clockwise, holes counter-clockwise), and maps a
// geometry's coordinates through a projection.
using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    internal static class Topology
    {
        private static readonly GeometryFactory factory = new GeometryFactory();

        public static GeometryFactory Factory
        {
            get { return factory; }
        }

        public static Nts.Geometry ToNts(Geometry g)
        {
            if (g is PointN)
                return factory.CreatePoint(Coordinate((PointN)g));
            if (g is MultipointN)
                return factory.CreateMultiPointFromCoords(Coordinates(((MultipointN)g).PointArray));
            if (g is PolylineN)
            {
                List<LineString> lines = new List<LineString>();
                foreach (Path path in ((PolylineN)g).PathArray ?? new Path[0])
                    lines.Add(factory.CreateLineString(Coordinates(path.PointArray)));
                return factory.CreateMultiLineString(lines.ToArray());
            }
            if (g is PolygonN)
            {
                // Rings are sorted into shells and holes by where they lie, whatever their orientation.
                List<LinearRing> rings = new List<LinearRing>();
                foreach (Ring ring in ((PolygonN)g).RingArray ?? new Ring[0])
                    rings.Add(factory.CreateLinearRing(Closed(Coordinates(ring.PointArray))));
                rings.Sort((a, b) => factory.CreatePolygon(b).Area.CompareTo(factory.CreatePolygon(a).Area));
                List<List<LinearRing>> polygons = new List<List<LinearRing>>();
                foreach (LinearRing ring in rings)
                {
                    List<LinearRing> owner = polygons.Find(p => Inside(p[0], ring) && !p.GetRange(1, p.Count - 1).Exists(h => Inside(h, ring)));
                    if (owner != null)
                        owner.Add(ring);
                    else
                        polygons.Add(new List<LinearRing> { ring });
                }
                return factory.CreateMultiPolygon(polygons.ConvertAll(p => factory.CreatePolygon(p[0], p.GetRange(1, p.Count - 1).ToArray())).ToArray());
            }
            if (g is EnvelopeN)
            {
                EnvelopeN e = (EnvelopeN)g;
                return factory.ToGeometry(new Envelope(e.XMin, e.XMax, e.YMin, e.YMax));
            }
            throw new ArgumentException("Unsupported geometry: " + (g == null ? "null" : g.GetType().Name));
        }

        /// <summary>A geometry as the SOAP geometry of the asked kind (a point, multipoint, polyline or polygon).</summary>
        public static Geometry FromNts(Nts.Geometry g, esriGeometryType type, SpatialReference sr)
        {
            switch (type)
            {
                case esriGeometryType.esriGeometryPoint:
                    return g.IsEmpty ? new PointN { X = double.NaN, Y = double.NaN, SpatialReference = sr } : Point(g.Coordinate, sr);
                case esriGeometryType.esriGeometryMultipoint:
                    return new MultipointN { PointArray = Points(g.Coordinates, sr), SpatialReference = sr };
                case esriGeometryType.esriGeometryPolyline:
                    List<Path> paths = new List<Path>();
                    for (int i = 0; i < g.NumGeometries; i++)
                        if (g.GetGeometryN(i) is LineString)
                            paths.Add(new Path { PointArray = Points(g.GetGeometryN(i).Coordinates, sr) });
                    return new PolylineN { PathArray = paths.ToArray(), SpatialReference = sr };
                default:
                    List<Ring> rings = new List<Ring>();
                    for (int i = 0; i < g.NumGeometries; i++)
                    {
                        Polygon polygon = g.GetGeometryN(i) as Polygon;
                        if (polygon == null)
                            continue;
                        rings.Add(new Ring { PointArray = Points(Oriented(polygon.Shell, true), sr) });
                        foreach (LinearRing hole in polygon.Holes)
                            rings.Add(new Ring { PointArray = Points(Oriented(hole, false), sr) });
                    }
                    return new PolygonN { RingArray = rings.ToArray(), SpatialReference = sr };
            }
        }

        public static esriGeometryType TypeOf(Geometry g)
        {
            return g is PointN ? esriGeometryType.esriGeometryPoint : g is MultipointN ? esriGeometryType.esriGeometryMultipoint :
                g is PolylineN ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPolygon;
        }

        /// <summary>The geometry with each coordinate pair mapped (an envelope stays an envelope of its mapped corners).</summary>
        public static Geometry Map(Geometry g, Func<double[], double[]> map, SpatialReference sr)
        {
            Func<Point[], Point[]> points = array => Array.ConvertAll(array ?? new Point[0], p => (Point)MapPoint((PointN)p, map, sr));
            if (g is PointN)
                return MapPoint((PointN)g, map, sr);
            if (g is MultipointN)
                return new MultipointN { PointArray = points(((MultipointN)g).PointArray), SpatialReference = sr };
            if (g is PolylineN)
                return new PolylineN { PathArray = Array.ConvertAll(((PolylineN)g).PathArray ?? new Path[0], p => new Path { PointArray = points(p.PointArray) }), SpatialReference = sr };
            if (g is PolygonN)
                return new PolygonN { RingArray = Array.ConvertAll(((PolygonN)g).RingArray ?? new Ring[0], r => new Ring { PointArray = points(r.PointArray) }), SpatialReference = sr };
            EnvelopeN e = (EnvelopeN)g;
            double[] min = map(new[] { e.XMin, e.YMin }), max = map(new[] { e.XMax, e.YMax });
            return new EnvelopeN { XMin = min[0], YMin = min[1], XMax = max[0], YMax = max[1], SpatialReference = sr };
        }

        /// <summary>A geometry of the engine with its coordinates projected between two well-known ids.</summary>
        public static Nts.Geometry Project(Nts.Geometry g, int from, int to)
        {
            if (from == to)
                return g;
            Nts.Geometry copy = g.Copy();
            copy.Apply(new ProjectFilter(from, to));
            copy.GeometryChanged();
            return copy;
        }

        private class ProjectFilter : ICoordinateSequenceFilter
        {
            private readonly int from, to;

            public ProjectFilter(int from, int to)
            {
                this.from = from;
                this.to = to;
            }

            public void Filter(CoordinateSequence seq, int i)
            {
                double[] xy = SpatialReferences.Project(new[] { seq.GetX(i), seq.GetY(i) }, from, to);
                seq.SetX(i, xy[0]);
                seq.SetY(i, xy[1]);
            }

            public bool Done { get { return false; } }
            public bool GeometryChanged { get { return true; } }
        }

        private static bool Inside(LinearRing outer, LinearRing ring)
        {
            return factory.CreatePolygon(outer).Covers(ring.StartPoint);
        }

        private static PointN MapPoint(PointN p, Func<double[], double[]> map, SpatialReference sr)
        {
            double[] xy = map(new[] { p.X, p.Y });
            return new PointN { X = xy[0], Y = xy[1], SpatialReference = sr };
        }

        private static Coordinate[] Oriented(LineString ring, bool clockwise)
        {
            Coordinate[] coordinates = ring.Coordinates;
            if (NetTopologySuite.Algorithm.Orientation.IsCCW(coordinates) == clockwise)
                Array.Reverse(coordinates);
            return coordinates;
        }

        private static Coordinate Coordinate(PointN p)
        {
            return new Coordinate(p.X, p.Y);
        }

        private static Coordinate[] Coordinates(Point[] points)
        {
            return Array.ConvertAll(points ?? new Point[0], p => Coordinate((PointN)p));
        }

        private static Coordinate[] Closed(Coordinate[] coordinates)
        {
            if (coordinates.Length > 0 && !coordinates[0].Equals2D(coordinates[coordinates.Length - 1]))
            {
                Array.Resize(ref coordinates, coordinates.Length + 1);
                coordinates[coordinates.Length - 1] = coordinates[0].Copy();
            }
            return coordinates;
        }

        private static PointN Point(Coordinate c, SpatialReference sr)
        {
            return new PointN { X = c.X, Y = c.Y, SpatialReference = sr };
        }

        private static Point[] Points(Coordinate[] coordinates, SpatialReference sr)
        {
            return Array.ConvertAll(coordinates, c => (Point)Point(c, sr));
        }
    }
}
