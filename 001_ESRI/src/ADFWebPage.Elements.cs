/*
 * Turns the page's map elements, title label and links menu into controls when the page is read,
 * and writes them back into the same XML nodes when it is saved. LoadElements and SaveElements run
 * between the map step and the task step of LoadControls and SaveControls, so the Map node is
 * already in place when a new element node is put after it. A property that is null on save
 * comments out its node instead of deleting it, so the next load reads it as null again and its
 * settings stay in the markup.
 */
using System.Web.UI.WebControls;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>The page's map elements (null when the page has none: a removed one is commented out in the markup),
/// its title label (ID "PageTitle") and its menu of links (the first asp:Menu).</summary>
public partial class ADFWebPage
{
    public Toc Toc { get; set; }
    public ScaleBar ScaleBar { get; set; }
    public OverviewMap OverviewMap { get; set; }
    public Navigation Navigation { get; set; }
    public Toolbar Toolbar { get; set; }
    public ZoomLevel ZoomLevel { get; set; }
    public MapCopyrightText MapCopyrightText { get; set; }
    public Label PageTitle { get; set; }
    public Menu WebMapAppLinksMenu { get; set; }

    private void LoadElements()
    {
        Toc = LoadElement<Toc>("Toc");
        ScaleBar = LoadElement<ScaleBar>("ScaleBar");
        OverviewMap = LoadElement<OverviewMap>("OverviewMap");
        Navigation = LoadElement<Navigation>("Navigation");
        Toolbar = LoadElement<Toolbar>("Toolbar");
        ZoomLevel = LoadElement<ZoomLevel>("ZoomLevel");
        MapCopyrightText = LoadElement<MapCopyrightText>("MapCopyrightText");
        // The title is found by its ID, not by its tag, and only its Text is kept; on save only
        // Text is set, so the node's other attributes stay as they are.
        XmlElement title = FindControlNode("PageTitle");
        if (title != null)
        {
            PageTitle = new Label();
            PageTitle.ID = "PageTitle";
            PageTitle.Text = title.GetAttribute("Text");
        }
        XmlElement menu = FirstNode("Menu");
        if (menu != null)
        {
            WebMapAppLinksMenu = new Menu();
            WebMapAppLinksMenu.ID = menu.GetAttribute("ID");
            // GetElementsByTagName searches every descendant, so items nested under other items
            // are also collected into this one flat list.
            foreach (XmlElement item in menu.GetElementsByTagName("MenuItem", "*"))
            {
                // The value and image URL arguments are null, so only Text, NavigateUrl and Target
                // are carried into the control.
                MenuItem link = new MenuItem(item.GetAttribute("Text"), null, null, item.GetAttribute("NavigateUrl"), item.GetAttribute("Target"));
                WebMapAppLinksMenu.Items.Add(link);
            }
        }
    }

    private void SaveElements()
    {
        SaveElement("Toc", Toc);
        SaveElement("ScaleBar", ScaleBar);
        SaveElement("OverviewMap", OverviewMap);
        SaveElement("Navigation", Navigation);
        SaveElement("Toolbar", Toolbar);
        SaveElement("ZoomLevel", ZoomLevel);
        SaveElement("MapCopyrightText", MapCopyrightText);
        // When the page has no title node, a new asp:Label is appended at the end of the form.
        if (PageTitle != null)
            (FindControlNode("PageTitle") ?? NewControlNode("Label", "PageTitle", null, "asp")).SetAttribute("Text", PageTitle.Text);
        if (WebMapAppLinksMenu == null)
            return;
        // A new menu node goes right after the title node, or at the end of the form when there is
        // no title node.
        XmlElement menu = FirstNode("Menu") ?? NewControlNode("Menu", "LinksMenu", FindControlNode("PageTitle"), "asp");
        XmlNodeList lists = menu.GetElementsByTagName("Items", "*");
        XmlElement items = lists.Count > 0 ? (XmlElement)lists[0] : (XmlElement)menu.AppendChild(_document.CreateElement("Items", AspxXmlHelper.DefaultNamespace));
        // RemoveAll clears the Items element's children and attributes, so the saved list is
        // exactly WebMapAppLinksMenu.Items, and links removed from the control drop out of the
        // markup.
        items.RemoveAll();
        foreach (MenuItem link in WebMapAppLinksMenu.Items)
        {
            // Each item takes the menu node's prefix and namespace, so it is written with the same
            // prefix as its menu.
            XmlElement item = _document.CreateElement(menu.Prefix, "MenuItem", menu.NamespaceURI);
            item.SetAttribute("Text", link.Text);
            item.SetAttribute("NavigateUrl", link.NavigateUrl);
            // Target is written only when it is set; on load a missing attribute reads back as an
            // empty string.
            if (!string.IsNullOrEmpty(link.Target))
                item.SetAttribute("Target", link.Target);
            // The document keeps whitespace, so these newline nodes put each item on its own line
            // in the saved page.
            items.AppendChild(_document.CreateTextNode("\n"));
            items.AppendChild(item);
        }
        items.AppendChild(_document.CreateTextNode("\n"));
    }
}
