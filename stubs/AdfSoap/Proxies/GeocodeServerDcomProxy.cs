// Stand-in for the maker's DCOM proxy of geocode services (GeocodeServerDcomProxy): the fields and properties of
// the service's locator (see GeocodeServerProxy). The locator has no intersection fields.
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeocodeServerDcomProxy : GeocodeServerProxy
    {
        public GeocodeServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }

        public Fields GetAddressFields()
        {
            return AddressFields(Locator);
        }

        public Fields GetCandidateFields(PropertySet propMods)
        {
            return CandidateFields(Locator);
        }

        public Fields GetIntersectionCandidateFields(PropertySet propMods)
        {
            throw Fault("The locator of '" + ServiceName + "' has no intersection connectors.");
        }

        public PropertySet GetLocatorProperties()
        {
            Locator locator = Locator;
            PropertySetProperty[] properties = locator.Properties.ConvertAll(p => new PropertySetProperty { Key = p.Name, Value = p.Value }).ToArray();
            return new PropertySet { PropertyArray = properties };
        }
    }
}
