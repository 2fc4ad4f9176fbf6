/*
 * Fetches a network analysis layer's network description and solver parameters once, in the
 * constructor, and exposes them read-only. It connects to the host, creates a server context for
 * the named MapServer service and makes both calls through a DCOM proxy, which is disposed
 * afterwards. A failure to connect or in either call is raised from the constructor.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.NAServer
{
  class NAServiceLayerInfo
  {
    private ESRI.ArcGIS.ADF.ArcGISServer.NAServerNetworkDescription _description;
    private ESRI.ArcGIS.ADF.ArcGISServer.NAServerSolverParams _solverParams;

    public NAServiceLayerInfo(string host, string serviceName, string layerName, ADF.Identity identity)
    {
      AGSServerConnection connection = new AGSServerConnection(host, identity, true);
      IServerContext naContext = connection.ServerObjectManager.CreateServerContext(serviceName, "MapServer");

      using (NAServerDcomProxy proxy = new NAServerDcomProxy(naContext, true))
      {
        _description = proxy.GetNetworkDescription(layerName);
        _solverParams = proxy.GetSolverParameters(layerName);
      }
    }

    public NAServerNetworkDescription Description
    {
      get 
      { 
        return _description;
      }
    }

    public NAServerSolverParams SolverParams
    {
      get 
      { 
        return _solverParams;
      }
    }
  }

}
