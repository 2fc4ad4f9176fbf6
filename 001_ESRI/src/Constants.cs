/*
 * Holds the string keys, file extensions and service type names that the manager pages share, plus
 * methods that build property-name lists and log-grid column settings. Each array getter builds a
 * new array on every call, so a caller can change its copy without affecting any other caller. The
 * log header and width arrays are read in step by index: entry i of GetLogColumnWidths sizes the
 * column named by entry i of GetLogColumnHeaders. LogRecordsItemTemplate uses the same index into
 * each record's fields, so both arrays must keep the same length and order.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Services;

/// <summary>
/// Constant strings and lookup tables shared by the manager pages.
/// </summary>
public class Constants
{
    #region Service types
    /// <summary>
    /// Each value here is spelled exactly as its constant name.
    /// </summary>
    public const string MapServer = "MapServer";
    public const string WMSServer = "WMSServer";
    public const string WCSServer = "WCSServer";
    public const string WFSServer = "WFSServer";
    public const string KmlServer = "KmlServer";
    public const string NAServer = "NAServer";
    public const string MobileServer = "MobileServer";
    public const string GPServer = "GPServer";
    public const string GeocodeServer = "GeocodeServer";
    public const string GeoDataServer = "GeoDataServer";
    public const string GlobeServer = "GlobeServer";
    public const string ImageServer = "ImageServer";
    public const string GeometryServer = "GeometryServer";

    #endregion

    /// <summary>
    /// Each value is the key text itself. Renaming a constant leaves the key unchanged, but editing
    /// its string changes the key for every reader and writer of that constant.
    /// </summary>
    public const string WebEnabled = "WebEnabled";
    public const string WebCapabilities = "WebCapabilities";
    public const string Mapping = "Mapping";
    public const string Geocoding = "Geocoding";
    public const string Geodata = "Geodata";
    public const string Globe = "Globe";
    public const string Geoprocessing = "Geoprocessing";
    public const string Imaging = "Imaging";

    public const string Map = "Map";
    public const string Query = "Query";
    public const string Extraction = "Extraction";
    public const string Replication = "Replication";
    public const string Geocode = "Geocode";
    public const string ReverseGeocode = "ReverseGeocode";
    public const string Data = "Data";
    public const string Animation = "Animation";
    public const string SingleImage= "SingleImage";
    public const string SeparateImages = "SeparateImages";
    public const string Vectors = "Vectors";

    public const string Image = "Image";
    public const string Mosaic = "Mosaic";
    public const string Metadata = "Metadata";

    /// <summary>
    /// Extensions include the leading dot, so they compare equal to text that also carries the dot,
    /// such as what Path.GetExtension returns, and not to bare extension text.
    /// </summary>
    public const string MXD = ".mxd";
    public const string MSD = ".msd";
    public const string ThreeDD = ".3dd";
    public const string MDB = ".mdb";
    public const string GDB = ".gdb";
    public const string SDE = ".sde";
    public const string LYR = ".lyr";
    public const string ISCDEF = ".iscdef";

    public const string FeatureLimit = "FeatureLimit";
    public const string ImageSize = "ImageSize";
    public const string ScreenSize = "ScreenSize";
    public const string Dpi = "Dpi";
    public const string PaletteSize = "PaletteSize";
    public const string IconSize = "IconSize";
    public const string UseNetworkLinkControlTag = "UseNetworkLinkControlTag";
    public const string MinRefreshPeriod = "MinRefreshPeriod";
    public const string LinkDescription = "LinkDescription";
    public const string LinkName = "LinkName";
    public const string Message = "Message";
    public const string Composite = "Composite";
    public const string UseDefaultSnippets = "UseDefaultSnippets";
    public const string UseFieldNamesInDescription = "UseFieldNamesInDescription";
    public const string EndPointURL = "EndPointURL";
    public const string CustomGetCapabilities = "CustomGetCapabilities";
    public const string PathToCustomGetCapabilitiesFiles = "PathToCustomGetCapabilitiesFiles";
    public const string Fees = "Fees";
    public const string AccessControls = "AccessControls";
    public const string AccessConstraints = "AccessConstraints";

    /// <summary>
    /// Unlike most entries above, these constant names differ from their values: WFSNamespace holds
    /// the key AppSchemaURI and WFSPrefix holds AppSchemaPrefix. When tracing a key, search by
    /// value as well as by name.
    /// </summary>
    public const string WFSNamespace = "AppSchemaURI";
    public const string WFSPrefix = "AppSchemaPrefix";
    public const string WFSEnableTransactions = "EnableTransactions";
    public const string PathToCustomSLDFile = "PathToCustomSLDFile";


    public const string Name = "Name";
    public const string Title = "Title";
    public const string OnlineResource = "OnlineResource";

    public const string OutputDir = "OutputDir";
    public const string CacheDir = "CacheDir";
    public const string SOMCacheDir = "SOMCacheDir";
    public const string JobsDirectory = "JobsDirectory";
    public const string InputDirectory = "InputDir";
    public const string LocalJobsDirectory = "LocalJobsDir";
    public const string VirtualOutputDir = "VirtualOutputDir";

    public const string UseFirst = "::use_first";

    public const string IsCached = "IsCached";
    public const string ClientCachingAllowed = "ClientCachingAllowed";
    public const string IgnoreCache = "IgnoreCache";
    public const string CacheOnDemand = "CacheOnDemand";
    public const string InstancesPerContainer = "InstancesPerContainer";

    public const string URL = "URL";
    public const string MIME = "MIME";

    public const string WebProtocol = "WebProtocol";
    public const string WebEncrypted = "WebEncrypted";
    /// <summary>
    /// One character per log column, in GetLogColumnHeaders order. LogRecordsItemTemplate shows
    /// column i only when character i is '1'. If this value is passed as that mask, the first five
    /// columns (type, Msg_Text, time, target, machine) are shown and the last five are hidden.
    /// </summary>
    public const string DefaultLogColumnsMask = "1111100000";
    public const string DisconnectedSOMServerLogPath = "DisconnectedSOMServerLogPath";
    public const string DisconnectedSOMStartTime = "DisconnectedSOMStartTime";

    #region Getters for Arrays
    /// <summary>
    /// Returns string array of WMS property names in the order they are displayed in the UI,
    /// used to factor out the duplication of these strings in the UI Manager classes.
    /// </summary>
    /// <returns></returns>
    public static string[] GetWMSPropertyNames()
    {
        // The order here is the display order. The list mixes shared constants with literal names
        // that appear only in this method. WMS uses Abstract and Keyword, while the WCS list below
        // uses Abstraction and Keywords, so entries cannot be matched across lists by name.
        return new string[] {
            Name, Title, "Abstract", "Keyword", 
            OnlineResource, 
            "ContactPerson",
            "ContactPosition",
            "ContactOrganization",
            "AddressType",
            "Address",
            "City",
            "StateOrProvince",
            "PostCode",
            "Country",
            "ContactVoiceTelephone", 
            "ContactFacsimileTelephone", 
            "ContactElectronicMailAddress", 
            Fees, AccessConstraints };
    }

    /// <summary>
    /// Returns string array of WCS property names in the order they are displayed in the UI,
    /// used to factor out the duplication of these strings in the UI Manager classes.
    /// </summary>
    /// <returns></returns>
    public static string[] GetWCSPropertyNames()
    {
        // In the WCS list, Fees and AccessConstraints follow the keywords, whereas the WMS list
        // puts them last. Keep this order in step with the display order the summary describes.
        return new string[] {
            Name, Title, "Abstraction", "Keywords",
            Fees, AccessConstraints,
            "ProviderName",
            "ProviderWebSite",
            "ResponsiblePerson",
            "ResponsiblePosition",
            "Phone",
            "Fax",
            "Email",
            "Address",
            "City",
            "Province",
            "Zipcode",
            "Country",
            OnlineResource,
            "ServiceHour",
            "ContactInstructions",
            "Role"
        };
    }

    /// <summary>
    /// Returns string array of WFS property names in the order they are displayed in the UI,
    /// used to factor out the duplication of these strings in the UI Manager classes.
    /// </summary>
    /// <returns></returns>
    public static string[] GetWFSPropertyNames()
    {
        // The WFS list adds ServiceType and ServiceTypeVersion after the keywords. It also uses
        // its own names for contact fields, such as Facsimile and PostalCode, in place of the WCS
        // Fax and Zipcode.
        return new string[] {
            Constants.Name, Constants.Title, "Abstract", "Keyword", "ServiceType", "ServiceTypeVersion",
            Fees, AccessConstraints,
            "ProviderName",
            "ProviderSite",
            "IndividualName",
            "PositionName",
            "Phone",
            "Facsimile",
            "DeliveryPoint",
            "City",
            "AdministrativeArea",
            "PostalCode",
            "Country",
            "ElectronicMailAddress",
            Constants.OnlineResource,
            "HoursOfService",
            "ContactInstructions",
            "Role" };
    }
   
    /// <summary>
    /// Returns string array of log column Headers
    /// </summary>
    /// <returns></returns>
    public static string[] GetLogColumnHeaders()
    {
        // Ten headers. Index i must match character i of a column mask and entry i of
        // GetLogColumnWidths. Index 1 (Msg_Text) and index 2 (time) get special handling in
        // LogRecordsItemTemplate.
        return new string[]{
            "type",
            "Msg_Text",
            "time",
            "target",
            "machine",
            "code",
            "elapsed",
            "process",
            "thread",
            "methodName"
        };    
    }

    /// <summary>
    /// Returns int array of log column Widths
    /// </summary>
    /// <returns></returns>
    public static int[] GetLogColumnWidths()
    {
        // Widths follow the same order as the headers and are passed to new Unit(int), which
        // treats them as pixels. For example, column 1 (Msg_Text) gets 200.
        return new int[]{
            50,
            200,
            50,
            100,
            50,
            50,
            50,
            100,
            50,
            50
        };
    }
    #endregion
}
