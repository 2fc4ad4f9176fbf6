/*
 * Sealed renderer that CreateRenderer picks for raster layers, carrying only the layer and scale
 * range.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed class RasterRenderer : MobileServiceRenderer
    {
        internal RasterRenderer(MobileServiceLayer layer, double minScale, double maxScale)
            : base(layer, minScale, maxScale)
        {
        }
    }
}
