// Stand-in for the maker's SOAP proxy of geocode services (GeocodeServerProxy): the geocode service's end point.
// The stand-in does not match addresses yet: its operations fail as a SOAP fault.
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeocodeServerProxy : ServiceProxy
    {
        protected GeocodeServerProxy(string serviceName) : base(serviceName, "GeocodeServer") { }

        public static GeocodeServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GeocodeServerProxy(serviceName);
        }

        public RecordSet FindAddressCandidates(PropertySet address, PropertySet propMods) { throw NotRun(); }

        public PropertySet ReverseGeocode(PointN location, bool returnIntersection, PropertySet propMods) { throw NotRun(); }
    }
}
