using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  /// <summary>
  /// What the REST pages show of a geometry service: its description. Building it opens a context on
  /// the service, so a missing or stopped service throws.
  /// </summary>
  internal class GeometryServiceInfo
  {
    private string description;

    public GeometryServiceInfo(string host, string serviceName, Identity identity)
    {
      using (AGSServerConnection connection = new AGSServerConnection(host, identity, true))
      {
        IServerContext context = connection.ServerObjectManager.CreateServerContext(serviceName, "GeometryServer");
        try
        {
          description = connection.ServerObjectManager.GetConfigurationInfo(serviceName, "GeometryServer").Description;
        }
        finally
        {
          context.ReleaseContext();
        }
      }
    }

    public string Description
    {
      get { return description; }
    }
  }
}
