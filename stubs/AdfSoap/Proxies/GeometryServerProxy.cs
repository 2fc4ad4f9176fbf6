// Stand-in for the maker's SOAP proxy of geometry services (GeometryServerProxy): the geometry service's end
// point. The stand-in does not compute these operations yet: they fail as a SOAP fault.
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeometryServerProxy : ServiceProxy
    {
        protected GeometryServerProxy(string serviceName) : base(serviceName, "GeometryServer") { }

        public static GeometryServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GeometryServerProxy(serviceName);
        }

        public Geometry[] Project(SpatialReference inSpatialReference, SpatialReference outSpatialReference, bool transformForward,
            object transformation, EnvelopeN extent, Geometry[] geometries) { throw NotRun(); }

        public Geometry[] Simplify(SpatialReference spatialReference, Geometry[] geometries) { throw NotRun(); }

        public Geometry[] Buffer(SpatialReference inSpatialReference, SpatialReference bufferSpatialReference, SpatialReference outSpatialReference,
            double[] distances, Unit unit, bool unionResults, Geometry[] geometries) { throw NotRun(); }

        public double[] GetAreasAndLengths(SpatialReference spatialReference, PolygonN[] polygons, out double[] lengths) { throw NotRun(); }

        public double[] GetLengths(SpatialReference spatialReference, PolylineN[] polylines) { throw NotRun(); }

        public Point[] LabelPoints(SpatialReference spatialReference, PolygonN[] polygons) { throw NotRun(); }

        public RelationResult[] Relation(SpatialReference spatialReference, Geometry[] geometries1, Geometry[] geometries2,
            esriSpatialRelEnum relation, string relationParameter) { throw NotRun(); }

        public Unit FindUnitsByWKID(string authority, int wkid) { throw NotRun(); }
    }
}
