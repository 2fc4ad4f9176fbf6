/*
 * Handles an identify request against a map service. Query parameters arrive one at a time through
 * ProcessQueryParameter, where most are parsed at once into fields and each problem is appended to
 * Errors. The input geometry is kept as raw text and parsed only in SetInGeometry, because how it
 * is read depends on geometryType and sr, which may arrive in any order. The first read of
 * IdentifyResults runs ExecuteIdentify, which checks the required parameters, prepares a
 * MapDescription and calls Identify on a MapServerProxy. The html or json formatter then reads the
 * results and the raw parameter strings through the public properties.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using WebGeometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
using System.Globalization;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.REST.MapServer
{
    class IdentifyMapRequestHandler : MapServerRequestHandler
    {
        esriGeometryType inGeometryType;
        /// <summary>
        /// True when geometryType is esriGeometryEnvelope. In that case inGeometryType is not
        /// updated, and SetInGeometry builds an envelope instead.
        /// </summary>
        bool usingBbox;
        string inGeometryStr;
        WebGeometry inGeometry;
        MapDescription mapDescription;
        /// <summary>
        /// Stays null unless the layers parameter lists at least one valid integer ID after the
        /// colon.
        /// </summary>
        int[] specifiedLayerIDs;
        string layersStr;
        MapServerIdentifyResult[] identifyResults;
        /// <summary>
        /// Null until a tolerance parameter parses. While it is null, ExecuteIdentify reports
        /// tolerance as not specified.
        /// </summary>
        int? tolerance;
        string toleranceStr;
        string mapExtentStr;
        EnvelopeN mapExtent;
        string imageDisplayStr;
        ImageDisplay imageDisplay;
        esriIdentifyOption identifyOption;
        /// <summary>
        /// Set before the identify runs, so a run that returned null is not repeated on later reads
        /// of IdentifyResults.
        /// </summary>
        bool haveExecutedIdentify = false;
        /// <summary>
        /// WKID from the sr parameter. Null means no sr was given or it did not parse.
        /// </summary>
        int? sr = null;
        /// <summary>
        /// Defaults to true when the returnGeometry parameter is absent.
        /// </summary>
        bool returnGeometry = true;

        public IdentifyMapRequestHandler(HttpContext context, string folder, string mapServiceName)
            : base(context, folder, mapServiceName)
        {
            // A null MapServiceInfo is already reported by the base constructor, so only the
            // missing query capability is added here.
            if (MapServiceInfo != null && !MapServiceInfo.SupportsQueryCapability)
            {
                Errors.Add(GetString("Rest_IdentifyNotSupported")); 
            }

        }

        public MapDescription MapDescription
        {
            get
            {
                // Built on first access with the sr spatial reference applied. ExecuteIdentify
                // then sets its extent and layer result options before the call.
                if (mapDescription == null)
                    mapDescription = GetMapDescription();
                return mapDescription;
            }
        }

        public int? WKID
        {
            get
            {
                return sr;
            }
        }

        public bool ReturnGeometry
        {
            get
            {
                return returnGeometry;
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new IdentifyMapHtmlFormatter(this);
                case "json":
                    return new IdentifyMapJsonFormatter(this);
            }
            // Any format other than html or json gets the HTML formatter carrying an
            // invalid-format exception.
            return new IdentifyMapHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
        }

        public override string HelpPage
        {
            get
            {
                return RestConfig.Help.MapService.Identify;
            }
        }

        public override object ETagObject
        {
            get
            {
                // Returns the field, not the IdentifyResults property, so the value is null until
                // IdentifyResults has been read.
                return identifyResults;
            }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                return ResponseCacheMode.DYNAMIC;
            }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {

            if (String.Compare(name, "layers") == 0)
            {
                layersStr = value;
                // Parsed immediately into identifyOption and specifiedLayerIDs, for example
                // "top:0,3".
                SetSpecifiedLayers();
            }
            else if (String.Compare(name, "geometry", true) == 0)
            {
                // geometry can be a set of comma separated value or if it's a polygon/polyline it can be a json related string
                inGeometryStr = value;
            }
            else if (String.Compare(name, "geometryType", true) == 0)
            {
                // An empty geometryType leaves usingBbox and inGeometryType as they were.
                if (String.IsNullOrEmpty(value)) return;
                // Envelopes take the bbox path, so Enum.Parse is skipped for this value.
                if (value == "esriGeometryEnvelope")
                {
                    usingBbox = true;
                    return;
                }

                usingBbox = false;

                try
                {
                    // Enum.Parse with this overload matches names case-sensitively. A failure
                    // records an error but leaves usingBbox already set to false.
                    inGeometryType = (esriGeometryType)Enum.Parse(typeof(esriGeometryType), value);
                }
                catch
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "geometryType"));
                }
            }
            else if (String.Compare(name, "returnGeometry", true) == 0)
            {
                // TryParse accepts true or false in any letter case. On failure it also sets
                // returnGeometry to false, so an invalid value both records an error and turns
                // geometry off.
                if (!Boolean.TryParse(value, out returnGeometry))
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "returnGeometry"));
                }
            }
            else if (String.Compare(name, "tolerance", true) == 0)
            {
                toleranceStr = value;
                SetTolerance();
            }
            else if (String.Compare(name, "sr", true) == 0)
            {
                SetSR(value);
            }
            else if (String.Compare(name, "mapExtent", true) == 0)
            {
                mapExtentStr = value;
                SetMapExtent();
            }
            else if (String.Compare(name, "imageDisplay", true) == 0)
            {
                imageDisplayStr = value;
                SetImageDisplay();
            }
            else
            {
                base.ProcessQueryParameter(name, value);
            }
        }

        public bool UsingBBox
        {
            get
            {
                return usingBbox;
            }
        }

        public string LayersStr
        {
            get
            {
                return layersStr;
            }
        }

        public string ToleranceStr
        {
            get
            {
                return toleranceStr;
            }
        }

        public string MapExtentStr
        {
            get
            {
                return mapExtentStr;
            }
        }

        public string ImageDisplayStr
        {
            get
            {
                return imageDisplayStr;
            }
        }

        public esriGeometryType InGeometryType
        {
            get
            {
                return inGeometryType;
            }
        }

        public string InGeometryString
        {
            get
            {
                return inGeometryStr;
            }
        }

        internal MapServerIdentifyResult[] IdentifyResults
        {
            get
            {
                if (!haveExecutedIdentify)
                {
                    haveExecutedIdentify = true;
                    identifyResults = ExecuteIdentify();
                }
                return identifyResults;
            }
        }

        private MapServerIdentifyResult[] ExecuteIdentify()
        {
            SetInGeometry();
            // Any error recorded so far, whether from parameter parsing or from SetInGeometry,
            // stops the identify before the server is called.
            if (Errors.Count > 0) return null;

            MapServerIdentifyResult[] identifyResults = null;

            try
            {
                // These three are checked only here because a parameter that was omitted never
                // reaches its setter.
                if (!tolerance.HasValue)
                {
                    Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "tolerance"));
                    return null;
                }
                if (mapExtent == null)
                {
                    Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "mapExtent"));
                    return null;
                }
                if (imageDisplay == null)
                {
                    Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "imageDisplay"));
                    return null;
                }

                if (sr.HasValue)
                {
                    // The sr parameter only fills in a missing spatial reference. A
                    // spatialReference given inside a JSON mapExtent is kept.
                    if (mapExtent.SpatialReference == null)
                    {
                        mapExtent.SpatialReference = RestUtils.WKIDToSpatialReference(sr.Value);
                    }
                }

                // The client's map extent replaces the description's extent before the call.
                MapDescription.MapArea.Extent = mapExtent;

                // Missing result options are created so that DensifyGeometries can be set on every
                // layer description.
                foreach (LayerDescription desc in MapDescription.LayerDescriptions)
                {
                    if (desc.LayerResultOptions == null)
                    {
                        desc.LayerResultOptions = new LayerResultOptions();
                    }
                    if (desc.LayerResultOptions.GeometryResultOptions == null)
                    {
                        desc.LayerResultOptions.GeometryResultOptions = new GeometryResultOptions();
                    }
                    desc.LayerResultOptions.GeometryResultOptions.DensifyGeometries = true;
                }

                // The proxy is disposed as soon as Identify returns.
                using (MapServerProxy map = GetProxy())
                {
                    // specifiedLayerIDs is null when no layer IDs were given.
                    identifyResults = map.Identify(MapDescription, imageDisplay, InGeometry, tolerance.Value, identifyOption, specifiedLayerIDs);
                }

            }
            catch
            {
                // don't display the details of the exception to the client
                Errors.Add(GetString("Rest_IdentifyError"));
            }
            // Null if Identify threw, since the local variable is assigned only on success.
            return identifyResults;
        }

        private WebGeometry InGeometry
        {
            get
            {
                return inGeometry;
            }
        }

        private void SetMapExtent()
        {
            try
            {
                // A new envelope is assigned before parsing, so mapExtent is non-null even after a
                // failed parse. The recorded error keeps ExecuteIdentify from using it.
                mapExtent = new EnvelopeN();
                // Accepts either a JSON envelope with xmin, xmax, ymin and ymax keys and an
                // optional spatialReference, or four comma-separated numbers in
                // xmin,ymin,xmax,ymax order. For example, "-120,30,-110,40" gives XMin -120 and
                // YMax 40.
                if (mapExtentStr.StartsWith("{"))
                {
                    JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                    IDictionary<string, object> envelopeInfo = jsonSerializer.DeserializeObject(mapExtentStr) as IDictionary<string, object>;
                    mapExtent.XMin = Convert.ToDouble(envelopeInfo["xmin"], System.Globalization.CultureInfo.InvariantCulture);
                    mapExtent.XMax = Convert.ToDouble(envelopeInfo["xmax"], System.Globalization.CultureInfo.InvariantCulture);
                    mapExtent.YMin = Convert.ToDouble(envelopeInfo["ymin"], System.Globalization.CultureInfo.InvariantCulture);
                    mapExtent.YMax = Convert.ToDouble(envelopeInfo["ymax"], System.Globalization.CultureInfo.InvariantCulture);
                    if (envelopeInfo.ContainsKey("spatialReference"))
                    {
                        mapExtent.SpatialReference = RestUtils.GetJsonSpatialReference(envelopeInfo["spatialReference"]);
                    }
                }
                else
                {
                    // Values beyond the fourth are ignored. Fewer than four throw and end up in
                    // the catch.
                    string[] extentValues = mapExtentStr.Split(',');
                    mapExtent.XMin = double.Parse(extentValues[0], System.Globalization.CultureInfo.InvariantCulture);
                    mapExtent.YMin = double.Parse(extentValues[1], System.Globalization.CultureInfo.InvariantCulture);
                    mapExtent.XMax = double.Parse(extentValues[2], System.Globalization.CultureInfo.InvariantCulture);
                    mapExtent.YMax = double.Parse(extentValues[3], System.Globalization.CultureInfo.InvariantCulture);
                }
 
            }
            catch
            {
                // Missing JSON keys, non-numeric values and short lists all end here.
                Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "mapExtent"));
            }
        }

        private void SetImageDisplay()
        {
            try
            {
                // Expects width,height,dpi; "800,600,96" gives an 800 by 600 image at 96 DPI. The
                // DPI must be an integer, so "96.5" is rejected.
                string[] parts = imageDisplayStr.Split(',');
                imageDisplay = new ImageDisplay();
                imageDisplay.ImageWidth = int.Parse(parts[0]);
                imageDisplay.ImageHeight = int.Parse(parts[1]);
                imageDisplay.ImageDPI = (double)int.Parse(parts[2]);
            }
            catch
            {
                Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "imageDisplay"));
            }
        }


        private void SetInGeometry()
        {
            // The geometry parameter is required. Without it the identify stops with a
            // not-specified error.
            if (String.IsNullOrEmpty(inGeometryStr))
            {
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "geometry"));
                return;
            }

            try
            {
                SpatialReference sr = this.sr.HasValue ? RestUtils.WKIDToSpatialReference(this.sr.Value) : null;
                // if using an unknown coord sys, set to null so that no projection occurs
                if (sr is UnknownCoordinateSystem) sr = null;
                // The envelope flag wins over geometryType. A geometry type not handled by any
                // branch below leaves inGeometry null.
                if (usingBbox)
                {
                    inGeometry = GetBBox(sr);
                }
                else if (inGeometryType == esriGeometryType.esriGeometryPoint)
                {
                    inGeometry = GetPoint(sr);
                }
                else if (inGeometryType == esriGeometryType.esriGeometryPolyline)
                {
                    inGeometry = GetPolyline(sr);
                }
                else if (inGeometryType == esriGeometryType.esriGeometryPolygon)
                {
                    inGeometry = GetPolygon(sr);
                }
                else if (inGeometryType == esriGeometryType.esriGeometryMultipoint)
                {
                    inGeometry = GetMultipoint(sr);
                }
            }
            catch
            {
                // Errors from any geometry parser, including rethrown JSON errors, end here with
                // one generic geometry message and an identify-failed summary.
                string msg = String.Format(GetString("Rest_ParamInvalid"), "geometry");
                Errors.Add(msg);
                ErrorSummary = GetString("Rest_CanNotPerformIdentify");
            }
        }

        private WebGeometry GetPolyline(SpatialReference sr)
        {
            Dictionary<string, object> parsedPolygon;
            try
            {
                // inGeometry is a json string representing a bunch of paths i.e. a polyline
                JavaScriptSerializer jss = new JavaScriptSerializer();
                // The cast yields null when the JSON text is not an object.
                parsedPolygon = jss.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
            }
            catch (Exception e)
            {
                // The deserializer's message is recorded and the exception rethrown, so
                // SetInGeometry's catch adds its generic message as well.
                Errors.Add(e.Message);
                throw e;
            }
            PolylineN geometry = RestUtils.GetGeometry(parsedPolygon, esriGeometryType.esriGeometryPolyline, sr) as PolylineN;
            return geometry;
        }

        private WebGeometry GetPolygon(SpatialReference sr)
        {
            Dictionary<string, object> parsedPolygon;
            try
            {
                // inGeometry is a json string representing a polygon
                JavaScriptSerializer jss = new JavaScriptSerializer();
                parsedPolygon = jss.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
            }
            catch (Exception e)
            {
                Errors.Add(e.Message);
                throw e;
            }
            PolygonN geometry = RestUtils.GetGeometry(parsedPolygon, esriGeometryType.esriGeometryPolygon, sr) as PolygonN;
            return geometry;

        }

        private WebGeometry GetPoint(SpatialReference sr)
        {
            PointN point = new PointN();
            point.SpatialReference = sr;

            // A leading brace selects JSON with x and y keys. Otherwise the text is x,y, so "
            // -117.2, 34.05" gives X -117.2 and Y 34.05. The invariant culture makes the period
            // the decimal separator.
            if (inGeometryStr.StartsWith("{"))
            {
                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                IDictionary<string, object> pointInfo = jsonSerializer.DeserializeObject(inGeometryStr) as IDictionary<string, object>;
                point.X = Convert.ToDouble(pointInfo["x"], System.Globalization.CultureInfo.InvariantCulture);
                point.Y = Convert.ToDouble(pointInfo["y"], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                string[] coords = inGeometryStr.Split(',');
                point.X = double.Parse(coords[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                point.Y = double.Parse(coords[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            return point;
        }

        private WebGeometry GetMultipoint(SpatialReference sr)
        {
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // Only JSON text is handled here; multipoints have no comma-separated form.
            Dictionary<string, object> multipointInfo = jsonSerializer.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
            MultipointN geometry = RestUtils.GetGeometry(multipointInfo, esriGeometryType.esriGeometryMultipoint, sr) as MultipointN;
            // A spatial reference parsed from the JSON is kept. The sr value only fills in a
            // missing one.
            if (geometry != null && geometry.SpatialReference == null)
            {
                geometry.SpatialReference = sr;
            }
            return geometry;
        }


        private WebGeometry GetBBox(SpatialReference sr)
        {
            EnvelopeN bbox = new EnvelopeN();
            bbox.SpatialReference = sr;

            // JSON uses named keys, while the plain form is ordered xmin,ymin,xmax,ymax. For
            // example, "0,0,10,5" gives XMin 0, YMin 0, XMax 10 and YMax 5.
            if (inGeometryStr.StartsWith("{"))
            {
                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                IDictionary<string, object> extentInfo = jsonSerializer.DeserializeObject(inGeometryStr) as IDictionary<string, object>;
                bbox.XMin = Convert.ToDouble(extentInfo["xmin"], System.Globalization.CultureInfo.InvariantCulture);
                bbox.XMax = Convert.ToDouble(extentInfo["xmax"], System.Globalization.CultureInfo.InvariantCulture);
                bbox.YMin = Convert.ToDouble(extentInfo["ymin"], System.Globalization.CultureInfo.InvariantCulture);
                bbox.YMax = Convert.ToDouble(extentInfo["ymax"], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                string[] coords = inGeometryStr.Split(',');
                bbox.XMin = double.Parse(coords[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                bbox.YMin = double.Parse(coords[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                bbox.XMax = double.Parse(coords[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                bbox.YMax = double.Parse(coords[3].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            return bbox;
        }

        private void SetSpecifiedLayers()
        {
            if (String.IsNullOrEmpty(layersStr)) return;

            // The value has the form option:ids. For example, "visible:2,5" selects visible layers
            // with IDs 2 and 5, while "all" alone sets only the option.
            string[] parsedLayerString = layersStr.Split(':');

            string identifyOptionString = parsedLayerString[0];
            if (String.Compare(identifyOptionString, "top", true) == 0)
            {
                identifyOption = esriIdentifyOption.esriIdentifyTopmost;
            }
            else if (String.Compare(identifyOptionString, "visible", true) == 0)
            {
                identifyOption = esriIdentifyOption.esriIdentifyVisibleLayers;
            }
            else if (String.Compare(identifyOptionString, "all", true) == 0)
            {
                identifyOption = esriIdentifyOption.esriIdentifyAllLayers;
            }
            // An unrecognised option leaves identifyOption at its previous value, and no error is
            // recorded.
            List<int> specifiedIDs = new List<int>();
            if (parsedLayerString.Length > 1)
            {
                string layerIDsString = parsedLayerString[1];
                int layerID;
                // Each non-integer entry adds its own error while valid entries are still kept.
                // "top:" yields one empty entry and so one error.
                foreach (string layerIDString in layerIDsString.Split(','))
                {
                    if (int.TryParse(layerIDString, out layerID))
                    {
                        specifiedIDs.Add(layerID);
                    }
                    else
                    {
                        Errors.Add(GetString("Rest_InvalidLayerIDSpecified"));
                    }
                }

                // specifiedLayerIDs is replaced only when at least one ID parsed.
                if (specifiedIDs.Count > 0)
                {
                    this.specifiedLayerIDs = new int[specifiedIDs.Count];
                    specifiedIDs.CopyTo(this.specifiedLayerIDs);
                }
            }
        }



        private void SetSR(string value)
        {
            // An empty sr is ignored. A non-integer one records an error and leaves sr unchanged.
            if (!String.IsNullOrEmpty(value))
            {
                int intsr;
                if (!int.TryParse(value, out intsr))
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "sr"));
                    return;
                }
                else
                {
                    sr = intsr;
                }
            }
        }

        private void SetTolerance()
        {
            if (String.IsNullOrEmpty(toleranceStr))
            {
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "tolerance"));
                return;
            }

            string msg;
            try
            {
                // A negative value is still stored before the throw, but the recorded error stops
                // ExecuteIdentify before tolerance is used.
                tolerance = int.Parse(toleranceStr);
                if (tolerance < 0)
                    throw new ArgumentException();
            }
            catch
            {
                msg = String.Format(GetString("Rest_ParamInvalid"), "tolerance");
                Errors.Add(msg);
                ErrorSummary = GetString("Rest_CanNotPerformIdentify");
            }
        }

        private MapDescription GetMapDescription()
        {
            // make a copy of the default map desc
            // use a generic utility to make a copy
            MapDescription newMapDesc = RestUtils.Copy<MapDescription>(DefaultMapDescription);
            // Set only when sr was given; otherwise the spatial reference returned by
            // RestUtils.Copy is left as is.
            if (sr.HasValue)
            {
                newMapDesc.SpatialReference = RestUtils.WKIDToSpatialReference(sr.Value);
            }
            return newMapDesc;
        }
    }
}
