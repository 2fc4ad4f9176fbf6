/*
 * Serves a single replica of a geodata service. The base handler loads the service info, and the
 * Replica property picks the replica whose name matches the one given to the constructor. The
 * chosen formatter then reads this handler to write HTML or JSON.
 */
using System.Web;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
  using ADF = ESRI.ArcGIS.ADF.ArcGISServer;
  /// <summary>
  /// Handles the geodata replica service request for the RESTful API.
  /// </summary>
  internal class GeoDataReplicaRequestHandler : GeoDataServerRequestHandler
  {
    private string replicaName;
    private ADF.GPReplica replica;

    public GeoDataReplicaRequestHandler(HttpContext context,
                                        string folder, string serviceName, string replicaName)
      : base(context, folder, serviceName)
    {
      this.replicaName = replicaName;
    }

    public string ReplicaName
    {
      get { return replicaName; }
    }

    public ADF.GPReplica Replica
    {
      get
      {
        // Lazy lookup by exact, case-sensitive name. A hit is kept in the field. If nothing
        // matches, or the service lists no replicas, the field stays null and the search runs
        // again on the next read.
        if ( replica == null && this.GeoDataServiceInfo != null && this.GeoDataServiceInfo.Replicas != null )
        {
          foreach ( ADF.GPReplica gpReplica in this.GeoDataServiceInfo.Replicas )
          {
            if ( gpReplica.Name == replicaName )
            {
              replica = gpReplica;
              break;
            }
          }
        }
        return replica;
      }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch ( Format )
      {
        case "html" : return new GeoDataReplicaHtmlFormatter(this);
        case "json" : return new GeoDataReplicaJsonFormatter(this);
      }
      // Any format other than html or json still gets an HTML page, which carries the
      // invalid-format exception.
      return new GeoDataReplicaHtmlFormatter(this)
             { RestException = RestUtils.GetInvalidFormatException() };
    }

    public override string HelpPage
    {
      get
      {
        return RestConfig.Help.GeoDataService.GeoDataReplica;
      }
    }
  }
}
