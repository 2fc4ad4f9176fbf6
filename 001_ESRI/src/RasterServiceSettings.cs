/*
 * Settings for a raster source given by a path. Reading takes the path attribute of the current
 * element, and writing emits a RasterService element that carries it.
 */
using System;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using System.IO;


[Serializable()]
public class RasterServiceSettings : DataSourceSettings, IXmlSerializable
{
    private string m_path = string.Empty;

    public RasterServiceSettings(string name)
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
        // Skip moves the reader past this element and all its children, so it rests where the
        // serializer expects next.
        reader.Skip();
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("RasterService");
        writer.WriteAttributeString("path", m_path);
        writer.WriteEndElement();
    }
}
