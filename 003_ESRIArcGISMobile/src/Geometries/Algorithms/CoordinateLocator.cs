/*
 * Classifies a coordinate as Interior, Boundary or Exterior relative to another geometry.
 * RelateToGeometry walks each part of that geometry, sending polyline paths to RelateToLineString
 * and polygon or envelope rings to RelateToRing, both of which rely on AlgorithmLibrary tests. It
 * tallies how many parts place the coordinate on their boundary and whether the parts put it
 * inside. GeometryGraph.IsInBoundary then turns that tally into a Boundary answer before the
 * method falls back to Interior or Exterior.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
    internal class CoordinateLocator
    {
        /// <summary>
        /// The private constructor keeps the class from being created outside itself; it is used
        /// only through its static members.
        /// </summary>
        private CoordinateLocator()
        {
        }

        public static TopologyLocation RelateToGeometry(Coordinate coordinate, IGeometry otherGeometry)
        {
            // An empty geometry has no parts to test, so any coordinate is Exterior to it.
            if (otherGeometry.IsEmpty) return TopologyLocation.Exterior;
            
            bool isBluntlyInside = false;
            // Counts the parts whose boundary touches the coordinate; a coordinate shared by
            // several endpoints or rings can push this above one.
            int boundaryIntersectionCount = 0;
            
            IList<CoordinateCollection> parts = otherGeometry.Parts;
            switch (otherGeometry.GeometryType)
            {
                case GeometryType.Polyline:
                    for (int i=0, num=parts.Count; i<num; i++)
                    {
                        TopologyLocation lineStringLocation = RelateToLineString(coordinate, parts[i]);
                        switch (lineStringLocation)
                        {
                            case TopologyLocation.Interior:
                                isBluntlyInside = true;
                                break;
                            case TopologyLocation.Boundary:
                                boundaryIntersectionCount++;
                                break;
                        }
                    }
                    break;

                case GeometryType.Polygon:
                case GeometryType.Envelope:
                    // Starts at the ring count and drops one for each hole and one for each ring
                    // that reports Exterior. Example with one shell and one hole whose IsAShell is
                    // false: a point in the shell but outside the hole gives 2-1=1 (inside); a
                    // point in the hole gives 2-1-1=0; a point outside the shell gives 2-1-1=0.
                    int closedRingCount = parts.Count;
                    for (int i=0, num=parts.Count; i<num; i++)
                    {
                        if (parts[i].IsAHole)
                        {
                            closedRingCount--;
                        }

                        TopologyLocation closedRingLocation = RelateToRing(coordinate, parts[i]);
                        switch (closedRingLocation)
                        {
                            case TopologyLocation.Boundary:
                                boundaryIntersectionCount++;
                                break;
                            case TopologyLocation.Exterior:
                                closedRingCount--;
                                break;
                        }
                    }
                    isBluntlyInside = closedRingCount == 1;
                    break;
            }

            // Boundary is tested first, so a coordinate that touches a boundary is not reported as
            // Interior by the checks below.
            if (GeometryGraph.IsInBoundary(boundaryIntersectionCount))
            {
                return TopologyLocation.Boundary;
            }
            // A nonzero tally that IsInBoundary rejects still puts the coordinate on the geometry,
            // so it counts as Interior.
            if (boundaryIntersectionCount > 0 || isBluntlyInside)
            {
                return TopologyLocation.Interior;
            }
            return TopologyLocation.Exterior;
        }

        /// <summary>
        /// The endpoints of an open path form its boundary; any other point on its segments is
        /// interior.
        /// </summary>
        private static TopologyLocation RelateToLineString(Coordinate coordinate, CoordinateCollection coordinates)
        {
            // if coordinate is one of the endpoints of line string, then it's location is Boundary
            if (coordinate.Equals(coordinates[0]) || coordinate.Equals(coordinates[coordinates.LastIndex])) return TopologyLocation.Boundary;
            if (AlgorithmLibrary.IsCoordinateOnLineString(coordinate, coordinates)) return TopologyLocation.Interior;
            return TopologyLocation.Exterior;
        }

        private static TopologyLocation RelateToRing(Coordinate coordinate, CoordinateCollection coordinates)
        {
            // Vertices and edges are checked before the containment test, so a coordinate on the
            // ring line is never classed as inside or outside the ring.
            if (AlgorithmLibrary.IsCoordinateOnVertex(coordinate, coordinates)) return TopologyLocation.Boundary;
            
            if (AlgorithmLibrary.IsCoordinateOnLineString(coordinate, coordinates)) return TopologyLocation.Boundary;
            
            bool isCoordinateInRing = AlgorithmLibrary.IsCoordinateInRing(coordinate, coordinates);
            if (isCoordinateInRing)
            {
                // Inside a shell is inside the polygon, but inside a hole is outside it. Outside a
                // hole is reported as Interior, so the hole does not lower the ring count in
                // RelateToGeometry.
                return coordinates.IsAShell
                    ? TopologyLocation.Interior
                    : TopologyLocation.Exterior;
            }
            return coordinates.IsAShell
                ? TopologyLocation.Exterior
                : TopologyLocation.Interior;
        }
    }
}
