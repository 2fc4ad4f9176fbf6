/*
 * Loads and saves one feature layer's settings from a FeatureLayer XML element. Name, editable,
 * visible and queryable come from attributes, and edit mode, view mode, field aliases, GPS
 * averaging and GPS quality filter come from child elements. The element's content is written to
 * XML through each part's own XmlSerializer. GPS averaging and quality filter settings each exist
 * twice: a current copy that can be changed, and a default copy. WriteXml saves only the default
 * copy.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    [XmlRoot("FeatureLayer")]
    public class FeatureLayerInfo : IXmlSerializable
    {
        /// <summary>
        /// Null until a name is given through the constructor or read from the name attribute.
        /// </summary>
        private string m_name;
        /// <summary>
        /// These three flags stay true unless ReadXml finds a non-empty attribute for them.
        /// </summary>
        private bool m_editable = true;
        private bool m_visible = true;
        private bool m_queryable = true;

        /// <summary>
        /// ReadXml fills the current objects and then sets the defaults to clones of them, so right
        /// after a read the current and default objects hold the same values.
        /// </summary>
        private GpsAveragingSettings m_currentGpsAveragingSettings;
        private GpsAveragingSettings m_defaultGpsAveragingSettings;
        private GpsQualityFilter m_defaultGpsQualityFilter;
        private GpsQualityFilter m_currentGpsQualityFilter;
        private FieldAliasCollection m_fieldAliases;
        private EditMode m_editMode;
        private ViewMode m_viewMode;

        /// <summary>
        /// Every sub-object is created here, so ReadXml can call ReadXml on them directly and the
        /// getters never return null.
        /// </summary>
        internal FeatureLayerInfo()
        {
            m_currentGpsAveragingSettings = new GpsAveragingSettings();
            m_defaultGpsAveragingSettings = new GpsAveragingSettings();
            m_currentGpsQualityFilter = new GpsQualityFilter();
            m_defaultGpsQualityFilter = new GpsQualityFilter();
            m_fieldAliases = new FieldAliasCollection();
            // The edit and view modes are given a reference back to this layer.
            m_editMode = new EditMode(this);
            m_viewMode = new ViewMode(this);
        }

        internal FeatureLayerInfo(string name)
            : this()
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public bool Editable
        {
            get { return m_editable; }
        }

        public bool Visible
        {
            get { return m_visible; }
        }

        public bool Queryable
        {
            get { return m_queryable; }
        }

        public GpsAveragingSettings CurrentGpsAveragingSettings
        {
            get { return (m_currentGpsAveragingSettings); }
        }
        
        public GpsAveragingSettings DefaultGpsAveragingSettings
        {
            get { return (m_defaultGpsAveragingSettings); }
        }

        public GpsQualityFilter DefaultGpsQualityFilter
        {
            get { return (m_defaultGpsQualityFilter); }
        }

        public GpsQualityFilter CurrentGpsQualityFilter
        {
            get { return (m_currentGpsQualityFilter); }
        }

        public EditMode EditMode
        {
            get { return m_editMode; }
        }

        public ViewMode ViewMode
        {
            get { return m_viewMode; }
        }

        /// <summary>
        /// If the alias collection gives null for the field, the field name itself is returned. For
        /// example, a field "OWNER" with no alias entry is shown as "OWNER".
        /// </summary>
        public string GetAlias(string fieldName)
        {
            FieldAlias alias = m_fieldAliases[fieldName];
            if (alias == null)
            {
                return fieldName;
            }
            return alias.Alias;
        }
        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if(reader == null)
                throw new ArgumentNullException("reader");
            // GetAttribute returns null for a missing attribute, so a layer with no name attribute
            // has a null Name.
            m_name = reader.GetAttribute("name");
            string att;
            att = reader.GetAttribute("editable");
            if (!string.IsNullOrEmpty(att))
            {
                // Convert.ToBoolean accepts "True" or "False" in any case. Any other non-empty
                // text throws a FormatException, which stops the read.
                m_editable = Convert.ToBoolean(att, ApplicationManager.EnglishUSCulture.NumberFormat);
            }
            att = reader.GetAttribute("visible");
            if (!string.IsNullOrEmpty(att))
            {
                m_visible = Convert.ToBoolean(att, ApplicationManager.EnglishUSCulture.NumberFormat);
            }
            att = reader.GetAttribute("queryable");
            if (!string.IsNullOrEmpty(att))
            {
                m_queryable = Convert.ToBoolean(att, ApplicationManager.EnglishUSCulture.NumberFormat);
            }
            // A self-closing element has no children, so the reader steps past it and the layer
            // keeps its constructor defaults.
            if (reader.IsEmptyElement)
            {
                reader.Read(); // Advance from start
                return;
            }
            reader.Read(); // Advance from start
            // Each pass dispatches on the current node's name. Each child ReadXml must move the
            // reader past its own element, or this loop would read the same node again.
            while (true)
            {
                if (reader.Name == "EditMode")
                {
                    m_editMode.ReadXml(reader);
                }
                else if (reader.Name == "ViewMode")
                {
                    m_viewMode.ReadXml(reader);
                }
                else if (reader.Name == "FieldAliases")
                {
                    m_fieldAliases.ReadXml(reader);
                }
                else if (reader.Name == "GpsAveraging")
                {
                    m_currentGpsAveragingSettings.ReadXml(reader);
                    // Only reads set the default. Later changes to the current settings do not
                    // reach the default, which stays as it was loaded.
                    m_defaultGpsAveragingSettings = (GpsAveragingSettings)m_currentGpsAveragingSettings.Clone();
                }
                else if (reader.Name == "GpsQualityFilter")
                {
                    m_currentGpsQualityFilter.ReadXml(reader);
                    m_defaultGpsQualityFilter = (GpsQualityFilter)m_currentGpsQualityFilter.Clone();
                }
                else
                {
                    // The layer's own end tag ends the loop. The reader is moved past it so the
                    // caller continues at the next sibling.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Read();
                        return;
                    }
                    if (reader.EOF)
                        return;
                    // Unknown elements, text and whitespace are skipped as a whole so the loop
                    // keeps moving.
                    reader.Skip();
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // bool.ToString writes "True" or "False", which ReadXml's Convert.ToBoolean reads
            // back.
            writer.WriteAttributeString("name", m_name);
            writer.WriteAttributeString("editable", m_editable.ToString());
            writer.WriteAttributeString("visible", m_visible.ToString());
            writer.WriteAttributeString("queryable", m_queryable.ToString());

            XmlSerializer serializer = new XmlSerializer(typeof(EditMode));
            serializer.Serialize(writer, m_editMode);
            serializer = new XmlSerializer(typeof(ViewMode));
            serializer.Serialize(writer, m_viewMode);
            serializer = new XmlSerializer(typeof(FieldAliasCollection));
            serializer.Serialize(writer, m_fieldAliases);
            serializer = new XmlSerializer(typeof(GpsAveragingSettings));
            // The default objects are saved, not the current ones, so run-time changes to the
            // current GPS settings are not written out.
            serializer.Serialize(writer, m_defaultGpsAveragingSettings);
            serializer = new XmlSerializer(typeof(GpsQualityFilter));
            serializer.Serialize(writer, m_defaultGpsQualityFilter);
        }

        #endregion
    }
}
