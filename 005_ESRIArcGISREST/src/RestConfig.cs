/*
 * Holds the REST service configuration as an object tree that XmlSerializer maps to and from a
 * rest.config file at the web application root. Reads go through GetCurrentConfig, which keeps the
 * parsed object in the ASP.NET cache with a dependency on that file, so changing the file evicts
 * the entry and the next request reloads it. Loads and saves share one static lock. Saving over an
 * existing file first rewrites the JavaScript API references in the config. Deserialization starts
 * from a newly constructed object, so the field initializers are the values kept when the file
 * omits an element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Web.Caching;
using System.IO;
using System.Web;

namespace ESRI.ArcGIS.REST
{
    [XmlRootAttribute("Config")]
    public class RestConfig
    {
        private string currentVersion = "9.31";
        private GISServer gisServer;
        private JsApi jsApi;
        private string servicesDirectoryHelpUrl = "";
        private RestCache cache;
        private Compression compression;
        private ApiHelp help;
        private RestCSS css = new RestCSS();
        private RestLogging logging = new RestLogging();
        private ServicesDirectory servicesDirectory;
        private bool impersonate = true;
        private bool useSslForLoginAndAdmin;
        private int usersServicesCacheLimit = 5000;    // Didn't put this in Cache config because it's not a cache.
        /// <summary>
        /// Ports used when the file has no Port, SslPort, ReverseProxyPort or ReverseProxySslPort
        /// element.
        /// </summary>
        private int port = 80;
        private int sslPort = 443;
        private int reverseProxyPort = 80;
        private int reverseProxySslPort = 443;

        /// <summary>
        /// Returns null when the file does not exist. For a malformed file, Deserialize throws and
        /// the exception reaches the caller.
        /// </summary>
        public static RestConfig LoadRestConfig(string fileName)
        {
            RestConfig defaultConfig = null;
            // The lock orders loads and saves within this application domain, so a load cannot
            // read a file while a save from the same domain is still writing it.
            lock (_lockobject)
            {
                if (File.Exists(fileName))
                {
                    XmlSerializer defaultSrlzr = new XmlSerializer(typeof(RestConfig));

                    using (StreamReader defaultStreamReader = new StreamReader(fileName))
                    {
                        defaultConfig = (RestConfig)defaultSrlzr.Deserialize(defaultStreamReader);
                    }
                }
            }
            return defaultConfig;
        }

        /// <summary>
        /// The one lock object shared by LoadRestConfig and SaveRestConfig.
        /// </summary>
        private static object _lockobject = new object();

        public static void SaveRestConfig(RestConfig config, string fileName)
        {
            lock (_lockobject)
            {
                // The JS API rewrite runs only when the file already exists; writing a new file
                // saves the config exactly as given.
                if (File.Exists(fileName))
                {
                    ServicePackUpdate(config);
                }
                XmlSerializer defaultSrlzr = new XmlSerializer(typeof(RestConfig));

                // StreamWriter replaces the whole file. Because GetCurrentConfig's cache
                // dependency watches the same path, this write also evicts the cached config.
                using (StreamWriter defaultStreamWriter = new StreamWriter(fileName))
                {
                    defaultSrlzr.Serialize(defaultStreamWriter, config);
                }
            }
        }

        public static RestConfig GetCurrentConfig(HttpContext context)
        {
            // The cache key "RestConfig" is shared with SaveCurrentConfig.
            RestConfig config = HttpRuntime.Cache["RestConfig"] as RestConfig;
            if (config == null)
            {
                string fileName = GetFilename(context);
                config = LoadRestConfig(fileName);
                // Nothing is cached while the file is missing, so a config
                // created later will make the next request load it.
                if (config != null)
                {
                    CacheDependency cacheDependency = new CacheDependency(fileName);
                    HttpRuntime.Cache.Insert("RestConfig", config, cacheDependency);
                }
            }
            return config;
        }

        public static void SaveCurrentConfig(HttpContext context)
        {
            RestConfig currentConfig = HttpRuntime.Cache["RestConfig"] as RestConfig;
            if (currentConfig != null)
            {
                SaveRestConfig(currentConfig, GetFilename(context));
            }
        }

        #region Version Update Methods

        /// <summary>
        /// Maps the virtual path ~/rest.config, which places the file at the application root.
        /// </summary>
        internal static string GetFilename(HttpContext context)
        {
            return context.Server.MapPath("~/rest.config");
        }

        internal static void ServicePackUpdate(RestConfig config)
        {
            UpdateJsAPIVersion(config);
        }

        /// <summary>
        /// Keeps each URL up to and including its first "?" and appends "v=1.2", so "a?v=1" becomes
        /// "a?v=1.2". If there is no "?", IndexOf returns -1, Remove(0) empties the string, and the
        /// result is just "v=1.2". In the CSS path, "/1/" is replaced by "/1.2/"; a path that
        /// already holds "/1.2/" is left unchanged.
        /// </summary>
        internal static void UpdateJsAPIVersion(RestConfig config)
        {
            config.JsApi.ArcGIS = config.JsApi.ArcGIS.Remove(config.JsApi.ArcGIS.IndexOf("?") + 1);
            config.JsApi.ArcGIS += "v=1.2";
            config.JsApi.VEExtender = config.JsApi.VEExtender.Remove(config.JsApi.VEExtender.IndexOf("?") + 1);
            config.JsApi.VEExtender += "v=1.2";
            config.JsApi.GMapsExtender = config.JsApi.GMapsExtender.Remove(config.JsApi.GMapsExtender.IndexOf("?") + 1);
            config.JsApi.GMapsExtender += "v=1.2";
            config.JsApi.ArcGISCSS = config.JsApi.ArcGISCSS.Replace("/1/", "/1.2/");
        }

        #endregion

        /// <summary>
        /// IsNullable = false makes the serializer omit the element when the value is null, instead
        /// of writing an xsi:nil element.
        /// </summary>
        [XmlElement(IsNullable = false)]
        public string CurrentVersion
        {
            get { return this.currentVersion; }
            set { this.currentVersion = value; }
        }

        [XmlElement(IsNullable = false)]
        public GISServer GISServer
        {
            get { return this.gisServer; }
            set { this.gisServer = value; }
        }

        [XmlElement()]
        public JsApi JsApi
        {
            get { return this.jsApi; }
            set { this.jsApi = value; }
        }

        [XmlElement()]
        public string ServicesDirectoryHelpUrl
        {
            get { return this.servicesDirectoryHelpUrl; }
            set { this.servicesDirectoryHelpUrl = value; }
        }

        [XmlElement(IsNullable = false)]
        public RestCache Cache
        {
            get { return this.cache; }
            set { this.cache = value; }
        }

        [XmlElement()]
        public Compression Compression
        {
            get { return this.compression; }
            set { this.compression = value; }
        }

        /// <summary>
        /// The XML element is named ApiHelp although the property is named Help.
        /// </summary>
        [XmlElement("ApiHelp")]
        public ApiHelp Help
        {
            get { return this.help; }
            set { this.help = value; }
        }

        /// <summary>
        /// CSS and Logging start as new objects, so they stay non-null when the file omits them.
        /// GISServer, JsApi, Cache, Compression, Help and ServicesDirectory stay null in that case.
        /// </summary>
        [XmlElement()]
        public RestCSS CSS
        {
            get { return this.css; }
            set { this.css = value; }
        }

        [XmlElement()]
        public RestLogging Logging
        {
            get { return this.logging; }
            set { this.logging = value; }
        }

        [XmlElement()]
        public ServicesDirectory ServicesDirectory
        {
            get { return this.servicesDirectory; }
            set { this.servicesDirectory = value; }
        }

        /// <summary>
        /// Defaults to true when the element is absent.
        /// </summary>
        [XmlElement()]
        public bool Impersonate
        {
            get { return this.impersonate; }
            set { this.impersonate = value; }
        }

        [XmlElement()]
        public int UsersServicesCacheLimit
        {
            get { return this.usersServicesCacheLimit; }
            set { this.usersServicesCacheLimit = value; }
        }

        [XmlElement()]
        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        [XmlElement()]
        public int SslPort
        {
            get { return this.sslPort; }
            set { this.sslPort = value; }
        }

        [XmlElement()]
        public int ReverseProxyPort
        {
            get { return this.reverseProxyPort; }
            set { this.reverseProxyPort = value; }
        }

        [XmlElement()]
        public int ReverseProxySslPort
        {
            get { return this.reverseProxySslPort; }
            set { this.reverseProxySslPort = value; }
        }

        /// <summary>
        /// Defaults to false when the element is absent.
        /// </summary>
        [XmlElement()]
        public bool UseSslForLoginAndAdmin
        {
            get { return this.useSslForLoginAndAdmin; }
            set { this.useSslForLoginAndAdmin = value; }
        }
    }

    /// <summary>
    /// Connection settings read from the GISServer element, holding the server name, the plain and
    /// SSL SOAP endpoints and a RestIdentity.
    /// </summary>
    [XmlRootAttribute("GISServer")]
    public class GISServer
    {
        private string serverName;
        private string soapUrl;
        private string soapSslUrl;
        private RestIdentity identity;

        [XmlElement()]
        public string ServerName
        {
            get { return this.serverName; }
            set { this.serverName = value; }
        }

        [XmlElement()]
        public string SoapUrl
        {
            get { return this.soapUrl; }
            set { this.soapUrl = value; }
        }

        [XmlElement()]
        public string SoapSslUrl
        {
            get { return this.soapSslUrl; }
            set { this.soapSslUrl = value; }
        }

        [XmlElement()]
        public RestIdentity Identity
        {
            get { return this.identity; }
            set { this.identity = value; }
        }
    }

    /// <summary>
    /// Script and stylesheet references for the map APIs, with defaults used when the file omits an
    /// element. On save, UpdateJsAPIVersion rewrites ArcGIS, VEExtender, GMapsExtender and
    /// ArcGISCSS.
    /// </summary>
    [XmlRootAttribute("JsApi")]
    public class JsApi
    {
        private string arcGIS = @"http://serverapi.arcgisonline.com/jsapi/arcgis?v=1.2";
        private string arcGISSDK = @"http://sdk.example/arcgisserver/apis/javascript/arcgis";
        private string arcGISCSS = @"http://serverapi.arcgisonline.com/jsapi/arcgis/1.2/js/dojo/dijit/themes/tundra/tundra.css";
        private string ve = @"http://dev.virtualearth.net/mapcontrol/mapcontrol.ashx?v=6.1";
        private string veExtender = @"http://serverapi.arcgisonline.com/jsapi/ve?v=1.2";
        private string veTerms = @"http://www.microsoft.com/virtualearth/product/terms.html";
        private string veSDK = @"http://sdk.example/arcgisserver/apis/javascript/ve";
        private string gmaps = @"http://maps.google.com/maps?file=api&amp;v=2;";
        private string gmapsExtender = @"http://serverapi.arcgisonline.com/jsapi/gmaps?v=1.2";
        private string gmapsTerms = @"http://code.google.com/apis/maps/terms.html";
        private string gmapsSDK = @"http://sdk.example/arcgisserver/apis/javascript/gmaps";
        /// <summary>
        /// Has no default and stays null unless the file supplies a value.
        /// </summary>
        private string gmapsKey;

        [XmlElement()]
        public string ArcGIS
        {
            get { return this.arcGIS; }
            set { this.arcGIS = value; }
        }

        [XmlElement()]
        public string ArcGISSDK
        {
            get { return this.arcGISSDK; }
            set { this.arcGISSDK = value; }
        }

        [XmlElement()]
        public string ArcGISCSS
        {
            get { return this.arcGISCSS; }
            set { this.arcGISCSS = value; }
        }

        [XmlElement()]
        public string VE
        {
            get { return this.ve; }
            set { this.ve = value; }
        }

        [XmlElement()]
        public string VEExtender
        {
            get { return this.veExtender; }
            set { this.veExtender = value; }
        }

        [XmlElement()]
        public string VETerms
        {
            get { return this.veTerms; }
            set { this.veTerms = value; }
        }

        [XmlElement()]
        public string ArcGISVESDK
        {
            get { return this.veSDK; }
            set { this.veSDK = value; }
        }

        [XmlElement()]
        public string GMaps
        {
            get { return this.gmaps; }
            set { this.gmaps = value; }
        }

        [XmlElement()]
        public string GMapsExtender
        {
            get { return this.gmapsExtender; }
            set { this.gmapsExtender = value; }
        }

        [XmlElement()]
        public string GMapsTerms
        {
            get { return this.gmapsTerms; }
            set { this.gmapsTerms = value; }
        }

        [XmlElement()]
        public string ArcGISGMapsSDK
        {
            get { return this.gmapsSDK; }
            set { this.gmapsSDK = value; }
        }

        [XmlElement()]
        public string GMapsKey
        {
            get { return this.gmapsKey; }
            set { this.gmapsKey = value; }
        }
    }

    /// <summary>
    /// The encoded string is stored and serialized as given; nothing in this class decodes it.
    /// </summary>
    [XmlRootAttribute("Identity")]
    public class RestIdentity
    {
        private string encodedString;

        [XmlElement()]
        public string EncodedString
        {
            get { return this.encodedString; }
            set { this.encodedString = value; }
        }
    }
}
