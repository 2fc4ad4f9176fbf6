// Stand-in for the maker's DCOM proxy of globe services (GlobeServerDcomProxy): the globe service's server object in
// a server context.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GlobeServerDcomProxy : GlobeServerProxy
    {
        public GlobeServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }
    }
}
