/*
 * Renders the HTML page for a globe service from the handler passed to the constructor. WriteBody
 * writes the "view in" links, the description, a nested list of layers, and the REST and SOAP
 * interface links, in that order. The layer tree is walked recursively, so each child list is
 * nested inside its parent's list. The links to the globe clients appear only when the handler has
 * a SOAP URL, and the second of them also needs KML to be allowed on the service.
 */
using System.Web.UI;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Collections.Generic;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  internal class GlobeServerHtmlFormatter : HtmlFormatter
  {
    private GlobeServerRequestHandler handler;

    public GlobeServerHtmlFormatter(GlobeServerRequestHandler handler)
      : base(handler) 
    {
      this.handler = handler;
    }

    #region Html boilerplates

    protected override string Header
    {
      get { return string.Format(GetString("Rest_ParenDescription"), handler.ServiceName, "GlobeServer"); }
    }

    protected override void WriteBody()
    {
      WriteViewInOptions();
      WriteLine(string.Format(GetString("Rest_ServiceDescriptionValue"), handler.ServiceDescription));
      WriteLine(string.Format("<h3>{0}</h3>", GetString("Rest_LayersLabel")));

      WriteLine("<ul id='globeLayerList'>");
      // When LayerNodes is null the page still writes an empty globeLayerList, so the list markup
      // stays balanced.
      if (handler.LayerNodes != null)
      {
        WriteLayers(handler.LayerNodes);
      }
      WriteLine("</ul>");

      WriteSupportedInterfaces();
    }

    /// <summary>
    /// Depth-first walk: each node becomes a list item that links to
    /// ServicesPath/RawRestUriEncoded/LayerID, followed by its ID in parentheses. Its children
    /// follow in their own nested ul, so a layer 0 with children 1 and 2 gives one item with a
    /// two-item sublist.
    /// </summary>
    private void WriteLayers(List<LayerNode> nodes)
    {
      ESRI.ArcGIS.ADF.ArcGISServer.GlobeLayerInfo layerNode;

      foreach (LayerNode node in nodes)
      {
        layerNode = node.GlobeLayerInfo;
        Write(string.Format("<li><a href=\"{0}/{1}/{2}\">{3}</a> ",
          handler.ServicesPath, handler.RawRestUriEncoded, layerNode.LayerID, layerNode.Name));
        Write(string.Format(GetString("Rest_ParentheticInfo"), layerNode.LayerID));
        WriteLine("</li>");

        // Leaf nodes get no nested list, so no empty ul elements are written.
        if (node.Children.Count > 0)
        {
          WriteLine("<ul>");
          WriteLayers(node.Children);
          WriteLine("</ul>");
        }
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteGlobeServerBreadcrumbs(handler);
    }

    #endregion

    private void WriteSupportedInterfaces()
    {
      WriteLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
      WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?f=json&pretty=true\">{2}</a>", 
        handler.ServicesPath, handler.RawRestUriEncoded, GetString("Rest_REST")));
      WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?wsdl\">{2}</a>", 
        handler.SoapUrl, handler.RawRestUriEncoded, GetString("Rest_SOAP")));
      WriteBreakingLine("<br/>");
    }

    private void WriteViewInOptions()
    {
      WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewInLabel")));
      string href = null;
      // With an empty SoapUrl only the label and the line break are written, and no client links
      // appear.
      if (!string.IsNullOrEmpty(handler.SoapUrl))
      {
        // The ArcGlobe link asks the same service URL for f=lyr.
        href = string.Format("{0}/{1}?f={2}", 
          handler.ServicesPath, handler.RawRestUriEncoded, "lyr");
        if (!handler.RestAppConfig.SecurityEnabled)
          href += "&v=9.2"; // return 9.2 LYR if security is not enabled
        WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", href, GetString("Rest_ArcGlobe")));

        // The ArcGIS Explorer link asks for f=nmf, and it is offered only when the service info
        // reports AllowKml.
        if (handler.GlobeServiceInfo.AllowKml)
        {
          href = string.Format("{0}/{1}?f={2}", 
            handler.ServicesPath, handler.RawRestUriEncoded, "nmf");
          WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", href, GetString("Rest_ArcGIS_Explorer")));
        }
      }
      WriteBreakingLine("<br/>");
    }
  }
}
