/*
 * Lets a FileGpsConnection round-trip through XML as one FileName child element: WriteXml emits
 * it, and ReadXml restores it while skipping any other children.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// File based GPS device.
    /// </summary>
    public partial class FileGpsConnection : NmeaGpsConnection, IXmlSerializable
    {
        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // this method simply exists to meet
            // the IXmlSerializable interface requirements
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            // An empty element such as <FileGpsConnection/> has no children and no end tag, so
            // there is nothing to read.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // The wrapper's name is kept so that the loop stops only at its own end tag, not at a
            // child's.
            var elementName = reader.Name;
            if (!reader.Read())
            {
                return;
            }

            while (true)
            {
                if (XmlNodeType.EndElement == reader.NodeType)
                {
                    if (reader.Name == elementName)
                    {
                        break;
                    }
                    if (!reader.Read())
                    {
                        break;
                    }
                    continue;
                }

                if ("FileName" == reader.Name)
                {
                    FileName = reader.ReadElementContentAsString();
                }
                else
                {
                    // Skip consumes an unknown element with its whole subtree, so other children
                    // are ignored.
                    reader.Skip();
                }
            }

            // Moves the reader past the wrapper's end tag, as IXmlSerializable readers must.
            if (XmlNodeType.EndElement == reader.NodeType)
            {
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (null == writer)
            {
                throw new ArgumentNullException("writer");
            }

            // Only the file name is written, so ReadInterval, Cycling and Enabled are not
            // persisted.
            writer.WriteElementString("FileName", FileName.ToString());
        }

        #endregion
    }
}
