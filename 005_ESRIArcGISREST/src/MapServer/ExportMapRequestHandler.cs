/*
 * Handles a map service export request by parsing query parameters into image size, extent,
 * spatial references, output format, DPI, transparency, layer visibility and layer definitions. An
 * invalid value adds a message to Errors rather than stopping the request. The map description,
 * image description and exported image are built lazily on the first read of their properties, so
 * parsing must finish first, and reading MapImage builds the other two through GetMapImage. A
 * second constructor serves geoprocessing results by showing only the result layer tied to the
 * job, and the format parameter picks the formatter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Script.Serialization;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.GPServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class ExportMapRequestHandler : MapServerRequestHandler
    {
        /// <summary>
        /// These are the defaults when size or dpi are absent. A failed integer parse overwrites
        /// them with 0 through the out argument.
        /// </summary>
        private int width = 400;
        private int height = 400;
        private int dpi = 96;

        /// <summary>
        /// The raw parameter strings are kept as given for the In* properties, separately from the
        /// parsed values.
        /// </summary>
        private string inDPI;
        private string inSize;

        private MapDescription mapDescription;
        private ImageDescription imageDescription;
        private MapImage mapImage;

        /// <summary>
        /// Bbox parsing edits this in place, so each handler needs its own instance.
        /// </summary>
        private EnvelopeN bbox = new EnvelopeN();
        private string inBboxWkid;
        private string inBbox;
        private string inImageSR;

        private esriImageFormat imageFormat = esriImageFormat.esriImagePNG;
        private SpatialReference imageSR;
        private string inImageFormat;

        private string inLayers;
        private List<int> specifiedLayerIDs;
        private LayersOption layersOption;

        /// <summary>
        /// Null means no transparent parameter was sent. This lets KMZ output default it to true in
        /// GetMapImage, while other formats treat it as false.
        /// </summary>
        private bool? transparent;
        private string inLayerDefs;

        public ExportMapRequestHandler(HttpContext context, string folder, string mapServiceName)
            : base(context, folder, mapServiceName)
        {
            // The handler is still created when the service lacks the map capability; the refusal
            // travels as an entry in Errors.
            if (!MapServiceInfo.SupportsMapCapability)
            {
                Errors.Add(GetString("Rest_ExportMapNotSupported"));
            }
        }

        public ExportMapRequestHandler(GPParameterRequestHandler gpHandler)
            : base(gpHandler.Context, gpHandler.FolderName, gpHandler.ResultMapServerName)
        {
            // initialize extent to a copy of the initial extent of map (a bbox edits it in place)
            bbox = RestUtils.Copy(MapInfo.InitialExtent);

            // Query parameters are applied before the layer is picked, so bbox, imageSR and
            // transparency are in place when MapDescription is first read below.
            foreach (string key in Context.Request.QueryString.AllKeys)
            {
                if (!String.IsNullOrEmpty(key))
                {
                    ProcessQueryParameter(key.ToLower(), Context.Request.QueryString[key]);
                }
            }
            {
                // The result layer is looked up by the parameter's name, then by its display name.
                MapLayerInfo layerInfo = RestUtils.GetLayerInfoByName(MapLayerInfos, gpHandler.ParameterInfo.Name);
                if (layerInfo == null)
                {
                    layerInfo = RestUtils.GetLayerInfoByName(MapLayerInfos, gpHandler.ParameterInfo.DisplayName);
                }
                // These must be set before MapDescription is read just below, because that first
                // read builds the description and runs SetLayers with them. Any layers query
                // parameter is overridden here.
                layersOption = LayersOption.Show;
                specifiedLayerIDs = new List<int>();
                specifiedLayerIDs.Add(layerInfo.LayerID);
                LayerDescription layerDesc = RestUtils.GetLayerDescriptionById(MapDescription.LayerDescriptions, layerInfo.LayerID);
                // Points the shown layer at the geoprocessing job's output and forces it on.
                layerDesc.SourceID = gpHandler.JobID;
                layerDesc.Visible = true;
            }
        }

        public string InBboxWkid
        {
            get
            {
                return inBboxWkid;
            }
        }

        public string InBbox
        {
            get
            {
                return inBbox;
            }
        }

        public string InLayers
        {
            get
            {
                return inLayers;
            }
        }

        public string InLayerDefs
        {
            get
            {
                return inLayerDefs;
            }
        }

        public string InSize
        {
            get
            {
                return inSize;
            }
        }

        public string InImageSR
        {
            get
            {
                return inImageSR;
            }
        }

        public string InImageFormat
        {
            get
            {
                return inImageFormat;
            }
        }

        public string InDPI
        {
            get
            {
                return inDPI;
            }
        }

        /// <summary>
        /// Reports false when no value was given, even for a KMZ request until GetMapImage has
        /// defaulted it to true.
        /// </summary>
        public bool Transparent
        {
            get
            {
                if (!transparent.HasValue)
                {
                    return false;
                }

                return transparent.Value;
            }
        }

        /// <summary>
        /// The first read makes the export call to the map server; later reads reuse the cached
        /// image.
        /// </summary>
        public MapImage MapImage
        {
            get
            {
                if (mapImage == null)
                {
                    mapImage = GetMapImage();
                }
                return mapImage;
            }
        }

        public ImageDescription ImageDescription
        {
            get
            {
                if (imageDescription == null)
                {
                    imageDescription = GetImageDescription();
                }
                return imageDescription;
            }
        }

        /// <summary>
        /// Built on the first read from the parameters parsed so far; parameters processed
        /// afterwards do not change it.
        /// </summary>
        public MapDescription MapDescription
        {
            get
            {
                if (mapDescription == null)
                {
                    mapDescription = GetMapDescription();
                }
                return mapDescription;
            }
        }

        /// <summary>
        /// The KMZ file name is the service name with spaces and slashes replaced by underscores,
        /// e.g. "Folder/My Map" becomes "Folder_My_Map". An unrecognized format still returns the
        /// HTML formatter, carrying an invalid-format exception.
        /// </summary>
        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new ExportMapHtmlFormatter(this);
                case "json":
                    return new ExportMapJsonFormatter(this);
                case "image":
                    return new ExportMapImageFormatter(this);
                case "kmz":
                    return new ExportMapKmzFormatter(this, MapServiceName.Replace(' ', '_').Replace('/', '_'));
            }

            return new ExportMapHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
        }

        #region "RestResource Overrides Methods"

        public override string HelpPage
        {
            get
            {
                return RestConfig.Help.MapService.ExportMap;
            }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                return ResponseCacheMode.NONE;
            }
        }

        #endregion

        #region "Protected Methods"

        /// <summary>
        /// Parameter names are matched case-insensitively; names not handled here go to the base
        /// handler.
        /// </summary>
        protected override void ProcessQueryParameter(string name, string value)
        {
            if (String.Compare(name, "size", true) == 0)
            {
                SetSize(value);
            }
            else if (String.Compare(name, "bbox", true) == 0)
            {
                SetBounds(value);
            }
            else if (String.Compare(name, "bboxSR", true) == 0)
            {
                SetSpatialReference(value);
            }
            else if (String.Compare(name, "imageSR", true) == 0)
            {
                SetImageSpatialReference(value);
            }
            else if (String.Compare(name, "format", true) == 0)
            {
                imageFormat = SetImageFormat(value);
            }
            else if (String.Compare(name, "dpi", true) == 0)
            {
                inDPI = value;
                // An empty dpi keeps the default of 96.
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }

                // A failed parse sets dpi to 0, and both that and a non-positive value add an
                // error.
                if (!Int32.TryParse(value, out dpi) || dpi <= 0)
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "dpi"));
                }
            }
            else if (String.Compare(name, "transparent", true) == 0)
            {
                // Accepts true or false in any letter case after trimming.
                transparent = Boolean.Parse(value.Trim());
            }
            else if (String.Compare(name, "layers", true) == 0)
            {
                inLayers = value;
                // The value has the form option:ids, e.g. "show:1,2,5" selects Show with layers 1,
                // 2 and 5. An option other than the four lowercase names below is recorded in
                // inLayers but changes nothing.
                string[] layerParams = value.Split(':');
                switch (layerParams[0])
                {
                    case "show":
                        layersOption = LayersOption.Show;
                        SetSpecifiedLayers(layerParams[1]);
                        break;
                    case "hide":
                        layersOption = LayersOption.Hide;
                        SetSpecifiedLayers(layerParams[1]);
                        break;
                    case "include":
                        layersOption = LayersOption.Include;
                        SetSpecifiedLayers(layerParams[1]);
                        break;
                    case "exclude":
                        layersOption = LayersOption.Exclude;
                        SetSpecifiedLayers(layerParams[1]);
                        break;
                }
            }
            else if (String.Compare(name, "layerdefs", true) == 0)
            {
                inLayerDefs = value;
            }
            else
            {
                base.ProcessQueryParameter(name, value);
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Expects "width,height", e.g. "800,600". A value without exactly one comma is ignored,
        /// and the 400 by 400 default stays.
        /// </summary>
        private void SetSize(string value)
        {
            inSize = value;
            if (String.IsNullOrEmpty(value))
            {
                return;
            }

            string[] size = value.Split(',');
            if (size.Length == 2)
            {
                if (!Int32.TryParse(size[0], out width) || !Int32.TryParse(size[1], out height))
                {
                    Errors.Add(GetString("Rest_InvalidSizeSpecified"));
                    return;
                }

                if (width <= 0)
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "size"));
                }
                else if (MapInfo.MaxImageWidth > 0 && width > MapInfo.MaxImageWidth)
                {
                    Errors.Add(String.Format(GetString("Rest_ImageWidthOutOfRange"), width, MapInfo.MaxImageWidth));
                }
                // A bad height is reported only when width was positive, so a size with both parts
                // non-positive yields a single size error.
                if (height <= 0 && width > 0)
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "size"));
                    return;
                }

                // A limit of 0 or less in the service info means no maximum is enforced for that
                // dimension.
                if (MapInfo.MaxImageHeight > 0 && height > MapInfo.MaxImageHeight)
                {
                    Errors.Add(String.Format(GetString("Rest_ImageHeightOutOfRange"), height, MapInfo.MaxImageHeight));
                }
            }
        }

        /// <summary>
        /// Replaces any earlier list. Each entry that is not an integer adds one error and is
        /// skipped, so "1,x,3" gives layers 1 and 3 plus one error.
        /// </summary>
        private void SetSpecifiedLayers(string layers)
        {
            specifiedLayerIDs = new List<int>();
            int id;

            foreach (string idStr in layers.Split(','))
            {
                if (Int32.TryParse(idStr, out id))
                {
                    specifiedLayerIDs.Add(id);
                }
                else
                {
                    Errors.Add(GetString("Rest_InvalidLayerIDSpecified"));
                }
            }
        }

        /// <summary>
        /// Parses inLayerDefs, in the form "id:expression;id:expression", into definition
        /// expressions on the map description's layers. Each pair is split at its first colon only,
        /// so expressions may contain colons. A pair with no expression fails on the index and is
        /// skipped by the empty catch, and a repeated id keeps its last expression.
        /// </summary>
        private void SetLayerDefs()
        {
            if (String.IsNullOrEmpty(inLayerDefs))
            {
                return;
            }

            Hashtable layerDefs = new Hashtable();
            string[] layerdefsArr = inLayerDefs.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string[] kvPair;
            foreach (string keyValues in layerdefsArr)
            {
                kvPair = keyValues.Split(":".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    layerDefs[kvPair[0]] = kvPair[1];
                }
                catch { }
            }

            if (layerDefs.Count > 0)
            {
                // Reading MapDescription here builds it if it does not exist yet.
                LayerDescription[] LayerDescriptions = MapDescription.LayerDescriptions;

                foreach (DictionaryEntry layerDef in layerDefs)
                {
                    // Ids are converted with the invariant culture; an id with no matching layer
                    // description is ignored.
                    LayerDescription layerDesc = RestUtils.GetLayerDescriptionById(LayerDescriptions, Convert.ToInt32(layerDef.Key, CultureInfo.InvariantCulture));
                    if (layerDesc != null)
                    {
                        layerDesc.DefinitionExpression = layerDef.Value.ToString() ?? "";
                    }
                }
            }
        }

        private EnvelopeN BBox
        {
            get
            {
                return bbox;
            }
            set
            {
                bbox = value;
            }
        }

        /// <summary>
        /// Accepts either a JSON envelope with xmin, xmax, ymin, ymax and an optional
        /// spatialReference, or four comma-separated numbers ordered xmin,ymin,xmax,ymax, e.g.
        /// "-120,30,-100,45". Any parse or lookup failure adds one bbox error, and values set
        /// before the failure remain in bbox.
        /// </summary>
        private void SetBounds(string size)
        {
            inBbox = size;
            try
            {
                if (size.StartsWith("{"))
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    IDictionary<string, object> bboxDict = serializer.DeserializeObject(size) as IDictionary<string, object>;
                    bbox.XMin = Convert.ToDouble(bboxDict["xmin"], CultureInfo.InvariantCulture);
                    bbox.XMax = Convert.ToDouble(bboxDict["xmax"], CultureInfo.InvariantCulture);
                    bbox.YMin = Convert.ToDouble(bboxDict["ymin"], CultureInfo.InvariantCulture);
                    bbox.YMax = Convert.ToDouble(bboxDict["ymax"], CultureInfo.InvariantCulture);
                    if (bboxDict.ContainsKey("spatialReference"))
                    {
                        // A spatial reference inside the JSON wins over bboxSR in either parameter
                        // order. It overwrites one set earlier, and SetSpatialReference skips when
                        // one already exists.
                        bbox.SpatialReference = RestUtils.GetJsonSpatialReference(bboxDict["spatialReference"]);
                    }
                }
                else
                {
                    string[] coords = size.Split(',');
                    bbox.XMin = Double.Parse(coords[0], CultureInfo.InvariantCulture);
                    bbox.YMin = Double.Parse(coords[1], CultureInfo.InvariantCulture);
                    bbox.XMax = Double.Parse(coords[2], CultureInfo.InvariantCulture);
                    bbox.YMax = Double.Parse(coords[3], CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "bbox"));
            }
        }

        /// <summary>
        /// The value must be an integer well-known ID. When it is empty, the default map
        /// description's spatial reference is kept.
        /// </summary>
        internal void SetImageSpatialReference(string sr)
        {
            inImageSR = sr;

            if (!String.IsNullOrEmpty(sr))
            {
                try
                {
                    int wkid = Int32.Parse(sr);
                    imageSR = RestUtils.WKIDToSpatialReference(wkid);
                }
                catch
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "imageSR"));
                }
            }
        }

        private void SetSpatialReference(string bboxWKIDstr)
        {
            inBboxWkid = bboxWKIDstr;
            if (!String.IsNullOrEmpty(bboxWKIDstr))
            {
                try
                {
                    // Applied only when bbox has no spatial reference yet, so bboxSR is not even
                    // parsed if a JSON bbox already supplied one.
                    if (bbox.SpatialReference == null)
                    {
                        int bboxWKID = Int32.Parse(bboxWKIDstr);
                        bbox.SpatialReference = RestUtils.WKIDToSpatialReference(bboxWKID);
                    }
                }
                catch
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "bboxSR"));
                }
            }
        }

        private esriImageFormat SetImageFormat(string s)
        {
            inImageFormat = s;
            // Matching ignores case. An empty value, png and png8 all give the default PNG, and an
            // unknown name adds an error and returns esriImageNone.
            switch (s.ToLower())
            {
                case "":
                case "png":
                case "png8":
                    return esriImageFormat.esriImagePNG;
                case "png24":
                    return esriImageFormat.esriImagePNG24;
                case "png32":
                    return esriImageFormat.esriImagePNG32;
                case "jpg":
                case "jpeg":
                    return esriImageFormat.esriImageJPG;
                case "bmp":
                    return esriImageFormat.esriImageBMP;
                case "gif":
                    return esriImageFormat.esriImageGIF;
                case "tiff":
                    return esriImageFormat.esriImageTIFF;
                case "ai":
                    return esriImageFormat.esriImageAI;
                case "pdf":
                    return esriImageFormat.esriImagePDF;
                case "ps":
                    return esriImageFormat.esriImagePS;
                case "svg":
                    return esriImageFormat.esriImageSVG;
                default:
                    Errors.Add(String.Format(GetString("Rest_UnsupportedImageFormat"), s));
                    return esriImageFormat.esriImageNone;
            }
        }

        private MapImage GetMapImage()
        {
            // KMZ defaults of 24-bit PNG and transparency apply only when the caller gave no
            // format or transparency. They take effect only if MapDescription and ImageDescription
            // are not built yet, since both are first read after this point.
            if (Format == "kmz")
            {
                if (String.IsNullOrEmpty(inImageFormat))
                {
                    imageFormat = esriImageFormat.esriImagePNG24;
                }
                if (!transparent.HasValue)
                {
                    transparent = true;
                }
            }

            // Builds the map description on first use and applies layer definitions to it before
            // it is sent with the export call.
            SetLayerDefs();

            // The proxy is disposed after the single export call.
            using (MapServerProxy gisProxy = GetProxy())
            {
                MapImage mapImage = gisProxy.ExportMapImage(MapDescription, ImageDescription);
                return mapImage;
            }
        }

        private ImageDescription GetImageDescription()
        {
            ImageDescription imageDescription = new ImageDescription();

            ImageType imageType = new ImageType();
            // Only the image format asks the server for the image data itself; every other format
            // asks for a URL to the exported image.
            imageType.ImageReturnType = Format == "image" ? esriImageReturnType.esriImageReturnMimeData : esriImageReturnType.esriImageReturnURL;
            imageType.ImageFormat = imageFormat;
            imageDescription.ImageType = imageType;

            ImageDisplay imageDisplay = new ImageDisplay();
            imageDisplay.ImageDPI = dpi;
            imageDisplay.ImageWidth = width;
            imageDisplay.ImageHeight = height;
            imageDescription.ImageDisplay = imageDisplay;

            return imageDescription;
        }

        private MapDescription GetMapDescription()
        {
            // Works on a copy so the default description is left unchanged.
            MapDescription mapDesc = RestUtils.Copy(DefaultMapDescription);
            if (BBox.SpatialReference == null)
            {
                // A bbox with no spatial reference from JSON or bboxSR is taken to be in the map
                // service's spatial reference.
                BBox.SpatialReference = MapServerInfo.SpatialReference;
            }
            mapDesc.MapArea.Extent = BBox;

            if (imageSR != null)
            {
                mapDesc.SpatialReference = imageSR;
            }

            SetLayers(mapDesc);

            // Transparency is achieved by marking the service's background colour as the
            // transparent colour.
            if (transparent.HasValue && transparent.Value)
            {
                mapDesc.TransparentColor = MapServerInfo.BackgroundColor;
            }

            return mapDesc;
        }

        /// <summary>
        /// Without a layers parameter, visibility from the default description is kept. Show and
        /// Hide set every layer, while Include and Exclude change only listed layers and skip ids
        /// not in the map.
        /// </summary>
        private void SetLayers(MapDescription mapDesc)
        {
            if (specifiedLayerIDs != null)
            {
                switch (layersOption)
                {
                    // A layer is visible when it is listed or any ancestor group is listed. For
                    // example, with group 0 holding layers 1 and 2, "show:0" turns on 0, 1 and 2.
                    // Each visible layer's ancestors and descendants are then turned on as well.
                    case LayersOption.Show:
                        int id;
                        MapLayerInfo info; bool visible;
                        foreach (LayerDescription desc in mapDesc.LayerDescriptions)
                        {
                            id = desc.LayerID;
                            info = RestUtils.GetLayerInfoById(MapLayerInfos, id);
                            visible = specifiedLayerIDs.Contains(id);
                            if (!visible)
                            {
                                for (MapLayerInfo parentInfo = RestUtils.GetLayerInfoById(MapLayerInfos, info.ParentLayerID); parentInfo != null; parentInfo = RestUtils.GetLayerInfoById(MapLayerInfos, parentInfo.ParentLayerID))
                                {
                                    if (specifiedLayerIDs.Contains(parentInfo.LayerID))
                                    {
                                        visible = true;
                                        break;
                                    }
                                }
                            }
                            desc.Visible = visible;
                            if (visible)
                            {
                                SetParentsVisible(mapDesc, info);
                                SetChildrenVisible(mapDesc, info);
                            }
                        }
                        break;
                    case LayersOption.Hide:
                        foreach (LayerDescription desc in mapDesc.LayerDescriptions)
                        {
                            desc.Visible = !specifiedLayerIDs.Contains(desc.LayerID);
                        }
                        break;
                    case LayersOption.Include:
                        foreach (int id1 in specifiedLayerIDs)
                        {
                            LayerDescription desc = RestUtils.GetLayerDescriptionById(mapDesc.LayerDescriptions, id1);
                            if (desc != null)
                            {
                                desc.Visible = true;
                                MapLayerInfo info1 = RestUtils.GetLayerInfoById(MapLayerInfos, id1);
                                SetParentsVisible(mapDesc, info1);
                                SetChildrenVisible(mapDesc, info1);
                            }
                        }
                        break;
                    case LayersOption.Exclude:
                        foreach (int id2 in specifiedLayerIDs)
                        {
                            LayerDescription desc = RestUtils.GetLayerDescriptionById(mapDesc.LayerDescriptions, id2);
                            if (desc != null)
                            {
                                desc.Visible = false;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Follows ParentLayerID links upward until the lookup returns null, turning each ancestor
        /// on.
        /// </summary>
        private void SetParentsVisible(MapDescription mapDesc, MapLayerInfo info)
        {
            for (MapLayerInfo parentInfo = RestUtils.GetLayerInfoById(MapLayerInfos, info.ParentLayerID); parentInfo != null; parentInfo = RestUtils.GetLayerInfoById(MapLayerInfos, parentInfo.ParentLayerID))
            {
                RestUtils.GetLayerDescriptionById(mapDesc.LayerDescriptions, parentInfo.LayerID).Visible = true;
            }
        }

        /// <summary>
        /// Recurses through SubLayerIDs so every descendant is turned on; ids without layer info
        /// are skipped along with their subtrees.
        /// </summary>
        private void SetChildrenVisible(MapDescription mapDesc, MapLayerInfo info)
        {
            int[] sublayerIDs = info.SubLayerIDs;
            if (sublayerIDs != null)
            {
                MapLayerInfo childInfo;
                foreach (int id in sublayerIDs)
                {
                    childInfo = RestUtils.GetLayerInfoById(MapLayerInfos, id);
                    if (childInfo != null)
                    {
                        RestUtils.GetLayerDescriptionById(mapDesc.LayerDescriptions, id).Visible = true;
                        SetChildrenVisible(mapDesc, childInfo);
                    }
                }
            }
        }

        #endregion

        #region "Inner Types"

        internal enum LayersOption
        {
            Show, Hide, Include, Exclude
        }
        #endregion
    }

    /// <summary>
    /// Always answers with KMZ whatever the format parameter says, naming the file the same way as
    /// the base handler.
    /// </summary>
    internal class ExportMapKmlRequestHandler : ExportMapRequestHandler
    {
        public ExportMapKmlRequestHandler(HttpContext context, string folder, string mapServiceName)
            : base(context, folder, mapServiceName)
        {
        }

        protected override ResponseFormatter GetFormatter()
        {
            return new ExportMapKmzFormatter(this, MapServiceName.Replace(' ', '_').Replace('/', '_'));
        }

    }
}
