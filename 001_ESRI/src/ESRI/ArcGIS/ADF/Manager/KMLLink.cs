/*
 * Holds the settings of a KML 2.2 NetworkLink and turns them into either a flat JSON object or a
 * KML document. Every setting is a string with a default, is written out verbatim, and is never
 * parsed or range-checked. The JSON constructor and ToJSON use the same key names, so a link can
 * be saved and restored. CreateKmlDocument writes the XML from the fields through an XmlWriter on
 * a UTF-8 string writer. Field initializers run before every constructor body, so each constructor
 * calls GetHostName.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ESRI.ArcGIS.ADF.Manager
{
    /// <summary>
    /// KMLLink is used to generate a KML2.2 NetWorkLink file. This class contains both Google elements and
    /// automatic link update KML extentions.
    /// </summary>
    public class KMLLink
    {
        /* Google KML constants             */
        public const string RefreshMode_OnInterval = "onInterval";

        
        /* Auto Update Extentions   */
        public const string ViewRefreshMode_OnStop = "onStop";
         

        //<name>
        private string _name = "";

        //<snippet>
        private string _snippet = "";

        //<description>
        private string _description = "";

        /*          <href>          */
        private string _href = "";

        /* Variables for the LookAt Element*/
        private string _Latitude = "0";

        private string _Longitude = "0";

        private string _Range = "0";

        private string _Heading = "0";

        private string _Tilt = "0";

        /*  Variables for the Link Element   */
        /* Google Elements */
        private string _refreshMode = "onChange";

        private string _refreshInterval = "4";

        /* Auto Update Elements */
        private string _viewRefreshMode = "onStop";

        private string _viewRefreshTime = "2";

        private string _viewBoundScale = "1";

        /// <summary>
        /// CreateKmlDocument writes a Snippet only when this is exactly "false"; "False", "0" or
        /// null all suppress it.
        /// </summary>
        private string _supressSnippet = "true";

        /// <summary>
        /// Set at construction from the host part of the services root, before any constructor body
        /// can overwrite it.
        /// </summary>
        private string _hostName = GetHostName();
        
        /// <summary>
        /// Only the exact string "true" becomes "1" in the KML; any other value becomes "0".
        /// </summary>
        private string _flyToView = "false";

        /// <summary>
        /// Constructs a default KML link
        /// </summary>
        public KMLLink()
        {
        }

        /// <summary>
        /// Constructs the KML link with a name and a URL
        /// </summary>
        /// <param name="name">
        /// The name of the KML link
        /// </param>
        /// <param name="href">
        /// The URI that the KML link points to.
        /// </param>
        public KMLLink(string name, string href)
        {
            _name = name;
            _href = href;
        }

        /// <summary>
        /// Rebuilds a link from a JSON object with the same keys ToJSON writes.
        /// </summary>
        public KMLLink(string kmlLinkJSON)
        {
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // If the JSON is not an object, "as" gives null and the first lookup throws. Every key
            // read without a mode check must be present, or the indexer throws
            // KeyNotFoundException.
            System.Collections.Generic.Dictionary<string, object> kmlLinkProperties = serializer.DeserializeObject(kmlLinkJSON) as System.Collections.Generic.Dictionary<string, object>;

            //name
            Name = kmlLinkProperties["Name"] as string;

            //longdescription
            Description = kmlLinkProperties["LongDescription"] as string;

            // shortdescription
            Snippet = kmlLinkProperties["ShortDescription"] as string;

            //href
            HRef = kmlLinkProperties["HRef"] as string;

            //longitude
            Longitude = kmlLinkProperties["Longitude"] as string;

            //latitude
            Latitude = kmlLinkProperties["Latitude"] as string;

            //range
            Range = kmlLinkProperties["Range"] as string;

            //heading
            Heading = kmlLinkProperties["Heading"] as string;

            //tilt
            Tilt = kmlLinkProperties["Tilt"] as string;

            //refreshmode
            RefreshMode = kmlLinkProperties["RefreshMode"] as string;

            //refreshinterval
            if (RefreshMode == KMLLink.RefreshMode_OnInterval)
            {
                // When the mode is not "onInterval", this key is ignored even if present, and the
                // default "4" stays.
                RefreshInterval = kmlLinkProperties["RefreshInterval"] as string;
            }

            //viewrefreshmode
            ViewRefreshMode = kmlLinkProperties["ViewRefreshMode"] as string;
            
            //viewrefreshtime
            if (ViewRefreshMode == KMLLink.ViewRefreshMode_OnStop)
            {
                // When the view mode is not "onStop", the default "2" stays.
                ViewRefreshTime = kmlLinkProperties["ViewRefreshTime"] as string;
            }

            //viewboundscale
            ViewBoundScale = kmlLinkProperties["ViewBoundScale"] as string;

            //supressSnippet
            SupressSnippet = kmlLinkProperties["SupressSnippet"] as string;

            //externalhostname
            ExternalHostName = kmlLinkProperties["ExternalHostName"] as string;

            //flyToViewOnRefresh
            FlyToViewOnRefresh = kmlLinkProperties["FlyToViewOnRefresh"] as string;
            
        }

        /// <summary>
        /// Builds the JSON by hand so the key order and names are fixed. Each value goes through
        /// the serializer, which quotes and escapes it and writes a null as null.
        /// </summary>
        public string ToJSON()
        {
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            
            StringBuilder sb = new StringBuilder();

            sb.Append("{");

            string jsonStr;

            //name
            jsonStr = serializer.Serialize(Name);
            // For Name "Roads" this appends "Name":"Roads", followed by a comma; only the last
            // entry has no comma after it.
            sb.AppendFormat("\"Name\":{0},", jsonStr);

            //longdescription
            jsonStr = serializer.Serialize(Description);
            sb.AppendFormat("\"LongDescription\":{0},", jsonStr);

            // shortdescription
            jsonStr = serializer.Serialize(Snippet);
            sb.AppendFormat("\"ShortDescription\":{0},", jsonStr);

            //href
            jsonStr = serializer.Serialize(HRef);
            sb.AppendFormat("\"HRef\":{0},", jsonStr);

            //longitude
            jsonStr = serializer.Serialize(Longitude);
            sb.AppendFormat("\"Longitude\":{0},", jsonStr);

            //latitude
            jsonStr = serializer.Serialize(Latitude);
            sb.AppendFormat("\"Latitude\":{0},", jsonStr);

            //range
            jsonStr = serializer.Serialize(Range);
            sb.AppendFormat("\"Range\":{0},", jsonStr);

            //heading
            jsonStr = serializer.Serialize(Heading);
            sb.AppendFormat("\"Heading\":{0},", jsonStr);

            //tilt
            jsonStr = serializer.Serialize(Tilt);
            sb.AppendFormat("\"Tilt\":{0},", jsonStr);

            //refreshmode
            jsonStr = serializer.Serialize(RefreshMode);
            sb.AppendFormat("\"RefreshMode\":{0},", jsonStr);

            //refreshinterval
            jsonStr = serializer.Serialize(RefreshInterval);
            // Written in every mode, though the JSON constructor reads it back only in
            // "onInterval" mode.
            sb.AppendFormat("\"RefreshInterval\":{0},", jsonStr);

            //viewrefreshmode
            jsonStr = serializer.Serialize(ViewRefreshMode);
            sb.AppendFormat("\"ViewRefreshMode\":{0},", jsonStr);

            //viewrefreshtime
            jsonStr = serializer.Serialize(ViewRefreshTime);
            sb.AppendFormat("\"ViewRefreshTime\":{0},", jsonStr);

            //viewboundscale
            jsonStr = serializer.Serialize(ViewBoundScale);
            sb.AppendFormat("\"ViewBoundScale\":{0},", jsonStr);

            //supressSnippet
            jsonStr = serializer.Serialize(SupressSnippet);
            sb.AppendFormat("\"SupressSnippet\":{0},", jsonStr);

            //externalhostname
            jsonStr = serializer.Serialize(ExternalHostName);
            sb.AppendFormat("\"ExternalHostName\":{0},", jsonStr);

            //flyToViewOnRefresh
            jsonStr = serializer.Serialize(FlyToViewOnRefresh);
            // Last entry, with no trailing comma, so the closing brace gives valid JSON.
            sb.AppendFormat("\"FlyToViewOnRefresh\":{0}", jsonStr);

            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// Name of the KML network link
        /// </summary>
        public string Name 
        { 
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Snippet 
        { 
            get
            {
                return _snippet;
            }
            set
            {
                _snippet = value;
            }
        }

        public string Description 
        { 
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        
        public string HRef 
        { 
            get
            {
                return _href;
            }
            set
            {
                _href = value;
            }
        }

        public string Latitude
        {
            get
            {
                return _Latitude;
            }
            set
            {
                _Latitude = value;
            }
        }

        public string Longitude
        {
            get
            {
                return _Longitude;
            }
            set
            {
                _Longitude = value;
            }
        }

        public string Range
        {
            get
            {
                return _Range;
            }
            set
            {
                _Range = value;
            }
        }

        public string Heading
        {
            get
            {
                return _Heading;
            }
            set
            {
                _Heading = value;
            }
        }

        public string Tilt
        {
            get
            {
                return _Tilt;
            }
            set
            {
                _Tilt = value;
            }
        }

        public string RefreshMode
        {
            get
            {
                return _refreshMode;
            }
            set
            {
                _refreshMode = value;
            }
        }

        public string RefreshInterval
        {
            get
            {
                return _refreshInterval;
            }
            set
            {
                _refreshInterval = value;
            }
        }

        public string ViewRefreshMode
        {
            get
            {
                return _viewRefreshMode;
            }
            set
            {
                _viewRefreshMode = value;
            }
        }

        public string ViewRefreshTime
        {
            get
            {
                return _viewRefreshTime;
            }
            set
            {
                _viewRefreshTime = value;
            }
        }

        public string ViewBoundScale
        {
            get
            {
                return _viewBoundScale;
            }
            set
            {
                _viewBoundScale = value;
            }
        }

        public string SupressSnippet
        {
            get
            {
                return _supressSnippet;
            }
            set
            {
                _supressSnippet = value;
            }
        }

        /// <summary>
        /// Backed by _hostName, which already holds the host computed during construction.
        /// </summary>
        public string ExternalHostName
        {
            get
            {
                return _hostName;
            }
            set
            {
                _hostName = value;
            }
        }

        public string FlyToViewOnRefresh
        {
            get
            {
                return _flyToView;
            }
            set
            {
                _flyToView = value;
            }
        }

        /// <summary>
        /// Creates an KML 2.2 compliant network link using the elements saved in this
        /// object
        /// </summary>
        /// <returns>The KML 2.2 NetworkLink file</returns>
        public string CreateKmlDocument()
        {
            // The XML is collected in this builder, not in a stream; it is returned as a string
            // after the writer is closed.
            StringBuilder kmlBuilder = new StringBuilder();

            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Encoding = Encoding.UTF8;
            xmlSettings.Indent = true;

            // A plain StringWriter reports UTF-16, and XmlWriter copies the writer's encoding into
            // the XML declaration. The subclass reports UTF-8 so the declaration says utf-8.
            XmlWriter kmlDocument = XmlWriter.Create(new Utf8StringWriter(kmlBuilder), xmlSettings);

            kmlDocument.WriteStartDocument();
            
            //<kml>
            kmlDocument.WriteStartElement("kml", "http://earth.google.com/kml/2.2");

            //<NetworkLink>
            kmlDocument.WriteStartElement("NetworkLink");
            
            kmlDocument.WriteElementString("name", _name);

            kmlDocument.WriteElementString("flyToView", _flyToView == "true" ? "1" : "0");
            // The link is written hidden and expanded; these values do not come from any property.
            kmlDocument.WriteElementString("visibility", "0");
            kmlDocument.WriteElementString("open", "1");

            //<Snippet>
            if (SupressSnippet == "false")
                kmlDocument.WriteElementString("Snippet", _snippet);
            
            //<Description>
            kmlDocument.WriteStartElement("description");
            // Writing the description as CDATA lets it hold HTML unescaped. WriteCData throws
            // ArgumentException when the text contains "]]>".
            kmlDocument.WriteCData(_description);
            kmlDocument.WriteEndElement();

            //<LookAt>
            kmlDocument.WriteStartElement("LookAt");
            kmlDocument.WriteElementString("longitude", _Longitude);
            kmlDocument.WriteElementString("latitude", _Latitude);
            // Altitude is fixed at 0 relative to the ground, so only position, range, tilt and
            // heading vary.
            kmlDocument.WriteElementString("altitude", "0");
            kmlDocument.WriteElementString("range", _Range);
            kmlDocument.WriteElementString("tilt", _Tilt);
            kmlDocument.WriteElementString("heading", _Heading);
            kmlDocument.WriteElementString("altitudeMode", "relativeToGround");
            kmlDocument.WriteEndElement();

            //<Link>
            kmlDocument.WriteStartElement("Link");
               kmlDocument.WriteElementString("href", _href);

               //standard kml parameters
               kmlDocument.WriteElementString("refreshMode", _refreshMode);
               kmlDocument.WriteElementString("refreshInterval", _refreshInterval);
               kmlDocument.WriteElementString("viewRefreshMode", _viewRefreshMode);
               kmlDocument.WriteElementString("viewRefreshTime", _viewRefreshTime);
               kmlDocument.WriteElementString("viewBoundScale", _viewBoundScale);

               //viewFormat extension
               string viewFormat = "BBOX=[bboxWest],[bboxSouth],[bboxEast],[bboxNorth];";
               viewFormat += "CAMERA=[lookatLon],[lookatLat],[lookatRange],[lookatTilt],[lookatHeading];";
               viewFormat += "VIEW=[horizFov],[vertFov],[horizPixels],[vertPixels],[terrainEnabled]";
               kmlDocument.WriteElementString("viewFormat", viewFormat);

            kmlDocument.WriteEndElement();//end <Link>

            kmlDocument.WriteEndElement(); //end <NetworkLink>
            kmlDocument.WriteEndElement(); //end <kml>
            kmlDocument.WriteEndDocument();

            // Flush moves any buffered output into kmlBuilder before Close and ToString, so the
            // returned string is complete.
            kmlDocument.Flush();
            kmlDocument.Close();

            return kmlBuilder.ToString();
        }

        public static string GetHostName()
        {
            // Get the HostName value only
            System.UriBuilder builder = new System.UriBuilder(AGSInstanceUtil.GetServicesRoot());
            return builder.Host;
        }

        /// <summary>
        /// Changes only the reported Encoding. The text itself still goes into the StringBuilder as
        /// .NET strings.
        /// </summary>
        private sealed class Utf8StringWriter : System.IO.StringWriter
        {
            public Utf8StringWriter(StringBuilder sb) : base(sb)
            {
            }

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
