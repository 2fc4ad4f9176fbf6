/*
 * Computes the lengths of polylines through a geometry service. The request's sr and polylines
 * parameters are parsed into a well-known ID and a polyline array, with errors collected rather
 * than thrown. The Results property calls the service once both inputs are valid. Formatters for
 * html or json read Results, WKID and InGeometryString; any other format falls back to HTML with
 * an invalid-format error.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    internal class LengthsGeometryRequestHandler : GeometryServerRequestHandler
    {
        private PolylineN[] inGeometry;
        private double[] lengths;
        private int? wkid = null;
        private string inGeometryString = "";

        public LengthsGeometryRequestHandler(HttpContext context, string folder, string geometryServiceName)
            : base(context, folder, geometryServiceName)
        {
        }

        #region Implementation of abstract class RequestHandler

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new LengthsGeometryHtmlFormatter(this);

                case "json":
                    return new LengthsGeometryJsonFormatter(this);

                default:
                    return new LengthsGeometryHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
            }
        }

        /// <summary>
        /// Returns the cached lengths, which stay null until Results has been read successfully.
        /// </summary>
        public override object ETagObject
        {
            get
            {
                return lengths;
            }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get { return ResponseCacheMode.DYNAMIC; }
        }

        public override string HelpPage
        {
            get
            {
                return this.RestConfig.Help.GeometryService.Lengths;
            }
        }

        public int? WKID
        {
            get { return wkid; }
        }

        public string InGeometryString
        {
            get
            {
                return inGeometryString;
            }
        }


        #endregion

        #region Request Parameters

        protected override void ProcessQueryParameter(string name, string value)
        {
            // The sr name matches case-insensitively, while polylines must match exactly; other
            // names go to the base handler.
            if (string.Compare(name, "sr", true) == 0)
            {
                SetWKID(value);
            }
            else if (name == "polylines")
            {
                SetInGeometries(value);
            }
            else
                base.ProcessQueryParameter(name, value);
        }

        void SetInGeometries(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "polylines"));
                return;
            }

            // e.g. {polylines: [[[-91, 29], [-91, 29.1]],[[-91.1, 29.1],[-91.1, 29]]]
            inGeometryString = value;

            try
            {
                // A parse failure records the exception message as an error and leaves inGeometry
                // unset, so Results never calls the service.
                inGeometry = RestUtils.JsonToPolylines(value);
            }
            catch (Exception e)
            {
                Errors.Add(e.Message);
            }
        }

        void SetWKID(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "sr"));
                return;
            }

            int intValue;
            // Only a whole number is accepted; e.g. "4326" sets wkid to 4326, while "4326.0" or
            // "WGS84" records an invalid-parameter error.
            if (!int.TryParse(value, out intValue))
            {
                Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "sr"));
                return;
            }

            wkid = intValue;
        }

        #endregion

        #region Results and Errors

        public double[] Results
        {
            get
            {
                // Calls the service only when no result is cached and both polylines and sr
                // parsed; if either parameter was omitted, this returns null without adding an
                // error here.
                if (lengths == null && inGeometry != null && wkid.HasValue)
                {
                    try
                    {
                        ESRI.ArcGIS.ADF.ArcGISServer.SpatialReference sr = RestUtils.WKIDToSpatialReference(wkid.Value);
                        using (GeometryServerProxy proxy = GetProxy())
                        {
                            lengths = proxy.GetLengths(sr, inGeometry);
                        }
                    }
                    catch
                    {
                        Errors.Add(GetString("Rest_LengthsGeomError"));
                    }
                }

                return lengths;
            }
        }

        #endregion
    }
}
