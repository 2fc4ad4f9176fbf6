/*
 * Builds a menu item from one MenuItem element of the configuration and the module that holds it.
 * Each of somDependent, serverLevel and serverEdition falls back to the module's value when the
 * element lacks that attribute, so an item inherits its module's needs unless it states its own.
 * Sub-items are not read here: the list starts empty and the code that builds the item fills it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// An entry of a module's menu: the page it loads (relative to the module's folder), its texts, and
/// the server level and edition it needs.
/// </summary>
[Serializable]
public class ManagerMenuItem : IManagerMenuItem
{
    /// <summary>
    /// SubMenuItems returns this list itself, so callers add nested entries to it directly.
    /// </summary>
    private readonly List<IManagerMenuItem> _subMenuItems = new List<IManagerMenuItem>();

    public ManagerMenuItem(XmlElement node, IManagerModule module, IHelpTopic helpTopic)
    {
        ID = node.GetAttribute("id");
        ModuleId = module.ID;
        ResourceID = node.GetAttribute("resourceid");
        // The title uses the pageTitle key when that attribute is present and the entry's
        // resourceid otherwise; either way, a key with no resource text yields the key itself.
        PageTitle = ManagerModuleProvider.ResourceText(node.HasAttribute("pageTitle") ? node.GetAttribute("pageTitle") : ResourceID);
        PageToLoad = node.GetAttribute("page");
        // An entry is shown unless its display attribute parses as false.
        Display = ManagerModuleProvider.BoolAttribute(node, "display", true);
        SOMDependent = ManagerModuleProvider.BoolAttribute(node, "somDependent", module.SOMDependent);
        // HasAttribute is checked first because EnumAttribute turns a missing attribute into the
        // enum's default value, which would hide the module's level. The same holds for the
        // edition below.
        ServerLevel = node.HasAttribute("serverLevel") ? ManagerModuleProvider.EnumAttribute<ServerLevel>(node, "serverLevel") : module.ServerLevel;
        ServerEdition = node.HasAttribute("serverEdition") ? ManagerModuleProvider.EnumAttribute<ServerEdition>(node, "serverEdition") : module.ServerEdition;
        HelpTopic = helpTopic;
        DisplayText = ManagerModuleProvider.ResourceText(ResourceID);
    }

    public string ID { get; private set; }
    public string ModuleId { get; private set; }
    public string ResourceID { get; private set; }
    /// <summary>The entry's text in the user's language.</summary>
    public string DisplayText { get; private set; }
    public string PageTitle { get; private set; }
    public string PageToLoad { get; private set; }
    public bool Display { get; private set; }
    public bool SOMDependent { get; private set; }
    public IHelpTopic HelpTopic { get; private set; }
    public List<IManagerMenuItem> SubMenuItems { get { return _subMenuItems; } }
    public ServerLevel ServerLevel { get; private set; }
    public ServerEdition ServerEdition { get; private set; }
}
