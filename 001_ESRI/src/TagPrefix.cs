using System;
using System.Xml;

/// <summary>
/// A tag prefix registered for a page: the prefix used in markup, and the namespace and assembly of
/// its controls. In XML it is one element whose attributes hold the three values.
/// </summary>
[Serializable]
public class TagPrefix
{
    public TagPrefix()
    {
    }

    public TagPrefix(string name, string nameSpace, string assembly)
    {
        Name = name;
        Namespace = nameSpace;
        Assembly = assembly;
    }

    public string Name { get; set; }
    public string Namespace { get; set; }
    public string Assembly { get; set; }

    /// <summary>Reads the attributes of the element the reader is on.</summary>
    public void ReadXml(XmlReader reader)
    {
        Name = reader.GetAttribute("Name");
        Namespace = reader.GetAttribute("Namespace");
        Assembly = reader.GetAttribute("Assembly");
    }

    /// <summary>Writes the values as attributes of the element the writer has started.</summary>
    public void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString("Name", Name);
        writer.WriteAttributeString("Namespace", Namespace);
        writer.WriteAttributeString("Assembly", Assembly);
    }
}
