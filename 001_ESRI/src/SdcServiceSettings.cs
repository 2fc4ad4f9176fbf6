/*
 * Settings for a source with a path and a folder name. Reading takes both attributes, with folder
 * replacing the base name. Writing emits only the folder, in an SdcMapLayer element.
 */
using System;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using System.IO;


[Serializable()]
public class SdcServiceSettings : DataSourceSettings, IXmlSerializable
{
    string m_path = string.Empty;

    public SdcServiceSettings(string name)
        : base(name)
    { }

    public string Path
    {
        get { return m_path; }
        set { m_path = value; }
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        m_path = reader.GetAttribute("path");
        // GetAttribute yields null when there is no folder attribute, so Name can become null and
        // a later CompareTo then throws.
        Name = reader.GetAttribute("folder");
        reader.Skip();
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("SdcMapLayer");
        writer.WriteAttributeString("folder", this.Name);
        writer.WriteEndElement();
    }
}
