// Part of the stand-in for the GIS server's SOAP end points: the coordinate systems the stand-in knows, by
// well-known id: geographic WGS 1984 and the web Mercator of the tile caches, and the projection between them.
using System;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// Builds SOAP spatial references from well-known ids, sorted into geographic, projected or
    /// unknown by id range, with WKT text set only for id 4326 and the web Mercator ids. It also
    /// projects points and shapes between 4326 and web Mercator using spherical Mercator formulas,
    /// clamping latitude so the poles stay finite.
    /// </summary>
    internal static class SpatialReferences
    {
        private const double Radius = 6378137.0;
        private const string Wgs84 = "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
        private const string WebMercator = "PROJCS[\"WGS_1984_Web_Mercator\",GEOGCS[\"GCS_WGS_1984_Major_Auxiliary_Sphere\",DATUM[\"D_WGS_1984_Major_Auxiliary_Sphere\",SPHEROID[\"WGS_1984_Major_Auxiliary_Sphere\",6378137.0,0.0]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Mercator_1SP\"],PARAMETER[\"False_Easting\",0.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",0.0],PARAMETER[\"Scale_Factor\",1.0],UNIT[\"Meter\",1.0]]";

        public static bool IsWebMercator(int wkid)
        {
            return wkid == 102100 || wkid == 102113 || wkid == 3857 || wkid == 900913;
        }

        public static SpatialReference Create(int wkid)
        {
            SpatialReference sr;
            if (ProjectionEngineCodeRanges.IsGeographic(wkid))
                sr = new GeographicCoordinateSystem { WKT = wkid == 4326 ? Wgs84 : null };
            else if (ProjectionEngineCodeRanges.IsProjected(wkid) || IsWebMercator(wkid))
                sr = new ProjectedCoordinateSystem { WKT = IsWebMercator(wkid) ? WebMercator : null };
            else
                sr = new UnknownCoordinateSystem();
            sr.WKID = wkid;
            sr.WKIDSpecified = true;
            return sr;
        }

        /// <summary>The well-known id of a spatial reference, or the default when it has none.</summary>
        public static int WkidOf(SpatialReference sr, int otherwise)
        {
            return sr != null && sr.WKIDSpecified && sr.WKID > 0 ? sr.WKID : otherwise;
        }

        /// <summary>Projects a coordinate pair; only geographic WGS 1984 and web Mercator are known.</summary>
        public static double[] Project(double[] xy, int from, int to)
        {
            if (from == to || (IsWebMercator(from) && IsWebMercator(to)))
                return xy;
            if (from == 4326 && IsWebMercator(to))
            {
                double lat = Math.Max(-85.0511287798, Math.Min(85.0511287798, xy[1]));
                return new[] { Radius * xy[0] * Math.PI / 180, Radius * Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360)) };
            }
            if (IsWebMercator(from) && to == 4326)
                return new[] { xy[0] / Radius * 180 / Math.PI, (2 * Math.Atan(Math.Exp(xy[1] / Radius)) - Math.PI / 2) * 180 / Math.PI };
            throw new NotSupportedException("The GIS server cannot project from " + from + " to " + to + ".");
        }

        public static Shape Project(Shape shape, int from, int to)
        {
            if (from == to)
                return shape;
            Shape projected = new Shape { Kind = shape.Kind };
            foreach (var part in shape.Parts)
                projected.Parts.Add(part.ConvertAll(p => Project(p, from, to)));
            return projected;
        }
    }
}
