using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;

/// <summary>
/// Reads a module of the manager from its Module element in ~/Modules/ManagerConfig.xml: the module's
/// header, initial page and licence needs, its menu items (MenuItem, nested for sub-items), its help
/// topics (HelpTopic) and its home page links (HomePageLink). Texts are ManagerResources keys.
/// </summary>
public class ManagerModuleProvider : IManagerModuleProvider
{
    private const string ConfigFile = "~/Modules/ManagerConfig.xml";

    public IManagerModule GetManagerModule(string moduleId, string pathOfModule)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(HttpContext.Current.Server.MapPath(ConfigFile));
        XmlElement node = null;
        foreach (XmlElement module in doc.SelectNodes("/Modules/Module"))
            if (string.Equals(module.GetAttribute("id"), moduleId, StringComparison.OrdinalIgnoreCase))
                node = module;
        if (node == null)
            throw new ApplicationException(string.Format("The module {0} is not in {1}.", moduleId, ConfigFile));

        ManagerModule result = new ManagerModule(moduleId, pathOfModule.TrimStart('~'), node);
        foreach (XmlElement item in node.SelectNodes("MenuItem"))
            result.MenuItems.Add(ReadMenuItem(item, result));
        foreach (XmlElement topic in node.SelectNodes("HelpTopic"))
            result.HelpTopics.Add(ReadHelpTopic(topic));
        foreach (XmlElement link in node.SelectNodes("HomePageLink"))
            result.HomePageLinks.Add(new HomePageLink(moduleId, link));
        return result;
    }

    private static ManagerMenuItem ReadMenuItem(XmlElement node, ManagerModule module)
    {
        XmlElement topic = node.SelectSingleNode("HelpTopic") as XmlElement;
        ManagerMenuItem item = new ManagerMenuItem(node, module, topic == null ? null : ReadHelpTopic(topic));
        foreach (XmlElement subItem in node.SelectNodes("MenuItem"))
            item.SubMenuItems.Add(ReadMenuItem(subItem, module));
        return item;
    }

    internal static HelpTopic ReadHelpTopic(XmlElement node)
    {
        HelpTopic topic = new HelpTopic();
        topic.TopicID = node.GetAttribute("id");
        topic.DisplayText = ResourceText(node.GetAttribute("resourceid"));
        topic.HelpLinkUrl = node.GetAttribute("url");
        bool visible;
        if (bool.TryParse(node.GetAttribute("visible"), out visible))
            topic.Visible = visible;
        return topic;
    }

    /// <summary>The ManagerResources text of a key, or the key itself when there is none.</summary>
    internal static string ResourceText(string resourceId)
    {
        if (string.IsNullOrEmpty(resourceId))
            return resourceId;
        return HttpContext.GetGlobalResourceObject("ManagerResources", resourceId) as string ?? resourceId;
    }

    /// <summary>An attribute's value as an enum member; a missing attribute gives the lowest member.</summary>
    internal static T EnumAttribute<T>(XmlElement node, string name)
    {
        string value = node.GetAttribute(name);
        return value.Length == 0 ? default(T) : (T)Enum.Parse(typeof(T), value, true);
    }

    /// <summary>An attribute's value as a boolean; a missing attribute gives the default.</summary>
    internal static bool BoolAttribute(XmlElement node, string name, bool defaultValue)
    {
        bool value;
        return bool.TryParse(node.GetAttribute(name), out value) ? value : defaultValue;
    }
}
