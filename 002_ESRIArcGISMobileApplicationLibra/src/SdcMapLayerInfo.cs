/*
 * Holds the folder for a map layer stored as an "SdcMapLayer" XML element. The folder comes from
 * the "folder" attribute, and ReadXml is the only place that sets it.
 */
using System;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("SdcMapLayer")]
	public class SdcMapLayerInfo : IXmlSerializable
	{
		string m_folder;

		internal SdcMapLayerInfo()
		{
		}

		#region Properties

		public string Folder
		{
			get
			{
				return m_folder;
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

            // A missing attribute leaves Folder null.
            m_folder = reader.GetAttribute("folder");

            // The element's attributes are all that is used, so one Read steps past it for the
            // enclosing reader loop.
            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Unlike FieldAlias, the attribute is written without an emptiness check.
            writer.WriteAttributeString("folder", m_folder);
        }

		#endregion
	}
}
