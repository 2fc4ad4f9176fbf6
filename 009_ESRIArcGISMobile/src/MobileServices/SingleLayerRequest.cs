using ESRI.ArcGIS.Mobile.Geodatabase;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The abstract base class for requests on a single layer.
    /// </summary>
    /// <remarks>Derived classes:  GetFeaturesRequest, GetFeatureCountRequest.</remarks>
    public abstract class SingleLayerRequest : Request
    {
        #region Public Methods

        /// <summary>
        /// GetFeatureCountRequest declares its own Layer property that hides this one, so which
        /// getter runs depends on the static type of the reference.
        /// </summary>
        public virtual MobileServiceLayer Layer
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the version name of the layer.
        /// </summary>
        public string VersionName
        {
            // The version the request runs against, which matters for versioned layers.
            get
            {
                return null;
            }
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Derived requests override this to read their own results.
        /// </summary>
        protected override void ProcessResponse(RequestResponse response)
        {
           
        }

        #endregion
    }
}
