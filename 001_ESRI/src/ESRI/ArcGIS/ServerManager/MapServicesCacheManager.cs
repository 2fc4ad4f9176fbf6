/*
 * Reads, checks and writes tiling schemes for cached map services, and can also read a scheme from
 * a cache XML file. The service-facing methods each open a server context through the server
 * object manager and read the service's configuration through the admin object. They then take one
 * of two paths. When the map server exposes IMapServerObjects they work on the map object
 * directly. Otherwise they fall back to a MapCookerX or to the server info. Every COM reference
 * obtained along the way is handed to ReleaseComObject in a finally block, so the order of
 * acquisition does not matter for cleanup.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using System.Xml;
using System.IO;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// Implements IMapServicesCacheManager on top of ServerManagerBase, which supplies
    /// ReleaseComObject and the _svrAdmin field assigned in the constructor.
    /// </summary>
    class MapServicesCacheManager : ServerManagerBase, IMapServicesCacheManager
    {
        /// <summary>
        /// Scheme type that HasValidProjection accepts only for services in a geographic coordinate
        /// system.
        /// </summary>
        private const string schemeType_agsonline = "ArcGISOnline";
        /// <summary>
        /// Scheme type that HasValidProjection accepts only for a projected coordinate system whose
        /// projection name is "Mercator" or empty.
        /// </summary>
        private const string schemeType_ve_gm = "VE_GM";
        /// <summary>
        /// Must equal the length of predefined_scales (26 entries), because GetSuggestedCacheLevels
        /// uses it as the upper bound when scanning that table.
        /// </summary>
        private const int num_predefined_scales = 26;
        private IServerObjectManager2 _svrManager = null;
        /// <summary>
        /// Ascending scale denominators used by GetSuggestedCacheLevels. The first entry greater
        /// than the map's base scale becomes the first suggestion, and the following suggestions
        /// walk down the table from there.
        /// </summary>
        private long[] predefined_scales = {
                                           25,
                                           50,
                                           100,
                                           250,
                                           500,
                                           750,
                                           1000,
                                           2000,
                                           4000,
                                           8000,
                                           16000,
                                           32000,
                                           64000,
                                           125000,
                                           250000,
                                           500000,
                                           1000000,
                                           2000000,
                                           4000000,
                                           8000000,
                                           16000000,
                                           32000000,
                                           64000000,
                                           125000000,
                                           250000000,
                                           500000000
                                       };
        /// <summary>
        /// Both objects are kept for the lifetime of the manager: svrManager to create server
        /// contexts and svrAdmin to read service configurations.
        /// </summary>
        public MapServicesCacheManager(IServerObjectAdmin2 svrAdmin, IServerObjectManager2 svrManager)
        {
            this._svrAdmin = svrAdmin;
            this._svrManager = svrManager;
        }
        /// <summary>
        /// Gets tiling scheme info from service itf
        /// </summary>
        public ITilingSchemeInfo GetTilingSchemeInfoForMapService(string serviceName, out bool hasServiceBeenCached, out bool isIgnoringCache, bool retrieveLayers)
        {
            // The outs are set before the try so callers see false and false even when building
            // the context throws.
            IServerContext svrContext = null;
            IServerObject svrObject = null;
            IServerObjectConfiguration2 svrConfiguration = null;
            IPropertySet ipProps = null;
            IMapServer mapServer = null;
            hasServiceBeenCached = false;
            isIgnoringCache = false;
            TilingSchemeInfo m_tilingSchemeInfo = new TilingSchemeInfo();
      
            try
            { 
                // Creates a context on the running service and reads its stored configuration
                // separately; the properties from the configuration supply the cache flags and the
                // data frame name.
                svrContext = _svrManager.CreateServerContext(serviceName, "MapServer");
                svrConfiguration = (IServerObjectConfiguration2)_svrAdmin.GetConfiguration(serviceName, "MapServer");
                svrObject = svrContext.ServerObject;
                ipProps = svrConfiguration.Properties;
                bool m_bIsCached = false;
                bool m_bCacheOnDemand = false;
                bool m_bClientCachingAllowed = true;
                bool m_bIgnoreCache = false;
                // The return value and most flags are not used here; only m_bIgnoreCache feeds
                // into GetTilingScheme and the isIgnoringCache out.
                bool bRetVal = this.ServiceHasNewCacheProperties(ipProps, out m_bIsCached, out m_bCacheOnDemand, out m_bClientCachingAllowed, out m_bIgnoreCache);
                   bool bHasFusedCache;
                    bool hasSvrBeenCached = false;
                    // hasSvrBeenCached comes back false when the service has no cache directory,
                    // when it is not fixed-scale while the cache is not ignored, or when reading
                    // the scheme failed.
                    m_tilingSchemeInfo = this.GetTilingScheme(svrContext, svrConfiguration, svrObject, out hasSvrBeenCached, out bHasFusedCache, retrieveLayers, m_bIgnoreCache);
                    m_tilingSchemeInfo.HasSingleFusedMapCache = bHasFusedCache;
                    hasServiceBeenCached = hasSvrBeenCached;
                    isIgnoringCache = m_bIgnoreCache;

            }
            catch
            {
                // On any failure the caller gets an empty TilingSchemeInfo with both outs false;
                // the exception itself is discarded.
                hasServiceBeenCached = false;
          
            }
            finally
            {
                ReleaseComObject(ipProps);
                ReleaseComObject(mapServer);
                ReleaseComObject(svrObject);
                ReleaseComObject(svrConfiguration);
                ReleaseComObject(svrContext);
            }

            return m_tilingSchemeInfo;
        }

        /// <summary>
        /// Builds a TilingSchemeInfo from a live server object. It records the default tile origin,
        /// the fixed-scale and fused-cache flags, the cached layers, the tile cache and image
        /// settings, and the scale of each level of detail. bRetVal reports whether the service
        /// counts as cached. SupportsMultiLayerCache stays true unless the map server lacks
        /// IMapServerObjects.
        /// </summary>
        private TilingSchemeInfo GetTilingScheme(IServerContext m_context, IServerObjectConfiguration pServerObjectConfiguration,IServerObject pServerObject, out bool bRetVal, out bool bHasFusedCache, bool retrieveLayers, bool ignoreCache)
        {
            TilingSchemeInfo tilingSchemeInfo = new TilingSchemeInfo();
            IMapServer mapServer = null;
            ESRI.ArcGIS.Carto.ITileCacheInfo pTileCacheInfo = null;
            ITiledMapServer tileServer = null;
            IMap map = null;
            string sMapName = string.Empty;
            ILODInfos pLODInfos = null;
            IMapServerInit2 pMapServerInit = null;
            IMapServerObjects pMapServerObjects = null;
            ESRI.ArcGIS.CartoXPriv.IMapCookerX pMapCookerX = null;
            IMapCooker pMapCooker = null;
            ITiledMapServer2 pITMS2 = null;
            ILODInfo pLODInfo = null;

            bHasFusedCache = false;
            bRetVal = true;
            // Starts as true and is cleared only on the MapCookerX path below.
            tilingSchemeInfo.SupportsMultiLayerCache = true;
            try
            {
                mapServer = pServerObject as IMapServer;
                tileServer = mapServer as ITiledMapServer;
            
                IPropertySet ipProps = pServerObjectConfiguration.Properties;

               // The map name is resolved from the DataFrame property first; every later call on
               // the tiled server is keyed by this name.
               sMapName = this.GetMapName(mapServer, ipProps);
 
                string sCachePath;
                string sSaveProxyPath = string.Empty;
                 
                pMapServerInit = mapServer as IMapServerInit2;
                if (pMapServerInit != null)
                {
                    sCachePath = pMapServerInit.SOMCacheDirectory;
                    // A service counts as not cached when it has no cache directory. When the
                    // cache is not ignored, it also counts as not cached when the map is not
                    // fixed-scale. Example: with a cache directory, ignoreCache false and a
                    // dynamic map, bRetVal becomes false.
                    if ((string.IsNullOrEmpty(sCachePath) == true) || ((ignoreCache == false) && !tileServer.IsFixedScaleMap(sMapName)))
                        bRetVal = false;
                }
                pMapServerObjects = mapServer as IMapServerObjects;
                // All tile origin, layer and scale data depends on the ITiledMapServer interface;
                // without it only the flags computed above are returned.
                if (tileServer != null)
                {
                    if (pMapServerObjects == null)
                    {
                        tilingSchemeInfo.SupportsMultiLayerCache = false;
                        // Without IMapServerObjects the map object is unavailable, so a MapCookerX
                        // is connected to the map server instead, with an empty cache path, to
                        // reach the tile cache's spatial reference.
                        pMapCookerX = m_context.CreateObject("esriCartoX.MapCookerX") as ESRI.ArcGIS.CartoXPriv.IMapCookerX;
                        pMapCookerX.ConnectX(sSaveProxyPath, sMapName, mapServer);
                        pMapCooker = pMapCookerX as IMapCooker;
                        if (pMapCooker != null)
                        {
                            //// Get Default Tile Origins from Map Spatial Reference.
                            double dXMin, dYMin;
                            double dXMax, dYMax;
                            // GetDomain returns the coordinates in the order XMin, XMax, YMin,
                            // YMax. The origin is taken as the domain's upper-left corner (XMin,
                            // YMax).
                            pMapCooker.TileCacheInfo.SpatialReference.GetDomain(out dXMin, out dXMax, out dYMin, out dYMax);
                            // Double.Equals treats NaN as equal to NaN, so this skips the origin
                            // when the domain is undefined.
                            if (!(dXMin.Equals(Double.NaN)) && !(dYMin.Equals(Double.NaN)))
                            {
                                tilingSchemeInfo.TileCacheInfo.TileOriginX = dXMin;
                                tilingSchemeInfo.TileCacheInfo.TileOriginY = dYMax;
                            }
                        }
                   }
                   else
                    {
                        // Get Default Tile Origins from the map
                        sMapName = this.GetMapName(mapServer, ipProps);
                        // In this branch map is set, which later lets GetLayersForTilingScheme
                        // read layers from the map object instead of from the server info.
                        map = pMapServerObjects.get_Map(sMapName);
                        IPoint tileOrigin = this.GetDefaultTileOrigin(m_context, map);
                        tilingSchemeInfo.TileCacheInfo.TileOriginX = tileOrigin.X;
                        tilingSchemeInfo.TileCacheInfo.TileOriginY = tileOrigin.Y;
                    }
                    tilingSchemeInfo.IsFixedScaleMap = tileServer.IsFixedScaleMap(sMapName);
                    bHasFusedCache = tileServer.HasSingleFusedMapCache(sMapName);
                    pTileCacheInfo = tileServer.GetTileCacheInfo(sMapName);
                    // Layer cache flags are collected before the tile cache info is converted;
                    // pTileCacheInfo may be null here, which marks every layer as cached.
                    tilingSchemeInfo.CacheLayerInfo = GetLayersForTilingScheme(mapServer, tileServer, map, sMapName, pTileCacheInfo, bHasFusedCache);
                    // Converts the server's tile cache description (DPI, origin, tile rows and
                    // columns) into the local TileCacheInfo object.
                    tilingSchemeInfo.TileCacheInfo = this.ConvertTileCacheInfo(pTileCacheInfo);
                    pITMS2 = mapServer as ITiledMapServer2;
                    if (pITMS2 != null)
                    {
                        ESRI.ArcGIS.Carto.ITileImageInfo tileInfo = pITMS2.GetTileImageInfo(sMapName);
                        tilingSchemeInfo.TileImageInfo = this.ConvertTileImageInfo(tileInfo);
                        // Scale levels are read only when the server also implements
                        // ITiledMapServer2; otherwise ScaleLevels stays empty.
                        pLODInfos = pTileCacheInfo.LODInfos;
                    }
                    ////Get Scale Levels
                    if ((pLODInfos != null) && (pLODInfos.Count > 0))
                    {
                        pLODInfo = null;
                        // The count is read once, and each element replaces the previous one after
                        // it is released, so only the last LODInfo remains for the finally block.
                        for (int lodInfoIdx = pLODInfos.Count, k = 0; k < lodInfoIdx; k++)
                        {
                            ReleaseComObject(pLODInfo);
                            double dScale = 0;
                            pLODInfo = pLODInfos.get_Element(k);
                            dScale = pLODInfo.Scale;
                            // Scales are appended in LOD index order. Example: levels 0 and 1 with
                            // scales 8000 and 4000 give ScaleLevels [8000, 4000].
                            tilingSchemeInfo.ScaleLevels.Add(dScale);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures only reach the console. The partial result is still returned, with
                // bRetVal false.
                System.Console.Write(ex.Message);
                // On failure, layers are retried only when the caller asked for them, using
                // whatever of mapServer, tileServer, map and pTileCacheInfo had been obtained
                // before the exception.
                if (retrieveLayers)
                {
                     tilingSchemeInfo.CacheLayerInfo = GetLayersForTilingScheme(mapServer, tileServer, map, sMapName, pTileCacheInfo, bHasFusedCache);
                }
                bRetVal = false;
            }
            finally
            {
                ReleaseComObject(mapServer);
                ReleaseComObject(pTileCacheInfo);
                ReleaseComObject(tileServer);
                ReleaseComObject(map);
                ReleaseComObject(pLODInfos);
                ReleaseComObject(pMapServerInit);
                ReleaseComObject(pMapServerObjects);
                ReleaseComObject(pMapCookerX);
                ReleaseComObject(pMapCooker);
                ReleaseComObject(pITMS2);
                ReleaseComObject(pLODInfo);
            }

            return tilingSchemeInfo;
        }
        /// <summary>
        /// Lists every layer of the map with a flag telling whether it takes part in the cache. A
        /// layer is cached when there is no tile cache info, or when the cache is fused. Otherwise
        /// it is cached only when the tiled server reports a layer cache for its ID. Exceptions are
        /// written to the console and the layers collected so far are returned.
        /// </summary>
        private List<CachedLayerInfo> GetLayersForTilingScheme(IMapServer ipMapServer, ITiledMapServer ipTiledMS, IMap ipMap, string mapName, ESRI.ArcGIS.Carto.ITileCacheInfo ipTileCacheInfo, bool bIsFused)
        {
            List<CachedLayerInfo> layers = new List<CachedLayerInfo>();
            ILayer currentLayer = null;
    
            try
            {
                // With a map object, layer IDs are looked up through IMapServerObjects2. Without
                // one, the names and IDs come from the server's MapLayerInfos.
                if (ipMap != null)
                {
                    int layerCount = ipMap.LayerCount;
                    for (int i = 0; i < layerCount; i++)
                    {
                        // Releases the previous layer before fetching the next, so only the last
                        // layer is left for the outer finally.
                        ReleaseComObject(currentLayer);
                        currentLayer = ipMap.get_Layer(i);
                 
                        if (currentLayer != null)
                        {
                            string layerName = currentLayer.Name;
                            bool isCachedLayer = false;
                            if (ipTileCacheInfo != null)
                            {
                                IMapServerObjects2 pMSObjs2 = ipMapServer as IMapServerObjects2;
                                int nLayerId = 0;
                                // The map-server ID of the layer, not its index in the map, is
                                // what HasLayerCache expects.
                                nLayerId = pMSObjs2.get_LayerID(mapName, currentLayer);
                                bool bHasLayerCache = false;
                                if (ipTiledMS != null)
                                    bHasLayerCache = ipTiledMS.HasLayerCache(mapName, nLayerId);
                                // A fused cache holds every layer in one tile set, so per-layer
                                // cache presence matters only when the cache is not fused.
                                if (!bIsFused)
                                {
                                    if (bHasLayerCache)
                                        isCachedLayer = true;
                                }
                                else
                                {
                                    isCachedLayer = true;
                                }
                            }
                            else
                            {
                                // No tile cache info means nothing restricts the layer set, so the
                                // layer is listed as cached.
                                isCachedLayer = true;
                            }
                            layers.Add(new CachedLayerInfo(layerName, isCachedLayer));
                        }
                    }
                }
                else
                {
                    IMapServerInfo pMapServerInfo = null;
                    IMapLayerInfos pMapLayerInfos = null;
                    IMapLayerInfo pMapLayerInfo = null;
                    try
                    {
                        // This branch is taken when no map object was obtained, which is the case
                        // when the map server lacks IMapServerObjects.
                        pMapServerInfo = ipMapServer.GetServerInfo(mapName);
                        pMapLayerInfos = pMapServerInfo.MapLayerInfos;
                        for (int i = 0; i < pMapLayerInfos.Count; i++)
                        {
                            ReleaseComObject(pMapLayerInfo);
                            pMapLayerInfo = pMapLayerInfos.get_Element(i);
                          
                            bool isCachedLayer = false;
                            if (ipTileCacheInfo != null)
                            {
                                bool bHasLayerCache = false;
                                if (ipTiledMS != null)
                                    bHasLayerCache = ipTiledMS.HasLayerCache(mapName, pMapLayerInfo.ID);
                                if (!bIsFused)
                                {
                                    if (bHasLayerCache)
                                        isCachedLayer = true;
                                }
                                else
                                {
                                    isCachedLayer = true;
                                }
                            }
                            else
                            {
                                isCachedLayer = true;
                            }
                            // Same rule as the map-object branch, but the ID and name come
                            // straight from the MapLayerInfo.
                            layers.Add(new CachedLayerInfo(pMapLayerInfo.Name, isCachedLayer));
                        }
                    }
                    finally
                    {
                        ReleaseComObject(pMapServerInfo);
                        ReleaseComObject(pMapLayerInfos);
                        ReleaseComObject(pMapLayerInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            finally
            {
                ReleaseComObject(currentLayer);
            }

            return layers;
        }

        /// <summary>
        /// Gets tiling scheme info from xml file containing serialization of TilingSchemeInfo object
        /// </summary>
        public ITilingSchemeInfo GetTilingSchemeInfoFromXmlFile(string filePath)
        {     
            // A missing file yields null rather than an empty scheme, so callers must check for
            // null.
            if (!File.Exists(filePath))
                return null;

            TilingSchemeInfo tilingSchemeInfo = new TilingSchemeInfo();

            XmlDocument doc = new XmlDocument();
            // With no resolver, references to external DTDs or entities in the file are not
            // fetched while loading.
            doc.XmlResolver = null;
            doc.Load(filePath);
            
            // Accepts both a CacheInfo document and a bare TileCacheInfo root. If neither is
            // found, an empty TilingSchemeInfo is returned.
            XmlNode tileCacheInfoNode = doc.SelectSingleNode("/CacheInfo/TileCacheInfo");
            if (tileCacheInfoNode == null)
            {
                tileCacheInfoNode = doc.SelectSingleNode("/TileCacheInfo");
            }
            if (tileCacheInfoNode != null)
            {
                //
                // TileCacheInfo
                    XmlNodeList LODInfoScaleNodes = tileCacheInfoNode.SelectNodes("LODInfos/LODInfo/Scale");
                    // Each non-empty Scale text becomes a level in document order. Text that does
                    // not parse adds 0.0, because TryParse sets its output to zero on failure.
                    foreach (XmlNode LODInfoScaleNode in LODInfoScaleNodes)
                    {
                        string sScale = LODInfoScaleNode.InnerText;
                        if ((!string.IsNullOrEmpty(sScale)))
                        {
                            double dScale = 0.0;
                            double.TryParse(sScale, out dScale);
                            tilingSchemeInfo.ScaleLevels.Add(dScale);
                        }
                    }
                // Each setting is first given its default and is overwritten only when the node
                // exists and has text. Text that does not parse becomes 0, not the default.
                // Example: a TileRows value of "abc" gives 0, while a missing TileRows gives 512.
                tilingSchemeInfo.TileCacheInfo.TileOriginX = 0.0;
                XmlNode pTCI_Orig_X = tileCacheInfoNode.SelectSingleNode("TileOrigin/X");  
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        double dOrigX = 0.0;
                        double.TryParse(sVal, out dOrigX);
                        tilingSchemeInfo.TileCacheInfo.TileOriginX = dOrigX;
                    }
                }
                tilingSchemeInfo.TileCacheInfo.TileOriginY = 0.0;
                pTCI_Orig_X = tileCacheInfoNode.SelectSingleNode("TileOrigin/Y");   
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        double dOrigY = 0.0;
                        double.TryParse(sVal, out dOrigY);
                        tilingSchemeInfo.TileCacheInfo.TileOriginY = dOrigY;
                    }
                }
                // Defaults when the file omits them: DPI 96, and tiles of 512 by 512.
                tilingSchemeInfo.TileCacheInfo.Dpi = 96;
                pTCI_Orig_X = tileCacheInfoNode.SelectSingleNode("DPI");
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        int nDPI = 96;
                        int.TryParse(sVal, out nDPI);
                        tilingSchemeInfo.TileCacheInfo.Dpi = nDPI;
                    }
                }
                tilingSchemeInfo.TileCacheInfo.TileRows = 512;
                pTCI_Orig_X = tileCacheInfoNode.SelectSingleNode("TileRows");
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        int nTileRows = 512;
                        int.TryParse(sVal, out nTileRows);
                        tilingSchemeInfo.TileCacheInfo.TileRows = nTileRows;
                    }
                }
                tilingSchemeInfo.TileCacheInfo.TileCols = 512;
                pTCI_Orig_X = tileCacheInfoNode.SelectSingleNode("TileCols");    
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        int nTileCols = 512;
                        int.TryParse(sVal, out nTileCols);
                        tilingSchemeInfo.TileCacheInfo.TileCols = nTileCols;
                    }
                }

                //
                //TileImageInfo
                tilingSchemeInfo.TileImageInfo.ImageFormat = "PNG8";
                // Image settings are read only from /CacheInfo/TileImageInfo, so a file with a
                // bare TileCacheInfo root always gets the defaults: PNG8, quality 0, no
                // antialiasing.
                pTCI_Orig_X = doc.SelectSingleNode("/CacheInfo/TileImageInfo/CacheTileFormat");
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        // Only PNG8, PNG24, PNG32 and JPEG are accepted, compared
                        // case-insensitively. The text is stored with its original casing, and any
                        // other value leaves PNG8.
                        if ((string.Compare(sVal, "PNG8", true) == 0) || (string.Compare(sVal, "PNG24", true) == 0) || (string.Compare(sVal, "PNG32", true) == 0) || (string.Compare(sVal, "JPEG", true) == 0))
                        {
                            tilingSchemeInfo.TileImageInfo.ImageFormat = sVal;
                        }
                    }
                }
                tilingSchemeInfo.TileImageInfo.CompressionQuality = 0;
                pTCI_Orig_X = doc.SelectSingleNode("/CacheInfo/TileImageInfo/CompressionQuality");
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        int nCompQual = 0;
                        int.TryParse(sVal, out nCompQual);
                        tilingSchemeInfo.TileImageInfo.CompressionQuality = nCompQual;
                    }
                }
                tilingSchemeInfo.TileImageInfo.IsAntiAliased = false;
                pTCI_Orig_X = doc.SelectSingleNode("/CacheInfo/TileImageInfo/Antialiasing");
                if(pTCI_Orig_X != null)
                {
                    string sVal = pTCI_Orig_X.InnerText;
                    if (!string.IsNullOrEmpty(sVal))
                    {
                        // Only the text "true", in any casing, turns antialiasing on; any other
                        // value leaves it off.
                        if (sVal.ToLower() == "true")
                        {
                            tilingSchemeInfo.TileImageInfo.IsAntiAliased = true;
                        }
                    }
                }
            }

            return tilingSchemeInfo;
        }

        /// <summary>
        /// Checks that service has same projection as the one required for specified scheme type
        /// </summary>
        public bool HasValidProjection(string serviceName, string schemeType)
        {     
            // Scheme types other than the two known ones need no particular projection and pass
            // without contacting the server. This comparison is case-sensitive.
            if ((string.Compare(schemeType, MapServicesCacheManager.schemeType_agsonline) != 0) &&
                (string.Compare(schemeType, MapServicesCacheManager.schemeType_ve_gm) != 0))
                return true;

            IServerContext svrContext = null;
            IMapServer mapServer = null;
            IMapServerObjects mapServerObjects = null;
            IServerObjectConfiguration2 svrConfiguration = null;
            IPropertySet ipProps = null;
            IMap map = null;
            ISpatialReference spatialRef = null;
            bool bFlag = false;
            try
            {
                svrContext = _svrManager.CreateServerContext(serviceName, "MapServer");
                svrConfiguration = (IServerObjectConfiguration2)_svrAdmin.GetConfiguration(serviceName, "MapServer");
                ipProps = svrConfiguration.Properties;
                mapServer = svrContext.ServerObject as IMapServer;
                mapServerObjects = svrContext.ServerObject as IMapServerObjects;
                string mapName = this.GetMapName(mapServer, ipProps);
                // Without IMapServerObjects the spatial reference comes from the default map
                // description in the server info; otherwise it comes from the map object.
                if (mapServerObjects == null)
                {
                    IMapServerInfo pMapServerInfo = null;
                    try
                    {
                        pMapServerInfo = mapServer.GetServerInfo(mapName);
                        spatialRef = pMapServerInfo.DefaultMapDescription.SpatialReference;
                    }
                    finally
                    {
                        ReleaseComObject(pMapServerInfo);
                    }
                }
                else 
                {
                    map = mapServerObjects.get_Map(mapName);
                    spatialRef = map.SpatialReference;
                }

                // ArcGISOnline requires a geographic coordinate system. The remaining known type,
                // VE_GM, requires a projected system whose projection is named "Mercator" or has
                // an empty name.
                if (String.Compare(schemeType, schemeType_agsonline, true) == 0)
                {
                    IGeographicCoordinateSystem geography = spatialRef as IGeographicCoordinateSystem;
                    if (geography != null)
                        bFlag = true;
                }
                else
                {
                    string csName = spatialRef.Name;

                    IProjectedCoordinateSystem projectedCS = spatialRef as IProjectedCoordinateSystem;
                    if (projectedCS != null)
                    {
                        IProjection proj = projectedCS.Projection;
                        if (proj != null)
                        {
                            string projName = proj.Name;
                            if (string.Compare(projName, "Mercator", true) == 0 ||
                               string.Compare(projName, "", true) == 0)
                            {
                                bFlag = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing service or spatial reference, makes the
                // projection count as invalid.
                System.Console.Write(ex.Message);

                bFlag = false;
            }
            finally
            {
                ReleaseComObject(map);
                ReleaseComObject(spatialRef);
                ReleaseComObject(ipProps);
                ReleaseComObject(svrConfiguration);
                ReleaseComObject(mapServerObjects);
                ReleaseComObject(mapServer);
                ReleaseComObject(svrContext);
            }
            return bFlag;
        }

        /// <summary>
        /// Writes initial setting for cachemanager.State file
        /// </summary>
        public bool WriteCacheStateProperties(string serviceName, string cacheDirectory, ITilingSchemeInfo info, out string status)
        {
            status = string.Empty;
            IServerContext svrContext = null;
            IServerObjectConfiguration2 svrConfiguration = null;
            IPropertySet ipProps = null;
            IMapServer mapServer = null;
            IMapServerObjects mapServerObjects = null;
            IMapServerInit2 mapServerInit = null;
            IMap map = null;
            IPoint pOrigin = null;
            IMapCooker pMapCooker = null;
            IMapCooker2 pMapCooker2 = null;
            ESRI.ArcGIS.CartoXPriv.IMapCookerX pMapCookerX = null;
            ESRI.ArcGIS.Carto.ITileCacheInfo pTileCacheInfo = null;
            ILODInfos pLODInfos = null;
            ILODInfo pLODInfo = null;
            ITileImageInfo2 pTileImgInfo2 = null;
            ISpatialReference outSpatialRef = null;

            try
            {
                svrContext = _svrManager.CreateServerContext(serviceName, "MapServer");
                svrConfiguration = (IServerObjectConfiguration2)_svrAdmin.GetConfiguration(serviceName, "MapServer");
                ipProps = svrConfiguration.Properties;
                mapServerInit = svrContext.ServerObject as IMapServerInit2;
                // The physical cache directory is used as the connection path for the map cooker
                // and as the target of every WriteTilingScheme call.
                string m_ConnStr = mapServerInit.PhysicalCacheDirectory;

                // SOMCacheDir is replaced on the configuration's property set by removing it and
                // setting it again. This happens before the scale check below, so it happens even
                // when that check fails.
                ipProps.RemoveProperty("SOMCacheDir");
                ipProps.SetProperty("SOMCacheDir", cacheDirectory);
                svrConfiguration.Properties = ipProps;

                // At least one scale level is required, because the levels become the LODInfos of
                // the written scheme. The exception ends up in status, and the method returns
                // false.
                if (info.ScaleLevels.Count == 0)
                    throw new ApplicationException("Must have atleast one scale level");

                mapServer = svrContext.ServerObject as IMapServer;
                mapServerObjects = mapServer as IMapServerObjects;
                string sMapName = this.GetMapName(mapServer, ipProps);

                pOrigin = svrContext.CreateObject("esriGeometry.Point") as IPoint;
                pOrigin.X = info.TileCacheInfo.TileOriginX;
                pOrigin.Y = info.TileCacheInfo.TileOriginY;

                // Without IMapServerObjects a MapCookerX connected to the map server supplies the
                // spatial reference. Otherwise a MapCooker is connected to the map object, and the
                // map's own spatial reference is used.
                if (mapServerObjects == null)
                {
                    pMapCookerX = svrContext.CreateObject("esriCartoX.MapCookerX") as ESRI.ArcGIS.CartoXPriv.IMapCookerX;
                    pMapCookerX.ConnectX(m_ConnStr, sMapName, mapServer);
                    pMapCooker = pMapCookerX as IMapCooker;
                    outSpatialRef = pMapCooker.TileCacheInfo.SpatialReference;
                }
                else
                {
                    map = mapServerObjects.get_Map(sMapName);
                    pMapCooker = svrContext.CreateObject("esriCarto.MapCooker") as IMapCooker;
                    pMapCooker.Connect(m_ConnStr, sMapName, map);
                    outSpatialRef = map.SpatialReference;
                }

                // Image format, quality and antialiasing are copied straight from info; the values
                // are not validated here.
                pTileImgInfo2 = svrContext.CreateObject("esriCarto.TileImageInfo") as ESRI.ArcGIS.Carto.ITileImageInfo2;
                pTileImgInfo2.Format = info.TileImageInfo.ImageFormat;
                pTileImgInfo2.CompressionQuality = info.TileImageInfo.CompressionQuality;
                pTileImgInfo2.Antialiasing = info.TileImageInfo.IsAntiAliased;

                pTileCacheInfo = svrContext.CreateObject("esriCarto.TileCacheInfo") as ESRI.ArcGIS.Carto.ITileCacheInfo;
                pTileCacheInfo.TileCols = info.TileCacheInfo.TileCols;
                pTileCacheInfo.TileRows = info.TileCacheInfo.TileRows;

                
                pTileCacheInfo.SpatialReference = outSpatialRef;
                pTileCacheInfo.Dpi = info.TileCacheInfo.Dpi;
                pTileCacheInfo.Origin = pOrigin;

                pLODInfos = svrContext.CreateObject("esriCarto.LODInfos") as ILODInfos;
                // LevelID is the position in ScaleLevels. Example: scales [64000, 32000] become
                // level 0 at 64000 and level 1 at 32000.
                for (int i = 0; i < info.ScaleLevels.Count; i++)
                {
                    ReleaseComObject(pLODInfo);
                    pLODInfo = svrContext.CreateObject("esriCarto.LODInfo") as ILODInfo;
                    pLODInfo.LevelID = i;
                    pLODInfo.Scale = info.ScaleLevels[i];
                    pLODInfos.Add(pLODInfo);
                }
                pTileCacheInfo.LODInfos = pLODInfos;
                // Resolutions are computed only after the spatial reference, DPI and LODInfos are
                // all set, since they are derived from those values.
                pTileCacheInfo.ComputeResolutions();

                pMapCooker2 = pMapCooker as IMapCooker2;

                // A fused cache gets one scheme written with an empty layer name. Otherwise one
                // scheme is written for each layer flagged as cached, and none when CacheLayerInfo
                // is null.
                if (info.HasSingleFusedMapCache)
                {
                    pMapCooker2.WriteTilingScheme(pTileCacheInfo, (ESRI.ArcGIS.Carto.ITileImageInfo)pTileImgInfo2, m_ConnStr, string.Empty);
                }
                else
                {
                    if (info.CacheLayerInfo != null)
                    {
                        for (int i = 0; i < info.CacheLayerInfo.Count; i++)
                        {
                            if (info.CacheLayerInfo[i].IsCachedLayer)
                            {
                                string layerName = info.CacheLayerInfo[i].LayerName;
                                pMapCooker2.WriteTilingScheme(pTileCacheInfo, (ESRI.ArcGIS.Carto.ITileImageInfo)pTileImgInfo2, m_ConnStr, layerName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status = ex.Message;
                System.Console.Write(status);
                return false;
            }
            finally
            {
                ReleaseComObject(outSpatialRef);
                ReleaseComObject(pTileCacheInfo);
                ReleaseComObject(pLODInfo);
                ReleaseComObject(pLODInfos);
                ReleaseComObject(pTileCacheInfo);
                ReleaseComObject(pOrigin);
                ReleaseComObject(pMapCooker);
                ReleaseComObject(pMapCooker2);
                ReleaseComObject(pMapCookerX);
                ReleaseComObject(mapServerObjects);
                ReleaseComObject(mapServer);
                ReleaseComObject(ipProps);
                ReleaseComObject(svrConfiguration);
                ReleaseComObject(svrContext);
            }
            return true;
        }

        /// <summary>
        /// Resolves the map name from serviceName's configuration, then asks the server object of
        /// serviceToBeMatched whether that map is fixed-scale. It returns false with a status
        /// message when it is not. Exceptions are not caught here and reach the caller.
        /// </summary>
        public  bool CanLoadTilingSchemeFromMatchingMapService(string serviceName, string serviceToBeMatched, out string status)
        {
            status = string.Empty;
            bool bResult = true;
            IServerContext svrContext = null;
            IServerObjectConfiguration2 svrConfiguration = null;
            IPropertySet ipProps = null;
            IMapServer mapServer = null;
            ITiledMapServer tiledServer = null;
            try
            {
                svrContext = _svrManager.CreateServerContext(serviceToBeMatched, "MapServer");
                svrConfiguration = (IServerObjectConfiguration2)_svrAdmin.GetConfiguration(serviceName, "MapServer");
                ipProps = svrConfiguration.Properties;
                mapServer = svrContext.ServerObject as IMapServer;
                tiledServer = mapServer as ITiledMapServer;
                string sMapName = this.GetMapName(mapServer, ipProps);
                bool bIsCached = tiledServer.IsFixedScaleMap(sMapName);
                //// Return False if Service has not been CACHED
                if (!bIsCached)
                {
                    status = "Service has not been cached";
                    return false;
                }
            }
            finally
            {
                ReleaseComObject(ipProps);
                ReleaseComObject(svrConfiguration);
                ReleaseComObject(mapServer);
                ReleaseComObject(tiledServer);
                ReleaseComObject(svrContext);
            }
            return bResult;
        }
        /// <summary>
        /// Suggests up to numLevels cache scales from the predefined table, using the first default
        /// level computed by the map cooker as the base scale. Errors go to the event log and an
        /// empty or partial list is returned.
        /// </summary>
        public List<double> GetSuggestedCacheLevels(string serviceName, int numLevels)
        {
            List<double> suggestedScales = new List<double>();
            IServerContext svrContext = null;
            IServerObjectConfiguration2 svrConfiguration = null;
            IPropertySet ipProps = null;
            IMapServer mapServer = null;
            IMapServerInit2 mapServerInit = null;
            IMapServerObjects mapServerObjects = null;
            IMap map = null;
            IMapCooker pMapCooker = null;
            ESRI.ArcGIS.Carto.ITileCacheInfo pTileCacheInfo = null;
            ILODInfos pLODInfos = null;
            ILODInfo pLODInfo = null;
            ESRI.ArcGIS.CartoXPriv.IMapCookerX pMapCookerX = null;
            try
            {
                svrContext = _svrManager.CreateServerContext(serviceName, "MapServer");
                svrConfiguration = (IServerObjectConfiguration2)_svrAdmin.GetConfiguration(serviceName, "MapServer");
                ipProps = svrConfiguration.Properties;
                mapServer = svrContext.ServerObject as IMapServer;
                mapServerObjects = mapServer as IMapServerObjects;
                mapServerInit = svrContext.ServerObject as IMapServerInit2;
                string sPhysicalCacheDir = mapServerInit.PhysicalCacheDirectory;

                // NaN marks "no base scale". It stays NaN when the map object cannot be obtained,
                // and then no scales are suggested.
                double pBaseScale = double.NaN;
                string sMapName = this.GetMapName(mapServer, ipProps);
                
                if (mapServerObjects == null)
                {
                    pMapCookerX = svrContext.CreateObject("esriCartoX.MapCookerX") as ESRI.ArcGIS.CartoXPriv.IMapCookerX;
                    pMapCookerX.ConnectX(sPhysicalCacheDir, sMapName, mapServer);
                    pMapCooker = pMapCookerX as IMapCooker;
                    // The cooker computes numLevels default levels; only the scale of level 0 is
                    // used here.
                    pMapCooker.SetDefaultLODInfos(numLevels);
                    pTileCacheInfo = pMapCooker.TileCacheInfo;
                    pLODInfos = pTileCacheInfo.LODInfos;
                    pLODInfo = pLODInfos.get_Element(0);
                    pBaseScale = pLODInfo.Scale;
                    
                }
                else 
                {
                    map = mapServerObjects.get_Map(sMapName);
                    if (map != null)
                    {
                        pMapCooker = svrContext.CreateObject("esriCarto.MapCooker") as IMapCooker;
                        pMapCooker.Connect(sPhysicalCacheDir, sMapName, map);
                        pMapCooker.SetDefaultLODInfos(numLevels);

                        pTileCacheInfo = pMapCooker.TileCacheInfo;
                        pLODInfos = pTileCacheInfo.LODInfos;
                        pLODInfo = pLODInfos.get_Element(0);
                        pBaseScale = pLODInfo.Scale;
                    }
                }

                if (!pBaseScale.Equals(double.NaN))
                {
                    int index = 0;
                    // Finds the first predefined scale larger than the base scale. If none is
                    // larger, index ends at 26.
                    for (index = 0; index < MapServicesCacheManager.num_predefined_scales; index++)
                    {
                        if (pBaseScale < this.predefined_scales[index])
                            break;
                    }
                    // Walks down the table from that entry, stopping at numLevels or when it runs
                    // off either end. Example: with base 3000 and numLevels 3, index stops at 8
                    // (4000), and the result is 4000, 2000, 1000. With base 600000000 the index is
                    // 26 and the list stays empty.
                    for (int i = 0; i < numLevels; i++)
                    {
                        if ((index < 0) || (index > 25))
                            break;
                        suggestedScales.Add((double)this.predefined_scales[index--]);
                    }
                } 
            }
            catch (Exception ex)
            {
                // Writes to the application event log under the source name "ArcGIS Server
                // Manager" with the stack trace.
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                ReleaseComObject(pLODInfo);
                ReleaseComObject(pLODInfos);
                ReleaseComObject(pTileCacheInfo);
                ReleaseComObject(pMapCooker);
                ReleaseComObject(pMapCookerX);
                ReleaseComObject(map);
                ReleaseComObject(mapServerObjects);
                ReleaseComObject(mapServer);
                ReleaseComObject(ipProps);
                ReleaseComObject(mapServerInit);
                ReleaseComObject(svrConfiguration);
                ReleaseComObject(svrContext);
            }
            return suggestedScales;
        }

        #region Private Methods
 
        /// <summary>
        /// Uses the configured DataFrame property as the map name. If reading it throws, the
        /// server's default map name is used instead.
        /// </summary>
        private string GetMapName(IMapServer mapServer, IPropertySet ipProps)
        {
            string mapName = string.Empty;
            try
            {
                mapName = (string)ipProps.GetProperty("DataFrame");
            }
            catch
            {
                mapName = mapServer.DefaultMapName;
            }
            return mapName;
        }
        /// <summary>
        /// Copies the format, compression quality and antialiasing flag into the local type. A null
        /// input gives a default TileImageInfo.
        /// </summary>
        private ITileImageInfo ConvertTileImageInfo(ESRI.ArcGIS.Carto.ITileImageInfo pTII)
        {
            TileImageInfo tileImageInfo = new TileImageInfo();

            if (pTII != null)
            {
                tileImageInfo.ImageFormat = pTII.Format;
                tileImageInfo.CompressionQuality = pTII.CompressionQuality;
                
                ESRI.ArcGIS.Carto.ITileImageInfo2 pTII2 = pTII as ESRI.ArcGIS.Carto.ITileImageInfo2;
                // Antialiasing is only available through ITileImageInfo2, so the input is expected
                // to implement it.
                tileImageInfo.IsAntiAliased = pTII2.Antialiasing;
            }

            return tileImageInfo;
        }

        /// <summary>
        /// Copies DPI, origin and tile size into the local type. A null input gives a default
        /// TileCacheInfo, and a missing origin leaves the origin fields at their defaults.
        /// </summary>
        private ITileCacheInfo ConvertTileCacheInfo(ESRI.ArcGIS.Carto.ITileCacheInfo pTCI)
        {
            TileCacheInfo tileCacheInfo = new TileCacheInfo();
            
            if (pTCI != null)
            {
                tileCacheInfo.Dpi = pTCI.Dpi;
                IPoint pPoint = pTCI.Origin;
                if (pPoint != null)
                {
                    tileCacheInfo.TileOriginX = pPoint.X;
                    tileCacheInfo.TileOriginY = pPoint.Y;
                }
                tileCacheInfo.TileCols = pTCI.TileCols;
                tileCacheInfo.TileRows = pTCI.TileRows;
            }
            return tileCacheInfo;
            
        }
        /// <summary>
        /// Chooses a default tile origin for a map. An unknown coordinate system has no usable
        /// domain, so the full extent is used instead. Otherwise the upper-left corner of the
        /// spatial reference domain is used.
        /// </summary>
        private IPoint GetDefaultTileOrigin(IServerContext context, IMap pMap)
        {
            IEnvelope pEnv = null;
            IPoint pPoint = null;
            ISpatialReference mapSpatialRef = pMap.SpatialReference;
            IUnknownCoordinateSystem unknownCS = mapSpatialRef as IUnknownCoordinateSystem;
            if (null != unknownCS)
            {
                pEnv = ((IActiveView)(pMap)).FullExtent;
                // Doubles the extent about its center before taking its upper-left corner.
                // Example: extent x 0..100, y 0..50 becomes x -50..150, y -25..75, giving an
                // origin of (-50, 75).
                pEnv.Expand(2, 2, true);
                pPoint = pEnv.UpperLeft;
            }
            else
            {
                double dXMin = 0.0, dYMin = 0.0;
                double dXMax = 0.0, dYMax = 0.0;
                mapSpatialRef.GetDomain(out dXMin, out dXMax, out dYMin, out dYMax);
                pPoint = context.CreateObject("esriGeometry.Point") as IPoint;
                // GetDomain returns the values in the order XMin, XMax, YMin, YMax; the origin is
                // (XMin, YMax).
                pPoint.PutCoords(dXMin, dYMax);
            }
            return pPoint;
        }

        /// <summary>
        /// Reads the IsCached, CacheOnDemand, ClientCachingAllowed and IgnoreCache properties into
        /// the outs. It returns false if any of them comes back null or if reading throws. Any flag
        /// not read keeps its default: false, except ClientCachingAllowed, which defaults to true.
        /// </summary>
        private bool ServiceHasNewCacheProperties(IPropertySet ipProps, out bool m_bIsCached, out bool m_bCacheOnDemand, out bool m_bClientCachingAllowed, out bool m_bIgnoreCache)
        {
            bool bRetVal = true;
            m_bIsCached = false;
            m_bCacheOnDemand = false;
            m_bClientCachingAllowed = true;
            m_bIgnoreCache = false;

            try
            {
                // Each value goes through Convert.ToBoolean, so it may be stored as a bool or as
                // text such as "true"; text that does not convert throws and makes the result
                // false.
                object ipBipProp = ipProps.GetProperty("IsCached");
                if (ipBipProp != null)
                {
                    m_bIsCached = Convert.ToBoolean(ipBipProp);
                }
                else
                {
                    bRetVal = false;
                }

                ipBipProp = ipProps.GetProperty("CacheOnDemand");
                if (ipBipProp != null)
                {
                    m_bCacheOnDemand = Convert.ToBoolean(ipBipProp);
                }
                else
                {
                    bRetVal = false;
                }

                ipBipProp = ipProps.GetProperty("ClientCachingAllowed");
                if (ipBipProp != null)
                {
                    m_bClientCachingAllowed = Convert.ToBoolean(ipBipProp);
                }
                else
                {
                    bRetVal = false;
                }

                ipBipProp = ipProps.GetProperty("IgnoreCache");
                if (ipBipProp != null)
                {
                    m_bIgnoreCache = Convert.ToBoolean(ipBipProp);
                }
                else
                {
                    bRetVal = false;
                }
            }
            catch
            {
                // An exception partway through keeps the flags already read and leaves the rest at
                // their defaults.
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion
    }
}
