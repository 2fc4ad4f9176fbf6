/*
 * Planar geometry helpers built on the sign of a 2x2 determinant: the turn direction of three
 * coordinates, point-in-ring parity, ring orientation, and squared distances from a point to a
 * segment and between two segments. SignOfDet2x2 is the shared primitive for the orientation and
 * ring tests, and the segment-to-segment distance falls back to the point-to-segment one.
 * Distances stay squared so they can be compared without a square root.
 * ClosestCoordinateToLineSegment is the only method that writes into an argument.
 */
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
	static class AlgorithmLibrary
	{
		#region Determinant

		/// <summary>
		/// Returns the sign of deltaX1*deltaY2 - deltaX2*deltaY1. When a factor of one product is
		/// zero, that product is zero, so the sign is read from the other product's factor signs
		/// without multiplying. For example, (1, 0, 0, 1) hits the deltaY1 == 0 branch and returns
		/// 1 because deltaY2 and deltaX1 are both positive.
		/// </summary>
		public static int SignOfDet2x2(double deltaX1, double deltaY1, double deltaX2, double deltaY2)
		{
			if (deltaX1 == 0.0 || deltaY2 == 0.0)
			{
				if (deltaY1 == 0.0 || deltaX2 == 0.0)
				{
					return 0;
				}

				if (deltaY1 > 0.0)
				{
					if (deltaX2 > 0.0)
					{
						return -1;
					}
					return 1;
				}
				if (deltaX2 > 0.0)
				{
					return 1;
				}
				return -1;
			}
			if
			   (deltaY1 == 0.0 || deltaX2 == 0.0)
			{
				if (deltaY2 > 0.0)
				{
					if (deltaX1 > 0.0)
					{
						return 1;
					}
					return -1;
				}
				if (deltaX1 > 0.0)
				{
					return -1;
				}
				return 1;
			}

			double m = deltaX1 * deltaY2 - deltaX2 * deltaY1;
			return Math.Sign(m);
		}

		#endregion

		#region Coordinate relative to Line

		/// <summary>
		/// Crosses p1-&gt;p2 with p2-&gt;q: the result is positive for a counterclockwise turn at
		/// p2, negative for a clockwise turn and zero when the three are collinear.
		/// </summary>
		public static int SideOfCoordinateAlongLine(Coordinate p1, Coordinate p2, Coordinate q)
		{
			double deltaX1 = p2.X - p1.X;
			double deltaY1 = p2.Y - p1.Y;
			double deltaX2 = q.X - p2.X;
			double deltaY2 = q.Y - p2.Y;

			return SignOfDet2x2(deltaX1, deltaY1, deltaX2, deltaY2);
		}

		internal static bool IsBetween(Coordinate coordinate, Coordinate lineCoordinate0, Coordinate lineCoordinate1)
		{
			return	coordinate.X >= Math.Min(lineCoordinate0.X, lineCoordinate1.X) &&
					coordinate.X <= Math.Max(lineCoordinate0.X, lineCoordinate1.X) &&
					coordinate.Y >= Math.Min(lineCoordinate0.Y, lineCoordinate1.Y) &&
					coordinate.Y <= Math.Max(lineCoordinate0.Y, lineCoordinate1.Y);
		}

		#endregion

		#region Coordinate in Geometry

		public static bool IsCoordinateOnVertex(Coordinate coordinate, IList<Coordinate> vertices)
		{
			for (int i = 0, need = vertices.Count; i < need; i++)
			{
				if (coordinate.Equals(vertices[i]))
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsCoordinateOnLineString(Coordinate coordinate, IList<Coordinate> lineString)
		{
			for (int i = 1, need = lineString.Count; i < need; i++)
			{
				LineIntersection intersection = LineIntersector.ComputeIntersection(coordinate, lineString[i - 1], lineString[i]);
				if (intersection.HasIntersection)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Counts the edges that cross the horizontal ray running right from the coordinate, and
		/// returns true on an odd count. Only consecutive entries are paired, so the closing edge
		/// counts only if the ring repeats its first coordinate at the end.
		/// </summary>
		public static bool IsCoordinateInRing(Coordinate coordinate, IList<Coordinate> ring)
		{
			int windingNumber = 0;
			for (int i = 1, need = ring.Count; i < need; i++)
			{
				Coordinate c1 = ring[i];
				Coordinate c2 = ring[i - 1];

				double deltaX1 = c1.X - coordinate.X;
				double deltaY1 = c1.Y - coordinate.Y;
				double deltaX2 = c2.X - coordinate.X;
				double deltaY2 = c2.Y - coordinate.Y;

				// An edge is taken only if one end is strictly above the coordinate and the other
				// is at or below it, so a vertex lying on the ray is counted for just one of its
				// two edges.
				if ((deltaY1 > 0.0 && deltaY2 <= 0.0) || (deltaY2 > 0.0 && deltaY1 <= 0.0))
				{
					int sign = SignOfDet2x2(deltaX1, deltaY1, deltaX2, deltaY2);
					// Flipping the sign by edge direction makes v positive exactly when the
					// crossing lies to the right. For example, coordinate (0,0) with c2 (1,1) and
					// c1 (1,-1) gives determinant 2 on a downward edge, so v = 1. A coordinate on
					// the edge gives zero and is not counted.
					int v = ((deltaY2 - deltaY1) > 0) ? sign : -sign;
					if (v > 0)
					{
						windingNumber++;
					}
				}
			}
			return (windingNumber % 2 == 1);
		}

		public static bool IsCounterClockwise(IList<Coordinate> coordinates)
		{
			//handle degenerate ring
			if (coordinates == null)
			{
				return false;
			}

			int need = coordinates.Count;
			if (need < 4)
			{
				return false;
			}

			// find highest Point in ring
			Coordinate hiPt = coordinates[0];
			int hiIndex = 0;
			for (int i = 1; i < need; i++)
			{
				if (coordinates[i].Y > hiPt.Y)
				{
					hiPt = coordinates[i];
					hiIndex = i;
				}
			}
			//Check that ring is really a ring
			int prevIndex = hiIndex;
			// Steps backward past entries equal to the highest point, wrapping to the end. This
			// skips the repeated closing coordinate when the highest point is at index 0; the
			// forward loop does the same with modulo.
			do
			{
				prevIndex -= 1;
				if (prevIndex < 0)
				{
					prevIndex = coordinates.Count - 1;
				}
			} while (coordinates[prevIndex].Equals(hiPt) && (prevIndex != hiIndex));

			int nextIndex = hiIndex;
			do
			{
				nextIndex = (nextIndex + 1) % coordinates.Count;
			} while (coordinates[nextIndex].Equals(hiPt) && (nextIndex != hiIndex));

			Coordinate prev = coordinates[prevIndex];
			if (prev.Equals(hiPt))
			{
				return false;
			}
			Coordinate next = coordinates[nextIndex];
			if (next.Equals(hiPt))
			{
				return false;
			}
			if (prev.Equals(next))
			{
				return false;
			}

			int sign = SideOfCoordinateAlongLine(prev, hiPt, next);
			// A zero sign means the three are collinear; the tie is broken along X, with travel
			// from right to left taken as counterclockwise.
			if (sign == 0)
			{
				return prev.X > next.X;
			}
			return (sign > 0);
		}

		#endregion

		#region Distance Between Coordinate and Line

		public static double SquareDistance(Coordinate coordinate, Coordinate startCoordinate, Coordinate endCoordinate)
		{
			if (startCoordinate.Equals(endCoordinate))
			{
				return coordinate.SquareDistance(startCoordinate);
			}

			// deltaX is the dot product of (coordinate - start) with the segment and cLength is
			// its squared length, so the projection falls before the start when deltaX is at or
			// below 0 and past the end when deltaX exceeds cLength.
			double deltaX = (coordinate.X - startCoordinate.X) * (endCoordinate.X - startCoordinate.X) + (coordinate.Y - startCoordinate.Y) * (endCoordinate.Y - startCoordinate.Y);
			double cLength = (endCoordinate.X - startCoordinate.X) * (endCoordinate.X - startCoordinate.X) + (endCoordinate.Y - startCoordinate.Y) * (endCoordinate.Y - startCoordinate.Y);

			int sign = Math.Sign(Math.Sign(deltaX) * Math.Sign(cLength));
			if (sign <= 0)
			{
				return coordinate.SquareDistance(startCoordinate);
			}
			if (deltaX > cLength)
			{
				return coordinate.SquareDistance(endCoordinate);
			}

			// Inside the segment, the squared perpendicular distance is cross^2 / length^2. For
			// example, coordinate (1,1) and segment (0,0)-(2,0) give deltaY = -2, so the result is
			// 4 / 4 = 1.
			double deltaY = (startCoordinate.Y - coordinate.Y) * (endCoordinate.X - startCoordinate.X) - (startCoordinate.X - coordinate.X) * (endCoordinate.Y - startCoordinate.Y);
			double visual = (endCoordinate.X - startCoordinate.X) * (endCoordinate.X - startCoordinate.X) + (endCoordinate.Y - startCoordinate.Y) * (endCoordinate.Y - startCoordinate.Y);
			//Rather than take the sqrt, we keep this as squared, because the distance will be
			//used at some point as a comparison value. Taking the square root of both sides
			//yields the same order.
			double near = (deltaY * deltaY) / visual;
			return near;
		}

		public static double SquareDistance(Coordinate a, Coordinate b, Coordinate c, Coordinate d)
		{
			if (a.Equals(b))
			{
				return SquareDistance(a, c, d);
			}
			if (c.Equals(d))
			{
				return SquareDistance(d, a, b);
			}

			// deltaX1 and deltaY1 are the numerators of the parameters where the lines through ab
			// and cd meet, measured along ab and along cd. deltaX2 and deltaY2 are their shared
			// denominator, the cross product of the two directions, which is zero for parallel
			// segments.
			double deltaX1 = (a.Y - c.Y) * (d.X - c.X) - (a.X - c.X) * (d.Y - c.Y);
			double deltaX2 = (b.X - a.X) * (d.Y - c.Y) - (b.Y - a.Y) * (d.X - c.X);
			double deltaY1 = (a.Y - c.Y) * (b.X - a.X) - (a.X - c.X) * (b.Y - a.Y);
			double deltaY2 = (b.X - a.X) * (d.Y - c.Y) - (b.Y - a.Y) * (d.X - c.X);

			double b1, b2, b3, b4;

			if (deltaX2 == 0.0 || deltaY2 == 0.0)
			{
				b1 = SquareDistance(d, a, b);
				b2 = SquareDistance(c, a, b);
				b3 = SquareDistance(a, c, d);
				b4 = SquareDistance(b, c, d);

				return Math.Min(Math.Min(b2, b1), Math.Min(b3, b4));
			}

			int xSign = Math.Sign(Math.Sign(deltaX1) * Math.Sign(deltaX2));//check we didn't bust the bounds of one
			int ySign = Math.Sign(Math.Sign(deltaY1) * Math.Sign(deltaY2));
			// A parameter lies outside 0..1 when its numerator and denominator differ in sign or
			// the numerator is larger in magnitude. For example, ab (0,0)-(2,2) and cd (0,2)-(2,0)
			// give -4 over -8 for both parameters, which is 0.5, so the segments cross and 0 is
			// returned.
			bool xBig = (Math.Abs(deltaX1) > Math.Abs(deltaX2));
			bool yBig = (Math.Abs(deltaY1) > Math.Abs(deltaY2));

			if (xSign < 0 || xBig || ySign < 0 || yBig)
			{
				//if these conditions are true then one of the parameter lines is
				//not between the other lines and therfore distance is based on
				//the nearst of the four points
				double d1 = SquareDistance(d, a, b);
				double d2 = SquareDistance(c, a, b);
				double d3 = SquareDistance(a, c, d);
				double d4 = SquareDistance(b, c, d);

				return Math.Min(Math.Min(d2, d1), Math.Min(d3, d4));
			}
			//the two lines infact cross one another, so the distance is 0
			return 0.0;
		}

		#endregion

		#region Misc methods

		/// <summary>
		/// Writes the nearest point on c1-c2 into closestCoordinate and returns its squared
		/// distance to targetCoordinate; projections before c1 or past c2 clamp to that endpoint.
		/// For example, c1 (0,0), c2 (4,0) and target (1,3) give dot 4 and len 16, so r = 0.25, the
		/// closest point is (1,0) and the result is 9.
		/// </summary>
		public static double ClosestCoordinateToLineSegment(Coordinate c1, Coordinate c2, Coordinate targetCoordinate, Coordinate closestCoordinate)
		{
			if (c1.Equals(c2))
			{
				closestCoordinate.Assign(c1);
				return targetCoordinate.SquareDistance(closestCoordinate);
			}

			double deltaX = c2.X - c1.X;
			double deltaY = c2.Y - c1.Y;
			double deltaXEnd = targetCoordinate.X - c1.X;
			double deltaYEnd = targetCoordinate.Y - c1.Y;
			double dot = deltaXEnd * deltaX + deltaYEnd * deltaY;
			double len = deltaX * deltaX + deltaY * deltaY;
			if ((dot < 0 && len > 0) || (dot > 0 && len < 0)) //check we didnt bust the double
			{
				closestCoordinate.Assign(c1);
				return targetCoordinate.SquareDistance(closestCoordinate);
			}
			else if (dot > len)
			{
				closestCoordinate.Assign(c2);
				return targetCoordinate.SquareDistance(closestCoordinate);
			}
			double r = dot / len;
			double s = 1.0 - r;

			closestCoordinate.Assign(s * c1.X + r * c2.X, s * c1.Y + r * c2.Y);

			return targetCoordinate.SquareDistance(closestCoordinate);
		}
		#endregion
	}
}
