// Stand-in for the GIS server's COM points and coordinate systems (by well-known id) that the map-cache code makes
// and reads: geographic systems (ids 4000-4999) with the default domain of -400 to 400 degrees, the web Mercator
// (a projected system of the Mercator projection, its domain the projection's square world), and unknown ones.
using System;

namespace ESRI.ArcGIS.Geometry
{
    public class PointClass : IPoint
    {
        public double X { get; set; }
        public double Y { get; set; }

        public void PutCoords(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public abstract class SpatialReferenceClass : ISpatialReference
    {
        public int Wkid { get; protected set; }
        public abstract string Name { get; }
        public abstract void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);

        public static ISpatialReference Create(int wkid)
        {
            if (wkid >= 4000 && wkid < 5000)
                return new GeographicCoordinateSystemClass { Wkid = wkid };
            if (wkid == 102100 || wkid == 102113 || wkid == 3857)
                return new WebMercatorClass { Wkid = wkid };
            return new UnknownCoordinateSystemClass { Wkid = wkid };
        }
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceClass, IGeographicCoordinateSystem
    {
        public override string Name { get { return Wkid == 4326 ? "GCS_WGS_1984" : "GCS_" + Wkid; } }

        public override void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = yMin = -400;
            xMax = yMax = 400;
        }
    }

    public class WebMercatorClass : SpatialReferenceClass, IProjectedCoordinateSystem, IProjection
    {
        private const double Half = 20037508.342789244;

        public override string Name { get { return "WGS_1984_Web_Mercator"; } }
        public IProjection Projection { get { return this; } }
        string IProjection.Name { get { return "Mercator"; } }

        public override void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = yMin = -Half;
            xMax = yMax = Half;
        }
    }

    public class UnknownCoordinateSystemClass : SpatialReferenceClass, IUnknownCoordinateSystem
    {
        public override string Name { get { return "Unknown"; } }

        public override void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = xMax = yMin = yMax = double.NaN;
        }
    }
}
