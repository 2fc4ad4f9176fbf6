/*
 * Produces the layer-file download. CreateLayerFile builds, inside a server context, a globe
 * server layer that points back at this service's SOAP URL. It saves that layer as a temporary
 * .lyr file in the service's output directory and reads the bytes back through the same context.
 * WriteResponse then sends those bytes as an attachment. Subclasses change only LayerName, which
 * names both the layer and the file, and any failure becomes a 500 RestException.
 */
using System;
using System.Net;

using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.GISClient;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  /// <summary>
  /// Serves the globe service as a downloadable globe layer file (f=lyr). The file is built on the
  /// GIS server inside a context on the service, saved to its output directory and read back.
  /// </summary>
  class GlobeServerArcGlobeFormatter : ResponseFormatter
  {
    private GlobeServerRequestHandler handler;

    public GlobeServerArcGlobeFormatter(GlobeServerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    /// <summary>
    /// The name of the layer in the file, which also names the file.
    /// </summary>
    protected virtual string LayerName
    {
      get { return handler.ServiceName.Replace('/', '_'); }
    }

    protected override void WriteResponse()
    {
      try
      {
        byte[] contents = CreateLayerFile();
        // Slashes and spaces become underscores; for example, "Folder/My Globe" gives
        // "Folder_My_Globe.lyr".
        string filename = LayerName.Replace('/', '_').Replace(' ', '_') + ".lyr";
        Context.Response.OutputStream.Write(contents, 0, contents.Length);
        Context.Response.ContentType = "application/octet-stream";
        Context.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}\"", filename));
      }
      catch (Exception e)
      {
        string msg = string.Format(GetString("Rest_UnableToCreateLayerFile"), LayerName, handler.ServiceName);
        Logger.Error(msg, e);
        // Every exception, including a RestException thrown by CreateLayerFile, is wrapped in a
        // new 500 error that names the layer and the service.
        throw new RestException(msg, e, HttpStatusCode.InternalServerError);
      }
    }

    private byte[] CreateLayerFile()
    {
      string outputDir = handler.GlobeServiceInfo.OutputDir;
      // The layer file is saved into this directory, so without it there is nowhere to write the
      // file.
      if (string.IsNullOrEmpty(outputDir))
        throw new RestException(GetString("Rest_OutputDirectoryIsNull"), null, HttpStatusCode.InternalServerError);

      using (AGSServerConnection connection = new AGSServerConnection(handler.RestConfig.GISServer.ServerName, handler.Identity, true))
      {
        IServerContext context = connection.ServerObjectManager.CreateServerContext(handler.ServiceName, Constants.GlobeServer);
        try
        {
          IPropertySet properties = (IPropertySet)context.CreateObject("esriSystem.PropertySet.1");
          properties.SetProperty("url", handler.SoapUrl);
          // ANONYMOUS is true exactly when REST security is disabled in the application config.
          properties.SetProperty("ANONYMOUS", !handler.RestAppConfig.SecurityEnabled);
          AGSServerConnectionName connectionName = (AGSServerConnectionName)context.CreateObject("esriGISClient.AGSServerConnectionName.1");
          connectionName.ConnectionProperties = properties;

          IAGSServerObjectName objectName = (IAGSServerObjectName)context.CreateObject("esriGISClient.AGSServerObjectName.1");
          objectName.AGSServerConnectionName = connectionName;
          objectName.Name = handler.ServiceName;
          objectName.Type = Constants.GlobeServer;

          IDataLayer globeLayer = (IDataLayer)context.CreateObject("esriGlobeCore.GlobeServerLayer.1");
          globeLayer.DataSourceName = (IName)objectName;
          ((ILayer)globeLayer).Name = LayerName;

          // The tick count makes the temporary name differ between requests for the same layer;
          // for the layer "My Globe" the name is _ags_lyr_My_Globe_ followed by the tick count.
          string tempFile = string.Format("{0}/_ags_lyr_{1}_{2}.lyr", outputDir, LayerName.Replace(' ', '_'), DateTime.Now.Ticks);
          ILayerFile layerFile = (ILayerFile)context.CreateObject("esriCarto.LayerFile.1");
          layerFile.New(tempFile);
          layerFile.ReplaceContents((ILayer)globeLayer);
          layerFile.Save();
          layerFile.Close();

          IMemoryBlobStream blob = (IMemoryBlobStream)context.CreateObject("esriSystem.MemoryBlobStream.1");
          // The saved file is read back through an object created in the same server context, so
          // the path is opened on the same side where it was written.
          blob.LoadFromFile(tempFile);
          byte[] buffer = new byte[blob.Size];
          uint read;
          // RemoteRead writes the blob's bytes into buffer starting at its first element, and the
          // number of bytes read comes back in read.
          blob.RemoteRead(out buffer[0], blob.Size, out read);
          return buffer;
        }
        finally
        {
          // Released in finally, so the server context is returned even when building, saving or
          // reading the file throws.
          context.ReleaseContext();
        }
      }
    }
  }
}
