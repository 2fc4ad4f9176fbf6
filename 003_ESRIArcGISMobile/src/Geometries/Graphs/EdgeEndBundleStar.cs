using System.Collections.Generic;
using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// Keeps one EdgeEndBundle per key in m_edgeDictionary, so every value in the star is a bundle
    /// rather than a bare EdgeEnd.
    /// </summary>
    internal class EdgeEndBundleStar : EdgeEndStar
    {
        /* Insert the EdgeEnd in the correct position in the ordering.
        If a EdgeEndBundle with a quadrant and origin matching the EdgeEnd already exists, add the EdgeEnd to it.  Otherwise, insert a new EdgeEndBundle.  
        */
        public override void Insert(EdgeEnd edgeEnd)
        {
            // The new bundle is built from this end, so it already holds it and must not be
            // inserted again.
            if (!m_edgeDictionary.ContainsKey(edgeEnd))
            {
                InsertEdgeEnd(edgeEnd, new EdgeEndBundle(edgeEnd));
            }
            else
            {
                EdgeEndBundle eeb = m_edgeDictionary[edgeEnd] as EdgeEndBundle;
                eeb.Insert(edgeEnd);
            }
        }

        /* Update the IM with the contribution for the EdgeEnds around the node.  */
        public void UpdateRelationship(GeometricRelationship geometricRelationship)
        {
            IList<EdgeEnd> edgeEnds = EdgeEnds;
            // Each entry is cast to EdgeEndBundle. A bare EdgeEnd in the list would throw
            // InvalidCastException.
            foreach (EdgeEndBundle eeb in edgeEnds)
            {
                eeb.UpdateRelationship(geometricRelationship);
            }
        }
    }
}
