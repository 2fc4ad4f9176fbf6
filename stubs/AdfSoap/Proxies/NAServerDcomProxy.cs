// Stand-in for the maker's DCOM proxy of network analysis services (NAServerDcomProxy): the network analysis layers,
// the network's description and the default solver parameters. The stand-in has no networks yet: its operations
// fail as a SOAP fault.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class NAServerDcomProxy : ServiceProxy
    {
        public NAServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext, "MapServer") { }

        public string[] GetNALayerNames(esriNAServerLayerType layerType) { throw NotRun(); }

        public NAServerNetworkDescription GetNetworkDescription(string layerName) { throw NotRun(); }

        public NAServerSolverParams GetSolverParameters(string layerName) { throw NotRun(); }
    }
}
