/*
 * Tests segments for intersection in the plane. One overload checks whether a point lies on
 * segment p1-p2. The other classifies segments p1-p2 and q1-q2 as disjoint, touching or crossing
 * at one point, or overlapping along a shared stretch. The two-segment path first rejects by
 * bounding boxes, then by the orientation signs from AlgorithmLibrary.SideOfCoordinateAlongLine,
 * and sends the all-zero case to ComputeCollinearIntersection. A proper crossing is computed by
 * Intersection, which shifts the four points toward the origin with Normalize, solves with
 * HomogenousCoordinate, and shifts the result back.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
    static class LineIntersector
    {
        /// <summary>
        /// Starts from a NoIntersection result and returns it as soon as p is off the line through
        /// p1 and p2 in either direction, or outside the span checked by IsBetween. A point on the
        /// segment gives Intersection, and IsProper is true only when p matches neither endpoint:
        /// the midpoint of (0,0)-(2,0) is proper, but (2,0) is not. InputLines and
        /// IntersectionCoordinates are left unset here.
        /// </summary>
        public static LineIntersection ComputeIntersection(Coordinate p, Coordinate p1, Coordinate p2)
        {
            LineIntersection result = new LineIntersection();
            result.IsProper = false;
            result.IntersectionType = IntersectionType.NoIntersection;
            if (AlgorithmLibrary.SideOfCoordinateAlongLine(p1, p2, p) != 0) return result;
            if (AlgorithmLibrary.SideOfCoordinateAlongLine(p2, p1, p) != 0) return result;
            if (!AlgorithmLibrary.IsBetween(p, p1, p2)) return result;
            result.IsProper = !p.Equals(p1) && !p.Equals(p2);
            result.IntersectionType = IntersectionType.Intersection;
            return result;
        }
        /// <summary>
        /// Bounding-box rejection that returns false when the X or Y ranges of the two segments
        /// don't overlap. Ranges that only touch, such as P's X in [0,2] and Q's in [2,5], still
        /// count as intersecting because the comparisons are strict.
        /// </summary>
        public static bool EnvelopeIntersect(Coordinate p1, Coordinate p2, Coordinate q1, Coordinate q2)
        {
            // This variable holds Q's maximum X, compared against P's minimum X; the later pairs
            // are reused the same way for the opposite side and then for Y.
            double p1AndP2MaxX = Math.Max(q1.X, q2.X);
            double p1AndP2MinX = Math.Min(p1.X, p2.X);
            if (p1AndP2MinX > p1AndP2MaxX)
                return false;

            double q1AndQ2MinX = Math.Min(q1.X, q2.X);
            double q1AndQ2MaxX = Math.Max(p1.X, p2.X);
            if (q1AndQ2MaxX < q1AndQ2MinX)
                return false;

            p1AndP2MaxX = Math.Max(q1.Y, q2.Y);
            p1AndP2MinX = Math.Min(p1.Y, p2.Y);
            if (p1AndP2MinX > p1AndP2MaxX)
                return false;

            q1AndQ2MinX = Math.Min(q1.Y, q2.Y);
            q1AndQ2MaxX = Math.Max(p1.Y, p2.Y);
            if (q1AndQ2MaxX < q1AndQ2MinX)
                return false;

            return true;
        }
        public static LineIntersection ComputeIntersection(Coordinate p1, Coordinate p2, Coordinate q1, Coordinate q2)
        {
            LineIntersection result = new LineIntersection();
            result.IsProper = false;
            result.IntersectionType = IntersectionType.NoIntersection;
            // The inputs are recorded on every result, including the no-intersection returns
            // below.
            result.InputLines = new Coordinate[2, 2];
            result.InputLines[0, 0] = p1;
            result.InputLines[0, 1] = p2;
            result.InputLines[1, 0] = q1;
            result.InputLines[1, 1] = q2;


            if (!EnvelopeIntersect(p1, p2, q1, q2))
                return result;

            int pq1 = AlgorithmLibrary.SideOfCoordinateAlongLine(p1, p2, q1);
            int pq2 = AlgorithmLibrary.SideOfCoordinateAlongLine(p1, p2, q2);
            // Both q endpoints strictly on the same side of line P means Q cannot reach P; a zero
            // sign means an endpoint lies on the line, so it does not reject.
            if (pq1 > 0 && pq2 > 0 || pq1 < 0 && pq2 < 0) return result;
            int qp1 = AlgorithmLibrary.SideOfCoordinateAlongLine(q1, q2, p1);
            int qp2 = AlgorithmLibrary.SideOfCoordinateAlongLine(q1, q2, p2);
            // The same rejection with the roles of P and Q swapped.
            if (qp1 > 0 && qp2 > 0 || qp1 < 0 && qp2 < 0) return result;

            // All four signs zero means the segments lie on one line; the prepared result is
            // handed on so the inputs stay recorded.
            if (pq1 == 0 && pq2 == 0 && qp1 == 0 && qp2 == 0) return ComputeCollinearIntersection(p1, p2, q1, q2, result);

            result.IntersectionCoordinates=new Coordinate[1];

            // An endpoint lies on the other segment's line, so the contact point is that endpoint
            // itself. When several signs are zero the later assignments win, so p2 takes
            // precedence over p1, then q2, then q1.
            if (pq1 == 0 || pq2 == 0 || qp1 == 0 || qp2 == 0)
            {
                result.IsProper = false;
                if (pq1 == 0) result.IntersectionCoordinates[0] = q1;
                if (pq2 == 0) result.IntersectionCoordinates[0] = q2;
                if (qp1 == 0) result.IntersectionCoordinates[0] = p1;
                if (qp2 == 0) result.IntersectionCoordinates[0] = p2;
            }
            else
            {
                result.IsProper = true;
                // Every sign is non-zero and neither side test rejected, so the segments cross
                // strictly inside both and the point must be computed.
                result.IntersectionCoordinates[0] = Intersection(p1, p2, q1, q2);
            }
            result.IntersectionType = IntersectionType.Intersection;
            return result;
        }
        /// <summary>
        /// Works on new Coordinate objects built from the inputs because Normalize subtracts an
        /// offset from them in place; the same offset is added back to the result.
        /// </summary>
        static Coordinate Intersection(Coordinate p1, Coordinate p2, Coordinate q1, Coordinate q2)
        {
            Coordinate P1 = new Coordinate(p1);
            Coordinate P2 = new Coordinate(p2);
            Coordinate Q1 = new Coordinate(q1);
            Coordinate Q2 = new Coordinate(q2);
            Coordinate normalizationCoordinates = new Coordinate();
            Normalize(ref P1, ref P2, ref Q1, ref Q2, ref normalizationCoordinates);
            Coordinate result = HomogenousCoordinate.Intersection(P1, P2, Q1, Q2);

            // denormalize
            result.X += normalizationCoordinates.X;
            result.Y += normalizationCoordinates.Y;
            return result;
        }

        /// <summary>
        /// Returns the argument with the smallest magnitude, keeping its sign. Ties keep the
        /// earlier argument because the comparisons are strict, e.g. (5, -2, 2, 3) gives -2.
        /// </summary>
        static double SmallestInAbsValue(double x1, double x2, double x3, double x4)
        {
            double result = x1;
            double minValue = Math.Abs(result);
            if (Math.Abs(x2) < minValue)
            {
                result = x2;
                minValue = Math.Abs(x2);
            }
            if (Math.Abs(x3) < minValue)
            {
                result = x3;
                minValue = Math.Abs(x3);
            }
            if (Math.Abs(x4) < minValue)
                result = x4;
            return result;
        }
        /// <summary>
        /// Shifts all four points by X and Y offsets chosen independently by SmallestInAbsValue and
        /// stores those offsets for undoing later. For example, X values 1000, 1003, 1001, 1002
        /// become 0, 3, 1, 2 with offset 1000, so the intersection is solved on small values.
        /// </summary>
        static void Normalize(ref Coordinate n1, ref Coordinate n2, ref Coordinate n3, ref Coordinate n4, ref Coordinate normalizedCoordinate)
        {
            normalizedCoordinate.X = SmallestInAbsValue(n1.X, n2.X, n3.X, n4.X);
            normalizedCoordinate.Y = SmallestInAbsValue(n1.Y, n2.Y, n3.Y, n4.Y);

            n1.X -= normalizedCoordinate.X;
            n1.Y -= normalizedCoordinate.Y;

            n2.X -= normalizedCoordinate.X;
            n2.Y -= normalizedCoordinate.Y;

            n3.X -= normalizedCoordinate.X;
            n3.Y -= normalizedCoordinate.Y;

            n4.X -= normalizedCoordinate.X;
            n4.Y -= normalizedCoordinate.Y;
        }
        /// <summary>
        /// Resolves the overlap of segments known to share a line. The four flags run the point
        /// overload's IsBetween test, q1 and q2 against P and p1 and p2 against Q. Containment
        /// returns the contained segment; partial overlap returns one endpoint of each. For
        /// P=(0,0)-(2,0) and Q=(2,0)-(4,0), only the q1 and p2 flags are set; q1 equals p2, so the
        /// type is Intersection, a single touching point, rather than Collinearity.
        /// </summary>
        static LineIntersection ComputeCollinearIntersection(Coordinate p1, Coordinate p2, Coordinate q1, Coordinate q2, LineIntersection result)
        {
            bool p1InPQ2 = AlgorithmLibrary.IsBetween(q1, p1, p2);
            bool p2InPQ2 = AlgorithmLibrary.IsBetween(q2, p1, p2);
            bool q1InP1P2 = AlgorithmLibrary.IsBetween(p1, q1, q2);
            bool q2InP1P2 = AlgorithmLibrary.IsBetween(p2, q1, q2);

            // Both q endpoints fall within P, so the overlap is all of Q.
            if (p1InPQ2 && p2InPQ2)
            {
                result.IntersectionCoordinates = new Coordinate[2];
                result.IntersectionCoordinates[0] = q1;
                result.IntersectionCoordinates[1] = q2;
                result.IntersectionType = IntersectionType.Collinearity;
                return result;
            }

            if (q1InP1P2 && q2InP1P2)
            {
                result.IntersectionCoordinates = new Coordinate[2];
                result.IntersectionCoordinates[0] = p1;
                result.IntersectionCoordinates[1] = p2;
                result.IntersectionType = IntersectionType.Collinearity;
                return result;
            }

            if (p1InPQ2 && q1InP1P2)
            {
                result.IntersectionCoordinates = new Coordinate[2];
                result.IntersectionCoordinates[0] = q1;
                result.IntersectionCoordinates[1] = p1;
                result.IntersectionType = q1.Equals(p1) && !p2InPQ2 && !q2InP1P2 ? IntersectionType.Intersection : IntersectionType.Collinearity;
                return result;
            }

            if (p1InPQ2 && q2InP1P2)
            {
                result.IntersectionCoordinates = new Coordinate[2];
                result.IntersectionCoordinates[0] = q1;
                result.IntersectionCoordinates[1] = p2;
                result.IntersectionType = q1.Equals(p2) && !p2InPQ2 && !q1InP1P2 ? IntersectionType.Intersection : IntersectionType.Collinearity;
                return result;
            }

            if (p2InPQ2 && q1InP1P2)
            {
                result.IntersectionCoordinates = new Coordinate[2];
                result.IntersectionCoordinates[0] = q2;
                result.IntersectionCoordinates[1] = p1;
                result.IntersectionType = q2.Equals(p1) && !p1InPQ2 && !q2InP1P2 ? IntersectionType.Intersection : IntersectionType.Collinearity;
                return result;
            }

            if (p2InPQ2 && q2InP1P2)
            {
                result.IntersectionCoordinates = new Coordinate[2];
                result.IntersectionCoordinates[0] = q2;
                result.IntersectionCoordinates[1] = p2;
                result.IntersectionType = q2.Equals(p2) && !p1InPQ2 && !q1InP1P2 ? IntersectionType.Intersection : IntersectionType.Collinearity;
                return result;
            }
            result.IntersectionType = IntersectionType.NoIntersection;
            return result;
        }
    }
}
