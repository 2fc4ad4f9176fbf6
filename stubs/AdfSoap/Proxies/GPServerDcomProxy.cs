// Stand-in for the maker's DCOM proxy of geoprocessing services (GPServerDcomProxy): the service's tasks and how it
// runs them. The stand-in has no tasks yet: its operations fail as a SOAP fault.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GPServerDcomProxy : ServiceProxy
    {
        public GPServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext, "GPServer") { }

        public GPToolInfo[] GetTaskInfos() { throw NotRun(); }

        public esriExecutionType GetExecutionType() { throw NotRun(); }

        public string GetResultMapServerName() { throw NotRun(); }
    }
}
