/*
 * Collects the fixed strings the REST handlers share: service type names, operation and resource
 * names, cookie and cache keys, query-string parameter keys and output format names, plus a few
 * numeric limits. Because these are const fields, each use compiles the literal value in place, so
 * the value here is the one spelling of a URL segment or parameter key. Three static properties at
 * the end build lists from some of these constants on first read. After that they hand back the
 * same list object on every later call.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.REST
{
  /// <summary>
  /// Declared without an access modifier, so the class is internal to its assembly; it has only
  /// const and static members, so all use goes through the type name.
  /// </summary>
  class Constants
  {
    #region Service names
    // Constant service types representing the service names. The request handlers use the URL pattern as a key to map
    // the request to the corresponding handler. Use these constants to set up the URL pattern.
    public const string MapServer = "MapServer";
    public const string GeocodeServer = "GeocodeServer";
    public const string NAServer = "NAServer";
    public const string GPServer = "GPServer";
    public const string GeometryServer = "GeometryServer";
    public const string ImageServer = "ImageServer";
    public const string GlobeServer = "GlobeServer";
    public const string GeoDataServer = "GeoDataServer";
    /// <summary>
    /// WMSServer, WFSServer, WCSServer, MobileServer and KmlServer are defined here but are not
    /// added to the ServiceTypes list below, so only the first eight names appear there.
    /// </summary>
    public const string WMSServer = "WMSServer";
    public const string WFSServer = "WFSServer";
    public const string WCSServer = "WCSServer";
    public const string MobileServer = "MobileServer";
    /// <summary>
    /// The value is spelled KmlServer, not KMLServer like the constant name, so anything compared
    /// against this constant sees KmlServer.
    /// </summary>
    public const string KMLServer = "KmlServer";
    #endregion

    #region Constant names and comstants for KML service
    // These are namespaces used in KML and ATOM output
    public const string KmlXmlns = "http://www.opengis.net/kml/2.2";
    public const string KmlAtomns = "http://www.w3.org/2005/Atom";
    #endregion

    #region Other constant names
    // Names of configuration XML file, css file, cookie names, etc.
    public const string ConfigFilename = "rest.config";
    public const string CssFilename = "ESRI.ArcGIS.REST.css";
    public const string tokenCookieName = "agstoken";
    /// <summary>
    /// Two separate token cookie names, agstoken and agstoken2; they must stay distinct, or a
    /// browser would keep only one cookie under the shared name.
    /// </summary>
    public const string sslTokenCookieName = "agstoken2";
    /// <summary>
    /// Same value, a, as QS_ADMIN_TOKEN below, so the admin cookie and the admin token query key
    /// share one name; changing one constant does not change the other.
    /// </summary>
    public const string adminCookieName = "a";
    public const string getTokenPage = "gettoken.html";
    // Constants for caching configuration
    public const string context_key = "context_key";
    public const string wgs84sr_key = "wgs84sr_key";
    public const string connection_key = "connection_key";
    public const string rest_headers = "rest_headers";
    public const string services = "services";
    public const string admin = "admin"; // used for URI construction for admin operations
    public const string login = "login";
    public const string logout = "logout";
    // Operation names
    public const string project = "project";
    public const string simplify = "simplify";
    public const string buffer = "buffer";
    public const string areasAndLengths = "areasAndLengths";
    public const string lengths = "lengths";
    public const string labelPoints = "labelPoints";
    /// <summary>
    /// Same value as QS_RELATION further down: one is listed among operation names, the other among
    /// query-string keys, so they can be changed independently.
    /// </summary>
    public const string relation = "relation";
    public const string versions = "versions"; // Geodatabase Management API resource type
    public const string replicas = "replicas"; // Geodatabase Replica Management API resource type
    /// <summary>
    /// submitJob and execute are the two GP task operations; GPTaskHtmlFormatter lists exactly one
    /// of them per task, chosen by the task's execution type.
    /// </summary>
    public const string submitJob = "submitJob";
    public const string execute = "execute";
    public const string jobs = "jobs";
    public const string results = "results";
    public const string inputs = "inputs";
    // For MapServer
    public const string kml = "kml";
    /// <summary>
    /// The kmz-suffixed names are separate constants from their bare forms (mapImage and
    /// mapImage.kmz, regions and regions.kmz), so a segment with and without the extension matches
    /// different constants.
    /// </summary>
    public const string map_image = "mapImage";
    public const string map_image_kmz = "mapImage.kmz";
    public const string image_kmz = "image.kmz";
    public const string map_vectors = "mapVectors";
    public const string map_vectors_kmz = "mapVectors.kmz";
    public const string regions_kmz = "regions.kmz";
    public const string regions = "regions";
    public const string export = "export";
    public const string exportImage = "exportImage";
    public const string job_kmz = "job.kmz";
    public const string identify = "identify";
    public const string find = "find";
    public const string generatekml = "generatekml";
    public const string query = "query";
    public const string findAddressCandidates = "findAddressCandidates";
    public const string reverseGeocode = "reverseGeocode";
    public const string missing = "missing";
    public const string blank = "blank";
    // For NAServer
    public const string solve = "solve";

    // Services Directory
    public const string ServicesDirectory = "sd";
    public const string ServicesDirectoryDisable = "disable";
    public const string ServicesDirectoryEnable = "enable";
    public const string Cache = "cache";
    /// <summary>
    /// DefaultCacheMode below is defined as this constant, so changing this value changes the
    /// default mode as well.
    /// </summary>
    public const string CacheModeManual = "manual";
    public const string CacheModePeriodic = "periodic";
    public const string CacheModeScheduled = "scheduled";

    // Constants for caching info
    public const string DefaultCacheMode = CacheModeManual; // possible values are 'manual', 'scheduled', 'periodic'
    public const int DefaultCachePeriod = 60;  // in seconds
    public const string DefaultCacheTime = "00:00";

    // Constants for REST SOAP handler
    public const string StaticHandler = "staticHandler";
    public const string AppConfigKey = "restAppConfig";
    public const string cacheKey = "restCacheKey";
    #endregion

    #region Names of columns in FIND that contain shape area and length
    // Names of columns in FIND that contain shape area and length
    public const string Shape_Area = "Shape_Area";
    public const string Shape_Length = "Shape_Length";
    #endregion

    #region query string keys
    // Query string keys
    public const string QS_FORMAT = "f";
    public const string QS_SIZE = "size";
    public const string QS_BBOX = "bbox";
    public const string QS_BBOX_SR = "bboxSR";
    public const string QS_IMAGE_SR = "imageSR";
    public const string QS_IMAGE_FORMAT = "format";
    public const string QS_IMAGE_DPI = "dpi";
    public const string QS_PIXEL_TYPE = "pixelType";
    public const string QS_NO_DATA = "noData";
    public const string QS_INTERPOLATION = "interpolation";
    public const string QS_COMPRESSION_QUALITY = "compressionQuality";
    public const string QS_BAND_IDS = "bandIds";
    public const string QS_TRANSPARENT = "transparent";

    public const string QS_JSON_CALLBACK = "callback";
    public const string QS_JSON_PRETTY = "pretty";
    public const string QS_JSON_INDENT = "indent";
    public const string QS_LAYERS = "layers";
    /// <summary>
    /// Some keys are all lower case (layerdefs, returntype, relationparam, serverversion) while
    /// others are camel case; each value is the exact key text, so keep its casing when editing.
    /// </summary>
    public const string QS_LAYER_DEFS = "layerdefs";
    public const string QS_LAYERS_SHOW = "show";
    public const string QS_LAYERS_HIDE = "hide";
    public const string QS_LAYERS_INCLUDE = "include";
    public const string QS_LAYERS_EXCLUDE = "exclude";
    public const string QS_LOCATION = "location";
    public const string QS_DISTANCE = "distance";
    public const string QS_RETURN_TYPE = "returntype";
    public const string QS_GEOMETRIES = "geometries";
    public const string QS_POLYGONS = "polygons";
    public const string QS_POLYLINES = "polylines";
    public const string QS_OUT_SR = "outSR";
    public const string QS_BUFFER_SR = "bufferSR";
    public const string QS_DISTANCES = "distances";
    public const string QS_UNIT = "unit";
    public const string QS_UNION_RESULTS = "unionResults";
    public const string QS_WKID = "wkid";
    public const string QS_IN_SR = "inSR";
    public const string QS_SR = "sr";
    public const string QS_MAP_EXTENT = "mapExtent";
    public const string QS_IMAGE_DISPLAY = "imageDisplay";
    public const string QS_MOSAIC_PROPERTIES = "mosaicProperties";
    public const string QS_VIEWPOINT_PROPERTIES = "viewpointProperties";
    public const string QS_TEXT = "text";
    public const string QS_GEOMETRY = "geometry";
    public const string QS_GEOMETRIES1 = "geometries1";
    public const string QS_GEOMETRIES2 = "geometries2";
    public const string QS_GEOMETRY_TYPE = "geometryType";
    public const string QS_SPATIAL_REL = "spatialRel";
    public const string QS_WHERE = "where";
    public const string QS_OUT_FIELDS = "outFields";
    public const string QS_RETURN_GEOMETRY = "returnGeometry";
    public const string QS_TOLERANCE = "tolerance";
    public const string QS_SEARCH_TEXT = "searchText";
    public const string QS_CONTAINS = "contains";
    public const string QS_SEARCH_FIELDS = "searchFields";
    /// <summary>
    /// These two keys carry the env: prefix inside the value itself, so the whole text env:outSR is
    /// the key, not outSR.
    /// </summary>
    public const string QS_ENV_OUT_SR = "env:outSR";
    public const string QS_ENV_PROCESS_SR = "env:processSR";
    public const string QS_RETURN_MESSAGES = "returnMessages";
    public const string QS_USERNAME = "username";
    public const string QS_PASSWORD = "password";
    public const string QS_TOKEN = "token";
    /// <summary>
    /// Shares the value a with adminCookieName above.
    /// </summary>
    public const string QS_ADMIN_TOKEN = "a";
    public const string QS_REDIRECT = "redirect";
    public const string QS_MIN_LOD_PIXELS = "minLodPixels";
    public const string QS_MAX_LOD_PIXELS = "maxLodPixels";
    public const string QS_MIN_FADE_EXTENT = "minFadeExtent";
    public const string QS_MAX_FADE_EXTENT = "maxFadeExtent";
    public const string QS_STYLE_URL = "styleUrl";
    public const string QS_DOC_NAME = "docName";
    public const string QS_LAYER_OPTIONS = "layerOptions";
    public const string QS_IMAGEFORMAT_SVG = "svg";
    public const string QS_IMAGEFORMAT_PDF = "pdf";
    public const string QS_RELATION = "relation";
    public const string QS_RELATIONPARAM = "relationparam";
    public const string QS_SERVERVERSION = "serverversion";

    // Query string keys for generate route
    public const string QS_STOPS = "stops";
    public const string QS_BARRIERS = "barriers";
    public const string QS_IGNORE_INVALID_LOCATIONS = "ignoreInvalidLocations";
    public const string QS_ACCUMULATE_ATTRIBUTE_NAMES = "accumulateAttributeNames";
    public const string QS_IMPEDANCE_ATTRIBUTE_NAME = "impedanceAttributeName";
    public const string QS_RESTRICTION_ATTRIBUTE_NAMES = "restrictionAttributeNames";
    public const string QS_RESTRICT_U_TURNS = "restrictUTurns";
    public const string QS_USE_HIERARCHY = "useHierarchy";
    public const string QS_RETURN_DIRECTIONS = "returnDirections";
    public const string QS_RETURN_ROUTES = "returnRoutes";
    public const string QS_RETURN_STOPS = "returnStops";
    public const string QS_RETURN_BARRIERS = "returnBarriers";
    public const string QS_DIRECTIONS_LANGUAGE = "directionsLanguage";
    public const string QS_OUTPUT_LINES = "outputLines";
    public const string QS_FIND_BEST_SEQUENCE = "findBestSequence";
    public const string QS_PRESERVE_FIRST_STOP = "preserveFirstStop";
    public const string QS_PRESERVE_LAST_STOP = "preserveLastStop";
    public const string QS_USE_TIME_WINDOWS = "useTimeWindows";
    public const string QS_START_TIME = "startTime";
    public const string QS_OUTPUT_GEOMETRY_PRECISION = "outputGeometryPrecision";
    public const string QS_OUTPUT_GEOMETRY_PRECISION_UNITS = "outputGeometryPrecisionUnits";
    public const string QS_DIRECTIONS_TIME_ATT_NAME = "directionsTimeAttributeName";
    public const string QS_DIRECTIONS_LENGTH_UNITS = "directionsLengthUnits";
    public const string QS_ATTRIBUTE_PARAMETERS_VALUES = "attributeParameterValues";
    #endregion

    #region geocode attributes constants

    /// <summary>
    /// Values keep the mixed casing Score and Match_addr exactly as written.
    /// </summary>
    public const string GEOCODE_SCORE = "Score";
    public const string GEOCODE_MATCH_ADDRESS = "Match_addr";

    #endregion
   
    #region Misc other constants
    public const int MAX_COORD_PAIRS = 3;
    // Default indentation used for pretty=true JSON
    public const int DEFAULT_INDENT = 2;
    // Maximum indentation used for pretty=true JSON
    public const int MAX_INDENT = 12;
    #endregion

    #region Formatters
    // Output formats
    public const string FORMAT_HTML = "html";
    public const string FORMAT_JSON = "json";
    public const string FORMAT_HELP = "help";
    public const string FORMAT_IMAGE = "image";
    public const string FORMAT_LYR = "lyr";
    public const string FORMAT_NMF = "nmf";
    public const string FORMAT_JSAPI = "jsapi";
    public const string FORMAT_VE = "ve";
    public const string FORMAT_GMAPS = "gmaps";
    public const string FORMAT_KMZ = "kmz";
    /// <summary>
    /// Only the first ten format constants, html through kmz, go into the Formats list below;
    /// sitemap, geositemap and the pjson alias are defined but not listed there.
    /// </summary>
    public const string FORMAT_SITEMAP = "sitemap";
    public const string FORMAT_GEOSITEMAP = "geositemap";

    // This format string is an alias for the PJSON format
    public const string FORMAT_ALIAS_PJSON = "pjson";

    /// <summary>
    /// Backing fields for the three lists below; each stays null until its property is first read.
    /// </summary>
    private static List<string> names;
    private static List<string> formats;
    private static List<int> regionWKIDs;
    #endregion

    /// <summary>
    /// Builds the list on first read and returns that same List instance afterwards, so a change a
    /// caller makes to it is seen by every later caller.
    /// </summary>
    public static List<string> ServiceTypes
    {
      get
      {
        if (names == null)
        {
          names = new List<string>();
          // Eight names, MapServer through GeoDataServer, in this order.
          names.AddRange( new string[] { MapServer, GeocodeServer, NAServer, GPServer, GeometryServer, ImageServer, GlobeServer, GeoDataServer } );
        }
        return names;
      }
    }
    /// <summary>
    /// Built the same way as ServiceTypes; because it holds only html through kmz, a Contains check
    /// against it returns false for sitemap, geositemap or pjson.
    /// </summary>
    public static List<string> Formats
    {
      get
      {
        if (formats == null)
        {
          formats = new List<string>();
          formats.AddRange(new string[] { FORMAT_HTML, FORMAT_JSON, FORMAT_HELP, FORMAT_IMAGE, FORMAT_LYR, FORMAT_NMF, FORMAT_JSAPI, FORMAT_VE, FORMAT_GMAPS, FORMAT_KMZ });
        }
        return formats;
      }
    }

    // Set of WKIDs that correspond to administrative regions that can be used to generate KMLs.
    public static List<int> SupportedRegionWKIDs
    {
      // Built on first read from fifteen fixed WKIDs: 102113, seven in the 54000 range and seven
      // in the 53000 range.
      get 
      {
        if (regionWKIDs == null)
        {
          regionWKIDs = new List<int> ();
          // The two ranges use the same suffixes, 001, 002, 003, 004, 016, 017 and 034, once under
          // 54 and once under 53.
          regionWKIDs.AddRange (new int[] { 102113, 54001, 54002, 54003, 54004, 54016, 54017, 54034, 
                                            53001, 53002, 53003, 53004, 53016, 53017, 53034 } );
        }
        return regionWKIDs; 
      }
    }
  }
}
