/*
 * Collects a geodata service's details in one pass at construction. It connects to the host with
 * the given identity, opens a GeoDataServer server context and a DCOM proxy on it, and copies the
 * values into fields that the read-only properties expose. Versions, replicas and the default
 * working version are fetched only for a remote database workspace; for any other workspace type
 * they stay null. The extension list and the description are each fetched in their own try block.
 * A failure there leaves an empty list or a null description instead of failing the whole object.
 */
using System.Collections.Specialized;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
  using ADF = ESRI.ArcGIS.ADF.ArcGISServer;
  /// <summary>
  /// Stores information about a geodata service. The information is obtained from the ArcGIS server via .NET ADF.
  /// </summary>
  internal class GeoDataServiceInfo
  {
    private ADF.esriWorkspaceType workspaceType;
    private string defaultWorkingVersion;
    private ADF.GPVersionInfo[] versions;
    private ADF.GPReplica[] replicas;
    private string description;
    /// <summary>
    /// Starts empty so Extensions is never null, even if the server call below fails.
    /// </summary>
    private List<string> extensions = new List<string>();

    public GeoDataServiceInfo(string host, string serviceName, ESRI.ArcGIS.ADF.Identity identity)
    {
      AGSServerConnection conn = new AGSServerConnection(host, identity, true);
      IServerContext context = conn.ServerObjectManager.CreateServerContext(serviceName, "GeoDataServer");
      using ( ADF.GeoDataServerDcomProxy proxy = new ADF.GeoDataServerDcomProxy(context, true) )
      {
        // workspace properties
        this.workspaceType = proxy.GetWrappedWorkspaceType();
        // Callers such as the replica lookup must allow for these three being null on other
        // workspace types.
        if ( workspaceType == ADF.esriWorkspaceType.esriRemoteDatabaseWorkspace )
        {
          defaultWorkingVersion = proxy.GetDefaultWorkingVersion();
          versions = proxy.GetVersions();
          replicas = proxy.GetReplicas();
        }
        // supported extensions
        try
        {
          StringCollection exts = conn.GetExtensionsForServerObject(serviceName, "GeoDataServer");
          foreach ( string ext in exts )
          {
            extensions.Add(ext);
          }
        }
        catch { /*ignore error if can't get the list*/}
        // service's description
        try
        {
          description = conn.ServerObjectManager.GetConfigurationInfo(serviceName, "GeoDataServer").Description;
        }
        catch { /*ignore error if can't get description*/ }
      }
    }

    public ADF.esriWorkspaceType WorkspaceType
    {
      get { return this.workspaceType; }
    }

    public string DefaultWorkingVersion
    {
      get { return this.defaultWorkingVersion; }
    }

    public ADF.GPVersionInfo[] Versions
    {
      get { return this.versions; }
    }

    public ADF.GPReplica[] Replicas
    {
      get { return this.replicas; }
    }

    public string Description
    {
      get { return this.description; }
    }

    public List<string> Extensions
    {
      get { return this.extensions; }
    }
  }
}
