/*
 * Describes one mobile service, namely its URL, its web client protocol and its feature layers, as
 * a "MobileService" XML element. ReadXml requires a "url" attribute. It falls back to Soap when
 * "webClientProtocolType" is absent or empty, and hands a "FeatureLayers" child to
 * FeatureLayerInfoCollection.ReadXml. After reading, the layer collection is never null. WriteXml
 * writes both attributes and then the layers through an XmlSerializer.
 */
using System;

using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("MobileService")]
	public class MobileServiceInfo : IXmlSerializable
	{
		private Uri m_url;
		private FeatureLayerInfoCollection m_featureLayerInfoCollection;
		/// <summary>
		/// This Soap default is kept only when the protocol attribute is missing or empty on read.
		/// </summary>
		private WebClientProtocolType m_webClientProtocolType = WebClientProtocolType.Soap;

		internal MobileServiceInfo()
		{
		}

		#region Properties

		public Uri Url
		{
			get
			{
				return m_url;
			}
		}

		public WebClientProtocolType WebClientProtocolType
		{
			get
			{
				return m_webClientProtocolType;
			}
		}

		public FeatureLayerInfoCollection FeatureLayerInfoCollection
		{
			get
			{
				return m_featureLayerInfoCollection;
			}
		}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			//only called by XmlSchemaProvider - not supported on PocketPC 2003 or Windows Mobile
			return null;
		}

        public void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The Uri constructor throws when the attribute is missing or is not an absolute URI,
            // so a service entry without a valid url fails to load.
            m_url = new Uri(reader.GetAttribute("url"));

            string webClientProtocolTypeStr = reader.GetAttribute("webClientProtocolType");
            if (!String.IsNullOrEmpty(webClientProtocolTypeStr))
            {
                // The parse ignores case, so "soap" and "Soap" both load, while an unknown name
                // throws.
                m_webClientProtocolType = (WebClientProtocolType)Enum.Parse(typeof(WebClientProtocolType), webClientProtocolTypeStr, true);
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.Read();
                while (true)
                {
                    // A second "FeatureLayers" child would replace the collection read from the
                    // first one.
                    if (reader.Name == "FeatureLayers")
                    {
                        m_featureLayerInfoCollection = new FeatureLayerInfoCollection();
                        m_featureLayerInfoCollection.ReadXml(reader);
                    }
                    else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        reader.Read();
                        break;
                    }
                    else if (reader.EOF)
                        break;
                    else reader.Skip();
                }
            }

            // Guarantees a collection when the element is self-closing or has no "FeatureLayers"
            // child.
            if (m_featureLayerInfoCollection == null)
                m_featureLayerInfoCollection = new FeatureLayerInfoCollection();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Uses the absolute form of the URI that ReadXml parsed, which Uri may normalise.
            writer.WriteAttributeString("url", m_url.AbsoluteUri);
            writer.WriteAttributeString("webClientProtocolType", m_webClientProtocolType.ToString());

            // The collection's XmlRoot makes this a "FeatureLayers" element, matching the name
            // ReadXml looks for.
            XmlSerializer serializer = new XmlSerializer(typeof(FeatureLayerInfoCollection));
            serializer.Serialize(writer, m_featureLayerInfoCollection);
        }

		#endregion
    }
}
