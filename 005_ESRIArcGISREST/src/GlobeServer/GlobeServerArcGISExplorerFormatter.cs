/*
 * Produces a downloadable ArcGIS Explorer document (.nmf) that lists the globe service's top-level
 * layers. WriteResponse writes the XML body through WriteNMF and then sets the content type and
 * the attachment file name. An exception from any of these steps becomes an internal-server-error
 * RestException that keeps the original as its inner exception. Each layer entry points at the
 * service's SOAP URL and service name, and non-composite layers also get a local cache name.
 */
using System.Text;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  class GlobeServerArcGISExplorerFormatter : ResponseFormatter
  {
    private GlobeServerRequestHandler handler;
    public GlobeServerArcGISExplorerFormatter(GlobeServerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteResponse()
    {
      try
      {
        // Slashes and spaces become underscores, so a service named "Folder/My Globe" downloads as
        // Folder_My_Globe.nmf.
        string filename = handler.ServiceName.Replace('/', '_').Replace(' ', '_') + ".nmf";
        WriteNMF();
        Context.Response.ContentType = "application/octet-stream";
        Context.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}\"", filename));
      }
      catch (System.Exception e)
      {
        string msg = string.Format(GetString("Rest_UnableToCreateGlobeNMFFile"), handler.ServiceName);
        throw new RestException(msg, e, System.Net.HttpStatusCode.InternalServerError);
      }
    }

    private void WriteNMF()
    {
      string serviceName = handler.ServiceName;
      // The cache base joins the SOAP URL, service name and "GlobeServer"; the next line turns
      // colons, spaces and slashes into underscores, so a service part "Folder/My Globe" becomes
      // "Folder_My_Globe".
      StringBuilder _serviceNameCacheBase = new StringBuilder(string.Format("ESRI_GlobeServerLyrLocalCache_{0}_{1}_{2}_", handler.SoapUrl, handler.ServiceName, "GlobeServer"));
      _serviceNameCacheBase.Replace(":", "_").Replace(" ", "_").Replace("/", "_");
      string nameCacheBase = _serviceNameCacheBase.ToString();

      WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
      WriteLine("<esri:ArcGISExplorerDocument xmlns:esri='http://www.esri.com/schemas/ArcGIS/9.2' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xs='http://www.w3.org/2001/XMLSchema'>");
      WriteLine("<E2Layers xsi:type=\"esri:ArrayOfE2Layer\">");

      // Only the top-level LayerNodes are iterated; child nodes get no entries of their own.
      foreach (LayerNode layerNode in handler.LayerNodes)
      {
        WriteLine(" <E2Layer xsi:type=\"esri:E2ServerLayer\">");
        WriteLine(string.Format("  <DisplayName>{0}</DisplayName>", layerNode.Name));
        WriteLine("  <Visible>true</Visible>");
        WriteLine("  <LODTileFetch>true</LODTileFetch>");
        WriteLine("  <HideFromContents>false</HideFromContents>");
        // Transparency and minimum distance are written from the layer's GlobeLayerInfo using
        // default string formatting.
        WriteLine(string.Format("  <Transparency>{0}</Transparency>", layerNode.GlobeLayerInfo.Transparency));
        WriteLine("  <ServerType>3</ServerType>");
        WriteLine("  <GlobeLayerType>0</GlobeLayerType>");
        WriteLine(string.Format("  <Url>{0}</Url>", handler.SoapUrl));
        WriteLine(string.Format("  <ServiceName>{0}</ServiceName>", serviceName));
        WriteLine(string.Format("  <SubServiceName>{0}</SubServiceName>", layerNode.Name));
        WriteLine("  <E2GlobeLayerProperties xsi:type=\"esri:E2ServerLayerProperties\">");
        WriteLine(string.Format("   <MinimumVisibleDistance>{0}</MinimumVisibleDistance>", layerNode.GlobeLayerInfo.MinDistance));
        WriteLine(string.Format("   <MaximumVisibleDistance>0</MaximumVisibleDistance>", layerNode.GlobeLayerInfo.MaxDistance));
        // Composite layers get no CacheName element. Other layers get the shared base followed by
        // the layer name with spaces and slashes replaced by underscores.
        if (!layerNode.GlobeLayerInfo.IsComposite)
        {
          WriteLine(string.Format(string.Format("   <CacheName>{0}{1}</CacheName>", nameCacheBase, layerNode.Name.Replace(' ', '_').Replace('/', '_'))));
        }
        WriteLine("   <CacheType>0</CacheType>");
        WriteLine("   <CacheUpdateInterval>0</CacheUpdateInterval>");
        WriteLine("  </E2GlobeLayerProperties>");
        WriteLine(" </E2Layer>");
      }

      WriteLine("</E2Layers>");
      WriteLine("</esri:ArcGISExplorerDocument>");
    }
  }
}
