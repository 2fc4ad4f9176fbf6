/*
 * Registers a control tag prefix in a web.config file. The file is loaded, its add elements under
 * pages/controls are searched for one with the same prefix, namespace and assembly, and only when
 * none matches is a new add element appended and the file saved back.
 */
using System.Xml;

public abstract class WebConfigTagPrefixesHelper
{
    private const string PagesPath = "configuration/system.web/pages";
    private const string ControlsPath = "configuration/system.web/pages/controls";
    private const string AddPath = "configuration/system.web/pages/controls/add";

    protected WebConfigTagPrefixesHelper()
    {
    }

    public static void AddTagPrefixToWebConfig(string webConfigFilePath, TagPrefix tgf)
    {
        XmlDocument webConfig = new XmlDocument();
        // A null resolver stops loading from fetching external DTDs or entities the file refers
        // to.
        webConfig.XmlResolver = null;
        webConfig.Load(webConfigFilePath);
        if (!TagPrefixExistsInWebConfig(webConfig, tgf))
        {
            AddTagPrefixAssembly(webConfig, tgf);
            webConfig.Save(webConfigFilePath);
        }
    }

    private static void AddTagPrefixAssembly(XmlDocument xDoc, TagPrefix tgf)
    {
        XmlNode pagesNode = xDoc.SelectSingleNode(PagesPath);
        // Without a pages element nothing is added, yet the caller still saves the unchanged
        // document.
        if (pagesNode == null)
            return;

        XmlNode controlsNode = xDoc.SelectSingleNode(ControlsPath);
        if (controlsNode == null)
        {
            // A missing controls element is created and appended as the last child of pages.
            controlsNode = xDoc.CreateNode(XmlNodeType.Element, "controls", null);
            pagesNode.AppendChild(controlsNode);
        }

        XmlNode addNode = xDoc.CreateNode(XmlNodeType.Element, "add", null);
        AppendAttribute(xDoc, addNode, "tagPrefix", tgf.Name);
        AppendAttribute(xDoc, addNode, "namespace", tgf.Namespace);
        AppendAttribute(xDoc, addNode, "assembly", tgf.Assembly);
        controlsNode.AppendChild(addNode);
    }

    private static void AppendAttribute(XmlDocument xDoc, XmlNode node, string name, string value)
    {
        XmlAttribute attribute = xDoc.CreateAttribute(name);
        attribute.Value = value;
        node.Attributes.Append(attribute);
    }

    private static bool TagPrefixExistsInWebConfig(XmlDocument xDoc, TagPrefix tgf)
    {
        foreach (XmlNode addNode in xDoc.SelectNodes(AddPath))
        {
            string tagPrefix = Utility.GetXmlAttribute(addNode, "tagPrefix");
            string tagNamespace = Utility.GetXmlAttribute(addNode, "namespace");
            string tagAssembly = Utility.GetXmlAttribute(addNode, "assembly");
            // string.Compare is case-sensitive here, so a prefix, namespace or assembly differing
            // only in letter case counts as new and gets a second entry.
            if (string.Compare(tagPrefix, tgf.Name) == 0
                && string.Compare(tagNamespace, tgf.Namespace) == 0
                && string.Compare(tagAssembly, tgf.Assembly) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
