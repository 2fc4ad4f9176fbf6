/*
 * Produces a downloadable XML document describing one globe layer, sent as an octet-stream
 * attachment. WriteResponse builds the file name, writes the body through WriteNMF, then sets the
 * content type and Content-Disposition header. Any exception along the way is rethrown as a
 * RestException with status 500 that names the service. WriteNMF fills the single layer element
 * from handler.LayerInfo, SoapUrl and ServiceName.
 */
using System;
using System.Text;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Net;
using System.IO;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  class GlobeLayerArcGISExplorerFormatter : ResponseFormatter
  {
    private GlobeLayerRequestHandler handler;

    public GlobeLayerArcGISExplorerFormatter(GlobeLayerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteResponse()
    {
      try
      {
        // Slashes and spaces become underscores, e.g. service "Folder/World Map" and layer "Roads"
        // give "Folder_World_Map_Roads.nmf".
        string filename = string.Format("{0}_{1}", handler.ServiceName, handler.LayerName).Replace('/', '_').Replace(' ', '_') + ".nmf";
        WriteNMF();
        Context.Response.ContentType = "application/octet-stream";
        Context.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}\"", filename));
      }
      catch (Exception e)
      {
        string message = string.Format(GetString("Rest_UnableToCreateGlobeNMFFile"), handler.ServiceName);
        // The original exception is kept as the inner exception of the RestException.
        throw new RestException(message, e, HttpStatusCode.InternalServerError);
      }
    }

    /// <summary>
    /// Writes a NMF (ArcGIS Explorer File) to the output http response stream
    /// </summary>
    private void WriteNMF()
    {
      string serviceName = handler.ServiceName;

      // Prefix built from SoapUrl, service name and the literal "GlobeServer", ending in an
      // underscore so the layer name can be appended.
      StringBuilder cacheNameSB = new StringBuilder(string.Format("ESRI_GlobeServerLyrLocalCache_{0}_{1}_{2}_",
        handler.SoapUrl, handler.ServiceName, "GlobeServer"));
      // Colons, spaces and slashes all become underscores, e.g. SoapUrl "a:b/c" with service "G"
      // gives "ESRI_GlobeServerLyrLocalCache_a_b_c_G_GlobeServer_".
      cacheNameSB.Replace(":", "_").Replace(" ", "_").Replace("/", "_");

      string cacheName = cacheNameSB.ToString();

      GlobeLayerInfo gli = handler.LayerInfo;

      WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");      
      WriteLine("<esri:ArcGISExplorerDocument "+
                              "xmlns:esri='http://www.esri.com/schemas/ArcGIS/9.2' " +
                              "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                              "xmlns:xs='http://www.w3.org/2001/XMLSchema'>");
      
      WriteLine("<E2Layers xsi:type=\"esri:ArrayOfE2Layer\">");
      WriteLine(" <E2Layer xsi:type=\"esri:E2ServerLayer\">");

      WriteLine("  <DisplayName>" + gli.Name + "</DisplayName>");
      WriteLine("  <Visible>true</Visible>");          
      WriteLine("  <LODTileFetch>true</LODTileFetch>");
      WriteLine("  <HideFromContents>false</HideFromContents>");
      WriteLine("  <Transparency>" + gli.Transparency + "</Transparency>");
      WriteLine("  <ServerType>3</ServerType>");
      WriteLine("  <GlobeLayerType>0</GlobeLayerType>");
      WriteLine("  <Url>" + handler.SoapUrl + "</Url>");
      WriteLine("  <ServiceName>" + serviceName + "</ServiceName>");
      WriteLine("  <SubServiceName>" + gli.Name + "</SubServiceName>");
      WriteLine("  <E2GlobeLayerProperties xsi:type=\"esri:E2ServerLayerProperties\">");
      WriteLine("   <MinimumVisibleDistance>" + gli.MinDistance + "</MinimumVisibleDistance>");
      WriteLine("   <MaximumVisibleDistance>0</MaximumVisibleDistance>");

      // Composite layers get no CacheName element. Other layers append their own name with spaces
      // and slashes replaced by underscores, so "Road Lines" adds "Road_Lines" to the prefix.
      if (!gli.IsComposite)
      {
        WriteLine(string.Format(
          "   <CacheName>{0}{1}</CacheName>", cacheName, gli.Name.Replace(' ', '_').Replace('/', '_')));
      }
      
      WriteLine("   <CacheType>0</CacheType>");
      WriteLine("   <CacheUpdateInterval>0</CacheUpdateInterval>");

      WriteLine("  </E2GlobeLayerProperties>");
      WriteLine(" </E2Layer>");
      WriteLine("</E2Layers>");
      WriteLine("</esri:ArcGISExplorerDocument>");      
    }    
  }
}
