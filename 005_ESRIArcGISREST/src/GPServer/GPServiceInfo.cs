/*
 * Connects to an ArcGIS Server host and opens a server context for the named GPServer service. The
 * constructor then reads the service's tasks, result map server name, execution type, description
 * and anonymous-token KML setting, all at once. The properties make no further server calls and
 * only return these cached values, so a new instance is needed to see any change on the server.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    class GPServiceInfo
    {
        List<GPToolInfo> tasks = new List<GPToolInfo>();

        private esriExecutionType executionType;
        private string resultMapServer;
        private string description;
        private bool allowKml = true;

        public GPServiceInfo(string host, string serviceName, Identity identity)
        {
            AGSServerConnection conn = new AGSServerConnection(host, identity, true);
            var gpContext = conn.ServerObjectManager.CreateServerContext(serviceName, "GPServer");
            using (var gpProxy = new GPServerDcomProxy(gpContext, true))
            {
                var gpTasks = gpProxy.GetTaskInfos();

                // When the proxy returns no task array, the list stays empty and is never null, so
                // callers can enumerate Tasks without a check.
                if (gpTasks != null)
                {
                    tasks.AddRange(gpTasks);
                }

                resultMapServer = gpProxy.GetResultMapServerName();
                // A missing result map server name is stored as an empty string, so
                // ResultMapServerName never returns null.
                if (resultMapServer == null)
                    resultMapServer = "";

                executionType = gpProxy.GetExecutionType();

                // Any failure to read the configuration is swallowed, and Description then stays
                // null instead of aborting the whole lookup.
                try
                {
                    description = conn.ServerObjectManager.GetConfigurationInfo(serviceName, "GPServer").Description;
                }
                catch
                {}
 
                // This overwrites the default of true with whatever the server connection reports.
                allowKml = RestUtils.IsAnonymousTokenAccessAllowed(conn);
            }
        }

        public List<GPToolInfo> Tasks
        {
            get { return tasks; }
        }

        public string ResultMapServerName
        {
            get { return resultMapServer; }
        }

        public esriExecutionType ExecutionType
        {
            get { return executionType; }
        }

        public string Description
        {
            get { return description; }
        }

        public bool AllowKml
        {
            get { return allowKml; }
        }
    }
}
