using System;

using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.Sketch
{
	/// <summary>
	/// A snapping agent is the thing which performs the snapping on a map layer.
	/// </summary>
	public class SnappingAgent
	{
		private string m_name;
		private bool m_active;
		private SnappingType m_snappingType;
		IDataSourceMapLayer m_mapLayer;

		/// <summary>
		/// Constructor for a snapping agent.
		/// </summary>
		/// <param name="mapLayer">The map layer to which the snapping agent is aggregated with.</param>
		public SnappingAgent(MapLayer mapLayer)
		{
			// Only data-source layers backed by a FeatureLayer are accepted. Snap relies on this
			// for its FeatureLayer cast.
			if (mapLayer == null)
				throw new ArgumentNullException("mapLayer");

			IDataSourceMapLayer dst = (mapLayer as IDataSourceMapLayer);
			if (dst == null)
				throw new ArgumentException(Resources.ArgumentException_InvalidMapLayerType);

			if (!(dst.Layer is FeatureLayer))
				throw new ArgumentException(Resources.ArgumentException_InvalidMapLayerType);

			m_mapLayer = dst;
		}

		/// <summary>
		/// Gets or sets the name of the snapping agent.
		/// </summary>
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the snapping agent is activated or not.
		/// </summary>
		public bool Active
		{
			get { return m_active; }
			set { m_active = value; }
		}

		/// <summary>
		/// Gets or sets what part of geometry (vertex, edge of none) of the target map layer which the snapping agent is aggregated with.
		/// </summary>
		public SnappingType SnappingType
		{
			get { return m_snappingType; }
			set { m_snappingType = value; }
		}

		/// <summary>
		/// Gets the target map layer on which the snapping agent is aggregated with.
		/// </summary>
		public MapLayer MapLayer
		{
			get { return (MapLayer)m_mapLayer; }
		}

		/// <summary>
		/// Performs snapping of a position(coordinate) onto the target map layer.
		/// </summary>
		/// <param name="envelope">The envelope in which the snapping is performed. Only features within this envelope are considered.</param>
		/// <param name="coordinate">The coordinate to be snapped. This coordinate is modified by the method if snapping occurs.</param>
		/// <param name="tolerance">The tolerance in device coordinates. Not considered if geometry is empty.</param>
		/// <param name="result">This is both an input and an output. (Input) If not null, a SnappingResult object is passed-in for the method to populate.</param>
		/// <returns>True if snapping occurs, otherwise false.</returns>
		public bool Snap(Envelope envelope, Coordinate coordinate, double tolerance, SnappingResult result)
		{
			// The coordinate is modified in place. The first feature in reader order that snaps
			// wins, not necessarily the nearest one. Within a feature, a vertex is tried before an
			// edge.
			if (coordinate == null)
				throw new ArgumentNullException("coordinate");

			// Reset happens before any early return, so a skipped snap never leaves an earlier
			// result in place.
			if (result != null)
				result.Reset();

			// if this layer's snapping setting is off, just skip
			if (!this.Active || this.SnappingType == SnappingType.None)
				return false;

			// if this layer is not visible, just skip
			if (this.MapLayer == null || (!this.MapLayer.Visible))
				return false;

			FeatureLayer featureLayer = m_mapLayer.Layer as FeatureLayer;

			// must search the underlying data source
			QueryFilter filter = new QueryFilter(envelope, GeometricRelationshipType.Intersect);
			// The tolerance is squared and halved for comparison with squared distances. Example:
			// a tolerance of 10 gives 50, an effective radius of about 7.07.
			double sqTolerance = Math.Pow(tolerance, 2) * 0.5;

			// No field names are requested; only geometry is read. The using block disposes the
			// reader on the early returns too.
			using (FeatureDataReader reader = featureLayer.GetDataReader(filter, new string[0]))
			{
				while (reader.Read())
				{
					Geometry geometry = reader.GetGeometry();

					// do vertex snapping first
					if (SnapToVertex(geometry, sqTolerance, coordinate) == true)
					{
						if (result != null)
						{
							result.SnappingAgent = this;
							result.SnappingType = SnappingType.Vertex;
						}
						return true;
					}

					// do edge snapping if vertex snapping failed
					if (SnapToEdge(geometry, sqTolerance, coordinate) == true)
					{
						if (result != null)
						{
							result.SnappingAgent = this;
							result.SnappingType = SnappingType.Edge;
						}
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// SnappingType is treated as bit flags, so Edge must be set for this to run.
		/// coordinateToSnap changes only when the nearest point lies within the squared radius.
		/// </summary>
		private bool SnapToEdge(Geometry geometry, double squareRadius, Coordinate coordinateToSnap)
		{
			if ((m_snappingType & SnappingType.Edge) != SnappingType.Edge)
			{
				return false;
			}

			Coordinate closestCoordinate = new Coordinate();
			double closestSqDistance = Double.MaxValue;
			int partIndex = -1;
			int coordinateIndex = -1;

			bool snapped = geometry.GetNearestCoordinate(coordinateToSnap,
				closestCoordinate,
				ref partIndex, ref coordinateIndex, ref closestSqDistance);
			if (!snapped)
			{
				return false;
			}

			if (closestSqDistance <= squareRadius)
			{
				coordinateToSnap.Assign(closestCoordinate);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Requires the Vertex flag. The coordinate moves onto the nearest vertex only when it lies
		/// within the squared radius.
		/// </summary>
		private bool SnapToVertex(Geometry geometry, double squareRadius, Coordinate coordinateToSnap)
		{
			// check if we wants to do vertex snapping
			if ((m_snappingType & SnappingType.Vertex) != SnappingType.Vertex)
			{
				return false;
			}

			Coordinate closestVertex = new Coordinate();
			double closestSqDistance = Double.MaxValue;
			int partIndex = -1;
			int coordinateIndex = -1;

			bool snapped = geometry.GetNearestVertex(coordinateToSnap,
				closestVertex,
				ref partIndex, ref coordinateIndex, ref closestSqDistance);
			if (!snapped)
			{
				return false;
			}

			if (closestSqDistance <= squareRadius)
			{
				coordinateToSnap.Assign(closestVertex);
				return true;
			}

			return false;
		}
	}
}
