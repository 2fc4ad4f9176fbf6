/*
 * Holds the result of intersecting line segments: an intersection type whose numeric value doubles
 * as the number of valid intersection coordinates, those coordinates, and the input segments'
 * endpoints as InputLines[segment, endpoint]. The methods test points against the results and
 * measure how far an intersection lies along a segment.
 */
using System;

namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
	class LineIntersection
	{
		public IntersectionType IntersectionType;
		public bool IsProper;

		public Coordinate[] IntersectionCoordinates;
		public Coordinate[,] InputLines;

		public bool HasIntersection
		{
			get { return IntersectionType != IntersectionType.NoIntersection; }
		}

		private bool IsInteriorIntersection(int inputLineIndex)
		{
			// Returns true as soon as one counted intersection coordinate differs from both
			// endpoints of the given input segment.
			for (int i = 0, c = IntersectionCount; i < c; i++)
			{
				if (!IntersectionCoordinates[i].Equals(InputLines[inputLineIndex, 0]) &&
					  !IntersectionCoordinates[i].Equals(InputLines[inputLineIndex, 1]))
				{
					return true;
				}
			}

			return false;
		}

		public int IntersectionCount
		{
			get
			{
				// The enum's underlying value is read as a count, and every loop over
				// IntersectionCoordinates in this class stops at it.
				return (int)IntersectionType;
			}
		}

		public bool IsIntersection(Coordinate coordinate)
		{
			for (int i = 0, c = IntersectionCount; i < c; i++)
			{
				if (IntersectionCoordinates[i].Equals(coordinate))
					return true;
			}

			return false;
		}

		public double GetEdgeDistance(int segmentIndex, int index)
		{
			return ComputeEdgeDistance(
				IntersectionCoordinates[index],
				InputLines[segmentIndex, 0],
				InputLines[segmentIndex, 1]);
		}

		/// <summary>
		/// Measures along the axis where the segment spans more. For example, with p0=(0,0),
		/// p1=(10,3) and p=(4,1.2): dx=10 &gt; dy=3, so the result is |4-0|=4. With p equal to p1
		/// the result is 10.
		/// </summary>
		public static double ComputeEdgeDistance(Coordinate p, Coordinate p0, Coordinate p1)
		{
			double dx = Math.Abs(p1.X - p0.X);
			double dy = Math.Abs(p1.Y - p0.Y);

			if (p.Equals(p0))
				return 0.0f;
			if (p.Equals(p1))
			{
				if (dx > dy)
					return dx;
				return dy;
			}

			if (dx > dy)
				return Math.Abs(p.X - p0.X);
			return Math.Abs(p.Y - p0.Y);
		}
	}
}
