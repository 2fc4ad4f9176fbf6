// Stand-in for the maker's SOAP proxy of geometry services (GeometryServerProxy): the geometry service's end point
// itself. It computes with the geometry engine (see Topology.cs): projection between the coordinate systems that
// SpatialReferences knows, simplify (a topologically correct copy), buffers, planar areas and lengths in the units of
// the spatial reference, label points inside polygons, and the spatial relations between two lists of geometries.
using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Union;
using GisServer;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeometryServerProxy : ServiceProxy
    {
        /// <summary>The linear units by well-known id, in meters.</summary>
        private static readonly Dictionary<int, double> linearUnits = new Dictionary<int, double>
        {
            { 9001, 1 }, { 9002, 0.3048 }, { 9003, 1200.0 / 3937 }, { 9030, 1852 }, { 9035, 1609.344 }, { 9036, 1000 },
            { 9093, 1609.344 }, { 9096, 0.9144 }, { 109005, 1 }, { 109006, 0.001 }, { 109007, 0.01 }, { 109008, 0.0254 }
        };

        protected GeometryServerProxy(string serviceName) : base(serviceName, "GeometryServer") { }

        public static GeometryServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GeometryServerProxy(serviceName);
        }

        public Geometry[] Project(SpatialReference inSpatialReference, SpatialReference outSpatialReference, bool transformForward,
            object transformation, EnvelopeN extent, Geometry[] geometries)
        {
            CheckService();
            int from = SpatialReferences.WkidOf(inSpatialReference, 0), to = SpatialReferences.WkidOf(outSpatialReference, 0);
            return Array.ConvertAll(geometries, g => Topology.Map(g, xy => SpatialReferences.Project(xy, from, to), outSpatialReference));
        }

        public Geometry[] Simplify(SpatialReference spatialReference, Geometry[] geometries)
        {
            CheckService();
            return Array.ConvertAll(geometries, g =>
            {
                Nts.Geometry simple = Topology.ToNts(g);
                if (g is PolygonN || g is EnvelopeN)
                    simple = GeometryFixer.Fix(simple);
                else if (g is PolylineN || g is MultipointN)
                    simple = simple.Union();
                return Topology.FromNts(simple, Topology.TypeOf(g), spatialReference);
            });
        }

        /// <summary>Buffers each geometry by each distance, in the buffer spatial reference (else the input one). A
        /// linear unit on a geographic reference buffers in web Mercator, the distance scaled to the latitude.</summary>
        public Geometry[] Buffer(SpatialReference inSpatialReference, SpatialReference bufferSpatialReference, SpatialReference outSpatialReference,
            double[] distances, Unit unit, bool unionResults, Geometry[] geometries)
        {
            CheckService();
            int inWkid = SpatialReferences.WkidOf(inSpatialReference, 4326);
            int bufferWkid = SpatialReferences.WkidOf(bufferSpatialReference, inWkid);
            int outWkid = SpatialReferences.WkidOf(outSpatialReference, inWkid);
            double metersPerUnit = unit is LinearUnit ? MetersOf(unit.WKID) : 0;
            List<Geometry> results = new List<Geometry>();
            foreach (double distance in distances)
            {
                List<Nts.Geometry> buffers = new List<Nts.Geometry>();
                foreach (Geometry g in geometries)
                {
                    Nts.Geometry buffer = BufferShape(Topology.Project(Topology.ToNts(g), inWkid, bufferWkid), bufferWkid, distance, metersPerUnit);
                    buffers.Add(Topology.Project(buffer, bufferWkid, outWkid));
                }
                if (unionResults)
                    buffers = new List<Nts.Geometry> { UnaryUnionOp.Union(buffers) };
                foreach (Nts.Geometry buffer in buffers)
                    results.Add(Topology.FromNts(buffer, esriGeometryType.esriGeometryPolygon, SpatialReferences.Create(outWkid)));
            }
            return results.ToArray();
        }

        /// <summary>A shape buffered in its spatial reference: by a distance in the reference's units, or with a
        /// linear unit (meters per unit &gt; 0) in meters; on a geographic reference that is done in web Mercator.</summary>
        internal static Nts.Geometry BufferShape(Nts.Geometry shape, int wkid, double distance, double metersPerUnit)
        {
            if (metersPerUnit <= 0)
                return shape.Buffer(distance);
            if (!(SpatialReferences.Create(wkid) is GeographicCoordinateSystem))
                return shape.Buffer(distance * metersPerUnit);
            double scale = 1 / Math.Cos(shape.Centroid.Y * Math.PI / 180);
            return Topology.Project(Topology.Project(shape, wkid, 102100).Buffer(distance * metersPerUnit * scale), 102100, wkid);
        }

        public double[] GetAreasAndLengths(SpatialReference spatialReference, PolygonN[] polygons, out double[] lengths)
        {
            CheckService();
            Nts.Geometry[] shapes = Array.ConvertAll(polygons, p => Topology.ToNts(p));
            lengths = Array.ConvertAll(shapes, s => s.Length);
            return Array.ConvertAll(shapes, s => s.Area);
        }

        public double[] GetLengths(SpatialReference spatialReference, PolylineN[] polylines)
        {
            CheckService();
            return Array.ConvertAll(polylines, p => Topology.ToNts(p).Length);
        }

        public Point[] LabelPoints(SpatialReference spatialReference, PolygonN[] polygons)
        {
            CheckService();
            return Array.ConvertAll(polygons, p => (Point)Topology.FromNts(Topology.ToNts(p).InteriorPoint, esriGeometryType.esriGeometryPoint, spatialReference));
        }

        /// <summary>The pairs (index in the first list, index in the second) whose geometries stand in the relation;
        /// for esriSpatialRelRelation the parameter's nine-character intersection pattern decides.</summary>
        public RelationResult[] Relation(SpatialReference spatialReference, Geometry[] geometries1, Geometry[] geometries2,
            esriSpatialRelEnum relation, string relationParameter)
        {
            CheckService();
            Nts.Geometry[] left = Array.ConvertAll(geometries1, g => Topology.ToNts(g)), right = Array.ConvertAll(geometries2, g => Topology.ToNts(g));
            string pattern = relationParameter ?? "";
            int quote = pattern.IndexOf('\'');
            if (quote >= 0)
                pattern = pattern.Substring(quote + 1, pattern.IndexOf('\'', quote + 1) - quote - 1);
            if (relation == esriSpatialRelEnum.esriSpatialRelRelation && pattern.Length != 9)
                throw Fault("The relation parameter has no nine-character intersection pattern: " + relationParameter);
            List<RelationResult> results = new List<RelationResult>();
            for (int i = 0; i < left.Length; i++)
                for (int j = 0; j < right.Length; j++)
                    if (Relates(left[i], right[j], relation, pattern))
                        results.Add(new RelationResult { leftIndex = i, rightIndex = j });
            return results.ToArray();
        }

        private static bool Relates(Nts.Geometry a, Nts.Geometry b, esriSpatialRelEnum relation, string pattern)
        {
            switch (relation)
            {
                case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
                case esriSpatialRelEnum.esriSpatialRelIndexIntersects: return a.EnvelopeInternal.Intersects(b.EnvelopeInternal);
                case esriSpatialRelEnum.esriSpatialRelTouches: return a.Touches(b);
                case esriSpatialRelEnum.esriSpatialRelOverlaps: return a.Overlaps(b);
                case esriSpatialRelEnum.esriSpatialRelCrosses: return a.Crosses(b);
                case esriSpatialRelEnum.esriSpatialRelWithin: return a.Within(b);
                case esriSpatialRelEnum.esriSpatialRelContains: return a.Contains(b);
                case esriSpatialRelEnum.esriSpatialRelRelation: return a.Relate(b, pattern);
                default: return a.Intersects(b);
            }
        }

        public Unit FindUnitsByWKID(string authority, int wkid)
        {
            CheckService();
            MetersOf(wkid);
            return new LinearUnit { WKID = wkid, WKIDSpecified = true };
        }

        private static double MetersOf(int wkid)
        {
            double meters;
            if (!linearUnits.TryGetValue(wkid, out meters))
                throw Fault("The GIS server does not know the linear unit " + wkid + ".");
            return meters;
        }

        /// <summary>The service must exist and be started, as for any call to its end point.</summary>
        private void CheckService()
        {
            ServiceConfiguration service = Service;
        }
    }
}
