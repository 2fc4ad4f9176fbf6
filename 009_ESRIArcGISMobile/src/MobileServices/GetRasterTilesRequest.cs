/*
 * Sealed single-layer request for tiles of a RasterLayer between a minimum and a maximum scale,
 * run through Execute.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed class GetRasterTilesRequest : SingleLayerRequest
    {
        public RasterLayer Layer { get; }
        public double MaxScale { get; }
        public double MinScale { get; }

        protected internal override void Execute() { }
    }
}
