/*
 * Describes one service data source: its URL, transparency, message protocol, feature layers and
 * an image used for the catalog preview. It reads and writes the MobileService element that
 * ApplicationSettings hands it, and passes each FeatureLayer element to FeatureLayerSettings.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;



[Serializable()]
public class MobileServiceSettings : DataSourceSettings, IXmlSerializable
{
    private string m_url = string.Empty;
    private string m_transparency = string.Empty;
    /// <summary>
    /// Only the binary format is treated specially; any other value is written as soapWebService.
    /// </summary>
    private ESRI.ArcGIS.ADF.ArcGISServer.esriServiceCatalogMessageFormat m_webClientProtocol;
    private List<FeatureLayerSettings> m_featureLayerSettings;
    /// <summary>
    /// This image is not written to XML; ApplicationSettings uses it when it writes preview.png.
    /// </summary>
    private ESRI.ArcGIS.ADF.Web.MapImage m_image; // For Catalog Image

    public MobileServiceSettings(string name)
        : base(name)
    {
        m_featureLayerSettings = new List<FeatureLayerSettings>();
    }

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

    public ESRI.ArcGIS.ADF.ArcGISServer.esriServiceCatalogMessageFormat WebClientProtocolType
    {
        get { return m_webClientProtocol; }
        set { m_webClientProtocol = value; }
    }

    public List<FeatureLayerSettings> FeaturelayerSettings
    {
        get { return m_featureLayerSettings; }
        set { m_featureLayerSettings = value; }
    }

    public ESRI.ArcGIS.ADF.Web.MapImage CatalogImage
    {
        // For Catalog Image
        get { return m_image; }
        set { m_image = value; }
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        m_url = reader.GetAttribute("url");
        m_transparency = reader.GetAttribute("transparency");
        this.Name = reader.GetAttribute("name");
        // Any other attribute value leaves the field at its current value, which for a new object
        // is the enum's default.
        if (reader.GetAttribute("webClientProtocolType") == "binaryWebService")
            m_webClientProtocol = ESRI.ArcGIS.ADF.ArcGISServer.esriServiceCatalogMessageFormat.esriSCMFBin;

        // Move to next child
        bool empty = reader.IsEmptyElement;
        reader.Read();
        if (empty)
            return;

        while (true)
        {
            if (reader.Name == "FeatureLayers")
            {
                // Move to next child
                reader.Read();

                while (true)
                {
                    if (reader.Name == "FeatureLayer")
                    {
                        if (m_featureLayerSettings == null)
                            m_featureLayerSettings = new List<FeatureLayerSettings>();

                        // Built with placeholder arguments; its ReadXml fills it in and moves the
                        // reader past the FeatureLayer element.
                        FeatureLayerSettings featureLayerSettings = new FeatureLayerSettings(string.Empty, false);
                        featureLayerSettings.ReadXml(reader);
                        m_featureLayerSettings.Add(featureLayerSettings);
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Read();
                        break;
                    }
                    else
                        reader.Skip();
                }
            }

            // Exit read if no more elements
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                // Exit remaining child nodes
                reader.Read();
                // Returning here leaves the reader just after the MobileService end element, where
                // ApplicationSettings.ReadXml expects it.
                return;
            }

            // Move to next element
            reader.Skip();
        }
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("MobileService");

        writer.WriteAttributeString("name", Name);
        writer.WriteAttributeString("url", m_url);
        writer.WriteAttributeString("transparency", m_transparency);

        // Writes every non-binary value as soapWebService, which ReadXml does not match, so on
        // reload the field keeps its existing value.
        if (m_webClientProtocol == ESRI.ArcGIS.ADF.ArcGISServer.esriServiceCatalogMessageFormat.esriSCMFBin)
            writer.WriteAttributeString("webClientProtocolType", "binaryWebService");
        else
            writer.WriteAttributeString("webClientProtocolType", "soapWebService");

        // An empty or null list writes no FeatureLayers element.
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
