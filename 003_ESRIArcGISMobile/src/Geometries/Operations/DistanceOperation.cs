using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries.Operations
{
    /// <summary>
    /// Computes the distance between two geometries; the result is negative when a coordinate lies
    /// inside a polygon.
    /// </summary>
    internal class DistanceOperation
    {
        internal DistanceOperation(IGeometry geometry0, IGeometry geometry1)
        {
            m_geometry0 = geometry0;
            m_geometry1 = geometry1;
        }

        internal double ComputeDistance()
        {
            // Every branch below overwrites this; it never reaches the caller as -1.
            double distance = -1;

            // Both geometries have length or area: compare segment pairs.
            if (m_geometry0.Dimension > GeometryDimension.Zero && m_geometry1.Dimension > GeometryDimension.Zero)
            {
                distance = ComputeDistanceLineLine();
            }
            else if (m_geometry0.Dimension > GeometryDimension.Zero || m_geometry1.Dimension > GeometryDimension.Zero)
            {
                distance = ComputeDistancePointLine();
            }
            else
            {
                distance = ComputeDistancePointPoint();
            }

            // Zero is returned directly; Math.Sign would also give zero, so this only skips the
            // square root.
            if (distance == 0)
            {
                return 0;
            }
            // The helpers return squared distances with a sign; only the magnitude is rooted.
            // Example: -9 becomes -3.
            return Math.Sign(distance) * Math.Sqrt(Math.Abs(distance));
        }

        private double ComputeDistanceLineLine()
        {
            IGeometry p, q; 
            bool polygonOverlap = false;

            // A polygon with a polyline always puts the polygon first, so the sign reported is
            // relative to the polygon.
            if (m_geometry0 is Polygon && m_geometry1 is Polyline)
            {
                p = m_geometry0;
                q = m_geometry1;
                polygonOverlap = true;
            }
            else if (m_geometry1 is Polygon && m_geometry0 is Polyline)
            {
                p = m_geometry1;
                q = m_geometry0;
                polygonOverlap = true;
            }
            else
            {
                p = m_geometry0;
                q = m_geometry1;
                // Two polygons or two polylines keep their order; the sign is applied only if
                // either side is a polygon.
                polygonOverlap = m_geometry0 is Polygon || m_geometry1 is Polygon;
            }


            Envelope secondExtent = q.GetExtent();

            // Loops stop once the minimum reaches zero, since nothing can be closer than touching.
            double minSquareDistance = double.MaxValue;
            int sign = 0;

            Envelope ringExtent = new Envelope();
            Envelope p1Extent = new Envelope();
            Envelope q2Extent = new Envelope();
            Envelope segmentExtent = new Envelope();

            IList<CoordinateCollection> parts = p.Parts;
            IList<CoordinateCollection> parts2 = q.Parts;

            // iterate over all polygon's rings
            for (int i = 0, iCount = parts.Count; i < iCount && minSquareDistance > 0; i++)
            {
                CoordinateCollection ring = parts[i];
                ringExtent.Initialize(ring);
                // Whole rings whose extent is already farther than the best distance found are
                // skipped.
                if (ringExtent.GetSquareDistance(secondExtent) >= minSquareDistance)
                {
                    continue;
                }

                // iterate over all parts of the second geometry
                for (int j = 0, jCount = parts2.Count; j < jCount && minSquareDistance > 0; j++)
                {
                    CoordinateCollection partOfSecondGeometry = parts2[j];
                    p1Extent.Initialize(partOfSecondGeometry);
                    if (p1Extent.GetSquareDistance(ringExtent) >= minSquareDistance)
                    {
                        continue;
                    }


                    // work against each large ring segment, still accounting for polygon interiors
                    for (int ringSegmentIndex = 1, ringSegmentCount = ring.Count; ringSegmentIndex < ringSegmentCount && minSquareDistance > 0; ringSegmentIndex++)
                    {
                        // Segments are formed by consecutive coordinates; the closing segment is
                        // only included if the ring repeats its first coordinate.
                        Coordinate p1 = ring[ringSegmentIndex - 1];
                        Coordinate p2 = ring[ringSegmentIndex];

                        q2Extent.Initialize(p1, p2);
                        if (q2Extent.GetSquareDistance(p1Extent) >= minSquareDistance)
                        {
                            continue;
                        }

                        for (int partIndex = 1, partCount = partOfSecondGeometry.Count; partIndex < partCount && minSquareDistance > 0; partIndex++)
                        {
                            Coordinate q1 = partOfSecondGeometry[partIndex - 1];
                            Coordinate q2 = partOfSecondGeometry[partIndex];

                            segmentExtent.Initialize(q1, q2);
                            if (q2Extent.GetSquareDistance(segmentExtent) >= minSquareDistance)
                            {
                                continue;
                            }

                            double subDistance = AlgorithmLibrary.SquareDistance(p1, p2, q1, q2);
                            // The comparison uses magnitude, and the sign of the closest pair is
                            // kept for the final result.
                            if (Math.Abs(subDistance) < minSquareDistance)
                            {
                                minSquareDistance = Math.Abs(subDistance);
                                sign = Math.Sign(subDistance);
                            }
                        } // end of interation through edges of the second geometry
                    } // end of interation through edges of the polygon

                } // end of iteration through the parts of the second geometry

            } // iteration through ever ring in the polygon (either exterior or interior ones)

            // to distinguish positive and negative distances we needed to distinguish geometries
            // also the default sign that we use is "+" ( from the maximum value )
            // if one of the geometry is a polygon, then we have the ability to detect sign
            if (polygonOverlap)
            {
                return sign * minSquareDistance;
            }

            // Without a polygon the sign is dropped and the distance is never negative.
            return minSquareDistance;
        }

        private double ComputeDistancePointLine()
        {
            IGeometry p, q; // p - either polyline or polygon
            if (m_geometry0.Dimension > GeometryDimension.Zero)
            {
                p = m_geometry0;
                q = m_geometry1;
            }
            else
            {
                p = m_geometry1;
                q = m_geometry0;
            }
            Envelope secondExtent = q.GetExtent();
            // Inside or outside can only be decided when the segmented geometry is a polygon.
            bool polygonOverlap = p is Polygon;

            double minSquareDistance = double.MaxValue;
            bool inside = false;

            Envelope ringExtent = new Envelope();
            Envelope pExtent = new Envelope();

            IList<CoordinateCollection> parts = p.Parts;
            IList<CoordinateCollection> parts2 = q.Parts;

            // iterate for all rings of p
            for (int i = 0, iCount = parts.Count; i < iCount; i++)
            {
                CoordinateCollection ring = parts[i];
                ringExtent.Initialize(ring);
                // Unlike the line-line search, these loops have no stop at zero, so every ring is
                // scanned.
                if (ringExtent.GetSquareDistance(secondExtent) >= minSquareDistance)
                {
                    continue;
                }
                // iterate for all segments of ring of p
                for (int j = 1, jCount = ring.Count; j < jCount; j++)
                {
                    // create a segment
                    Coordinate q1 = ring[j - 1];
                    Coordinate q2 = ring[j];
                    pExtent.Initialize(q1, q2);
                    if (pExtent.GetSquareDistance(secondExtent) < minSquareDistance)
                    {
                        // iterate for all rings of the q
                        foreach (CoordinateCollection partOfSecondGeometry in parts2)
                        {
                            // iterate for all coordinates of q
                            for (int k = 0, kCount = partOfSecondGeometry.Count; k < kCount; k++)
                            {
                                // if calculated Distance between p and q is less than we found before - work with it
                                double subDistance = AlgorithmLibrary.SquareDistance(partOfSecondGeometry[k], q1, q2);
                                if (subDistance < minSquareDistance)
                                {
                                    minSquareDistance = subDistance;
                                    if (polygonOverlap)
                                    {
                                        // Inside is re-decided from the side of the nearest
                                        // segment each time a closer coordinate is found, so it
                                        // reflects only the final minimum.
                                        inside = AlgorithmLibrary.SideOfCoordinateAlongLine(q1, q2, partOfSecondGeometry[k]) == -1;
                                    }
                                }
                            } // end of iteration through coordinates of the q
                        } // end of iteration through rings of the q
                    }
                } // end of iteration through segments of the ring of the p
            } // end of iteration through rings of p

            // if shapes related to each other, that means that our point is in the polygon - return negative distance
            if (inside)
            {
                // The square is negated; ComputeDistance restores the sign after rooting.
                return -minSquareDistance;
            }
            return minSquareDistance;
        }

        private double ComputeDistancePointPoint()
        {
            // With empty parts this stays at double.MaxValue and is returned as its square root.
            double minSquareDistance = double.MaxValue;

            IList<CoordinateCollection> parts = m_geometry0.Parts;
            IList<CoordinateCollection> parts2 = m_geometry1.Parts;

            // iterate through all parts of p
            foreach (CoordinateCollection partOfFirstGeometry in parts)
            {
                // iterate through all coordinates of p
                for (int j = 0, jCount = partOfFirstGeometry.Count; j < jCount && minSquareDistance > 0; j++)
                {
                    Coordinate cf = partOfFirstGeometry[j];

                    // iterate through all parts of the q
                    foreach (CoordinateCollection partOfSecondGeometry in parts2)
                    {
                        // iterate through all coordinates of the q
                        for (int k = 0, kCount = partOfSecondGeometry.Count; k < kCount && minSquareDistance > 0; k++)
                        {
                            // if calculated distance between p and q is less than we found before - work with it
                            double subDistance = cf.SquareDistance(partOfSecondGeometry[k]);
                            // Point-point distances are never negative, so there is no sign to
                            // track.
                            minSquareDistance = Math.Min(subDistance, minSquareDistance);
                        } // end of iteration through coordinates of the q
                    } // end of iteration through parts of the q
                } // end of iteration through coordinates of p
            } // end of iteration through parts of p

            return minSquareDistance;
        }

        private IGeometry m_geometry0;
        private IGeometry m_geometry1;
    }

}
