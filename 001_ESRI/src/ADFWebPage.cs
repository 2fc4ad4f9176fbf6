using System;
using System.IO;
using System.Xml;

/// <summary>
/// The mapping page of a web application, as the application builder edits it: the page's web form turned into an
/// XML document (AspxXmlHelper's round trip), and the page's controls that the builder's steps change, made from
/// their nodes and written back into them when the page is saved.
/// </summary>
[Serializable]
public partial class ADFWebPage
{
    [NonSerialized]
    private XmlDocument _document;
    private TagPrefixCollection _tagPrefixes;
    private readonly ControlPropertiesCollection _setProperties = new ControlPropertiesCollection();

    /// <summary>The page's web form as XML.</summary>
    public XmlDocument Document { get { return _document; } }

    /// <summary>The tag prefixes that the page and its web.config register.</summary>
    public TagPrefixCollection TagPrefixes { get { return _tagPrefixes; } }

    /// <summary>The properties of the page's controls that its markup sets or the builder's steps changed: only
    /// those are written back.</summary>
    public ControlPropertiesCollection SetProperties { get { return _setProperties; } }

    /// <summary>Reads the page's web form into XML, with the prefixes that the page and its web.config register.</summary>
    public static ADFWebPage Load(string aspxFilePath, string webConfigFilePath)
    {
        ADFWebPage page = new ADFWebPage();
        page._tagPrefixes = TagPrefixHelper.GetRegisteredTagPrefixes(File.Exists(webConfigFilePath) ? WebConfigPrefixes(webConfigFilePath) : string.Empty);
        string xml = AspxXmlHelper.ConvertAspxFileToValidXml(aspxFilePath, page._tagPrefixes);
        page._tagPrefixes.IncorporateAdditionalTagPrefixes(TagPrefixHelper.GetRegisteredTagPrefixes(AspxXmlHelper.GetAspxFileContents(aspxFilePath)));
        page._document = new XmlDocument();
        page._document.PreserveWhitespace = true;
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Parse;
        using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            page._document.Load(reader);
        page.LoadControls();
        return page;
    }

    /// <summary>The web.config's &lt;pages&gt;&lt;controls&gt; registrations, written as Register directives.</summary>
    private static string WebConfigPrefixes(string webConfigFilePath)
    {
        XmlDocument config = new XmlDocument();
        config.Load(webConfigFilePath);
        System.Text.StringBuilder directives = new System.Text.StringBuilder();
        foreach (XmlElement add in config.SelectNodes("/configuration/system.web/pages/controls/add"))
            directives.AppendFormat("<%@ Register TagPrefix=\"{0}\" Namespace=\"{1}\" Assembly=\"{2}\" %>",
                add.GetAttribute("tagPrefix"), add.GetAttribute("namespace"), add.GetAttribute("assembly"));
        return directives.ToString();
    }

    /// <summary>Writes the controls back into the XML and the XML back into the page's web form.</summary>
    public void Save(string aspxFilePath)
    {
        SaveControls();
        AspxXmlHelper.MergeXmlToAspxFile(aspxFilePath, WithoutDocType(_document));
    }

    private static string WithoutDocType(XmlDocument document)
    {
        return document.DocumentElement.OuterXml;
    }

    /// <summary>The node of the control with the ID, or null.</summary>
    public XmlElement FindControlNode(string id)
    {
        return _document.SelectSingleNode(string.Format("//*[@ID='{0}']", id)) as XmlElement;
    }

    /// <summary>Makes the control of a node, with the node's attributes as its properties.</summary>
    public T CreateControl<T>(XmlElement node, int instance) where T : class
    {
        return node == null ? null : AspxXmlHelper.CreateInstanceOfWebControl(node, instance, _tagPrefixes, _setProperties) as T;
    }

    /// <summary>Writes a control's properties into its node.</summary>
    public void SaveControl(XmlElement node, object control, int instance)
    {
        if (node != null && control != null)
            AspxXmlHelper.SerializeWebControlToXml(_document, node, control, instance, false, _setProperties);
    }

    /// <summary>The first node of a control type (its tag's local name), or null.</summary>
    private XmlElement FirstNode(string localName)
    {
        XmlNodeList nodes = _document.GetElementsByTagName(localName, "*");
        return nodes.Count > 0 ? (XmlElement)nodes[0] : null;
    }

    /// <summary>A new node of a control (prefix "esri" unless given), with its ID, placed after the node given (the
    /// end of the form when none).</summary>
    private XmlElement NewControlNode(string localName, string id, XmlNode after, string prefix = "esri")
    {
        XmlElement node = _document.CreateElement(prefix, localName, _document.DocumentElement.GetNamespaceOfPrefix(prefix));
        if (!string.IsNullOrEmpty(id))
            node.SetAttribute("ID", id);
        node.SetAttribute("runat", "server");
        XmlNode parent = after != null ? after.ParentNode : (_document.GetElementsByTagName("form", "*").Count > 0 ? _document.GetElementsByTagName("form", "*")[0] : _document.DocumentElement);
        if (after == null)
            parent.AppendChild(node);
        else
            parent.InsertAfter(node, after);
        parent.InsertBefore(_document.CreateTextNode("\n"), node);
        return node;
    }

    /// <summary>A map element of the page: its control, or null when the page has none or has it commented out.</summary>
    private T LoadElement<T>(string localName) where T : class
    {
        XmlElement node = FirstNode(localName);
        return node == null || node.ParentNode.LocalName == "esriMapElementComment" ? null : CreateControl<T>(node, 0);
    }

    /// <summary>Writes a map element into the page: a removed one is commented out (its settings kept in the
    /// markup), a new one is added after the map.</summary>
    private void SaveElement(string localName, System.Web.UI.Control control)
    {
        XmlElement node = FirstNode(localName);
        if (control == null)
        {
            if (node != null)
                AspxXmlHelper.InsertCommentNodeAroundNode(_document, node);
            return;
        }
        if (node == null)
            node = NewControlNode(localName, control.ID, FirstNode("Map"));
        else
            AspxXmlHelper.RemoveCommentNodeAroundNode(_document, node);
        SaveControl(node, control, 0);
    }

    private void LoadControls()
    {
        LoadMap();
        LoadElements();
        LoadTasks();
    }

    private void SaveControls()
    {
        SaveMap();
        SaveElements();
        SaveTasks();
    }
}
