/*
 * Settings for a tile source: a URL, a transparency string and an optional list of feature layer
 * settings. Reading takes url and transparency and skips the element's content, so the layer list
 * is left as it was. Writing emits a TileService element with both attributes and each layer's own
 * XML.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;



[Serializable()]
public class TileServiceSettings : DataSourceSettings, IXmlSerializable
{
    private string m_url = string.Empty;
    private string m_transparency = string.Empty;
    /// <summary>
    /// Has no initializer, so it stays null until the setter assigns a list.
    /// </summary>
    private List<FeatureLayerSettings> m_featureLayerSettings;

    public TileServiceSettings(string name)
        : base(name)
    { }

    public string Url
    {
        get { return m_url; }
        set { m_url = value; }
    }

    public string Transparency
    {
        get { return m_transparency; }
        set { m_transparency = value; }
    }

    public List<FeatureLayerSettings> FeaturelayerSettings
    {
        get { return m_featureLayerSettings; }
        set { m_featureLayerSettings = value; }
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        m_url = reader.GetAttribute("url");
        m_transparency = reader.GetAttribute("transparency");
        reader.Skip();
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("TileService");
        writer.WriteAttributeString("url", m_url);
        writer.WriteAttributeString("transparency", m_transparency);
        // The FeatureLayers wrapper is written only for a non-null, non-empty list. With layers
        // [a, null, b] it holds a's output, then b's. A list of only nulls still writes an empty
        // wrapper.
        if ((m_featureLayerSettings != null) && (m_featureLayerSettings.Count > 0))
        {
            writer.WriteStartElement("FeatureLayers");
            for (int i = 0; i < m_featureLayerSettings.Count; i++)
            {
                FeatureLayerSettings featureLayerSettings = m_featureLayerSettings[i];
                if (featureLayerSettings == null) continue;

                featureLayerSettings.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
