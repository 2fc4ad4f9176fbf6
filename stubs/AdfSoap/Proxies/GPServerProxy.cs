// Stand-in for the maker's SOAP proxy of geoprocessing services (GPServerProxy): the geoprocessing service's end
// point. The stand-in does not run tasks yet: its operations fail as a SOAP fault.
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GPServerProxy : ServiceProxy
    {
        protected GPServerProxy(string serviceName) : base(serviceName, "GPServer") { }

        public static GPServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GPServerProxy(serviceName);
        }

        public string SubmitJob(string toolName, GPValue[] values, GPResultOptions options, PropertySet environment) { throw NotRun(); }

        public GPResult Execute(string toolName, GPValue[] values, GPResultOptions options, PropertySet environment) { throw NotRun(); }

        public esriJobStatus GetJobStatus(string jobID) { throw NotRun(); }

        public JobMessage[] GetJobMessages(string jobID) { throw NotRun(); }

        public GPResult GetJobResult(string jobID, string[] outputParameterNames, GPResultOptions options) { throw NotRun(); }

        public GPValue[] GetJobInputValues(string jobID, string[] inputParameterNames) { throw NotRun(); }
    }
}
