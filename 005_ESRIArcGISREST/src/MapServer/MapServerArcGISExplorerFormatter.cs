/*
 * Produces an ArcGIS Explorer document (.nmf) for the map service and sends it as a downloadable
 * attachment. WriteResponse derives the download file name from the service name. It then has
 * WriteNMF emit a fixed XML template through the inherited WriteLine, and sets the octet-stream
 * content type and the Content-Disposition header. The template is filled from the shared request
 * handler with the SOAP URL, the service name and the default map name. Any exception along the
 * way is rethrown as a RestException with status 500, carrying a localized message that names the
 * map and the service.
 */
using System;
using System.Text;

namespace ESRI.ArcGIS.REST.MapServer
{
    class MapServerArcGISExplorerFormatter : ResponseFormatter
    {
        /// <summary>
        /// The same handler passed to the base constructor, kept with its concrete type so SoapUrl,
        /// MapServiceName and MapServiceInfo are reachable.
        /// </summary>
        private MapServerRequestHandler handler;

        public MapServerArcGISExplorerFormatter(MapServerRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }

        #region Overridden members
        protected override void WriteResponse()
        {
            try
            {
                // Slashes and spaces become underscores, so a folder-qualified name forms one file
                // name: "Folder/My Map" gives "Folder_My_Map.nmf".
                string layerFileName = handler.MapServiceName.Replace('/', '_').Replace(' ', '_') + ".nmf";
                
                WriteNMF();
                Context.Response.ContentType = "application/octet-stream";

                Context.Response.AddHeader("Content-Disposition",
                    String.Format("attachment; filename=\"{0}\"", layerFileName));   
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception of the RestException.
                string message = String.Format(
                    GetString("Rest_UnableToCreateNMFFile"),
                    handler.MapName, handler.MapServiceName);

                throw new RestException(
                    message, e, System.Net.HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        private void WriteNMF()
        {
            string soapUrl = handler.SoapUrl;
            string name = handler.MapServiceName;
            // The cache name joins a fixed prefix, the SOAP URL, the default map name and the
            // service name, separated by underscores.
            StringBuilder fileName = new StringBuilder(
                String.Format("ESRI_ServerLyrLocalGlobeCache_{0}_{1}_{2}", soapUrl, handler.MapServiceInfo.DefaultMapName, name));
            // Colons, spaces and slashes all become underscores, so a fragment such as "a:b/c d"
            // turns into "a_b_c_d". Each Replace targets a different character, so their order
            // does not change the result.
            fileName.Replace(":", "_").Replace(" ", "_").Replace("/", "_");
            string cacheName = fileName.ToString();

            WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            WriteLine("<esri:ArcGISExplorerDocument xmlns:esri='http://www.esri.com/schemas/ArcGIS/9.2' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xs='http://www.w3.org/2001/XMLSchema'>");
            WriteLine("<E2Layers xsi:type=\"esri:ArrayOfE2Layer\">");
            WriteLine(" <E2Layer xsi:type=\"esri:E2ServerLayer\">");
            // DisplayName and SubServiceName use the slash-flattened name, while Url and
            // ServiceName below keep the raw values.
            WriteLine(string.Format("  <DisplayName>{0}</DisplayName>", name.Replace("/","_")));
            WriteLine("  <Visible>true</Visible>");
            WriteLine("  <LODTileFetch>true</LODTileFetch>");
            WriteLine("  <HideFromContents>false</HideFromContents>");
            WriteLine("  <Transparency>0</Transparency>");
            WriteLine("  <ServerType>2</ServerType>");
            WriteLine("  <GlobeLayerType>0</GlobeLayerType>");
            WriteLine(string.Format("  <Url>{0}</Url>", soapUrl));
            WriteLine(string.Format("  <ServiceName>{0}</ServiceName>", name));
            WriteLine(string.Format("  <SubServiceName>{0}</SubServiceName>", name.Replace("/", "_")));
            WriteLine("  <E2GlobeLayerProperties xsi:type=\"esri:E2ServerLayerProperties\">");
            WriteLine("   <MinimumVisibleDistance>0</MinimumVisibleDistance>");
            WriteLine("   <MaximumVisibleDistance>0</MaximumVisibleDistance>");
            WriteLine("   <MinimumCellSize>1</MinimumCellSize>");
            WriteLine(String.Format("   <CacheName>{0}</CacheName>", cacheName));
            WriteLine("   <CacheType>0</CacheType>");
            WriteLine("   <CacheUpdateInterval>0</CacheUpdateInterval>");
            WriteLine("  </E2GlobeLayerProperties>");
            WriteLine(" </E2Layer>");
            WriteLine("</E2Layers>");
            WriteLine("</esri:ArcGISExplorerDocument>");
        }
    }
}
