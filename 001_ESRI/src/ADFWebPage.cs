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

    /// <summary>Reads the page's web form into XML, with the prefixes that the page and its web.config register.</summary>
    public static ADFWebPage Load(string aspxFilePath, string webConfigFilePath)
    {
        ADFWebPage page = new ADFWebPage();
        page._tagPrefixes = TagPrefixHelper.GetRegisteredTagPrefixes(File.Exists(webConfigFilePath) ? WebConfigPrefixes(webConfigFilePath) : string.Empty);
        string xml = AspxXmlHelper.ConvertAspxFileToValidXml(aspxFilePath, page._tagPrefixes);
        page._tagPrefixes.IncorporateAdditionalTagPrefixes(TagPrefixHelper.GetRegisteredTagPrefixes(AspxXmlHelper.GetAspxFileContents(aspxFilePath)));
        page._document = new XmlDocument();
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

    partial void LoadControls();
    partial void SaveControls();
}
