/*
 * Progress state for feature requests: TotalSteps is public, while the current step and extent are
 * set internally.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class GetFeaturesProgressState : RequestProgressState
    {
        public int TotalSteps { get; }
        internal int CurrentStep { set { } }
        internal Envelope Extent { set { } }

        public GetFeaturesProgressState() { }
    }
}
