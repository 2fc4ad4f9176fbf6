using ESRI.ArcGIS.Mobile.Cartography;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.SdcData
{
    /// <summary>
    /// Map layer read from the file path given at construction. It overrides Dispose(bool), so
    /// dispose it when done.
    /// </summary>
    public class SdcMapLayer : MapLayer
    {
        public SdcMapLayer(string filePath) { }

        public override SpatialReference SpatialReference { get; }

        protected override void Dispose(bool disposing) { }
        protected override void Draw(Display display) { }
    }
}
