using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The request for getting the number of features.
    /// </summary>
    public sealed class GetFeatureCountRequest : SingleLayerRequest
    {
        #region public properties

        /// <summary>
        /// Gets the query filter that selects the features to count.
        /// </summary>
        public QueryFilter QueryFilter
        {
            // Selects the features to count; an empty filter counts every feature.
            get
            { 
                return null;
            }
        }        

        /// <summary>
        /// Hides SingleLayerRequest.Layer without the new modifier; through a base-class reference
        /// the base getter runs.
        /// </summary>
        public FeatureLayer Layer
        {
            get
            {
                return null; 
            }
        }

        /// <summary>
        /// Gets the number of features in a feature layer based on the query.
        /// </summary>
        /// <value>The number of features in a feature layer based on the query.</value>
        public int FeatureCount
        {
            // Read this only after the request has completed.
            get 
            { 
                return 0; 
            }
        }

        #endregion

        #region public methods

        public override void Resubmit()
		{
            // Runs the same request object again, reusing the same layer and query filter.
            Execute();
        }
        #endregion

        #region protected methods

        protected override void ProcessResponse(RequestResponse response)
        {
        }
        #endregion
    }
}
