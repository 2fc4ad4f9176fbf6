using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.Catalog
{
  /// <summary>
  /// A folder of the GIS server's catalog ("/" is the root): its child folders, its services, and
  /// which folders must be reached over SSL. Read from the server's catalog as the configured
  /// identity; with user info ("user;role1,role2") only what those roles may use is kept.
  /// </summary>
  internal class Folder
  {
    private string name;
    private bool requireSSL;
    private List<string> sslFolders = new List<string>();
    private List<string> folders = new List<string>();
    private List<ServiceInfo> services = new List<ServiceInfo>();

    public Folder(string name)
    {
      this.name = name;
    }

    public string Name
    {
      get { return name; }
    }

    public bool RequireSSL
    {
      get { return requireSSL; }
      set { requireSSL = value; }
    }

    public List<string> SSLFolders
    {
      get { return sslFolders; }
    }

    public List<string> Folders
    {
      get { return folders; }
    }

    public List<ServiceInfo> Services
    {
      get { return services; }
    }

    public static Folder CreateFolder(string name, string serverName, string identityString)
    {
      return CreateFolder(name, serverName, identityString, null);
    }

    /// <summary>
    /// Reads a folder from the server's catalog; throws when the folder does not exist or the
    /// server cannot be reached.
    /// </summary>
    public static Folder CreateFolder(string name, string serverName, string identityString, string userInfo)
    {
      Identity identity = Identity.FromString(identityString);
      string catalogName = name == "/" ? "" : name;
      Folder folder = new Folder(name);

      IPermissionsManager permissions = null;
      string roles = null;
      AGSServerConnection connection = null;
      if (userInfo != null)
      {
        int separator = userInfo.IndexOf(';');
        roles = separator < 0 ? "?" : userInfo.Substring(separator + 1);
        if (String.IsNullOrEmpty(roles))
          roles = "@";
        connection = new AGSServerConnection(serverName, identity, true);
        permissions = connection.ServerObjectManager as IPermissionsManager;
      }

      try
      {
        using (ADF.ArcGISServer.Catalog catalog = ADF.ArcGISServer.Catalog.Create(serverName, identity))
        {
          folder.sslFolders.AddRange(catalog.GetSSLFolders());
          folder.requireSSL = folder.sslFolders.Contains(catalogName);
          foreach (ADF.ArcGISServer.ServiceDescription service in catalog.GetServiceDescriptions(catalogName))
          {
            if (permissions == null || permissions.CheckPermission(roles, service.Name + "." + service.Type, "*"))
              folder.services.Add(new ServiceInfo(service.Name, service.Type, service.Description));
          }
          if (catalogName.Length == 0)
          {
            foreach (string child in catalog.GetFolders())
            {
              if (permissions == null || permissions.CheckPermission(roles, child, "*")
                  || permissions.CheckForDescendentsWithDifferentPermissions(roles, child, "*"))
                folder.folders.Add(child);
            }
          }
        }
      }
      finally
      {
        if (connection != null)
          connection.Dispose();
      }
      return folder;
    }
  }
}
