using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration
{
    [XmlRoot("Templates")]
    public class TemplateConfiguration
    {
        private string _activeTemplateName;
        private Template[] _templates;
        

        // Gets the serialized Template object.
        public static TemplateConfiguration GetTemplateConfiguration()
        {
            // Every call rereads the XML file from disk; nothing is cached, so each Get helper
            // below costs a full deserialization.
            string templatesFile = AppSettings.TemplatesConfigFile;
            string templatesPath = AppSettings.MapPath(templatesFile);

            TemplateConfiguration templateConfiguration = null;
            // The shared lock keeps a read from overlapping a save made through this class in the
            // same process; it does nothing against other processes touching the file.
            lock (_lockobject)
            {
                // Create an instance of the XmlSerializer specifying type and namespace. 
                XmlSerializer serializer = new XmlSerializer(typeof (TemplateConfiguration));
                // A FileStream is needed to read the XML document.
                FileStream fs = new FileStream(templatesPath, FileMode.Open);
                // Call the Deserialize method to restore the object's state.
                templateConfiguration = (TemplateConfiguration) serializer.Deserialize(fs);
                // If Deserialize throws, this Close is skipped and the file handle stays open
                // until finalization.
                fs.Close();
            }
            return templateConfiguration;
        }

        // Writes a Template object to an XML file.
        public static void SaveTemplateConfiguration(TemplateConfiguration _templateConfig)
        {
            string templatesFile = AppSettings.TemplatesConfigFile;

            string templatesPath = AppSettings.MapPath(templatesFile);

            // Create an XmlSerializer for the ClassToSerialize object type.  
            XmlSerializer serializer = new XmlSerializer(typeof (TemplateConfiguration));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            //Remove all namespaces
            ns.Add("", "");
            // Serializer and namespace setup happen outside the lock; only the file write needs to
            // be serialized with readers.
            lock (_lockobject)
            {
                // Create a StreamWriter to write with.
                StreamWriter writer = new StreamWriter(templatesPath);

                // The empty prefix mapping keeps xmlns:xsi and xmlns:xsd off the root element.
                // StreamWriter overwrites the whole file, so a partial write leaves a truncated
                // file.
                serializer.Serialize(writer, _templateConfig, ns); // Serialize the object, and close the TextWriter.
                writer.Close();
            }
        }

        public static Template GetTemplate(string templateLanguage)
        {
            
            TemplateConfiguration templateConfiguration = GetTemplateConfiguration();

            // Throws NullReferenceException when the file has no Template elements, because
            // Templates is then null. Matching is case-insensitive and the first match wins when
            // languages repeat.
            foreach (Template template in templateConfiguration.Templates)
            {
                if (template.Language.Equals(templateLanguage, StringComparison.InvariantCultureIgnoreCase))
                    return template;
            }
            // Template not found for the language specified.
            return null;
        }

        public static Template GetTemplateByName(string templateName)
        {
            TemplateConfiguration templateConfiguration = GetTemplateConfiguration();

            foreach (Template template in templateConfiguration.Templates)
            {
                // A template with no Name attribute would throw here. Returns the first
                // case-insensitive match, so duplicate names shadow later entries.
                if (template.Name.Equals(templateName, StringComparison.InvariantCultureIgnoreCase))
                    return template;
            }
            // Template not found for active template name specified.
            return null;
        }

        public static string GetActiveTemplateName()
        {
            return GetTemplateConfiguration().ActiveTemplateName;
        }

        private static Template GetActiveTemplate()
        {
            // Reads the file twice: once for the active name and once for the lookup.
            return GetTemplateByName(GetActiveTemplateName());
        }

        public static string GetActiveTemplatePath()
        {
            // Throws if ActiveTemplateName matches no template, since GetTemplateByName then
            // returns null.
            return GetActiveTemplate().Location;
        }

        /// <summary>
        /// Gets all configured templates
        /// </summary>
        /// <returns></returns>
        public static Template[] GetTemplates()
        {
            return GetTemplateConfiguration().Templates;
        }

        [XmlAttribute]
        public string ActiveTemplateName
        {
            get { return _activeTemplateName; }
            set { _activeTemplateName = value; }
        }

        /// <summary>
        /// Each Template is a repeated &lt;Template&gt; element directly under &lt;Templates&gt;,
        /// with no wrapping array element.
        /// </summary>
        [XmlElement("Template")]
        public Template[] Templates
        {
            get { return _templates; }
            set { _templates = value; }
        }

        private static object _lockobject = new object();
    }
}
