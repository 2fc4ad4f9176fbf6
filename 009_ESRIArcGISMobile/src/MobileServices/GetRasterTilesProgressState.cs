using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Progress of a raster tile download: the extent of the tile level being fetched.</summary>
    public class GetRasterTilesProgressState : RequestProgressState
    {
        private readonly Envelope m_tileExtent;
        private int m_x;
        private int m_y;

        internal GetRasterTilesProgressState(RasterTileInfo tileInfo)
        {
            m_tileExtent = tileInfo.Extent;
        }

        public Envelope TileExtent
        {
            get { return m_tileExtent; }
        }

        /// <summary>Column of the tile being fetched.</summary>
        public int X
        {
            get { return m_x; }
        }

        /// <summary>Row of the tile being fetched.</summary>
        public int Y
        {
            get { return m_y; }
        }

        internal void SetXY(int x, int y)
        {
            m_x = x;
            m_y = y;
        }
    }
}
