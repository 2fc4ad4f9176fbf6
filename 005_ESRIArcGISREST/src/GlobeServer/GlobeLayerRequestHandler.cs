/*
 * Handles requests for one layer of a globe service, identified by its numeric ID. The layer node
 * is found by a depth-first search of the service's layer tree the first time it is needed and is
 * then cached; the layer info and name are read from that node. GetFormatter chooses HTML, JSON,
 * lyr or nmf output from the requested format.
 */
using System.Collections.Generic;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GlobeServer
{
  internal class GlobeLayerRequestHandler : GlobeServerRequestHandler
  {
    private int _layerID;
    /// <summary>
    /// Stays null until LayerNode is first read, and stays null when no node matches, so in that
    /// case the search runs again on every read.
    /// </summary>
    private LayerNode _layerNode;
    
    public GlobeLayerRequestHandler(HttpContext context, string folder, string serviceName, int layerID)
      : base(context, folder, serviceName)
    {
      _layerID = layerID;
    }

    public LayerNode LayerNode
    {
      get
      {
        if (_layerNode == null)
        {
          _layerNode = FindLayerNode(_layerID);
        }
        return _layerNode;
      }
    }

    public int LayerID
    {
      get { return _layerID; }
    }

    public GlobeLayerInfo LayerInfo
    {
      get
      {
        if (LayerNode != null)
        {
          return LayerNode.GlobeLayerInfo;
        }
        return null;
      }
    }

    public string LayerName
    {
      get
      {
        return LayerInfo.Name;
      }
    }

    /// <summary>
    /// Pre-order depth-first search: each top-level node is checked, then its whole subtree, before
    /// the next sibling. The first match wins, so with duplicate IDs the earliest node in this
    /// order is returned.
    /// </summary>
    private LayerNode FindLayerNode(int layerID)
    {
      LayerNode result = null;
      if (this.LayerNodes.Count > 0)
      {
        foreach (LayerNode node in this.LayerNodes)
        {
          if (node.LayerID == layerID)
            return node;
          result = FindLayerNode(node.Children, layerID);
          if (result != null)
            return result;
        }
      }
      return result;
    }

    /// <summary>
    /// The same search over a child list; recursion depth equals the depth of the tree.
    /// </summary>
    private LayerNode FindLayerNode(List<LayerNode> nodes, int layerID)
    {
      LayerNode result = null;
      foreach (LayerNode node in nodes)
      {
        if (node.LayerID == layerID)
          return node;
        result = FindLayerNode(node.Children, layerID);
        if (result != null)
          return result;
      }
      return result;
    }
    
    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new GlobeServerLayerHtmlFormatter(this);
        case "json":
          return new GlobeServerLayerJsonFormatter(this);
        case "lyr":
          return new GlobeLayerArcGlobeFormatter(this);
        case "nmf":
          return new GlobeLayerArcGISExplorerFormatter(this);
      }
      // An unknown format still returns the HTML page, with an invalid-format exception attached
      // for that page to report.
      HtmlFormatter formatter = new GlobeServerLayerHtmlFormatter(this);
      formatter.RestException = RestUtils.GetInvalidFormatException();
      return formatter;
    }

    public override string HelpPage
    {
      get
      {
        return RestConfig.Help.GlobeService.GlobeLayer;
      }
    }
  }
}
