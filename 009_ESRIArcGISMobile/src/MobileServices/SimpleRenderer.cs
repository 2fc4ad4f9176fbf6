namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Sealed renderer with no members beyond its constructor: one symbol for every feature.
    /// </summary>
    public sealed partial class SimpleRenderer : MobileServiceRenderer
    {
        internal SimpleRenderer(MobileServiceLayer layer, double minScale, double maxScale)
            : base(layer, minScale, maxScale)
        {
        }
    }
}
