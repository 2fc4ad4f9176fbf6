/*
 * Reads and writes an XML document with root element Config that lists GIS server entries. Each
 * entry holds server names, a connection mode, a maximum request length and an identity with an
 * encoded string. LoadServicesConfig and SaveServicesConfig go straight to a file through
 * XmlSerializer. GetCurrentConfig and SaveCurrentConfig share one static cached instance, so
 * SaveCurrentConfig writes only after GetCurrentConfig has loaded something.
 */
using System.Xml.Serialization;
using System.IO;

namespace WebPostInstall
{
    [XmlRoot("Config")]
    public class ServicesConfig
    {
        /// <summary>
        /// Cache shared by GetCurrentConfig and SaveCurrentConfig; it stays null until a load finds
        /// its file.
        /// </summary>
        private static ServicesConfig _config = null;

        private GISServer[] _gisServers;

        /// <summary>
        /// Loads the current services config.
        /// </summary>
        public static ServicesConfig LoadServicesConfig(string fileName)
        {
            // Stays null when the file does not exist, so a missing file gives null rather than an
            // exception; malformed XML still throws from Deserialize.
            ServicesConfig sconfig = null;

            if (File.Exists(fileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ServicesConfig));
                using (StreamReader sr = new StreamReader(fileName))
                {
                    sconfig = (ServicesConfig)(serializer.Deserialize(sr));
                }
            }
            return sconfig;
        }

        /// <summary>
        /// Saves the current services config.
        /// </summary>
        public static void SaveServicesConfig(ServicesConfig config, string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ServicesConfig));
            // StreamWriter creates the file, or overwrites an existing one from the start.
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, config);
            }
        }
        
        public static ServicesConfig GetCurrentConfig(string fileName)
        {
            // The file name only matters on the first successful load; later calls return the
            // cached object even for another path, while a null result from a missing file is
            // retried on the next call.
            if (_config == null)
            {
                _config = ServicesConfig.LoadServicesConfig(fileName);                
            }

            return _config;
        }

        public static void SaveCurrentConfig(string fileName)
        {
            // When no config has been loaded, nothing is written and the file is left as it is.
            if (_config != null)
            {
                SaveServicesConfig(_config, fileName);
            }
        }

        #region Public Properties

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


        #endregion

    }

    public class GISServer
    {
        private string[] _serverNames;
        private int _maxRequestLength;
        private string _connectionMode;
        private Identity _identity;

        /// <summary>
        /// Serialized as a ServerNames element wrapping one ServerName element per entry.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ServerName")]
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
