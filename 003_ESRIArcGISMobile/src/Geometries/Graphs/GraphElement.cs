namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// A labelled component of a geometry graph (node or edge). It contributes to the geometric
    /// relationship once it carries locations for both geometries.
    /// </summary>
    internal abstract class GraphElement
    {
        protected Label m_label;
        private bool m_isolated = true;

        public Label Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        /// <summary>True while no intersection with the other geometry has been found.</summary>
        public bool IsIsolated
        {
            get { return m_isolated; }
            set { m_isolated = value; }
        }

        /// <summary>Adds this component's contribution; it must be labelled for both geometries.</summary>
        public void UpdateRelationship(GeometricRelationship geometricRelationship)
        {
            ComputeRelationship(geometricRelationship);
        }

        protected abstract void ComputeRelationship(GeometricRelationship geometricRelationship);
    }
}
