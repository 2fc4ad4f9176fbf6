/*
 * Feeds a relationship matrix from a node shared by two geometries: its label gives
 * point-dimension entries, and its edge ends add more.
 */
namespace ESRI.ArcGIS.Mobile.Geometries.Graphs {
	/// <summary>
	/// Subclass of Node which implements building relationship information for nodes
	/// </summary>
    class RelateNode : Node {
		public RelateNode(Coordinate coord, EdgeEndStar edges) : base(coord, edges) { }

		protected override void ComputeRelationship(GeometricRelationship geometricRelationship) {
			geometricRelationship.SetAtLeastIfValid(m_label.GetLocation(0), m_label.GetLocation(1), GeometryDimension.Point);
		}
		/// <summary>
		/// Needs the edge ends to be an EdgeEndBundleStar; any other star fails the cast.
		/// </summary>
		public void UpdateRelationshipFromEdges(GeometricRelationship geometricRelationship) {
			((EdgeEndBundleStar)m_edgeEnds).UpdateRelationship(geometricRelationship);
		}
    }
}
