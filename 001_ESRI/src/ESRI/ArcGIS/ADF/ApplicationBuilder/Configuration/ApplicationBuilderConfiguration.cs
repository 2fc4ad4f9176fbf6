using System;
using System.IO;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration
{
    /// <summary>The application builder's defaults for new web applications: the web server (host, port, SSL port,
    /// scheme "http://" or "https://") and the host name that users outside the network see.</summary>
    [Serializable]
    [XmlRoot("ApplicationBuilder")]
    public class ApplicationBuilderSettings
    {
        public ApplicationBuilderSettings()
        {
            DefaultPort = 80;
            DefaultSSLPort = 443;
            DefaultHttpScheme = "http://";
        }

        public string DefaultHost { get; set; }
        public int DefaultPort { get; set; }
        public int DefaultSSLPort { get; set; }
        public string DefaultHttpScheme { get; set; }
        public string DefaultInternetHost { get; set; }
    }

    /// <summary>Reads and writes the application builder's settings file (appSettings ApplicationBuilderConfigFile).</summary>
    public abstract class ApplicationBuilderConfiguration
    {
        private static readonly object _lockobject = new object();

        private static string SettingsPath
        {
            get { return AppSettings.MapPath(AppSettings.ApplicationBuilderConfigFile); }
        }

        /// <summary>The saved settings; the defaults when no file is saved yet.</summary>
        public static ApplicationBuilderSettings ApplicationBuilderSettings
        {
            get
            {
                lock (_lockobject)
                {
                    if (!File.Exists(SettingsPath))
                        return new ApplicationBuilderSettings();
                    using (FileStream fs = new FileStream(SettingsPath, FileMode.Open, FileAccess.Read))
                        return (ApplicationBuilderSettings)new XmlSerializer(typeof(ApplicationBuilderSettings)).Deserialize(fs);
                }
            }
        }

        public static void SaveApplicationBuilderSettings(ApplicationBuilderSettings settings)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            lock (_lockobject)
                using (StreamWriter writer = new StreamWriter(SettingsPath))
                    new XmlSerializer(typeof(ApplicationBuilderSettings)).Serialize(writer, settings, ns);
        }
    }

    /// <summary>The site builder's settings file (appSettings SiteBuilderConfigFile): the identity that new web
    /// applications run as (an Identity element in its encoded string form; none means anonymous).</summary>
    public abstract class SiteBuilderConfiguration
    {
        public static Identity LoadIdentityFromConfig()
        {
            string path = AppSettings.MapPath(AppSettings.SiteBuilderConfigFile);
            if (!File.Exists(path))
                return new Identity();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(path);
            System.Xml.XmlNode node = doc.SelectSingleNode("//Identity");
            return node == null || string.IsNullOrEmpty(node.InnerText) ? new Identity() : Identity.FromString(node.InnerText);
        }
    }
}
