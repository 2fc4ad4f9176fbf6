namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The abstract base class for requests on a single layer.
    /// </summary>
    /// <remarks>Derived classes:  GetFeaturesRequest, GetFeatureCountRequest.</remarks>
    public abstract class SingleLayerRequest : Request
    {
        private readonly MobileServiceLayer m_layer;

        internal SingleLayerRequest(MobileServiceLayer layer, object userState)
            : base(layer.MobileService, userState)
        {
            m_layer = layer;
        }

        #region Public Methods
        /// <summary>
        /// GetFeatureCountRequest declares its own Layer property that hides this one, so which
        /// getter runs depends on the static type of the reference.
        /// </summary>
        public virtual MobileServiceLayer Layer
        {
            get { return m_layer; }
        }

        /// <summary>
        /// Gets the version name of the layer: the version the request runs against, which matters
        /// for versioned layers.
        /// </summary>
        public string VersionName
        {
            get { return m_layer.VersionName ?? string.Empty; }
        }
        #endregion
    }
}
