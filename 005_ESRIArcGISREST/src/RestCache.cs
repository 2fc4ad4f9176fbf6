/*
 * Holds configuration sections that XmlSerializer maps from the REST config: the cache-expiry
 * policy, compression, help page names for each service type, CSS, logging and the services
 * directory switch. RestCache keeps a private expiration time, which the Mode setter first fills
 * in. CheckExpiration is called from each RequestHandler constructor; it compares that time
 * against the local clock and, once it has passed, asks the handler to clear the cache. It then
 * computes the next expiration from Period in periodic mode or Time in scheduled mode. The
 * remaining classes are plain holders whose field initializers supply defaults for any element or
 * attribute missing from the XML.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Configuration;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// OnDemand Cache 
    /// </summary>
    /// <remarks>
    /// &lt;Cache mode="manual|periodic|scheduled"&gt;
    /// &lt;Period&gt;integer value in minutes&lt;/Period&gt;
    /// &lt;time&gt;time in the form HH:mm" &lt;/time&gt;
    /// &lt;/Cache&gt;
    /// </remarks>
    [XmlRoot("Cache")]
    public class RestCache
    {
        /// <summary>
        /// Sets the time when the cache should expire and be recreated (if used)
        /// </summary>
        [XmlAttribute("mode")]
        public string Mode
        {
            get { return mode; }
            set
            {
                // Matching ignores case, but the stored value is always the lowercase literal.
                // This matters because CheckExpiration compares Mode with ==, which is
                // case-sensitive; for example "Periodic" is stored as "periodic" and still matches
                // there.
                if (String.Compare("manual", value, true) == 0)
                {
                    mode = "manual";
                }
                else if (String.Compare("periodic", value, true) == 0)
                {
                    mode = "periodic";
                    // The first expiry uses whatever Period holds at the moment Mode is assigned,
                    // counted from now; with the default of 60, setting the mode at 09:15 gives
                    // 10:15.
                    expiration = DateTime.Now.AddMinutes(Period);
                }
                else if (String.Compare("scheduled", value, true) == 0)
                {
                    mode = "scheduled";
                    // Likewise uses the Time value current at assignment; a later change to Time
                    // only takes effect after the next expiry recomputes the schedule.
                    expiration = GetNextScheduledTime();
                }
                else
                {
                    // Any other string, including null, throws, so a config with an unknown mode
                    // cannot be loaded through this setter.
                    throw new Exception("Invalid Mode value");
                }
            }
        }
        /// <summary>
        /// Manual is the default, so expiration stays at its default value and is never consulted
        /// until a different mode is assigned.
        /// </summary>
        private string mode = "manual"; // default

        /// <summary>
        /// Sets the frequency in minutes for refreshing the rest cache. Use a positive integer value.
        /// </summary>
        [XmlElement()]
        public int Period
        {
            get
            {
                return period;
            }
            set
            {
                if (period > 0)
                {
                    period = value;
                }
                else
                {
                    throw new Exception("Invalid Period value");
                }
            }
        }
        /// <summary>
        /// Minutes; used by the Mode setter and by CheckExpiration when they set the next periodic
        /// expiry.
        /// </summary>
        private int period = 60; // these are in minutes

        /// <summary>
        /// Sets the time and frequency of refreshing the rest cache now
        /// This can be periodically refreshed once a day by checking the expiration time
        /// </summary>
        [XmlElement()]
        public string Time
        {
            get { return time; }
            set 
            {
                // Accepts hours 0 to 23 and minutes 0 to 59, each with one or two digits, so
                // "7:05" and "23:59" pass while "24:00" and "12:60" fail. Validate throws on a
                // mismatch, which leaves the previous time in place; this check is also what lets
                // GetNextScheduledTime assume exactly two numeric parts.
                RegexStringValidator validator = new RegexStringValidator("^(20|21|22|23|[01]\\d|\\d)([:])([0-5]\\d|\\d)$");
                validator.Validate(value);

                time = value; 
            }
        }
        /// <summary>
        /// Midnight by default, so scheduled mode without a Time element refreshes once a day at
        /// 00:00.
        /// </summary>
        private string time = "00:00";

        /// <summary>
        /// Only written by the Mode setter and CheckExpiration; before either sets it, it holds the
        /// default DateTime value.
        /// </summary>
        private DateTime expiration;

        /// <summary>
        /// Check whether the manual, periodic, and scheduled cache is expired or not. If expired refresh it.
        /// Automatically invoked when someone makes a call to the REST service.
        /// </summary>
        internal void CheckExpiration(RequestHandler handler)
        {
            // In manual mode nothing expires on its own, so the cache is cleared only through
            // explicit ClearCache calls.
            if (Mode == "manual")
            {
                return;
            }

            DateTime now = DateTime.Now;
            // Strictly later than the expiry; a request landing exactly on the expiration time
            // does not clear the cache.
            if (now.CompareTo(expiration) > 0)
            {
                // Delegates to RequestHandler.ClearCache, which clears the configuration file
                // cache through RestUtils.
                handler.ClearCache();

                if (Mode == "periodic")
                {
                    // Counted from the time of this check, not from the old expiry, so idle
                    // periods do not pile up: with Period 60 and an expiry at 10:00, the first
                    // request at 10:07 clears the cache and sets the next expiry to 11:07.
                    expiration = DateTime.Now.AddMinutes(Period);
                }
                else if (Mode == "scheduled")
                {
                    expiration = GetNextScheduledTime();
                }
            }
        }

        /// <summary>
        /// Returns today's occurrence of Time if it has not yet passed, otherwise tomorrow's; with
        /// Time "02:30", a call at 14:00 yields 02:30 the next day, while a call at 01:00 yields
        /// 02:30 the same day.
        /// </summary>
        private DateTime GetNextScheduledTime()
        {
            string[] parts = Time.Split(':');
            // Safe to parse without checks only because the Time setter's pattern guarantees two
            // numeric parts within range; the default "00:00" also fits.
            int hour = int.Parse(parts[0]);
            int min = int.Parse(parts[1]);
            DateTime now = DateTime.Now;
            // Built from the local clock with seconds set to zero, matching the DateTime.Now
            // comparisons in CheckExpiration.
            DateTime scheduledTime = new DateTime(now.Year, now.Month, now.Day, hour, min, 0);
            // An equal time is kept for today, so at exactly 02:30:00 the result is now itself,
            // and the very next later check expires.
            if (scheduledTime.CompareTo(now) < 0)
            {
                // AddDays rolls over month and year boundaries, so a call late on the last day of
                // a month lands on the first of the next.
                scheduledTime = scheduledTime.AddDays(1);
            }
            return scheduledTime;
        }
    }

    #region Compression class

    /// <summary>
    /// Compression 
    /// </summary>
    /// <remarks>
    /// &lt;Compression enabled="Boolean"/&gt;
    /// </remarks>
    [XmlRoot("Compression")]
    public class Compression
    {
        /// <summary>
        /// Gets or sets if Compression is enabled. Boolean value
        /// </summary>
        [XmlAttribute("enabled")]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// True unless the enabled attribute says otherwise, because XmlSerializer leaves the
        /// initializer's value when the attribute is missing.
        /// </summary>
        private bool enabled = true;
    }

    #endregion

    #region ApiHelp class
    /// <summary>
    /// Maps help page file names for each service type; each nested object is created up front, so
    /// a missing element keeps all of its defaults. A present element replaces the whole object,
    /// but inside it any unlisted page still gets its own default.
    /// </summary>
    [XmlRoot("ApiHelp")]
    public class ApiHelp
    {
        /// <summary>
        /// Empty by default; each page name below is a bare file name.
        /// </summary>
        private string baseUrl = "";

        [XmlAttribute("baseUrl")]
        public string BaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value; }
        }

        /// <summary>
        /// Page name for the catalog listing.
        /// </summary>
        private string catalog = "catalog.html";
        [XmlElement()]
        public string Catalog
        {
            get { return catalog; }
            set { catalog = value ; }
        }

        /// <summary>
        /// Replaced as a whole when a MapService element is deserialized.
        /// </summary>
        private MapServiceHelp mapService = new MapServiceHelp();
        [XmlElement()]
        public MapServiceHelp MapService
        {
            get { return mapService; }
            set { mapService = value; }
        }

        private GeocodeServiceHelp geocodeService = new GeocodeServiceHelp();
        [XmlElement()]
        public GeocodeServiceHelp GeocodeService
        {
            get { return geocodeService; }
            set { geocodeService = value; }
        }

        private GeometryServiceHelp geometryService = new GeometryServiceHelp();
        [XmlElement()]
        public GeometryServiceHelp GeometryService
        {
            get { return geometryService; }
            set { geometryService = value; }
        }

        private GPServiceHelp gpService = new GPServiceHelp();
        [XmlElement()]
        public GPServiceHelp GPService
        {
            get { return gpService; }
            set { gpService = value; }
        }

        private NAServiceHelp naService = new NAServiceHelp();
        [XmlElement()]
        public NAServiceHelp NAService
        {
            get { return naService; }
            set { naService = value; }
        }

        private ImageServiceHelp imageService = new ImageServiceHelp();
        [XmlElement()]
        public ImageServiceHelp ImageService
        {
            get { return imageService; }
            set { imageService = value; }
        }

        private GlobeServiceHelp globeService = new GlobeServiceHelp();
        [XmlElement()]
        public GlobeServiceHelp GlobeService
        {
            get { return globeService; }
            set { globeService = value; }
        }
        private GeoDataServiceHelp geoDataService = new GeoDataServiceHelp();
        [XmlElement()]
        public GeoDataServiceHelp GeoDataService
        {
            get { return geoDataService; }
            set { geoDataService = value; }
        }
    }

    /// <summary>
    /// Page names for the map server root and its operations; each defaults independently when its
    /// element is absent.
    /// </summary>
    [XmlRoot("MapService")]
    public class MapServiceHelp
    {
        private string mapServer = "mapserver.html";
        [XmlElement()]
        public string MapServer
        {
            get { return mapServer; }
            set { mapServer = value; }
        }

        private string exportMap = "export.html";
        [XmlElement()]
        public string ExportMap
        {
            get { return exportMap; }
            set { exportMap = value; }
        }

        private string mapLayer = "layer.html";
        [XmlElement()]
        public string MapLayer
        {
            get { return mapLayer; }
            set { mapLayer = value; }
        }

        private string queryMapLayer = "query.html";
        [XmlElement()]
        public string QueryMapLayer
        {
            get { return queryMapLayer; }
            set { queryMapLayer = value; }
        }

        private string identify = "identify.html";
        [XmlElement()]
        public string Identify
        {
            get { return identify; }
            set { identify = value; }
        }

        private string find = "find.html";
        [XmlElement()]
        public string Find
        {
            get { return find; }
            set { find = value; }
        }

        private string generateKml= "generatekml.html";
        [XmlElement()]
        public string GenerateKml
        {
            get { return generateKml; }
            set { generateKml = value; }
        }
    }

    /// <summary>
    /// Page names for the geocode server root, address candidates and reverse geocoding.
    /// </summary>
    [XmlRoot("GeocodeService")]
    public class GeocodeServiceHelp
    {
        private string geocodeServer = "geocodeserver.html";
        [XmlElement()]
        public string GeocodeServer
        {
            get { return geocodeServer; }
            set { geocodeServer = value; }
        }

        private string findAddressCandidates = "candidates.html";
        [XmlElement()]
        public string FindAddressCandidates
        {
            get { return findAddressCandidates; }
            set { findAddressCandidates = value; }
        }

        private string reverseGeocode = "reverse.html";
        [XmlElement()]
        public string ReverseGeocode
        {
            get { return reverseGeocode; }
            set { reverseGeocode = value; }
        }
    }

    /// <summary>
    /// Page names for the geoprocessing server, its tasks, submit and execute calls, jobs, inputs
    /// and results.
    /// </summary>
    [XmlRoot("GPService")]
    public class GPServiceHelp
    {
        private string gpServer = "gpserver.html";
        [XmlElement()]
        public string GPServer
        {
            get { return gpServer; }
            set { gpServer = value; }
        }

        private string task = "gptask.html";
        [XmlElement()]
        public string Task
        {
            get { return task; }
            set { task = value; }
        }

        private string submit = "gpsubmit.html";
        [XmlElement()]
        public string Submit
        {
            get { return submit; }
            set {submit = value;}
        }

        private string execute = "gpexecute.html";
        [XmlElement()]
        public string Execute
        {
            get { return execute; }
            set { execute = value; }
        }

        private string job = "gpjob.html";
        [XmlElement()]
        public string Job
        {
            get { return job; }
            set { job = value; }
        }

        private string input = "gpinput.html";
        [XmlElement()]
        public string Input
        {
            get { return input; }
            set { input = value; }
        }

        private string result = "gpresult.html";
        [XmlElement()]
        public string Result
        {
            get { return result; }
            set { result = value; }
        }
    }

    /// <summary>
    /// Page names for the network analysis server, its layers and solve.
    /// </summary>
    [XmlRoot("NAService")]
    public class NAServiceHelp
    {
        private string naServer = "naserver.html";
        [XmlElement()]
        public string NAServer
        {
            get { return naServer; }
            set { naServer = value; }
        }

        private string naLayer = "nalayer.html";
        [XmlElement()]
        public string NALayer
        {
            get { return naLayer; }
            set { naLayer = value; }
        }

        private string naSolve = "nasolve.html";
        [XmlElement()]
        public string NASolve
        {
            get { return naSolve; }
            set { naSolve = value; }
        }
    }

    /// <summary>
    /// Page names for the geometry server and each of its operations.
    /// </summary>
    [XmlRoot("GeometryService")]
    public class GeometryServiceHelp
    {
        private string geometryServer = "geometryserver.html";
        [XmlElement()]
        public string GeometryServer
        {
            get { return geometryServer; }
            set { geometryServer = value; }
        }

        private string project = "project.html";
        [XmlElement()]
        public string Project
        {
            get { return project; }
            set { project = value; }
        }

        private string simplify = "simplify.html";
        [XmlElement()]
        public string Simplify
        {
            get { return simplify; }
            set { simplify = value; }
        }

        private string buffer = "buffer.html";
        [XmlElement()]
        public string Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        private string areasAndLengths = "areasandlengths.html";
        [XmlElement()]
        public string AreasAndLengths
        {
            get { return areasAndLengths; }
            set { areasAndLengths = value; }
        }

        private string lengths = "lengths.html";
        [XmlElement()]
        public string Lengths
        {
            get { return lengths; }
            set { lengths = value; }
        }

        private string labelPoints = "labelpoints.html";
        [XmlElement()]
        public string LabelPoints
        {
            get { return labelPoints; }
            set { labelPoints = value; }
        }

        private string relation = "relation.html";
        [XmlElement()]
        public string Relation
        {
            get { return relation; }
            set { relation = value; }
        }
    }

    /// <summary>
    /// Page names for the image server and image export.
    /// </summary>
    [XmlRoot("ImageService")]
    public class ImageServiceHelp
    {
        private string imageServer = "imageserver.html";
        [XmlElement()]
        public string ImageServer
        {
            get { return imageServer; }
            set { imageServer = value; }
        }

        private string exportImage = "exportimage.html";
        [XmlElement()]
        public string ExportImage
        {
            get { return exportImage; }
            set { exportImage = value; }
        }
    }

    /// <summary>
    /// Page names for the globe server and its layers.
    /// </summary>
    [XmlRoot("GlobeService")]
    public class GlobeServiceHelp
    {
        private string globeServer = "globeserver.html";
        [XmlElement()]
        public string GlobeServer
        {
            get { return globeServer; }
            set { globeServer = value; }
        }

        private string globeLayer = "globelayer.html";
        [XmlElement()]
        public string GlobeLayer
        {
            get { return globeLayer; }
            set { globeLayer = value; }
        }
    }

    /// <summary>
    /// Page names for the geodata server, versions and replicas.
    /// </summary>
    [XmlRoot("GeoDataService")]
    public class GeoDataServiceHelp
    {
        private string geoDataServer = "geodataserver.html";
        [XmlElement()]
        public string GeoDataServer
        {
            get { return geoDataServer; }
            set { geoDataServer = value; }
        }

        private string geoDataVersion = "geodataversion.html";
        [XmlElement()]
        public string GeoDataVersion
        {
            get { return geoDataVersion; }
            set { geoDataVersion = value; }
        }

        private string geoDataReplica = "geodatareplica.html";
        [XmlElement()]
        public string GeoDataReplica
        {
            get { return geoDataReplica; }
            set { geoDataReplica = value; }
        }
    }
    #endregion

    #region CSS class

    /// <summary>
    /// CSS 
    /// </summary>
    /// <remarks>
    /// &lt;CSS include="Boolean" filename="string"&gt;
    /// </remarks>
    [XmlRoot("CSS")]
    public class RestCSS
    {
        /// <summary>
        /// Gets or sets if css should be included. Boolean value
        /// </summary>
        [XmlAttribute("include")]
        public bool Include
        {
            get { return include; }
            set { include = value; }
        }

        /// <summary>
        /// CSS is included unless the include attribute is false.
        /// </summary>
        private bool include = true;

        /// <summary>
        /// Gets or sets the css filename
        /// </summary>
        [XmlAttribute("filename")]
        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        /// <summary>
        /// Used whenever the filename attribute is absent.
        /// </summary>
        private string filename = "ESRI.ArcGIS.REST.css";
    }

    #endregion

    #region RestLogging class

    /// <summary>
    /// <Logging>
    ///    <Filename></Filename>
    ///    <LogLevel></LogLevel>
    /// </Logging>
    /// </summary>
    [XmlRoot("Logging")]
    public class RestLogging
    {
        [XmlElement()]
        public string Filename
        {
            get { return filename; }
            set { filename = value; ; }
        }
        /// <summary>
        /// Starts with "~/", the ASP.NET form for a path relative to the web application root.
        /// </summary>
        private string filename = "~/restlog.txt";

        [XmlElement()]
        public LogPriority LogLevel
        {
            get { return priority; }
            set { priority = value; }
        }
        /// <summary>
        /// Defaults to the WARN priority when no LogLevel element is given.
        /// </summary>
        private LogPriority priority = LogPriority.WARN;
    }

    #endregion

    #region ServicesDirectory class

    /// <summary>
    /// Services Directory 
    /// </summary>
    /// <remarks>
    /// &lt;ServicesDirectory enabled="Boolean"/&gt;
    /// </remarks>
    [XmlRoot("ServicesDirectory")]
    public class ServicesDirectory
    {
        /// <summary>
        /// Gets or sets if ServicesDirectory is enabled. Boolean value
        /// </summary>
        [XmlAttribute("enabled")]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Enabled unless the attribute sets it to false, because XmlSerializer keeps this
        /// initializer's value when the attribute is missing.
        /// </summary>
        private bool enabled = true;
    }

    #endregion
}
