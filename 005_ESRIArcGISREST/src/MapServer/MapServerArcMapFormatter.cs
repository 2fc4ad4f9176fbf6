/*
 * Builds an ArcMap layer file (.lyr) for the map service on the GIS server and streams its bytes
 * back as an attachment. CreateLayerFile first checks the handler's SOAP URL and the service's
 * output directory, and picks a document version from the optional "v" request parameter. It then
 * opens a server connection and a server context, builds a map server layer that points at the
 * service, and saves it through a LayerFile to a temporary file. That file is read back into a
 * byte array. WriteResponse writes those bytes with download headers. On a RestException it
 * records the message in Errors and falls back to the inherited HTML page instead.
 */
using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.GISClient;

namespace ESRI.ArcGIS.REST.MapServer
{
    class MapServerArcMapFormatter : MapServerHtmlFormatter
    {
        private MapServerRequestHandler handler;

        public MapServerArcMapFormatter(MapServerRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }
        
        protected override void WriteResponse()
        {
            // Attempt to create and return the layer file.

            try
            {
                // The whole file is built in memory first, so if this throws, nothing has been
                // written to the output stream yet.
                byte[] layerFileContents = CreateLayerFile();

                // For example, "Folder/My Map" becomes "Folder_My_Map.lyr".
                string layerFileName = handler.MapServiceName.Replace('/', '_').Replace(' ', '_') + ".lyr";

                Context.Response.OutputStream.Write(layerFileContents, 0, layerFileContents.Length);
                Context.Response.ContentType = "application/octet-stream";
                Context.Response.AddHeader("Content-Disposition",
                    String.Format("attachment; filename=\"{0}\"", layerFileName));          
            }
            catch(RestException e)
            {
                // The detailed message goes into Errors, while a wrapping RestException with
                // status 500 is stored for the HTML page.
                Errors.Add(e.Message);

                string message = String.Format(
                    GetString("Rest_UnableToCreateLayerFile"),
                    handler.MapName, handler.MapServiceName);

                RestException = new RestException(
                    message, e, System.Net.HttpStatusCode.InternalServerError);
                
                // The inherited HTML formatter renders the response. Its WriteBody returns early
                // because Errors now holds an entry, so no service details are written.
                base.WriteResponse();
                return;
            }
        }

        private byte[] CreateLayerFile()
        {
            byte[] layerBuffer = null;

            IServerContext serverContext = null;

            string soapUrl = handler.SoapUrl;
            // Validation failures throw before any server connection is opened, and WriteResponse
            // catches them like any other RestException.
            if( soapUrl == null )
            {
                throw new RestException(GetString("Rest_SoapUrlIsNull"), null, System.Net.HttpStatusCode.InternalServerError);
            }

            string outputDir = handler.MapServiceInfo.MapInfo.OutputDir;
            // An empty string counts as missing, just like null.
            bool validOutputDir = (outputDir != null) && (outputDir.Length >= 1);
            if( !validOutputDir )
            {
                throw new RestException(GetString("Rest_OutputDirectoryIsNull"), null, System.Net.HttpStatusCode.InternalServerError);
            }

            // Without a "v" parameter the file is written as a 9.3 document. Only the exact
            // trimmed strings 9.3, 9.2, 9.0 and 8.3 are accepted, so " 9.2 " works but "9.20"
            // throws.
            esriArcGISVersion esriVer = esriArcGISVersion.esriArcGISVersion93;
            string version = RestUtils.GetParamIgnoreCase("v", Context.Request);
            if (!String.IsNullOrEmpty(version))
            {
                version = version.Trim();
                if (version == "9.3")
                {
                    esriVer = esriArcGISVersion.esriArcGISVersion93;
                }
                else if (version == "9.2")
                {
                    esriVer = esriArcGISVersion.esriArcGISVersion92;
                }
                else if (version == "9.0")
                {
                    esriVer = esriArcGISVersion.esriArcGISVersion90;
                }
                else if (version == "8.3")
                {
                    esriVer = esriArcGISVersion.esriArcGISVersion83;
                }
                else
                {
                    throw new RestException(
                        string.Format(GetString("Rest_LayerFileVersionNotSupported"), version), null, System.Net.HttpStatusCode.InternalServerError);
                }
            }
            string name = handler.MapServiceName;
            string agsHost = handler.RestAppConfig.RestConfig.GISServer.ServerName;
            Identity identity = RestUtils.GetIdentity();

            // The connection is disposed at the end of the using block, after the finally clause
            // has released the server context.
            using (AGSServerConnection serverConnection = new AGSServerConnection(agsHost, identity, true))
            {
                try
                {
                    string mapName = handler.MapName;

                    // All ArcObjects created below live inside this server context.
                    serverContext = serverConnection.ServerObjectManager.CreateServerContext(name, Constants.MapServer.ToString());

                    AGSServerConnectionName serverConnectionName = (AGSServerConnectionName)serverContext.CreateObject("esriGISClient.AGSServerConnectionName.1");
                    // The property set describes the connection stored in the saved layer: the
                    // SOAP URL, the default map name under MapNameFor92, and the ANONYMOUS flag.
                    IPropertySet propertySet = (IPropertySet)serverContext.CreateObject("esriSystem.PropertySet.1");
                    propertySet.SetProperty("url", soapUrl);

                    // Since ArcGIS 9.3 layer files do not include map names, send the mapname in a separate property
                    propertySet.SetProperty("MapNameFor92", handler.MapServiceInfo.DefaultMapName);

                    // ANONYMOUS is false only when security is enabled and the service does not
                    // allow KML; in every other case it is true.
                    if (handler.RestAppConfig.SecurityEnabled && !handler.MapServiceInfo.AllowKml) {
                        propertySet.SetProperty("ANONYMOUS", false);
                    } else {
                        propertySet.SetProperty("ANONYMOUS", true);
                    }

                    serverConnectionName.ConnectionProperties = propertySet;

                    IAGSServerObjectName agsServerObjectName = (IAGSServerObjectName)serverContext.CreateObject("esriGISClient.AGSServerObjectName.1");
                    agsServerObjectName.AGSServerConnectionName = (IAGSServerConnectionName)serverConnectionName;
                    agsServerObjectName.Name = name;
                    agsServerObjectName.Type = Constants.MapServer.ToString();

                    AGSServerConnectionFactory factory = (AGSServerConnectionFactory)serverContext.CreateObject("esriGISClient.AGSServerConnectionFactory.1");

                    // The layer's data source is the server object name built above, which carries
                    // the connection name plus the service name and type.
                    IDataLayer agsServerLayer = (IDataLayer)serverContext.CreateObject("esriCarto.MapServerLayer.1");
                    agsServerLayer.DataSourceName = (IName)agsServerObjectName;

                    // The as-casts with null checks set the layer name and the document version
                    // only when the object supports ILayer or IDocumentVersion.
                    object o = agsServerLayer as ILayer;
                    if (o != null)
                    {
                        ((ILayer)o).Name = handler.MapServiceName.Replace('/', '_');
                    }

                    LayerFile layerFile = (LayerFile)serverContext.CreateObject("esriCarto.LayerFile.1");
                    object layerFileVersion = layerFile as IDocumentVersion;
                    if (layerFileVersion != null)
                    {
                        ((IDocumentVersion)layerFileVersion).DocumentVersion = esriVer;
                    }

                    // With output directory "d:/out" and map "My Map", the path is
                    // "d:/out/_ags_lyr_My_Map_" followed by the current tick count and ".lyr". The
                    // tick count makes names differ between requests made at different instants.
                    string tempFile = outputDir +
                        "/_ags_lyr_" + 
                        mapName.Replace(' ', '_') + "_" +
                        DateTime.Now.Ticks + 
                        ".lyr";

                    ((ILayerFile)layerFile).New(tempFile);
                    ((ILayerFile)layerFile).ReplaceContents((ILayer)agsServerLayer);
                    ((ILayerFile)layerFile).Save();
                    ((ILayerFile)layerFile).Close();

                    // The file has already been created, filled with the single layer, saved and
                    // closed. It is now loaded into a memory blob stream and copied into a buffer
                    // sized to the stream.
                    MemoryBlobStream layerBlobStream = (MemoryBlobStream)serverContext.CreateObject("esriSystem.MemoryBlobStream.1");
                    ((IMemoryBlobStream)layerBlobStream).LoadFromFile(tempFile);
                    layerBuffer = new byte[((IMemoryBlobStream)layerBlobStream).Size];
                    uint cBytesRead = 0;
                    ((IMemoryBlobStream)layerBlobStream).RemoteRead(out layerBuffer[0], ((IMemoryBlobStream)layerBlobStream).Size, out cBytesRead);
                    serverContext.ReleaseContext();
                }
                catch(Exception e)
                {
                    // Any failure inside the server work, including a cast to an unsupported
                    // interface, is logged and rethrown as a RestException with status 500, which
                    // WriteResponse catches.
                    string error = String.Format(
                        GetString("Rest_UnableToCreateLayerFile"),
                        handler.MapName, handler.MapServiceName);

                    Logger.Error(error, e);
                    throw new RestException(error, e, System.Net.HttpStatusCode.InternalServerError);
                }
                finally
                {
                    // serverContext stays null when CreateServerContext itself failed, and then
                    // there is nothing to release.
                    if (serverContext != null)
                    {
                        serverContext.ReleaseContext();
                    }
                }
            }

            return layerBuffer;
        }
    }
}
