/*
 * Turns a direction vector into a quadrant number counted counterclockwise: 0 when dx and dy are
 * both non-negative, 1 for negative dx, 2 for both negative, 3 for negative dy only; the
 * coordinate overload passes c1 minus c0.
 */
using System;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
    static class QuadrantLocator
    {
        public static int ComputeQuadrantLocation(double dx, double dy)
        {
            // A zero vector has no direction, so it throws instead of choosing a quadrant.
            if (dx == 0.0 && dy == 0.0)
            {
                throw new ArgumentException(string.Format(Resources.ArgumentException_CannotComputeQuadrant, dx, dy));
            }
            if (dx >= 0.0)
            {
                if (dy >= 0.0)
                    return 0;
                return 3;
            }
            if (dy >= 0.0)
                return 1;
            return 2;
        }
        public static int ComputeQuadrantLocation(Coordinate c0, Coordinate c1)
        {
            double dx = c1.X - c0.X;
            double dy = c1.Y - c0.Y;

            return ComputeQuadrantLocation(dx, dy);
        }
    }
}
