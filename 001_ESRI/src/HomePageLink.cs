using System;
using System.Xml;

/// <summary>
/// A link on the manager's home page to a menu item of a module, with its icon and text; links sort
/// by their priority.
/// </summary>
[Serializable]
public class HomePageLink : IHomePageLink, IComparable
{
    public HomePageLink(string moduleId, XmlElement node)
    {
        ModuleId = moduleId;
        IconPath = node.GetAttribute("icon");
        OnClickMenuItem_id = node.GetAttribute("menuItem");
        Priority = node.GetAttribute("priority");
        DisplayText_resourceid = node.GetAttribute("resourceid");
        SOMDependent = ManagerModuleProvider.BoolAttribute(node, "somDependent", true);
        DisplayText = ManagerModuleProvider.ResourceText(DisplayText_resourceid);
    }

    public string ModuleId { get; private set; }
    public string IconPath { get; private set; }
    public string OnClickMenuItem_id { get; private set; }
    public string Priority { get; private set; }
    public string DisplayText_resourceid { get; private set; }
    /// <summary>The link's text in the user's language.</summary>
    public string DisplayText { get; private set; }
    public bool SOMDependent { get; private set; }

    public int CompareTo(object obj)
    {
        IHomePageLink other = obj as IHomePageLink;
        return other == null ? -1 : string.CompareOrdinal(Priority, other.Priority);
    }
}
