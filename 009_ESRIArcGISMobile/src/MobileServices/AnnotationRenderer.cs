namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Sealed renderer for annotation with no members beyond its constructor.
    /// </summary>
    public sealed class AnnotationRenderer : MobileServiceRenderer
    {
        public AnnotationRenderer() { }
    }
}
