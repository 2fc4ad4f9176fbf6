// Stand-in for the maker's DCOM proxy of geodata services (GeoDataServerDcomProxy): the geodatabase's versions and
// replicas. The stand-in has no geodatabases yet: its operations fail as a SOAP fault.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeoDataServerDcomProxy : ServiceProxy
    {
        public GeoDataServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext, "GeoDataServer") { }

        public esriWorkspaceType GetWrappedWorkspaceType() { throw NotRun(); }

        public string GetDefaultWorkingVersion() { throw NotRun(); }

        public GPVersionInfo[] GetVersions() { throw NotRun(); }

        public GPReplica[] GetReplicas() { throw NotRun(); }
    }
}
