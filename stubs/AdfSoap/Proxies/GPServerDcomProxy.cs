// Stand-in for the maker's DCOM proxy of geoprocessing services (GPServerDcomProxy): the tasks of the service's
// toolbox (see GPServerProxy) and the service's settings: its "ExecutionType" property (Synchronous or
// Asynchronous) and the map service that draws its results ("ResultMapServer").
using System;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GPServerDcomProxy : GPServerProxy
    {
        public GPServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }

        public GPToolInfo[] GetTaskInfos()
        {
            return Toolbox.Tools.ConvertAll(ToolInfo).ToArray();
        }

        public esriExecutionType GetExecutionType()
        {
            return (esriExecutionType)Enum.Parse(typeof(esriExecutionType), "esriExecutionType" + (Service.GetProperty("ExecutionType") ?? "Asynchronous"));
        }

        public string GetResultMapServerName()
        {
            return Service.GetProperty("ResultMapServer");
        }
    }
}
