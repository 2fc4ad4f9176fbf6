/*
 * Serves as the base request handler for one map service. It loads the service's MapServiceInfo on
 * demand through a cache keyed by service name, and exposes the map, layer and default description
 * data that derived handlers and formatters read. The constructor loads that info at once,
 * recording a service-not-available error when it cannot, and otherwise builds the list of
 * supported export image formats. GetFormatter picks the output formatter from Format, and
 * GetProxy opens a server connection for handlers that call the map service.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    class MapServerRequestHandler: RequestHandler
    {
        public const string Tile_Keyword = "tile";

        private List<string> imageFormats;
        private string mapServiceName;
        private MapServiceInfo mapServiceInfo;

        public MapServerRequestHandler(HttpContext context, string folder, string mapServiceName) : base(context, folder)
        {
            this.mapServiceName = mapServiceName;
            // mapServiceName must be set before this check, since loading MapServiceInfo builds
            // its cache key from it.
            if (MapServiceInfo == null)
            {
                // Couldn't instantiate an instance of the service
                string msg = String.Format(GetString("Rest_ServiceNotAvailable"),
                                MapServiceName, "MapServer");
                Errors.Add(msg);
                // Returning here leaves imageFormats null, so SupportedImageFormats returns null
                // for an unavailable service.
                return;
            }

            imageFormats = new List<string>();
            imageFormats.AddRange(new string[] { "png", "png8", "png24", "jpg", "pdf", "bmp", "gif", "svg" });
            // png32 is offered only when the service's own format list mentions it, matched
            // case-insensitively as a substring. It is inserted at index 3, right after png24.
            if (!String.IsNullOrEmpty(MapInfo.ImageFormats) && MapInfo.ImageFormats.ToLower().Contains("png32"))
            {
                imageFormats.Insert(3, "png32");
            }
        }

        public string MapServiceName
        {
            get
            {
                return mapServiceName;
            }
        }

        public string MapName
        {
            get
            {
                // Reads the field rather than the property, relying on the constructor having
                // already loaded it.
                return mapServiceInfo.DefaultMapName;
            }
        }
        public MapServerInfo MapServerInfo
        {
            get
            {
                return MapServiceInfo.MapInfo.MapServerInfo;
            }
        }

        public MapInfo MapInfo
        {
            get
            {
                return MapServiceInfo.MapInfo;
            }
        }

        public MapLayerInfo[] MapLayerInfos
        {
            get
            {
                return MapInfo.MapServerInfo.MapLayerInfos;
            }
        }

        public List<LayerNode> LayerNodes
        {
            get
            {
                return MapInfo.LayerNodes;
            }
        }
      
        public MapDescription DefaultMapDescription
        {
            get
            {
                return MapServiceInfo.MapInfo.MapServerInfo.DefaultMapDescription;
            }
        }

        public List<string> SupportedImageFormats
        {
            get
            {
                return imageFormats;
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new MapServerHtmlFormatter(this);
                case "json":
                    return new MapServerJsonFormatter(this);
                case "kmz":
                    // The KMZ formatter gets the service name with spaces and slashes turned into
                    // underscores, so "Folder/My Map" becomes "Folder_My_Map".
                    return new MapServerKmzFormatter(this, mapServiceName.Replace(' ', '_').Replace('/', '_'));
                case "lyr":
                    return new MapServerArcMapFormatter(this);
                case "nmf":
                    return new MapServerArcGISExplorerFormatter(this);
                case "jsapi":
                    return new MapServerJsApiFormatter(this);
                case "ve":
                    // Both ve and gmaps require MapInfo.SupportsVE. Without it they fall through
                    // to the invalid-format response below.
                    if (MapInfo.SupportsVE) 
                        return new MapServerVeFormatter(this);
                    break;
                case "gmaps":
                    if (MapInfo.SupportsVE)
                        return new MapServerGmapsFormatter(this);
                    break;
            }
            return new MapServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
        }

        public override string HelpPage
        {
            get
            {
                return RestConfig.Help.MapService.MapServer;
            }
        }
     
        public MapServerProxy GetProxy()
        {
            // Callers dispose the proxy, as ExecuteIdentify does with a using block.
            return MapServerProxy.Create(RestConfig.GISServer.ServerName, MapServiceName, Identity);
        }

        public MapServiceInfo MapServiceInfo
        {
            get
            {
                // Loaded lazily. An exception is logged and reported as null, which the
                // constructor turns into a service-not-available error.
                if (mapServiceInfo == null)
                {
                    try
                    {
                        GetMapServiceInfo();
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Couldn't get map service info", e);
                        return null;
                    }
                }
                return mapServiceInfo;
            }
        }

        private void GetMapServiceInfo()
        {
            // The key depends only on the service name, for example "Parcels.MapServiceInfokey".
            // On a cache miss, a newly built info object is stored under it.
            string cacheKey = String.Format("{0}.MapServiceInfokey", mapServiceName);
            if (!ReadFromCache<MapServiceInfo>(cacheKey, ref mapServiceInfo))
            {
                mapServiceInfo = AddToCache<MapServiceInfo>(cacheKey, new MapServiceInfo(RestConfig.GISServer.ServerName, mapServiceName, Identity));
            }
        }




    }
}
