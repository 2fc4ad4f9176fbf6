// Stand-in for the maker's DCOM proxy of geocode services (GeocodeServerDcomProxy): the locator's fields and
// properties. The stand-in has no locators yet: its operations fail as a SOAP fault.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeocodeServerDcomProxy : ServiceProxy
    {
        public GeocodeServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext, "GeocodeServer") { }

        public Fields GetAddressFields() { throw NotRun(); }

        public Fields GetCandidateFields(PropertySet propMods) { throw NotRun(); }

        public Fields GetIntersectionCandidateFields(PropertySet propMods) { throw NotRun(); }

        public PropertySet GetLocatorProperties() { throw NotRun(); }
    }
}
