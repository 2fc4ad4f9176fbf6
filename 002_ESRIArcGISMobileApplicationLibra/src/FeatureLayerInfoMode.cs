/*
 * An abstract base for the per-layer display modes, holding a FieldInfoCollection and a reference
 * to the owning FeatureLayerInfo. EditMode and ViewMode add nothing except their XML root names,
 * so both read and write the same "Fields" child through these methods. The parameterless
 * constructors pass null, so FeatureLayerSettings is null on instances built that way.
 */
using System;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    public abstract class FeatureLayerInfoMode : IXmlSerializable
    {
        FeatureLayerInfo m_featureLayerSettings;
        /// <summary>
        /// Starts as an empty collection, so Fields is not null before ReadXml runs or when the XML
        /// has no "Fields" child.
        /// </summary>
        FieldInfoCollection m_fields = new FieldInfoCollection();

        protected FeatureLayerInfoMode(FeatureLayerInfo featureLayerSettings)
        {
            m_featureLayerSettings = featureLayerSettings;
        }

        public FieldInfoCollection Fields
        {
            get
            {
                return m_fields;
            }
        }

        protected FeatureLayerInfo FeatureLayerSettings
        {
            get
            {
                return m_featureLayerSettings;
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

            // A self-closing mode element leaves the current Fields collection untouched.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();

            while (true)
            {
                if (reader.Name == "Fields")
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(FieldInfoCollection));
                    // This replaces the collection object rather than filling it, so a reference
                    // taken from Fields before ReadXml still points to the old collection.
                    m_fields = (FieldInfoCollection)serializer.Deserialize(reader);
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

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // With no fields, nothing is written inside the mode element. Reading that element
            // back keeps the default empty collection, so an empty list survives a round trip.
            if (m_fields != null && m_fields.Count > 0)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FieldInfoCollection));

                serializer.Serialize(writer, m_fields);
            }
        }

        #endregion
    }

	/// <summary>
	/// The root name is the only thing that tells an edit mode element apart from a view mode
	/// element in the XML.
	/// </summary>
	[XmlRoot("EditMode")]
    public class EditMode : FeatureLayerInfoMode
    {
        internal EditMode(FeatureLayerInfo featureLayerSettings) : base(featureLayerSettings)
        {
        }

        /// <summary>For the XmlSerializer that writes the mode into the project file.</summary>
        internal EditMode() : base(null)
        {
        }
    }

    [XmlRoot("ViewMode")]
    public class ViewMode : FeatureLayerInfoMode
    {
        internal ViewMode(FeatureLayerInfo featureLayerSettings) : base(featureLayerSettings)
        {
        }

        /// <summary>For the XmlSerializer that writes the mode into the project file.</summary>
        internal ViewMode() : base(null)
        {
        }
    }
}
