using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The request for getting all or some features.
    /// </summary>
    public sealed class GetFeaturesRequest : SingleLayerRequest
    {
        /// <summary>
        /// Runs the request for Layer; Resubmit comes unchanged from Request.
        /// </summary>
        protected internal override void Execute()
        { 
        }
    }
}
