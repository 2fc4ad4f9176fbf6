/*
 * Handles the map service find operation. Query parameters are parsed into fields, and each bad or
 * missing value is added to Errors. The find runs lazily the first time FindResults is read, only
 * if Errors is still empty, and its outcome is cached. The map description sent to the server is
 * built once from the service default, with any requested output spatial reference applied and
 * geometry densifying switched on for every layer. GetFormatter chooses HTML or JSON output, and
 * the formatters read results and options through the public properties.
 */
using System;
using System.Web;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class FindMapRequestHandler : MapServerRequestHandler
    {
        private string searchText;
        private string searchFields;
        private int? wkid;
        private MapDescription mapDescription;
        private int[] specifiedLayerIDs;
        private string layersStr;
        private bool returnGeometry = true;
        private bool contains = true;

        // Request results
        private MapServerFindResult[] findResults;
        private bool haveExecutedFind;

        /// <summary>
        /// A service without the Data capability gets an error here, and that error later stops
        /// ExecuteFind from contacting the server.
        /// </summary>
        public FindMapRequestHandler(HttpContext context, string folder, string mapServiceName) : base(context, folder, mapServiceName)
        {
            // Make sure this service supports the Data capability
            if (!MapServiceInfo.SupportsDataCapability)
                Errors.Add(GetString("Rest_FindOperationNotSupported"));
        }

        #region Properties

        public MapDescription MapDescription
        {
            get 
            {
                // Built on first read and reused, so the densify settings made in ExecuteFind stay
                // on the same object that is passed to Find.
                if (mapDescription == null)
                    mapDescription = GetMapDescription();

                return mapDescription; 
            }
        }
        public int? SR { get { return wkid; } }
        public bool ReturnGeometry { get { return returnGeometry; } }

        #endregion

        protected override ResponseFormatter GetFormatter()
        {
            // Any format other than html or json still gets the HTML formatter, which carries the
            // invalid-format exception.
            switch (Format)
            {
                case "html":
                    return new FindMapHtmlFormatter(this);
                case "json":
                    return new FindMapJsonFormatter(this);
                default:
                    return new FindMapHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
            }
        }

        public override string HelpPage
        {
            get
            {
                return this.RestConfig.Help.MapService.Find;
            }
        }
        public override object ETagObject
        {
            get
            {
                // Returns the cached field, which is null until FindResults has been read and also
                // when the find failed or was skipped.
                return findResults;
            }
        }
        public override ResponseCacheMode ResponseCacheMode
        {
            get { return ResponseCacheMode.DYNAMIC; }
        }
        #region Query Parameters
        protected override void ProcessQueryParameter(string name, string value)
        {
            // Unlike the other names, "layers" is matched case-sensitively, so "Layers" falls
            // through to the base handler.
            if (String.Compare(name, "layers") == 0)
            {
                layersStr = value;
                SetSpecifiedLayers();
            }
            else if (String.Compare(name, "searchText", true) == 0)
            {
                searchText = value;
                SetSearchText();
            }
            else if (String.Compare(name, "searchFields", true) == 0)
            {
                searchFields = value;
            }
            else if (String.Compare(name, "contains", true) == 0)
            {
                // A failed TryParse also sets the out field to false, so an invalid value such as
                // "yes" leaves contains false as well as recording an error.
                if (!bool.TryParse(value, out this.contains))
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "contains"));
            }
            else if (String.Compare(name, "returnGeometry", true) == 0)
            {
                if (!bool.TryParse(value, out this.returnGeometry))
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "returnGeometry"));
            }
            else if (String.Compare(name, "sr", true) == 0)
            {
                SetSR(value);
            }
            else
                base.ProcessQueryParameter(name, value);
        }
        #endregion

        public string SearchText { get { return searchText; } }
        public string SearchFields { get { return searchFields; } }
        public bool Contains { get { return contains; } }
        public string LayersStr { get { return layersStr; } }

        #region Helper Methods
        internal MapServerFindResult[] FindResults
        {
            get
            {
                // The flag is set before the call, so a find that was skipped or failed is not
                // retried and FindResults stays null for the rest of the request.
                if (!haveExecutedFind)
                {
                    haveExecutedFind = true;
                    findResults = this.ExecuteFind();
                }

                return findResults;
            }
        }

        private MapServerFindResult[] ExecuteFind()
        {
            // Don't bother sending hosed requests
            if (Errors.Count > 0)
                return null;

            MapServerFindResult[] results = null;
            try
            {
                ImageDisplay imageDisplay = new ImageDisplay();
                imageDisplay.ImageDPI = 96;
                imageDisplay.ImageWidth = 400;
                imageDisplay.ImageHeight = 400;

                // Creates any missing link in each layer's result options chain before switching
                // on densified geometries.
                foreach (LayerDescription layerDesc in this.MapDescription.LayerDescriptions)
                {
                    if (layerDesc.LayerResultOptions == null)
                        layerDesc.LayerResultOptions = new LayerResultOptions();

                    if (layerDesc.LayerResultOptions.GeometryResultOptions == null)
                        layerDesc.LayerResultOptions.GeometryResultOptions = new GeometryResultOptions();

                    layerDesc.LayerResultOptions.GeometryResultOptions.DensifyGeometries = true;
                }

                using (MapServerProxy mapServerProxy = GetProxy())
                {
                    // Searches visible layers, limited to specifiedLayerIDs. Any exception becomes
                    // the Rest_FindError error and a null result.
                    results = mapServerProxy.Find(this.MapDescription,
                                                imageDisplay,
                                                this.searchText,
                                                this.contains,
                                                this.searchFields,
                                                esriFindOption.esriFindVisibleLayers,
                                                this.specifiedLayerIDs);
                }
            }
            catch
            {
                Errors.Add(GetString("Rest_FindError"));
            }
            return results;
        }

        private void SetSpecifiedLayers()
        {
            // Parse the specified layerids
            // specifiedLayerIDs expects layerid values not indices
            if (String.IsNullOrEmpty(layersStr))
            {
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "layers"));
                return;
            }

            List<int> layerIDs = new List<int>();
            // For example, "0,2,x" yields IDs 0 and 2 plus one invalid-layer error, and that error
            // alone keeps the find from running.
            foreach (string layerAsString in layersStr.Split(','))
            {
                int layerID;
                if (int.TryParse(layerAsString, out layerID))
                {
                    layerIDs.Add(layerID);
                }
                else
                {
                    Errors.Add(GetString("Rest_InvalidLayerIDSpecified"));
                }
            }
            if (layerIDs.Count > 0)
            {
                specifiedLayerIDs = new int[layerIDs.Count];
                layerIDs.CopyTo(specifiedLayerIDs);
            }
        }

        private void SetSearchText()
        {
            if (String.IsNullOrEmpty(this.searchText))
                Errors.Add(String.Format(GetString("Rest_ParamNotSpecified"), "searchText"));
        }

        private void SetSR(string value)
        {
            // An empty value is ignored and wkid stays null. "102100" sets wkid to 102100, while
            // "web" records an invalid-sr error.
            if (!String.IsNullOrEmpty(value))
            {
                int inSR;
                if (!Int32.TryParse(value, out inSR))
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), "sr"));
                else
                    this.wkid = inSR;
            }
        }
        
        private MapDescription GetMapDescription()
        {
            // Starts from RestUtils.Copy of DefaultMapDescription. When an sr was given, its
            // spatial reference is replaced with one built from that WKID.
            MapDescription md = RestUtils.Copy(DefaultMapDescription);

            if (wkid != null)
                md.SpatialReference = RestUtils.WKIDToSpatialReference(wkid.Value);

            return md;
        }
        #endregion
    }
}
