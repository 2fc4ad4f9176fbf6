namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// AnnotationLayer represents a geometry feature dataset in a local cache.
    /// </summary>
    /// <remarks>
    /// Instances of this class are obtained by calling methods on ESRI.ArcGIS.Mobile.MobileServices.MobileService 
    /// class.
    /// </remarks>
    public class AnnotationLayer : FeatureLayerBase
    {
        /// <summary>
        /// AnnotationLayer Constructor.
        /// </summary>
        public AnnotationLayer() : base() { }
    }
}
