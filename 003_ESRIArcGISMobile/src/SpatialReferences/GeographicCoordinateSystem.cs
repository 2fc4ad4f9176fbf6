using System;

namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    /// <summary>
    /// Object that defines GeographicCoordinateSystem.
    /// </summary>
    public class GeographicCoordinateSystem : SpatialReference
    {
#region private fields

        /// <summary>
        /// Well-known text for WGS 1984: semi-major axis in meters, inverse flattening, Greenwich
        /// prime meridian, and angular unit in radians per degree (pi / 180).
        /// </summary>
        private const string c_wgs1984String =
            "GEOGCS[\"GCS_WGS_1984\"," +
            "DATUM[\"D_WGS_1984\"," +
            "SPHEROID[\"WGS_1984\",6378137.0,298.257223563]]," +
            "PRIMEM[\"Greenwich\",0.0]," +
            "UNIT[\"Degree\",0.0174532925199433]]";

#endregion

#region constructors

        /// <summary>
        /// Constructor. Constructs the GeographicCoordinateSystem object from the given handle and coordinate system string.
        /// </summary>
        /// <param name="coordSysHandle">Handle to the coordinate system</param>
        /// <param name="coordinateSystemString">Coord sys string</param>
        internal GeographicCoordinateSystem(IntPtr coordSysHandle, String coordinateSystemString)
            :
                base(coordSysHandle, coordinateSystemString)
        {
        }

#endregion

#region public static methods

        /// <summary>
        /// Gets the WGS 84 coordinate system string.
        /// </summary>
        public static String Wgs1984String
        {
            // Returns the same constant text on every call, so callers can compare or reuse it
            // without building a coordinate system handle.
            get { return c_wgs1984String; }
        }

#endregion
    }
}
