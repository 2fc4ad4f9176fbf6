/*
 * Works out which cache tile rows and columns cover an envelope at one level of detail, clipped to
 * the map's full extent. GetCell then gives the URL and envelope of any single tile. Instances
 * come only from CreateTileGrid, which returns null when the envelope, map info or tile cache info
 * is missing, when no level is found, or when the boundary tiles can't be computed.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer.KML
{
    /// <summary>
    /// Represents a grid of map cache tiles, for a given extent and LOD (level of detail)
    /// of a map server contained in a cache directory.
    /// </summary>
    class TileGrid
    {
        private MapInfo mi;
        private EnvelopeN env;
        private LODInfo lod;
        private string altVirtualDir;
        private string layer;
        private int startRow;
        private int startCol;
        private int endRow;
        private int endCol;

        public string AltVirtualDir
        {
            get { return this.altVirtualDir; }
        }

        public EnvelopeN Envelope
        {
            get { return this.env; }
        }

        /// <summary>
        /// Level of detail, or zoom level.
        /// </summary>
        public LODInfo Lod
        {
            get { return this.lod; }
        }

        public MapInfo MapInfo
        {
            get { return this.mi; }
        }

        public string Layer
        {
            get { return this.layer; }
        }

        public int EndCol
        {
            get { return endCol; }
        }

        public int EndRow
        {
            get { return endRow; }
        }

        public int StartCol
        {
            get { return startCol; }
        }

        public int StartRow
        {
            get { return startRow; }
        }

        public static TileGrid CreateTileGrid(EnvelopeN env, MapInfo mi, string layer, string altVirtualDir, int levelId)
        {
            if (env == null || mi == null)
            {
                return null;
            }

            TileCacheInfo tci = mi.TileCacheInfo;

            if (tci == null)
            {
                return null;
            }

            // A negative levelId picks the level closest to the envelope; otherwise the level is
            // looked up by its id.
            LODInfo lod = levelId < 0 ?
                RestUtils.GetClosestLodInfo(env, tci) :
                RestUtils.GetLODInfoById(levelId, tci.LODInfos);

            if (lod == null)
            {
                return null;
            }

            // May extend beyond the bounds of the service's "full extent", restrict to full extent
            int[][] tileCoords = RestUtils.GetBoundaryTileCoords(env, tci, lod.LevelID);

            // The coordinates must be a start pair and an end pair, each given as [row, col].
            if (tileCoords == null || tileCoords.Length != 2)
            {
                return null;
            }

            int[][] mapBounds = RestUtils.GetBoundaryTileCoords(mi.FullExtent, tci, lod.LevelID);

            TileGrid g = new TileGrid();

            g.mi = mi;
            g.env = env;
            g.layer = layer;
            g.altVirtualDir = altVirtualDir;
            g.lod = lod;
            // Clipping keeps the larger start and the smaller end. Envelope rows 2..9 over map
            // rows 0..7 give rows 2..7. An envelope wholly outside the full extent can leave start
            // greater than end.
            g.startRow = tileCoords[0][0] < mapBounds[0][0] ? mapBounds[0][0] : tileCoords[0][0];
            g.startCol = tileCoords[0][1] < mapBounds[0][1] ? mapBounds[0][1] : tileCoords[0][1];
            g.endRow = tileCoords[1][0] > mapBounds[1][0] ? mapBounds[1][0] : tileCoords[1][0];
            g.endCol = tileCoords[1][1] > mapBounds[1][1] ? mapBounds[1][1] : tileCoords[1][1];

            return g;
        }

        /// <summary>
        /// Accepts any row and column, without checking them against the grid's range.
        /// </summary>
        public TileCell GetCell(int row, int col)
        {
            EnvelopeN env = RestUtils.GetTileEnvelope(row, col, lod, mi.TileCacheInfo);

            string url = mi.GetTileUrl(layer, lod.LevelID, row, col, altVirtualDir);
            return new TileCell(url, env);
        }

        public override string ToString()
        {
            // Prints, for example, "[Level: 3] [Coords: [2, 4] -- [7, 9]]".
            return string.Format("[Level: {0}] [Coords: [{1}, {2}] -- [{3}, {4}]]", lod.LevelID, startRow, startCol, endRow, endCol);
        }
    }
}
