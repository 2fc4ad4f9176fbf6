/*
 * Holds the list of field names for a layer mode as a "Fields" XML element containing "Field"
 * children. FieldInfoCollection drives the reading. It clears itself, walks the children, and lets
 * each FieldInfo read its own "name" attribute and step past its element. Writing runs the other
 * way: the collection serializes each FieldInfo, which writes only its name attribute. Lookup by
 * name is a linear, case-sensitive scan that returns the first match.
 */
using System;

using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("Fields")]
	public class FieldInfoCollection : Collection<FieldInfo>, IXmlSerializable
	{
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

            // Existing items are dropped before reading, so a self-closing "Fields" element yields
            // an empty collection.
            Clear();

            if (reader.IsEmptyElement)
            {
                reader.Read();

                return;
            }

            reader.Read();

            while (true)
            {
                // Elements with any other name are skipped, so only "Field" children become items.
                if (reader.Name == "Field")
                {
                    FieldInfo fieldInfo = new FieldInfo();
                    fieldInfo.ReadXml(reader);

                    Add(fieldInfo);
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // Reading the end tag here returns the reader to the caller positioned after
                    // "Fields". FeatureLayerInfoMode.ReadXml depends on this to continue its own
                    // loop.
                    reader.Read();
                    break;
                }
                else if (reader.EOF)
                    break;
                else reader.Skip();
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // One serializer is built and reused for every item. Each item comes out as its own
            // "Field" element whose content is produced by FieldInfo.WriteXml.
            XmlSerializer serializer = new XmlSerializer(typeof(FieldInfo));

            for (int i = 0; i < Count; i++)
            {
                serializer.Serialize(writer, this[i]);
            }
        }

		#endregion

		/// <summary>
		/// With duplicate names, this still answers true on the first match and stops there.
		/// </summary>
		public bool Contains(string fieldName)
		{
			for (int i = 0; i < Count; i++)
			{
				FieldInfo curAlias = this[i];

				if (curAlias.Name == fieldName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when no field has this name. With duplicates, only the first one is
		/// reachable through this indexer.
		/// </summary>
		public FieldInfo this[string fieldName]
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					FieldInfo curAlias = this[i];

					if (curAlias.Name == fieldName)
					{
						return curAlias;
					}
				}
				return null;
			}
		}
	}

    [XmlRoot("Field")]
    public class FieldInfo : IXmlSerializable
    {
        /// <summary>
        /// Set only by ReadXml. It stays null when the element has no "name" attribute.
        /// </summary>
        string m_name;

        internal FieldInfo()
        {
        }

        public string Name
        {
            get
            {
                return m_name;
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

            // A missing attribute gives null here, and Read advances one node past the element.
            m_name = reader.GetAttribute("name");

            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // A null or empty name writes no attribute, so the element comes out bare and reads
            // back with a null Name.
            if (!String.IsNullOrEmpty(m_name))
            {
                writer.WriteAttributeString("name", m_name);
            }
        }

        #endregion
    }
}
