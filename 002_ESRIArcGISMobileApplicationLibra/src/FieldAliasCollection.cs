/*
 * A collection of FieldAlias items stored as a "FieldAliases" XML element, with lookup by field
 * name. ReadXml clears the collection first, so reading replaces the contents instead of
 * appending. Contains and the string indexer both do a linear scan for the first item whose Name
 * matches exactly.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("FieldAliases")]
	public class FieldAliasCollection : Collection<FieldAlias>, IXmlSerializable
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

            // Clearing before the empty-element check means even a self-closing "FieldAliases"
            // element leaves the collection empty.
            Clear();

            if (reader.IsEmptyElement)
            {
                reader.Read();

                return;
            }

            reader.Read();

            while (true)
            {
                // Each FieldAlias reads its own attributes and advances past its element. Unknown
                // children fall through to Skip.
                if (reader.Name == "FieldAlias")
                {
                    FieldAlias fieldAliasInfo = new FieldAlias();
                    fieldAliasInfo.ReadXml(reader);

                    Add(fieldAliasInfo);
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // Consuming the closing tag leaves the reader on the parent's next sibling.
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
            XmlSerializer serializer = new XmlSerializer(typeof(FieldAlias));

            for (int i = 0; i < Count; i++)
            {
                serializer.Serialize(writer, this[i]);
            }
        }

		#endregion

		/// <summary>
		/// The comparison is ordinal and case-sensitive, so "Status" does not match "STATUS".
		/// </summary>
		public bool Contains(string fieldName)
		{
			for (int i = 0; i < Count; i++)
			{
				FieldAlias curAlias = this[i];

				if (curAlias.Name == fieldName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Unlike the FeatureLayerInfoCollection indexer, a miss returns null and adds nothing, so
		/// callers must check the result.
		/// </summary>
		public FieldAlias this[string fieldName]
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					FieldAlias curAlias = this[i];

					if (curAlias.Name == fieldName)
					{
						return curAlias;
					}
				}
				return null;
			}
		}
	}
}
