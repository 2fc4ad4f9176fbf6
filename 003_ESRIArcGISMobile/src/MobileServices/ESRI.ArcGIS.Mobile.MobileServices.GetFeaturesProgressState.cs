/*
 * Progress report for a feature request. It holds a step total fixed at construction, plus the
 * step reached and an extent, both settable only from within the assembly.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class GetFeaturesProgressState : RequestProgressState
    {
        int m_totalSteps;
        int m_currentStep;
        Geometries.Envelope m_extent;

        internal GetFeaturesProgressState(int totalSteps )
        {
            m_totalSteps = totalSteps;
        }

        public int TotalSteps
        {
            get { return m_totalSteps; }
        }
        public int CurrentStep
        {
            get { return m_currentStep; }
            internal set { m_currentStep = value; }
        }
        public Geometries.Envelope Extent
        {
            get { return m_extent; }
            internal set { m_extent = value; }
        }
    }

}
