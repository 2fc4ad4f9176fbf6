/*
 * Sealed renderer that CreateRenderer picks for annotation layers, carrying only the layer and
 * scale range.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed class AnnotationRenderer : MobileServiceRenderer
    {
        internal AnnotationRenderer(MobileServiceLayer layer, double minScale, double maxScale)
            : base(layer, minScale, maxScale)
        {
        }
    }
}
