using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A module of the manager (a folder under ~/Modules with its pages), as its Module element of
/// ManagerConfig.xml describes it.
/// </summary>
[Serializable]
public class ManagerModule : IManagerModule
{
    private readonly List<IManagerMenuItem> _menuItems = new List<IManagerMenuItem>();
    private readonly List<IHelpTopic> _helpTopics = new List<IHelpTopic>();
    private readonly List<IHomePageLink> _homePageLinks = new List<IHomePageLink>();

    public ManagerModule(string id, string pathFromRoot, XmlElement node)
    {
        ID = id;
        PathFromRoot = pathFromRoot;
        ResourceFileName = node.GetAttribute("resourceFile");
        HeaderResourceID = node.GetAttribute("headerResourceId");
        InitialPagePath = node.GetAttribute("initialPage");
        SOMDependent = ManagerModuleProvider.BoolAttribute(node, "somDependent", false);
        ServerLevel = ManagerModuleProvider.EnumAttribute<ServerLevel>(node, "serverLevel");
        ServerEdition = ManagerModuleProvider.EnumAttribute<ServerEdition>(node, "serverEdition");
        HeaderText = ManagerModuleProvider.ResourceText(HeaderResourceID);
    }

    public string ID { get; private set; }
    public string ResourceFileName { get; private set; }
    public string HeaderResourceID { get; private set; }
    /// <summary>The module's header in the user's language.</summary>
    public string HeaderText { get; private set; }
    public List<IManagerMenuItem> MenuItems { get { return _menuItems; } }
    public List<IHelpTopic> HelpTopics { get { return _helpTopics; } }
    public List<IHomePageLink> HomePageLinks { get { return _homePageLinks; } }
    /// <summary>The module's folder from the site's root, such as "/Modules/Services".</summary>
    public string PathFromRoot { get; private set; }
    public string InitialPagePath { get; private set; }
    public bool SOMDependent { get; private set; }
    public ServerLevel ServerLevel { get; private set; }
    public ServerEdition ServerEdition { get; private set; }
}
