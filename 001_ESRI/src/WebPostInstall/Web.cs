/*
 * Reads and writes an XML document whose root is Config and which lists GIS server entries, using
 * XmlSerializer. ServicesConfig keeps one static cached instance: GetCurrentConfig loads it on
 * first use, and SaveCurrentConfig writes that same instance back. GISServer and Identity only
 * hold the values the serializer fills in. GetCurrentConfig must have loaded a file before
 * SaveCurrentConfig will write anything.
 */
using ESRI.ArcGIS.Server;
using System;
using System.Web;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using PostInstall = WebPostInstall;

namespace WebPostInstall
{
    /// <summary>
    /// The root element is named Config instead of ServicesConfig, so a file must use that root
    /// name to deserialize.
    /// </summary>
    [XmlRootAttribute("Config")]
    public class ServicesConfig
    {
       private static ServicesConfig _config;

       public static ServicesConfig LoadServicesConfig(String fileName)
        {
            ServicesConfig config = null;
            // A missing file raises no error: the method returns null, and callers must handle
            // that.
            if (File.Exists(fileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ServicesConfig));
                using (StreamReader reader = new StreamReader(fileName))
                {
                    config = (ServicesConfig)serializer.Deserialize(reader);
                }
            }
            return config;       
        }

       public static void SaveServicesConfig(ServicesConfig config, String fileName)
       {
           XmlSerializer serializer = new XmlSerializer(typeof(ServicesConfig));
           // StreamWriter creates the file, or overwrites an existing one completely.
           using (StreamWriter writer = new StreamWriter(fileName))
           {
               serializer.Serialize(writer, config);
           }
       }

       public static ServicesConfig GetCurrentConfig(String fileName)
       {
           // fileName matters only until a load succeeds. After that the cached instance comes
           // back whatever name is passed. If the file is missing, _config stays null and the next
           // call tries again.
           if (_config == null)
               _config = LoadServicesConfig(fileName);
           return _config;
       }

       public static void SaveCurrentConfig(String fileName)
       {
           // Edits made to the object GetCurrentConfig returned are what get saved, since it is
           // this same instance.
           if (_config != null)
               SaveServicesConfig(_config, fileName);
       }
       private GISServer[] _gisServers;

       public GISServer[] GISServers
       {
           get
           {
               return _gisServers;
           }
           set
           {
               _gisServers = value;
           }
       }
    }

    public class GISServer
    {
        private string[] _serverNames;
        private int _maxRequestLength;
        private string _connectionMode;
        private Identity _identity;

        /// <summary>
        /// Each name is written as a ServerName element inside a ServerNames wrapper element.
        /// </summary>
        [XmlArrayItem("ServerName")]
        public string[] ServerNames
        {
            get
            {
                return _serverNames;
            }
            set
            {
                _serverNames = value;
            }
        }
        public string ConnectionMode
        {
            get
            {
                return _connectionMode;
            }
            set
            {
                _connectionMode = value;
            }
        }
        public int MaxRequestLength
        {
            get
            {
                return _maxRequestLength;
            }
            set
            {
                _maxRequestLength = value;
            }
        }
        public Identity Identity
        {
            get
            {
                return _identity;
            }
            set
            {
                _identity = value;
            }
        }

    }

    public class Identity
    {
        private string _encodedString;
        public string EncodedString
        {
            get
            {
                return _encodedString;
            }
            set
            {
                _encodedString = value;
            }
        }
    }

}
