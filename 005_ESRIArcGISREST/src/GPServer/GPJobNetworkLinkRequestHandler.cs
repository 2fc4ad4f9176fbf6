/*
 * Serves a geoprocessing job as a network link, naming the output after the tool's display name
 * with spaces and slashes turned to underscores (e.g. "Buffer Points/Lines" becomes
 * "Buffer_Points_Lines"), or "results" when no display name exists.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;


using ESRI.ArcGIS.REST.MapServer;
using ESRI.ArcGIS.REST.GPServer;


namespace ESRI.ArcGIS.REST.GPServer
{
    internal class GPJobNetworkLinkRequestHandler : GPJobRequestHandler
    {
        public GPJobNetworkLinkRequestHandler(HttpContext context, string folder, string GPServiceName, string taskName, string jobID)
            : base(context, folder, GPServiceName, taskName, jobID)
        {
        }

        protected override ResponseFormatter GetFormatter()
        {
            return new GPJobNetworkLinkFormatter(this, 
                string.IsNullOrEmpty(ToolInfo.DisplayName) ? "results" : ToolInfo.DisplayName.Replace(' ', '_').Replace('/', '_'));
        }
    }
}
