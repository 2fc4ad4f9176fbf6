/*
 * Pairs a field name with an optional display alias, both read from and written to attributes of a
 * "FieldAlias" element. Alias falls back to Name when no alias is set. For example, an element
 * with name "STATUS" and no alias attribute gives Alias "STATUS".
 */
using System;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("FieldAlias")]
	public class FieldAlias : IXmlSerializable
	{
		string m_name;
		string m_alias;

		internal FieldAlias()
		{
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public string Alias
		{
			get
			{
				// An empty alias attribute is treated the same as a missing one.
				if (String.IsNullOrEmpty(m_alias))
				{
					return m_name;
				}

				return m_alias;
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

            m_name = reader.GetAttribute("name");
            m_alias = reader.GetAttribute("alias");

            // Only the attributes are read. A single Read then moves past the element so the
            // collection's loop sees the next node.
            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Empty values are left out, so after a round trip they read back as null rather than
            // as empty strings.
            if (!String.IsNullOrEmpty(m_name))
            {
                writer.WriteAttributeString("name", m_name);
            }
            if (!String.IsNullOrEmpty(m_alias))
            {
                writer.WriteAttributeString("alias", m_alias);
            }
        }

		#endregion
	}
}
