// Stand-in for the maker's SOAP proxy of network analysis services (NAServerProxy): the network service's end point
// (a map service with network analysis layers). The stand-in does not solve yet: solving fails as a SOAP fault.
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class NAServerProxy : ServiceProxy
    {
        protected NAServerProxy(string serviceName) : base(serviceName, "MapServer") { }

        public static NAServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new NAServerProxy(serviceName);
        }

        public NAServerSolverResults Solve(NAServerSolverParams solverParams) { throw NotRun(); }
    }
}
