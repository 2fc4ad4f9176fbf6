/*
 * Prepares KML for a map service. For a cached service it works out region data: the region's
 * geographic extent, a dictionary of tile cells keyed by level, row and column, and the tile grid
 * of the next level to link to. For a dynamic service it only sets the output file name. Both
 * constructors do this work at once, so errors surface before GetFormatter hands the handler to
 * the KML formatter. Query parameters only set optional level-of-detail and fade values, which the
 * formatter reads through the properties.
 */
using System;
using System.Web;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.MapServer.KML;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class MapServerKmlRequestHandler : MapServerRequestHandler
    {
        string regionName;
        int regionLevel;
        EnvelopeN regionExtent;
        Dictionary<int[], TileCell> cells;
        TileGrid grid;
        string filename;
        int? minLodPixels;
        int? maxLodPixels;
        int? minFadeExtent;
        int? maxFadeExtent;

        int? maxLevel;

        // Handle Map Service KML
        public MapServerKmlRequestHandler(HttpContext context, string folder, string mapServiceName) : base(context, folder, mapServiceName)
        {
            // With no tile cache info, the service is treated as dynamic and only a file name is
            // produced.
            if (MapInfo.TileCacheInfo != null)
                GetRegions(null);
            else
                GetRasters();
        }
        
        // Handler for a specific region
        public MapServerKmlRequestHandler(HttpContext context, string folder, string mapServiceName, string region) : base(context, folder, mapServiceName)
        {
            // Runs region generation even for uncached services; there the support check records
            // an error and returns.
            GetRegions(region);
        }

        public string RegionName { get { return regionName; } }
        public int RegionLevel { get { return regionLevel; } }
        public EnvelopeN RegionExtent { get { return regionExtent; } }

        public Dictionary<int[], TileCell> TileCells { get { return cells; } }
        public TileGrid TileGrid { get { return grid; } }
        public string Filename { get { return filename; } }

        public int MaxLevel
        {
            get
            {
                // Read from the last entry of LODInfos and then cached. This needs TileCacheInfo
                // to be non-null.
                if (!maxLevel.HasValue)
                    maxLevel = MapInfo.TileCacheInfo.LODInfos[MapInfo.TileCacheInfo.LODInfos.Length - 1].LevelID;

                return maxLevel.Value;
            }
        }
        public int? MinLodPixels { get { return minLodPixels; } }
        public int? MaxLodPixels
        {
            get
            {
                // At or beyond the deepest cached level, -1 is returned in place of the query
                // value; KML reads a maxLodPixels of -1 as no upper limit.
                if (MapInfo.TileCacheInfo != null && this.regionLevel >= this.MaxLevel)
                    return -1;

                return maxLodPixels;
            }
        }
        public int? MinFadeExtent { get { return minFadeExtent; } }
        public int? MaxFadeExtent { get { return maxFadeExtent; } }

        protected override void ProcessQueryParameter(string name, string value)
        {
            int result;
            if (String.Compare(name, "minLodPixels", true) == 0)
            {
                if (Int32.TryParse(value, out result))
                    minLodPixels = result;
            }
            else if (String.Compare(name, "maxLodPixels", true) == 0)
            {
                // Only the first maxLodPixels value is kept, because the field already has a value
                // when later ones arrive.
                if (!maxLodPixels.HasValue && Int32.TryParse(value, out result))
                    maxLodPixels = result;
            }
            else if (String.Compare(name, "minFadeExtent", true) == 0)
            {
                if (Int32.TryParse(value, out result))
                    minFadeExtent = result;
            }
            else if (String.Compare(name, "maxFadeExtent", true) == 0)
            {
                if (Int32.TryParse(value, out result))
                    maxFadeExtent = result;
            }
            else
                base.ProcessQueryParameter(name, value);
        }
        protected override ResponseFormatter GetFormatter()
        {
            return new MapServerKmlFormatter(this, filename);
        }

        #region Regions
        private void GetRegions(string region)
        {
            try
            {
                // Bail out if not cached service
                if (!AreRegionsSupported())
                {
                    Errors.Add(GetString("Rest_KmlRegionsNotSupported"));
                    return;
                }


                // Initialize dictionary to keep track of regions
                cells = new Dictionary<int[], TileCell>();

                // Parameter is composed of a normal TileCacheInfo tile box (level, row, col)
                int[] requestCell = null;

                // Specific request
                if (region != null)
                {
                    // The region has the form "level-row-col". For example, "5-10-12" gives cell
                    // {5,10,12} and regionLevel 5. A value with fewer than three parts or a
                    // non-number throws and ends in the catch below.
                    string[] parts = region.Split('-');
                    requestCell = new int[] { Int32.Parse(parts[0]), Int32.Parse(parts[1]), Int32.Parse(parts[2]) };
                    regionName = region;
                    regionLevel = requestCell[0];
                }
                else // Handle the full tile cache service request
                {
                    // Spaces and slashes become underscores, so "Folder/My Map" becomes
                    // "Folder_My_Map".
                    regionName = MapServiceName.Replace(' ', '_').Replace('/', '_');
                }

                TileCacheInfo tileCacheInfo = MapInfo.TileCacheInfo;
                LODInfo[] lodInfos = tileCacheInfo.LODInfos;
                LODInfo mainLODInfo = null;
                if (requestCell == null)
                {
                    EnvelopeN ext = (EnvelopeN)MapServerInfo.FullExtent;
                    SpatialReference extSr = ext.SpatialReference;
                    // For a projected full extent, the service Extent is used instead to choose
                    // the closest level of detail.
                    if (extSr != null && !(extSr is GeographicCoordinateSystem))
                        ext = (EnvelopeN)MapServerInfo.Extent;
                    mainLODInfo = RestUtils.GetClosestLodInfo(RestUtils.ClipToHorizon(ext), tileCacheInfo);
                }
                else
                    mainLODInfo = RestUtils.GetLODInfoById(requestCell[0], lodInfos);

                // Extent in map spatial reference
                EnvelopeN mainExtent = requestCell == null ?
                    RestUtils.ClipToHorizon((EnvelopeN)MapServerInfo.FullExtent) : // region is null, full extents of service is the main extent
                    RestUtils.GetTileEnvelope(requestCell[1], requestCell[2], mainLODInfo, tileCacheInfo); // use the specific region

                regionExtent = RestUtils.ToGeographicExtent(mainExtent);

                // The correct tile URL is generated by the MapCacheTileInfo.GetTileUrl() method
                // But we need to override it when using the cachedirectory virtual dir
                string overrideUrl = null;
                // With the override, tile URLs have the form
                // ServicesApplicationPath/MapServiceName/MapServer/Tile_Keyword.
                if (MapInfo.CacheOnDemand || MapInfo.VirtualCacheDir == null)
                    overrideUrl = String.Format("{0}/{1}/{2}/{3}", ServicesApplicationPath, MapServiceName, "MapServer", Tile_Keyword);

                int startLevel = mainLODInfo.LevelID;
                int level = startLevel;

                // Handle specific region specification
                if (requestCell != null)
                {
                    // The requested tile is added first, then up to two deeper levels whose tiles
                    // cover mainExtent, and level moves past each level added. For region
                    // "5-10-12", levels 6 and 7 are added and the next grid is built for level 8.
                    // A missing LOD or grid stops the loop early, and the next grid is then
                    // attempted at the first level not added.
                    cells.Add(requestCell, new TileCell(MapInfo.GetTileUrl(null, requestCell[0], requestCell[1], requestCell[2], overrideUrl), mainExtent));
                    level += 1;

                    // Add next X levels
                    int max = 3;
                    for (int i = startLevel + 1; i < startLevel + max; i++)
                    {
                        LODInfo lodInfo = RestUtils.GetLODInfoById(i, lodInfos);
                        if (lodInfo == null)
                            break;
                        TileGrid grid = TileGrid.CreateTileGrid(mainExtent, MapInfo, null, null, i);
                        if (grid == null)
                            break;
                        // Create a cell in the cell dictionary for each tile, along with the url that points to this service
                        for (int r = grid.StartRow; r <= grid.EndRow; r++)
                            for (int c = grid.StartCol; c <= grid.EndCol; c++)
                            {
                                TileCell cell = new TileCell(MapInfo.GetTileUrl(null, i, r, c, overrideUrl), RestUtils.GetTileEnvelope(r, c, lodInfo, tileCacheInfo));
                                cells.Add(new int[] { i, r, c }, cell);
                            }

                        level += 1;
                    }
                }

                // For a full-service request no cells are added, and the grid is built for the
                // closest LOD chosen above. When no LOD exists at level, the grid stays null.
                LODInfo nextLodInfo = RestUtils.GetLODInfoById(level, lodInfos);
                if (nextLodInfo != null)
                    grid = TileGrid.CreateTileGrid(mainExtent, MapInfo, null, null, nextLodInfo.LevelID);

                filename = regionName;
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed region string, is logged and rethrown as an
                // HttpException with the generic region error message.
                string msg = GetString("Rest_ErrorGeneratingKMLRegions");
                Logger.Error(msg, ex);
                throw new HttpException(msg);
            }
        }
        #endregion

        #region Rasters
        private void GetRasters()
        {
            filename = MapServiceName.Replace(' ', '_').Replace('/', '_');
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Regions need a tile cache whose spatial reference is geographic, or has no WKID but a
        /// WKT containing "mercator" in any case, or has a WKID listed in
        /// Constants.SupportedRegionWKIDs.
        /// </summary>
        private bool AreRegionsSupported()
        {
            // Dynamic services don't have a tile cache info
            if (MapInfo.TileCacheInfo == null)
                return false;

            // Cannot create region if the spatial reference is null
            SpatialReference sr = MapInfo.TileCacheInfo.SpatialReference;
            if (sr == null)
                return false;

            // Currently we can only produce verified KML for spatial references that are try geographic or wellknown mercator
            // Other srs are not supported (GE is always WGS84)
            if (sr is GeographicCoordinateSystem)
                return true;

            if (!sr.WKIDSpecified)
                return sr.WKT == null ? false : sr.WKT.ToLower().Contains("mercator");

            int? wkid = (int?)sr.WKID;
            return wkid.HasValue ? Constants.SupportedRegionWKIDs.Contains(wkid.Value) : false;
        }

        #endregion
    }
}
