/*
 * Converts between spherical Web Mercator meters and geographic degrees on a sphere of radius
 * 6378137 meters. Project turns a whole envelope into degrees, treating any envelope whose spatial
 * reference is not geographic as Mercator. The other methods convert single coordinates in either
 * direction.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    internal static class MercatorUtils
    {
        private static double degreesPerRadians = 180.0 / Math.PI; // 57.29577951308232
        private static double radiansPerDegrees = 0.017453292519943;
        private static int radius = 6378137;

        public static EnvelopeN Project(EnvelopeN ext)
        {
            // A geographic envelope is returned as the same instance. Otherwise the result of
            // RestUtils.Copy is converted, not ext itself.
            if (ext.SpatialReference is GeographicCoordinateSystem)
                return ext;
            EnvelopeN env = RestUtils.Copy<EnvelopeN>(ext);
            env.XMax = XToLongitude(env.XMax);
            env.XMin = XToLongitude(env.XMin);
            env.YMax = YToLatitude(env.YMax);
            env.YMin = YToLatitude(env.YMin);
            return env;
        }

        public static double XToLongitude(double x)
        {
            double rad = x / radius;
            double lon = RadiansToDegrees(rad);
            // Wraps longitude into [-180, 180). A point 200 degrees east gives floor(380/360) = 1
            // revolution, so the result is 200 - 360 = -160.
            double revolutions = Math.Floor((lon + 180.0) / 360.0);

            return lon - (revolutions * 360.0);
        }

        public static double LongitudeToX(double longitude)
        {
            return DegreesToRadians(longitude) * radius;
        }

        public static double YToLatitude(double y)
        {
            double r = 6378137;
            // Inverse Mercator: y = 0 gives π/2 - 2·atan(1) = 0 degrees, and as y grows the
            // latitude approaches 90 without reaching it.
            double rad = Math.PI / 2 - 2 * Math.Atan(Math.Exp(-1 * y / r));

            return RadiansToDegrees(rad);
        }

        public static double LatitudeToY(double latitude)
        {
            double rad = DegreesToRadians(latitude);
            return (radius / 2.0) * Math.Log((1.0 + Math.Sin(rad))
                / (1.0 - Math.Sin(rad)));
        }

        public static double RadiansToDegrees(double rad)
        {
            return rad * degreesPerRadians;
        }

        public static double DegreesToRadians(double degree)
        {
            return degree * radiansPerDegrees;
        }
    }
}
