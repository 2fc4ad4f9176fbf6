/*
 * Reads the page's map resource managers and its map control from the XML, and writes them back on
 * save. Managers are matched to nodes by position: the i-th MapResourceManager node in document
 * order belongs to entry i of MapResourceManagers, and i is also passed as the instance number. On
 * save, each manager's item list is rebuilt from the control, while the Map node is only updated
 * and never created. GetResourceItemsEnumerator also reads the geocode and geoprocessing managers,
 * so LoadTasks must have run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>The page's map: its map resource managers (with their resource items), the map control with its primary
/// resource and initial extent ("Extent": "xmin,ymin,xmax,ymax").</summary>
public partial class ADFWebPage
{
    private readonly List<MapResourceManager> _mapResourceManagers = new List<MapResourceManager>();

    public List<MapResourceManager> MapResourceManagers { get { return _mapResourceManagers; } }
    public Map Map { get; set; }
    public string PrimaryMapResource { get; set; }
    public Envelope MapInitialExtent { get; set; }

    /// <summary>The resource items of every resource manager of the page.</summary>
    public IEnumerable<GISResourceItem> GetResourceItemsEnumerator()
    {
        // Map items come first, then geocode items, then geoprocessing items. The method is an
        // iterator, so the lists are read while the caller loops over them, not at the time of the
        // call.
        foreach (MapResourceManager manager in _mapResourceManagers)
            foreach (MapResourceItem item in manager.ResourceItems)
                yield return item;
        foreach (GISResourceItem item in GeocodeResourceManager.ResourceItems)
            yield return item;
        foreach (GISResourceItem item in GeoprocessingResourceManager.ResourceItems)
            yield return item;
    }

    /// <summary>The items of a resource manager's node (under its ResourceItems element).</summary>
    private void LoadResourceItems<T>(XmlElement managerNode, ResourceManager<T> manager) where T : GISResourceItem
    {
        // Items are matched by T's type name as a local tag name anywhere under the manager node,
        // in any namespace, and each one is made with instance -1.
        foreach (XmlElement itemNode in managerNode.GetElementsByTagName(typeof(T).Name, "*"))
            manager.ResourceItems.Add(CreateControl<T>(itemNode, -1));
    }

    /// <summary>Writes a manager and its items into its node (the items replace the node's ResourceItems).</summary>
    private void SaveResourceManager<T>(XmlElement managerNode, ResourceManager<T> manager, int instance) where T : GISResourceItem
    {
        SaveControl(managerNode, manager, instance);
        XmlNodeList lists = managerNode.GetElementsByTagName("ResourceItems", "*");
        // When a manager node has no ResourceItems element, one is appended in the default
        // namespace.
        XmlElement list = lists.Count > 0 ? (XmlElement)lists[0] : (XmlElement)managerNode.AppendChild(_document.CreateElement("ResourceItems", AspxXmlHelper.DefaultNamespace));
        // Clearing first means items removed from the manager also disappear from the markup.
        list.RemoveAll();
        foreach (T item in manager.ResourceItems)
        {
            list.AppendChild(_document.CreateTextNode("\n"));
            XmlElement itemNode = _document.CreateElement(managerNode.Prefix, typeof(T).Name, managerNode.NamespaceURI);
            // Items are written without the page's SetProperties collection, unlike the controls
            // written through SaveControl.
            AspxXmlHelper.SerializeWebControlToXml(_document, itemNode, item, -1, true, null);
            list.AppendChild(itemNode);
        }
        list.AppendChild(_document.CreateTextNode("\n"));
    }

    private void LoadMap()
    {
        int instance = 0;
        foreach (XmlElement node in _document.GetElementsByTagName("MapResourceManager", "*"))
        {
            // Instances count 0, 1, 2… in document order, the same index i that SaveMap uses for
            // each node.
            MapResourceManager manager = CreateControl<MapResourceManager>(node, instance++);
            LoadResourceItems(node, manager);
            _mapResourceManagers.Add(manager);
        }
        XmlElement map = FirstNode("Map");
        // A page without a Map node gets a new Map control, which SaveMap never writes, because it
        // returns early when no Map node exists.
        Map = map == null ? new Map() : CreateControl<Map>(map, 0);
        if (map != null && map.HasAttribute("PrimaryMapResource"))
            PrimaryMapResource = map.GetAttribute("PrimaryMapResource");
        // For example, "-120.5,30,-100,45" splits into four parts that are parsed with the
        // invariant culture. A missing attribute gives "" and a single part, so MapInitialExtent
        // stays null. A part that is not a number makes double.Parse throw.
        string[] extent = map == null ? new string[0] : map.GetAttribute("Extent").Split(',');
        if (extent.Length == 4)
            MapInitialExtent = new Envelope(double.Parse(extent[0], CultureInfo.InvariantCulture), double.Parse(extent[1], CultureInfo.InvariantCulture),
                double.Parse(extent[2], CultureInfo.InvariantCulture), double.Parse(extent[3], CultureInfo.InvariantCulture));
    }

    private void SaveMap()
    {
        XmlNodeList nodes = _document.GetElementsByTagName("MapResourceManager", "*");
        // New nodes are chained after the last existing manager node, and each new node after the
        // one before it, so the managers keep their list order.
        XmlNode last = nodes.Count > 0 ? nodes[nodes.Count - 1] : null;
        for (int i = 0; i < _mapResourceManagers.Count; i++)
        {
            // A manager beyond the number of existing nodes gets a new node; existing nodes beyond
            // the list's count are not touched.
            XmlElement node = i < nodes.Count ? (XmlElement)nodes[i] : null;
            if (node == null)
                last = node = NewControlNode("MapResourceManager", _mapResourceManagers[i].ID, last);
            SaveResourceManager(node, _mapResourceManagers[i], i);
        }
        XmlElement map = FirstNode("Map");
        if (map == null)
            return;
        if (string.IsNullOrEmpty(PrimaryMapResource))
            map.RemoveAttribute("PrimaryMapResource");
        else
            map.SetAttribute("PrimaryMapResource", PrimaryMapResource);
        if (MapInitialExtent == null)
            map.RemoveAttribute("Extent");
        else
            map.SetAttribute("Extent", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", MapInitialExtent.XMin, MapInitialExtent.YMin, MapInitialExtent.XMax, MapInitialExtent.YMax));
    }
}
