// Stand-in for the maker's SOAP proxy of globe services (GlobeServerProxy): the globe service's end point. The
// stand-in has no globe documents yet: its operations fail as a SOAP fault.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GlobeServerProxy : ServiceProxy
    {
        protected GlobeServerProxy(string serviceName) : base(serviceName, "GlobeServer") { }

        protected GlobeServerProxy(IServerContext context) : base(context, "GlobeServer") { }

        public static GlobeServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GlobeServerProxy(serviceName);
        }

        public GlobeLayerInfo[] GetLayerInfos(int parentLayerID) { throw NotRun(); }
    }
}
