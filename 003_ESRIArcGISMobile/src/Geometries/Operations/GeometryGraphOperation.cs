/*
 * Base for operations on two geometries: the constructor builds a GeometryGraph for each, tagged
 * with argument index 0 or 1, and GetGeometry returns the geometry of the graph at that index.
 */
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries.Operations
{
    class GeometryGraphOperation
    {
        #region Member Variables
        protected GeometryGraph[] m_graphs;
        #endregion

        #region Constructor
        public GeometryGraphOperation(IGeometry geometry0, IGeometry geometry1)
        {
            m_graphs = new GeometryGraph[2];
            m_graphs[0] = new GeometryGraph(0, geometry0);
            m_graphs[1] = new GeometryGraph(1, geometry1);
        }
        #endregion

        #region Member Functions

        public IGeometry GetGeometry(int index)
        {
            return m_graphs[index].Geometry;
        }
        #endregion
    }
}
