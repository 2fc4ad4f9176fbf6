/*
 * Handles reverse geocoding. The location and distance query parameters are parsed into a point
 * and a search distance. Results then calls the geocode server on its first read and caches the
 * returned address properties. Parse failures, a service without reverse-geocode capability, and
 * server failures all go into Errors, and once any error exists Results makes no call. The
 * formatter follows the requested format, the ETag is built from the results, and caching is
 * dynamic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
    class ReverseGeocodeRequestHandler : GeocodeServerRequestHandler
    {
        /// <summary>
        /// Stays NaN until a location parses.
        /// </summary>
        private double locationX = double.NaN;
        private double locationY = double.NaN;

        /// <summary>
        /// Raw distance text as given, kept even if it fails to parse.
        /// </summary>
        private string distanceQS = "";

        private string location;
        /// <summary>
        /// Zero unless a distance parses; it is sent in meters.
        /// </summary>
        private double distance;
        private PointN point;

        private PropertySet results;

        public ReverseGeocodeRequestHandler(HttpContext context, string folder, string geocodeServiceName)
            : base(context, folder, geocodeServiceName)
        {
            // The capability is checked at construction; the resulting error stops Results from
            // calling the server.
            if (!GeocodeServiceInfo.SupportsReverseGeocodeCapability)
            {
                Errors.Add(GetString("Rest_ReverseGeocodeNotSupported"));
            }
        }

        public double LocationX
        {
            get { return this.locationX; }
        }

        public double LocationY
        {
            get { return this.locationY; }
        }

        public double Distance
        {
            get { return this.distance; }
        }

        public string DistanceQS
        {
            get { return this.distanceQS; }
        }

        public string Location
        {
            get { return this.location; }
        }

        public PropertySet Results
        {
            get
            {
                // The server is called at most once per successful result. After a failure,
                // results stays null, an error is added, and later reads return null without
                // retrying.
                if (results == null && Errors.Count == 0)
                {
                    // Location is still null when the parameter was never given or was empty.
                    if (Location == null)
                    {
                        Errors.Add("'" + "location" + "' parameter must be specified to reverse geocode.");
                        return null;
                    }

                    try
                    {
                        // The unit is fixed, so distance=100 is sent as ReverseDistance 100 with
                        // ReverseDistanceUnits "Meters".
                        PropertySetProperty[] set = new PropertySetProperty[2];
                        set[0] = new PropertySetProperty();
                        set[0].Key = "ReverseDistance";
                        set[0].Value = Distance;

                        set[1] = new PropertySetProperty();
                        set[1].Key = "ReverseDistanceUnits";
                        set[1].Value = "Meters";

                        PropertySet properties = new PropertySet();
                        properties.PropertyArray = set;

                        using (GeocodeServerProxy proxy = GetProxy())
                        {
                            this.results = proxy.ReverseGeocode(point, false, properties);
                        }
                    }
                    catch
                    {
                        // Any exception is replaced by this generic message; the original is not
                        // kept.
                        Errors.Add("Unable to find address for the specified location.");
                    }
                }

                return results;
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new ReverseGeocodeHtmlFormatter(this);
                case "json":
                    return new ReverseGeocodeJsonFormatter(this);
                case "kmz":
                    // The kmz file name is the service name with spaces and slashes turned into
                    // underscores.
                    return new ReverseGeocodeKmzFormatter(this, GeocodeServiceName.Replace(' ', '_').Replace('/', '_'));
                default:
                    return new ReverseGeocodeHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
            }
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.GeocodeService.ReverseGeocode; }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // Parameter names are matched exactly and case-sensitively here.
            switch (name)
            {
                case "location":
                    try
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            //This is a required parameter
                            Errors.Add(string.Format(GetString("Rest_RequiredRevGeocodeParam"),
                                                     "location"));
                        }
                        else if (value.StartsWith("{"))
                        {
                            //It's a simple JSON point
                            location = value;

                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            Dictionary<string, object> json =
                                serializer.DeserializeObject(value) as Dictionary<string, object>;
                            // If the JSON isn't a point, the cast gives null and reading X throws.
                            // The catch below then reports the location as invalid.
                            this.point = RestUtils.GetGeometry(json, esriGeometryType.esriGeometryPoint, null) as PointN;
                            this.locationX = this.point.X;
                            this.locationY = this.point.Y;
                        }
                        else
                        {
                            location = value;

                            // "x,y" form: "-117.2, 34.05" gives X -117.2 and Y 34.05, parsed with
                            // the invariant culture. A value without a comma throws and is
                            // reported as invalid, and any parts after the second are ignored.
                            string[] xy = value.Split(',');
                            this.locationX = double.Parse(xy[0].Trim(), CultureInfo.InvariantCulture);
                            this.locationY = double.Parse(xy[1].Trim(), CultureInfo.InvariantCulture);

                            this.point = new PointN();
                            this.point.X = this.locationX;
                            this.point.Y = this.locationY;
                            // A point given as "x,y" takes the service's own spatial reference.
                            this.point.SpatialReference = Info.SpatialReference;
                        }
                    }
                    catch
                    {
                        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "location"));
                    }
                    break;
                case "distance":
                    try
                    {
                        this.distanceQS = value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            // An empty value leaves distance at 0 with no error.
                            this.distance = double.Parse(value.Trim(), CultureInfo.InvariantCulture);
                        }
                    }
                    catch
                    {
                        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "distance"));
                    }
                    break;
                default:
                    base.ProcessQueryParameter(name, value);
                    break;
            }
        }

        public override object ETagObject
        {
            // Null until Results has been read successfully.
            get { return this.results; }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get { return ResponseCacheMode.DYNAMIC; }
        }
    }
}
