/*
 * A list of FeatureLayerInfo entries that is stored as a "FeatureLayers" XML element and can also
 * be looked up by layer name. The string indexer returns the first entry whose Name matches. When
 * no entry matches, it creates one with that name and adds it, so a lookup by name never returns
 * null but can grow the list. ReadXml appends one entry for each "FeatureLayer" child without
 * clearing existing entries. WriteXml hands each entry to an XmlSerializer.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("FeatureLayers")]
	public class FeatureLayerInfoCollection : List<FeatureLayerInfo>, IXmlSerializable
	{
		internal FeatureLayerInfoCollection()
		{
		}

		public FeatureLayerInfo this[string featureLayerName]
		{
			get
			{
				foreach (FeatureLayerInfo info in this)
				{
					if (info.Name == featureLayerName)
						return info;
				}

				// On a miss the new entry is stored, so a second lookup of the same unknown name
				// returns this same object rather than another new one.
				FeatureLayerInfo layerInfo = new FeatureLayerInfo(featureLayerName);
				Add(layerInfo);
				return layerInfo;
			}
		}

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

            // When the reader is not on a "FeatureLayers" element, nothing is read and the reader
            // is left where it was.
            if (reader.Name == "FeatureLayers")
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.Read();
                    while (true)
                    {
                        // Each FeatureLayerInfo reads its own element, so the loop only decides
                        // which child to hand over and when to stop.
                        if (reader.Name == "FeatureLayer")
                        {
                            FeatureLayerInfo info = new FeatureLayerInfo();
                            info.ReadXml(reader);
                            Add(info);
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            // Consuming the closing tag leaves the reader on the next sibling,
                            // which is what MobileServiceInfo.ReadXml expects when this returns.
                            reader.Read();
                            break;
                        }
                        else if (reader.EOF)
                            break;
                        else reader.Skip();
                    }
                }
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FeatureLayerInfo));

            for (int i = 0; i < Count; i++)
            {
                serializer.Serialize(writer, this[i]);
            }
        }

		#endregion
	}
}
