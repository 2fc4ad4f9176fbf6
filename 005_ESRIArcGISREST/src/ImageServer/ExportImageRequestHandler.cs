/*
 * Exports a rendered image from an image service. Query parameters are parsed one by one into a
 * GeoImageDescription and a bounding envelope, and each bad value is added to Errors instead of
 * being thrown. The ImageResult property sends these to the service proxy on its first read.
 * Formatters for html, json, image and kmz read that result along with the raw In* strings, which
 * echo the request as sent. The bbox envelope is the same object as the description's extent, so
 * any spatial reference set on it later also applies to the extent. Without parameters the output
 * is a 400 by 400 PNG.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Script.Serialization;

using ESRI.ArcGIS.ADF.ArcGISServer;

using ESRI.ArcGIS.REST.ImageServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
    ///<summary>
    ///Represents a request to export an image.
    ///</summary>
    internal class ExportImageRequestHandler : ImageServerRequestHandler
    {
        /// <summary>
        /// Cached export result, filled on the first read of ImageResult.
        /// </summary>
        private ImageResult imageResult;
        /// <summary>
        /// Envelope filled by SetBounds and assigned as the description's extent; its spatial
        /// reference may come from the JSON bbox, from bboxSR, or from the service extent.
        /// </summary>
        private EnvelopeN bbox = new EnvelopeN();
        /// <summary>
        /// Defaults to PNG when no format parameter is given.
        /// </summary>
        private esriImageFormat imageFormat = esriImageFormat.esriImagePNG;
        private SpatialReference imageSR;
        private string mosaicProperties;
        private string viewpointProperties;

        GeoImageDescription geoImageDesc = new GeoImageDescription();
        List<string> imageFormats;

        public ExportImageRequestHandler(HttpContext context, string folder, string imageServiceName)
            : base(context, folder, imageServiceName)
        {
            // This 400 by 400 default stays in place when size is absent or rejected.
            geoImageDesc.Width = 400;
            geoImageDesc.Height = 400;

            // These are the names listed as supported formats; SetImageFormat also accepts jpeg,
            // pdf, svg, ps and ai, which this list does not include.
            imageFormats = new List<string>();
            imageFormats.AddRange(new string[]{"png","png8",
                                               "png24",
                                               "jpg",
                                               "bmp",
                                               "gif",
                                               "tiff"});
        }

        public ImageResult ImageResult
        {
            get
            {
                // A null result from GetImageResult is not cached, so each read after a failure
                // calls it again and may add its error again.
                if (imageResult == null)
                {
                    imageResult = GetImageResult();
                }
                return imageResult;
            }
        }

        public GeoImageDescription GeoImageDescription
        {
            get
            {
                return geoImageDesc;
            }
        }

        public esriImageFormat ImageFormat
        {
            get
            {
                return imageFormat;
            }
        }

        public string MosaicProperties
        {
            get { return mosaicProperties; }
        }
        public string ViewpointProperties
        {
            get { return viewpointProperties; }
        }

        #region Implementation of abstract class RequestHandler

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new ExportImageHtmlFormatter(this);

                case "json":
                    return new ExportImageJsonFormatter(this);

                case "image":
                    return new ExportImageImageFormatter(this);

                case "kmz":
                    // KMZ output is named after the service, with spaces and slashes replaced by
                    // underscores.
                    return new ExportImageKmzFormatter(this, ServiceName.Replace(' ', '_').Replace('/', '_'));

                default:
                    return new ExportImageHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
            }
        }

        public override string HelpPage
        {
            get 
            { 
                return this.RestConfig.Help.ImageService.ExportImage; 
            }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get { return ResponseCacheMode.NONE; }
        }

        #endregion

        #region Request Parameters

        /// <summary>
        /// Raw parameter strings as received, kept whether or not they parse; compression quality,
        /// noData and band IDs are kept only when non-empty.
        /// </summary>
        string inBboxWkid;
        string inBbox;
        string inSize;
        string inImageSR;
        string inNoData;
        string inCompressionQuality;
        string inBandIDs;
        string inImageFormat;

        public string InBboxWkid
        {
            get { return inBboxWkid; }
        }

        public string InBbox
        {
            get { return inBbox; }
        }

        public string InSize
        {
            get { return inSize; }
        }

        public string InImageSR
        {
            get { return inImageSR; }
        }

        public string InNoData
        {
            get { return inNoData; }
        }

        public string InCompressionQuality
        {
            get { return inCompressionQuality; }
        }

        public string InBandIDs
        {
            get { return inBandIDs; }
        }

        public string InImageFormat
        {
            get { return inImageFormat; }
        }

        public List<string> SupportedImageFormats
        {
            get { return imageFormats; }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // Every parameter name here matches case-insensitively; names not handled here go to
            // the base handler.
            if (string.Compare(name, "size", true) == 0)
            {
                SetSize(value);
            }
            else if (string.Compare(name, "bbox", true) == 0)
            {
                SetBounds(value);
            }
            else if (string.Compare(name, "bboxSR", true) == 0)
            {
                // bboxSR only takes effect if the envelope has no spatial reference yet, so a
                // spatialReference inside a JSON bbox processed earlier wins over it.
                SetSpatialReference(value);
            }
            else if (string.Compare(name, "imageSR", true) == 0)
            {
                SetImageSpatialReference(value);
            }
            else if (string.Compare(name, "format", true) == 0)
            {
                imageFormat = SetImageFormat(value);
            }
            else if (string.Compare(name, "pixelType", true) == 0)
            {
                SetPixelType(value);
            }
            else if (string.Compare(name, "interpolation", true) == 0)
            {
                SetInterpolation(value);
            }
            else if (string.Compare(name, "compressionQuality", true) == 0)
            {
                SetCompressionQuality(value);
            }
            else if (string.Compare(name, "noData", true) == 0)
            {
                SetNoData(value);
            }
            else if (string.Compare(name, "bandIds", true) == 0)
            {
                SetBandIds(value);
            }
            else if (string.Compare(name, "mosaicProperties", true) == 0)
            {
                mosaicProperties = value;
            }
            else if (string.Compare(name, "viewpointProperties", true) == 0)
            {
                viewpointProperties = value;
            }
            else
                base.ProcessQueryParameter(name, value);
        }

        void SetPixelType(string value)
        {
            try
            {
                // Enum.Parse here is case-sensitive and also accepts numeric strings; any failure,
                // including a missing value, records an invalid pixelType error.
                geoImageDesc.PixelType = (rstPixelType)Enum.Parse(typeof(rstPixelType), value);
            }
            catch
            {
                Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "pixelType"));
            }
        }
        void SetInterpolation(string value)
        {
            try
            {
                // Follows the same rules as pixelType, applied to the resampling type.
                geoImageDesc.Interpolation = (rstResamplingTypes)Enum.Parse(typeof(rstResamplingTypes), value);
            }
            catch
            {
                Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "interpolation"));
            }
        }
        void SetCompressionQuality(string value)
        {
            // An empty value leaves compression quality unset, with no error.
            if (string.IsNullOrEmpty(value))
                return;

            inCompressionQuality = value;
            int q = 0;
            if (int.TryParse(value, out q))
            {
                geoImageDesc.CompressionQuality = q;
                // Under the XML-serializer convention, the value counts as present only when its
                // Specified flag is set.
                geoImageDesc.CompressionQualitySpecified = true;
                return;
            }
            Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "compressionQuality"));
        }
        void SetNoData(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            inNoData = value;
            double noData = 0;
            // Parsed with the current culture, unlike bbox coordinates, which use the invariant
            // culture.
            if (double.TryParse(value, out noData))
            {
                geoImageDesc.NoData = noData;
                return;
            }
            Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "noData"));
        }
        void SetBandIds(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            inBandIDs = value;
            try
            {
                // Accepts a comma list such as "0, 2,1", giving band IDs [0, 2, 1]; a non-integer
                // or empty entry, as in "1,,2", records an error and leaves any earlier band IDs
                // in place.
                string[] bandIds = value.Split(',');
                List<int> ids = new List<int>();
                foreach (string id in bandIds)
                {
                    ids.Add(int.Parse(id.Trim()));
                }
                geoImageDesc.BandIDs = ids.ToArray();
            }
            catch
            {
                Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "bandIds"));
            }
        }
        void SetSize(string value)
        {
            inSize = value;
            // Expects width then height, e.g. "800,600" gives Width 800 and Height 600; a value
            // without exactly two parts is ignored silently, keeping the current size.
            string[] sts = value.Split(',');
            if (sts.Length == 2)
            {
                int h = 0, w = 0;
                if (!int.TryParse(sts[0], out w) || !int.TryParse(sts[1], out h))
                {
                    Errors.Add(GetString("Rest_InvalidSizeSpecified"));
                    return;
                }
                // Zero or negative dimensions are rejected, and the size changes only when both
                // values are positive.
                if (w <= 0)
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "size"));
                    return;
                }
                if (h <= 0)
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "size"));
                    return;
                }
                geoImageDesc.Height = h;
                geoImageDesc.Width = w;
            }
        }
        void SetBounds(string size)
        {
            inBbox = size;
            try
            {
                // A leading brace selects JSON such as
                // {"xmin":-120,"ymin":30,"xmax":-110,"ymax":40}; a missing key or non-JSON text
                // throws and becomes an invalid bbox error.
                if (size.StartsWith("{")) // Envelope in JSON format
                {
                    JavaScriptSerializer s = new JavaScriptSerializer();
                    IDictionary<string, object> envJson = s.DeserializeObject(size) as IDictionary<string, object>;
                    bbox.XMin = Convert.ToDouble(envJson["xmin"], CultureInfo.InvariantCulture);
                    bbox.XMax = Convert.ToDouble(envJson["xmax"], CultureInfo.InvariantCulture);
                    bbox.YMin = Convert.ToDouble(envJson["ymin"], CultureInfo.InvariantCulture);
                    bbox.YMax = Convert.ToDouble(envJson["ymax"], CultureInfo.InvariantCulture);
                    // A spatialReference given in the JSON is set here and later keeps bboxSR from
                    // replacing it.
                    if (envJson.ContainsKey("spatialReference"))
                    {
                        bbox.SpatialReference = RestUtils.GetJsonSpatialReference(envJson["spatialReference"]);
                    }
                }
                else  // Envelope in comma-deliminated format
                {
                    // The comma form is xmin,ymin,xmax,ymax, e.g. "-120,30,-110,40", parsed with
                    // the invariant culture; fewer than four parts throws into the catch, and
                    // extra parts are ignored.
                    string[] sts = size.Split(',');
                    bbox.XMin = double.Parse(sts[0], CultureInfo.InvariantCulture);
                    bbox.YMin = double.Parse(sts[1], CultureInfo.InvariantCulture);
                    bbox.XMax = double.Parse(sts[2], CultureInfo.InvariantCulture);
                    bbox.YMax = double.Parse(sts[3], CultureInfo.InvariantCulture);
                }
                // The extent is assigned only after every coordinate has parsed, so
                // GetImageResult's missing-bbox check still fires after a failed bbox.
                geoImageDesc.Extent = bbox;
            }
            catch
            {
                Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "bbox"));
            }
        }

        internal void SetImageSpatialReference(string sr)
        {
            inImageSR = sr;
            // An empty value leaves imageSR null, so GetImageResult leaves the description's
            // spatial reference untouched.
            if (!string.IsNullOrEmpty(sr))
            {
                try
                {
                    // A non-integer value, or a well-known ID that the lookup rejects by throwing,
                    // records an invalid imageSR error.
                    int wkid = int.Parse(sr);
                    imageSR = RestUtils.WKIDToSpatialReference(wkid);
                }
                catch
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "imageSR"));
                }
            }
        }

        void SetSpatialReference(string bboxWKIDstr)
        {
            inBboxWkid = bboxWKIDstr;
            if (!string.IsNullOrEmpty(bboxWKIDstr) && bbox.SpatialReference == null)
            {
                try
                {
                    int wkid = int.Parse(bboxWKIDstr);
                    bbox.SpatialReference = RestUtils.WKIDToSpatialReference(wkid);
                }
                catch
                {
                    Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "bboxSR"));
                }
            }
        }

        esriImageFormat SetImageFormat(string s)
        {
            inImageFormat = s;
            // Names match case-sensitively. png and png8 both map to PNG, and jpeg and jpg both
            // map to JPG. Anything else records an unsupported-format error and returns
            // esriImageNone, which overwrites the PNG default.
            switch (s)
            {
                case "png":
                case "png8":
                    return esriImageFormat.esriImagePNG;
                case "png24":
                    return esriImageFormat.esriImagePNG24;
                case "jpeg":
                case "jpg":
                    return esriImageFormat.esriImageJPG;
                case "pdf":
                    return esriImageFormat.esriImagePDF;
                case "bmp":
                    return esriImageFormat.esriImageBMP;
                case "gif":
                    return esriImageFormat.esriImageGIF;
                case "svg":
                    return esriImageFormat.esriImageSVG;
                case "ps":
                    return esriImageFormat.esriImagePS;
                case "ai":
                    return esriImageFormat.esriImageAI;
                case "tiff":
                    return esriImageFormat.esriImageTIFF;
                default:
                    Errors.Add(string.Format(GetString("Rest_UnsupportedImageFormat"), s));
                    return esriImageFormat.esriImageNone;
            }
        }

        ImageResult GetImageResult()
        {
            // No extent means no bbox parameter parsed successfully; the error is recorded and
            // null is returned without calling the service.
            if (geoImageDesc.Extent == null)
            {
                Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "bbox"));
                return null;
            }

            // With neither a JSON spatial reference nor bboxSR, the bbox is taken to be in the
            // spatial reference of the service's extent.
            if (bbox.SpatialReference == null)
            {
                bbox.SpatialReference = Extent.SpatialReference;
            }

            if (imageSR != null)
            {
                geoImageDesc.SpatialReference = imageSR;
            }

            if (!string.IsNullOrEmpty(mosaicProperties))
            {
                geoImageDesc.MosaicProperties = mosaicProperties;
            }
            if (!string.IsNullOrEmpty(viewpointProperties))
            {
                geoImageDesc.ViewpointProperties = viewpointProperties;
            }

            using (ImageServerProxy proxy = GetProxy())
            {
                ImageType imageType = new ImageType();
                // The image format asks for raw bytes to stream back; every other format asks for
                // a URL to the exported image.
                imageType.ImageReturnType =
                    (Format == "image") ? esriImageReturnType.esriImageReturnMimeData : esriImageReturnType.esriImageReturnURL;

                imageType.ImageFormat = imageFormat;

                // For service version 9.31 or later, the scaled export is used and its MapImage is
                // copied into an ImageResult; older versions use ExportImage.
                if (Version >= 9.31)
                {
                    MapImage mi = proxy.ExportScaledImage(geoImageDesc, imageType);
                    // Copies the extent the service returned back into the description, so
                    // formatters reading GeoImageDescription see it rather than the requested
                    // bbox.
                    geoImageDesc.Extent = mi.Extent;
                    return new ImageResult()
                    {
                        ImageData = mi.ImageData,
                        ImageURL = mi.ImageURL,
                        ImageHeight = mi.ImageHeight,
                        ImageWidth = mi.ImageWidth,
                        ImageDPI = mi.ImageDPI
                    };
                }
                return proxy.ExportImage(geoImageDesc, imageType);

            }
        }

        #endregion
    }
}
