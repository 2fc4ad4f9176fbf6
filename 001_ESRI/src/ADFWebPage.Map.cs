using System.Collections.Generic;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>The page's map: its map resource managers (with their resource items), the map's primary resource and
/// initial extent, and the overview map.</summary>
public partial class ADFWebPage
{
    private readonly List<MapResourceManager> _mapResourceManagers = new List<MapResourceManager>();

    public List<MapResourceManager> MapResourceManagers { get { return _mapResourceManagers; } }
    public string PrimaryMapResource { get; set; }
    public Envelope MapInitialExtent { get; set; }
    public OverviewMap OverviewMap { get; set; }

    /// <summary>The resource items of every resource manager of the page.</summary>
    public IEnumerable<GISResourceItem> GetResourceItemsEnumerator()
    {
        foreach (MapResourceManager manager in _mapResourceManagers)
            foreach (MapResourceItem item in manager.ResourceItems)
                yield return item;
    }

    partial void LoadControls()
    {
        int instance = 0;
        foreach (XmlElement node in _document.GetElementsByTagName("MapResourceManager", "*"))
        {
            MapResourceManager manager = CreateControl<MapResourceManager>(node, instance++);
            foreach (XmlElement itemNode in node.GetElementsByTagName("MapResourceItem", "*"))
                manager.ResourceItems.Add(CreateControl<MapResourceItem>(itemNode, -1));
            _mapResourceManagers.Add(manager);
        }
        XmlElement map = _document.GetElementsByTagName("Map", "*").Count > 0 ? (XmlElement)_document.GetElementsByTagName("Map", "*")[0] : null;
        if (map != null && map.HasAttribute("PrimaryMapResource"))
            PrimaryMapResource = map.GetAttribute("PrimaryMapResource");
        XmlNodeList overview = _document.GetElementsByTagName("OverviewMap", "*");
        if (overview.Count > 0)
            OverviewMap = CreateControl<OverviewMap>((XmlElement)overview[0], 0);
    }

    partial void SaveControls()
    {
        XmlNodeList nodes = _document.GetElementsByTagName("MapResourceManager", "*");
        for (int i = 0; i < nodes.Count && i < _mapResourceManagers.Count; i++)
            SaveControl((XmlElement)nodes[i], _mapResourceManagers[i], i);
    }
}
