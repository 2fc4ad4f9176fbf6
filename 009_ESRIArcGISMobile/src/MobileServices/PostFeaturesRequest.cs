using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The request for posting (syncing) feature data.
    /// </summary>
    public sealed class PostFeaturesRequest : Request
    {
        #region Public Properties

        /// <summary>
        /// Gets the layers whose features are posted.
        /// </summary>
        public IList<MobileServiceLayer> Layers
        {
            get
            {
                // Each map below is keyed by a string for each layer, as the summaries describe.
                return null;
            }
        }

        /// <summary>
        /// Gets the errors raised while posting, by layer.
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> Errors
        {
            // For each layer, the inner dictionary pairs an int with an error string.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the deleted features, by layer.
        /// </summary>
        public Dictionary<string, List<int>> Deletedfeatures
        {
            // The spelling of Deletedfeatures is part of the public name; callers must use it
            // exactly as written.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the modified features, by layer.
        /// </summary>
        public Dictionary<string, List<int>> ModifiedFeatures
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the added features, by layer.
        /// </summary>
        public Dictionary<string, Dictionary<int, int>> AddedFeatures
        {
            // For each layer, the inner dictionary pairs one int with another.
            get
            {
                return null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Overrides the base Resubmit so a post can be sent again.
        /// </summary>
        public override void Resubmit()
        { }

        #endregion

        #region Protected Methods

        protected override void ProcessResponse(RequestResponse response)
        { }

        #endregion
    }
}
