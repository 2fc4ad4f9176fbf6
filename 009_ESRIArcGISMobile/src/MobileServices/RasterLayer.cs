/*
 * Mobile service layer for raster data; CreateRenderer gives it a RasterRenderer.
 */
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class RasterLayer : MobileServiceLayer
    {
        public RasterLayer() { }
    }
}
