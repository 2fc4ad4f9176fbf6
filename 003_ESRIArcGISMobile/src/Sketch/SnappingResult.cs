namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>What the last snap hit: the agent (layer) that snapped and whether to a vertex or an edge.</summary>
    public class SnappingResult
    {
        private SnappingAgent m_snappingAgent;
        private SnappingType m_snappingType = SnappingType.NoSnap;

        public SnappingAgent SnappingAgent
        {
            get { return m_snappingAgent; }
            set { m_snappingAgent = value; }
        }

        public SnappingType SnappingType
        {
            get { return m_snappingType; }
            set { m_snappingType = value; }
        }

        /// <summary>Forgets the last snap.</summary>
        public void Reset()
        {
            m_snappingAgent = null;
            m_snappingType = SnappingType.NoSnap;
        }
    }
}
