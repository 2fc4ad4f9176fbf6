/*
 * NodeFactory creates plain nodes with a null second argument, and RelateNodeFactory overrides it
 * so that each new node gets its own fresh EdgeEndBundleStar.
 */
using Coordinate = ESRI.ArcGIS.Mobile.Geometries.Coordinate;

namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
	class NodeFactory
	{
		#region Public Methods

		public virtual Node NewNode(Coordinate coordinate)
        {
			return new Node(coordinate, null);
        }		

		#endregion
	}

	class RelateNodeFactory: NodeFactory
	{
		#region Public Methods

		public override Node NewNode(Coordinate coordinate)
		{
			return new RelateNode(coordinate, new EdgeEndBundleStar());
		}

		#endregion

	}
}
