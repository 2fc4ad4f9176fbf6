using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Reflection;

namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    /// <summary>
    /// Class responsible for getting measuring unit information for a SpatialReference
    /// </summary>
    /// <remarks>
    /// <para>Unit has the <see cref="UnitName">name</see> of the unit, a conversion <see cref="Factor">factor</see> to meters, 
    /// a flag <see cref="IsAngular">indicating</see> whether it is linear or angular, and a 
    /// <see cref="SemiAxis">semi-axis</see> value used to convert between angular and linear values.</para>
    /// <para>Users can get a list of available Units from the SpatialReference class.</para>
    /// <para>The Unit object is environment dependent and can not be serialized.</para>
    /// </remarks>
    /// <example>The following C# sample shows how to get the unit information:
    /// <code>
    /// static void QueryUnits()
    /// {
    ///     Console.WriteLine("Will write the name of the units:");
    /// 
    ///     try
    ///     {
    ///         // Loop through units from "Unknown" to "Kilometers".
    ///         foreach (Unit unit in Unit.Units)
    ///         {
    ///             // Write the name of the current Unit object
    ///             Console.WriteLine("(" + unit.UnitName + ") is an " + (unit.IsAngular ? "Angular" : "Linear") + " unit");
    ///         }
    ///     }
    ///     catch (Exception e)
    ///     {
    ///         Console.WriteLine("Unhandled exception '" + e.Message + "'");
    ///     }
    /// }
    /// </code>
    /// </example>
    public sealed class Unit : IEquatable<Unit>, IDisposable
    {

        /// <summary>
        /// Each member's numeric value is used as an index into Units, so a member's position in
        /// the list must equal its value. Adding or reordering members shifts every static accessor
        /// below.
        /// </summary>
        internal enum UnitTypes
        {
            Unknown,
            Wgs84Degrees,
            Inches,
            Feet,
            Yards,
            Miles,
            NauticalMiles,
            Millimeters,
            Centimeters,
            Meters,
            Kilometers

        }

        /// <summary>
        /// Built on first access to Units and then shared by every caller.
        /// </summary>
        private static UnitCollection m_unitCollection;

        private IntPtr m_unitHandle = IntPtr.Zero;

        /// <summary>
        /// True only when this instance created its native unit. Handles taken from a
        /// SpatialReference are never deleted by Dispose.
        /// </summary>
        private bool m_releaseUnitHandle;
        private bool m_angular;
        private string m_unitName;
        private double m_semiAxis;


        /// <overloads>Initializes an instance of the ESRI.ArcGIS.Mobile.SpatialReference.Unit class.</overloads>

        /// <summary>
        /// Constructs an instance of the ESRI.ArcGIS.Mobile.SpatialReference.Unit class.
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <seealso cref="SpatialReferences.SpatialReference.UnitList"/>
        internal Unit(SpatialReference spatialReference)
        {

            // The handle comes from the spatial reference and m_releaseUnitHandle stays false, so
            // this Unit does not delete it.
            m_unitHandle = ProjectionCoreApi.GetUnit(spatialReference.NativeHandle);
            // The unit is angular exactly when the spatial reference is geographic.
            m_angular = ProjectionCoreApi.IsGeoCoordSys(spatialReference.NativeHandle) != 0;

            m_semiAxis = spatialReference.SemiAxis;

        }

        /// <summary>
        /// Every unit built here creates, and therefore owns, its native handle.
        /// </summary>
        internal Unit(UnitTypes type)
        {
            m_releaseUnitHandle = true;

            switch (type)
            {
                case UnitTypes.Wgs84Degrees:
                    // The factor is radians per degree (pi / 180) and the semi-axis is the WGS84
                    // semi-major axis in meters. One degree therefore converts to about 111319.49
                    // m.
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Degree", 0.017453292519943295);
                    m_angular = true;
                    m_semiAxis = 6378137;
                    break;
                case UnitTypes.Inches:
                    // Linear factors are meters per unit: 0.0254 means 1 inch = 0.0254 m.
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Inch", 0.0254);
                    break;
                case UnitTypes.Feet:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Foot", 0.3048);
                    break;
                case UnitTypes.Yards:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Yard", 0.9144);
                    break;
                case UnitTypes.Miles:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Mile", 1609.344);
                    break;
                case UnitTypes.NauticalMiles:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Nautical_Mile", 1852.0);
                    break;
                case UnitTypes.Millimeters:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Millimeter", 0.001);
                    break;
                case UnitTypes.Centimeters:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Centimeter", 0.01);
                    break;
                case UnitTypes.Meters:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Meter", 1);
                    break;
                case UnitTypes.Kilometers:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Kilometer", 1000);
                    break;
                // Unknown uses factor 1, so conversions treat it like meters.
                default:
                    m_unitHandle = ProjectionCoreApi.CreatUnit("Unknown", 1);
                    break;

            }
        }

        /// <summary>
        /// Constructs an instance of the ESRI.ArcGIS.Mobile.SpatialReference.Unit class.
        /// </summary>
        /// <param name="semiAxis">The semi-major axis length for this angular unit of measurment in meters</param>
        /// <seealso cref="Unit.SemiAxis"/>
        public Unit(double semiAxis)
        {
            // Always a degree-based angular unit. Only the radius used for arc length comes from
            // the caller.
            m_angular = true;
            m_releaseUnitHandle = true;
            m_unitHandle = ProjectionCoreApi.CreatUnit("Degree", 0.017453292519943295);
            m_semiAxis = semiAxis;
        }

        /// <summary>
        /// Destructor for Unit
        /// </summary>
        /// <remarks>
        /// This is a back stop, normally the Dispose method should be called.</remarks>
        ~Unit()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            this.Dispose();
        }

        /// <summary>
        /// A readonly collection of default <see cref="Unit">Units</see> defined by the ESRI.ArcGIS.Mobile SDK.
        /// </summary>
        /// <value>An IList instance.</value>
        public static IList<Unit> Units
        {
            get
            {
                if (m_unitCollection == null)
                {
                    m_unitCollection = new UnitCollection();
                }

                return m_unitCollection;

            }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// a Geographic coordinate system with degree units based on the WGS84 spheroid.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Wgs84DecimalDegrees
        {
            // The enum value is the list index. See UnitTypes.
            get { return Units[(int)UnitTypes.Wgs84Degrees]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Inches units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Inches
        {
            get { return Units[(int)UnitTypes.Inches]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Feet units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Feet
        {
            get { return Units[(int)UnitTypes.Feet]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Yards units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Yards
        {
            get { return Units[(int)UnitTypes.Yards]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Miles units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Miles
        {
            get { return Units[(int)UnitTypes.Miles]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Nautical miles units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit NauticalMiles
        {
            get { return Units[(int)UnitTypes.NauticalMiles]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Millimeters units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Millimeters
        {
            get { return Units[(int)UnitTypes.Millimeters]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Centimeters units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Centimeters
        {
            get { return Units[(int)UnitTypes.Centimeters]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to
        /// the Meters units in Projected coordinate systems.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Meters
        {
            get { return Units[(int)UnitTypes.Meters]; }
        }

        /// <summary>
        /// A convenient reference to the Unit objects corresponding to the Kilometers projected and geographic units.
        /// </summary>
        /// <value>A Unit</value>
        public static Unit Kilometers
        {
            get { return Units[(int)UnitTypes.Kilometers]; }
        }

        /// <summary>
        /// A convenient reference to the "Unknown" unit object.
        /// </summary>
        /// <value>A Unit</value>
        /// <remarks>Spatial Reference implement this Unit to identify an unknown linear or angular units of measure.</remarks>
        public static Unit Unknown
        {
            get { return Units[(int)UnitTypes.Unknown]; }
        }

        /// <summary>
        /// This is IntPtr.Zero after Dispose.
        /// </summary>
        internal IntPtr NativeHandle
        {
            get { return m_unitHandle; }

        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the ESRI.ArcGIS.Mobile.SpatialReference.Unit. 
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the ESRI.ArcGIS.Mobile.SpatialReference.Unit. </returns>
        public override string ToString()
        {
            return UnitName;
        }

        /// <overloads>Gets a descriptive piece of data.</overloads>

        /// <summary>
        /// A flag indicating an angular unit value.
        /// </summary>
        /// <value><see langword="true"/> If the value of the unit denotes angular measurements, otherwise <see langword="false"/>.</value>
        public bool IsAngular
        {
            get
            {
                return m_angular;
            }
        }

        /// <summary>
        /// The length of the semi-major axis of this angular unit of measurement in meters.
        /// </summary>
        /// <value>The number of meters as a double.</value>
        /// <remarks>This angular to linear conversion factor is not standard.</remarks>
        internal double SemiAxis
        {
            get { return m_semiAxis; }
        }

        /// <summary>
        /// Gets the name of the Unit.
        /// </summary>
        /// <value>A <see cref="System.String"/> containing the name of the current unit.</value>
        /// <seealso cref="Unit.Units">Units</seealso>
        /// <example>The following C# statements illustrate accessing the name of a unit.
        /// <code language="none"> Console.Write("The name of the current unit is: " + MapUnit.UnitName);</code>
        /// </example>
        public string UnitName
        {
            get
            {
                // The name is cached after the first native lookup. A null or empty result is
                // looked up again on each access.
                if (string.IsNullOrEmpty(m_unitName))
                {
                    StringBuilder buf = new StringBuilder(64);
                    ProjectionCoreApi.GetUnitName(this.NativeHandle, buf);
                    m_unitName = buf.ToString();
                }

                return m_unitName;
            }
        }

        /// <summary>
        /// The conversion factor of this unit.
        /// </summary>
        /// <value>A double.</value>
        public double Factor
        {
            get
            {
                // The factor is read from native code on every call and is not cached. It stays
                // 0.0 if the call does not write it.
                double factor = 0.0;
                ProjectionCoreApi.GetUnitFactor(this.NativeHandle, ref factor);
                return factor;
            }
        }


        internal double InchUnitFactor
        {
            // The number of inches in one of this unit, e.g. 12 for Feet.
            get { return FromUnitToUnit(1, this, Unit.Inches); }

        }

        /// <summary>
        /// Converts a value from one unit of length into another unit of length. Units can be linear or angular.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="sourceUnit">The original unit.</param>
        /// <param name="targetUnit">The new unit.</param>
        /// <returns>A new converted unit value.</returns>
        public static double FromUnitToUnit(double value, Unit sourceUnit, Unit targetUnit)
        {
            if (sourceUnit == null)
            {
                throw new ArgumentNullException("sourceUnit");
            }


            // Equal units skip the meter round trip, so the value comes back unchanged.
            if (sourceUnit.Equals(targetUnit))
            {
                return value;
            }

            // Conversion always goes through meters. For example, 2 miles becomes 3218.688 m, and
            // 3218.688 / 0.3048 = 10560 feet.
            return FromMeterToUnit(FromUnitToMeter(value, sourceUnit), targetUnit);

        }

        /// <summary>
        /// Converts unit of length into another unit of length. Units can be linear or angular.
        /// </summary>
        /// <param name="squareValue">The square value to be converted.</param>
        /// <param name="sourceUnit">The original unit.</param>
        /// <param name="targetUnit">The new unit.</param>
        /// <returns>A new converted unit value.</returns>
        public static double FromSquareUnitToSquareUnit(double squareValue, Unit sourceUnit, Unit targetUnit)
        {
            if (sourceUnit == null)
            {
                throw new System.ArgumentNullException("sourceUnit");
            }

            // Negative areas are rejected because the square root below would be NaN.
            if (squareValue < 0)
            {
                throw new System.ArgumentOutOfRangeException("squareValue");
            }

            // Equal units return the area unchanged.
            if (sourceUnit.Equals(targetUnit))
            {
                return squareValue;
            }

            //First take sqrt the value and convert it back to the linear value. After that convert it to the target unit and then square it.
            double value = System.Math.Sqrt(squareValue);

            // For example, 1 square kilometer gives a side of 1 km = 1000 m = 3280.84 ft, which
            // squared is about 10763910 square feet.
            double newValue = Unit.FromMeterToUnit(FromUnitToMeter(value,sourceUnit), targetUnit);

            return newValue * newValue;
        }
        private static double FromAngularUnitToMeter(double value, Unit unit)
        {
            // Factor turns the angle into radians, and multiplying by the radius gives arc length:
            // 1 degree * 0.0174533 * 6378137 is about 111319.49 m.
            return value * unit.Factor * unit.SemiAxis;
        }

        /// <summary>
        /// Angular units need SemiAxis to reach meters. Linear units only need Factor.
        /// </summary>
        private static double FromUnitToMeter(double value, Unit unit)
        {
            if (unit.IsAngular)
            {
                return FromAngularUnitToMeter(value, unit);
            }
            else
            {
                return value * unit.Factor;
            }

        }

        private static double FromMeterToAngularUnit(double meters, Unit unit)
        {
            // This is the inverse of FromAngularUnitToMeter: 111319.49 m gives about 1 degree on
            // WGS84.
            return meters / unit.Factor / unit.SemiAxis;
        }

        private static double FromMeterToUnit(double meters, Unit unit)
        {
            if (unit.IsAngular)
            {
                return FromMeterToAngularUnit(meters, unit);

            }
            else
            {
                return meters / unit.Factor;
            }
        }

        /// <summary>
        /// Returns the hash code for this Unit.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            return m_angular.GetHashCode();
        }


        /// <summary>
        /// Tests whether this Unit is equal to another Unit.
        /// </summary>
        /// <param name="a">First object.</param>
        /// <param name="b">Second object.</param>
        /// <returns>true, if are equal, false otherwise.</returns>
        public static bool operator ==(Unit a, Unit b)
        {
            // This also covers both operands being null.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (object.ReferenceEquals(a, null) ||
                object.ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }

        /// <summary>
        /// Tests whether this Unit is not equal to another Unit.
        /// </summary>
        /// <param name="a">First object.</param>
        /// <param name="b">Second input object.</param>
        /// <returns>true, if not equal, false otherwise.</returns>
        public static bool operator !=(Unit a, Unit b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The Unit to compare with the current Unit.</param>
        /// <returns>true, if are the same, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            {
                return false;
            }

            // A non-Unit object becomes null here, and Equals(Unit) returns false for it.
            Unit a = obj as Unit;
            return this.Equals(a);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The Unit to compare with the current Unit.</param>
        /// <returns>true, if are the same, false otherwise.</returns>
        public bool Equals(Unit other)
        {
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            // Units are equal when angularity and factor match, whatever their names or handles.
            // Unknown and Meters (both linear, factor 1) compare equal.
            if (this.IsAngular != other.IsAngular)
            {
                return false;
            }
            // This is an exact double comparison of factors read fresh from native code.
            if (this.Factor != other.Factor)
            {
                return false;
            }

            return true;
        }
        #region IDisposable Members

        private bool m_disposed;

        /// <overloads>Releases unmanaged resources used by this class.</overloads>

        /// <summary>
        /// Releases unmanaged resources used by this class.
        /// </summary>
        /// <remarks>Implements the dispose pattern.</remarks>
        public void Dispose()
        {
            // Dispose can run from both an explicit call and the finalizer. The flag makes the
            // second call a no-op.
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;

            // Only handles this instance created are deleted. Handles from a SpatialReference
            // belong to it.
            if (m_unitHandle != IntPtr.Zero && m_releaseUnitHandle)
            {
                ProjectionCoreApi.DeleteUnit(m_unitHandle);
            }

            // After this, NativeHandle is zero for any later UnitName or Factor call.
            m_unitHandle = IntPtr.Zero;

            GC.SuppressFinalize(this); // Suppress finalize because we don't want it called when Dispose is called.
        }
        #endregion




        /// <summary>
        /// Builds one Unit per UnitTypes member. These instances are shared through Units, so
        /// disposing one releases its handle for every caller.
        /// </summary>
        private class UnitCollection : List<Unit>
        {
            public UnitCollection()
            {
                Type type = typeof(UnitTypes);
                FieldInfo[] fields = type.GetFields();

                foreach (FieldInfo fi in fields)
                {
                    // An enum's GetFields also returns the non-static instance field holding the
                    // value. This filter keeps only the named members.
                    if (fi.IsPublic && fi.IsStatic)
                    {
                        UnitTypes ut = (UnitTypes)fi.GetValue(null);
                        this.Add(new Unit(ut));
                    }
                }

            }
        }

    }
}
