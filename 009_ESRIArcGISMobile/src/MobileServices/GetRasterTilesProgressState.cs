using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Progress state for raster tile requests, giving the tile extent as an Envelope.
    /// </summary>
    public class GetRasterTilesProgressState : RequestProgressState
    {
        public Envelope TileExtent { get; }
        public GetRasterTilesProgressState() { }
    }
}
