using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Defines common properties and methods to communicate with a Gps device.for Mobile
    /// </summary>
    [DesignerCategory("code")]
    public abstract class GpsConnection : Component
    {
        public event System.EventHandler GpsChanged;
        public event System.EventHandler GpsClosed;
        public event System.EventHandler GpsClosing;
        public event System.EventHandler GpsOpened;
        public event System.EventHandler<GpsErrorEventArgs> GpsError;

        GpsFixStatus m_fixStatus;
        double m_latitude;
        double m_longitude;
        double m_course;
        double m_courseMagnetic;
        DateTime m_dateTime;
        double m_speed;
        int m_fixsatelliteCount;

        double m_altitude;
        double m_geoidHeight;

        double m_pdop;
        double m_hdop;
        double m_vdop;

        List<Satellite> m_satellites;
        ReadOnlyCollection<Satellite> m_roSatellites;

        GpsChangeType m_gpsChangeType;

        /// <summary>
        /// Gets if this GpsConnection is open.
        /// </summary>
        public abstract bool IsOpen { get; }

        /// <summary>
        /// Opens this GpsConnection.
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// Initializes a new instance of the GpsConnection.
        /// </summary>
        protected GpsConnection()
        {
            // Fields must start in the "no data" state (NaN, MinValue, 0, Invalid) before any
            // sentence is parsed, so the constructor runs the same reset as Close.
            ResetProperties();
        }
        /// <summary>
        /// Resets the property values of the GpsConnection.
        /// </summary>
        protected void ResetProperties()
        {
            m_gpsChangeType = GpsChangeType.NoChange;

            m_fixStatus = GpsFixStatus.Invalid;
            m_latitude = double.NaN;
            m_longitude = double.NaN;
            m_course = double.NaN;
            m_courseMagnetic = double.NaN;
            m_dateTime = DateTime.MinValue;
            m_speed = double.NaN;

            m_altitude = double.NaN;
            m_geoidHeight = double.NaN;

            m_pdop = double.NaN;
            m_hdop = double.NaN;
            m_vdop = double.NaN;

            m_fixsatelliteCount = 0;

            // The satellite list always holds exactly 12 entries, so callers can index 0 to 11
            // without checking Count. Each reset builds a new list rather than clearing the old
            // one.
            m_satellites = new List<Satellite>(12);
            for (int i = 0; i < 12; i++)
            {
                m_satellites.Add(new Satellite());
            }

            // The read-only wrapper is rebuilt with the list. A collection obtained from
            // Satellites before a reset keeps showing the old entries and not the new ones.
            m_roSatellites = new ReadOnlyCollection<Satellite>(m_satellites);
        }

        /// <summary>
        /// Gets the status of this GpsConnection.
        /// </summary>
        /// <remarks><para> the value of this property indicates which NMEA sentence was the most recently updated. If the value of this property was changed the GpsChanged event is raised.</para></remarks>
        public GpsChangeType GpsChangeType
        {
            get { return m_gpsChangeType; }
            protected set { m_gpsChangeType = value; }
        }
        /// <summary>
        /// Gets the fix status of this GpsConnection.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new GGA or GSA sentences are parsed. If the value of this property was changed the GpsChanged event is raised.</para></remarks>
        public GpsFixStatus FixStatus { get { return m_fixStatus; } protected set { m_fixStatus = value; } }
        /// <summary>
        /// Gets the latitude of this GpsConnection. Latitude values increasing positively toward to the north pole and negatively toward the south pole.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new RMC, GGA, GLL sentences are parsed. If the value of this property was changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid latitude data this property is assigned to Double.NaN. If Longitude is not NaN check Latitude.</para>
        /// </remarks>
        public double Latitude { get { return m_latitude; } protected set { m_latitude = value; } }
        /// <summary>
        /// Gets the longitude of this GpsReciever. Longitude values increasing positively toward to the east pole, and increasing negatively toward the west pole.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new RMC, GGA, GLL sentences are parsed. If the value of this property was changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid longitude data this property is assigned to Double.NaN. If Latitude is not NaN check Longitude</para>
        /// </remarks>
        public double Longitude { get { return m_longitude; } protected set { m_longitude = value; } }
        /// <summary>
        /// Gets the course made good (track made good in the North Lateral plane of the navigational coordinate system) in degrees true.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new RMC or VTG sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN.</para>
        /// </remarks>
        public double Course { get { return m_course; } protected set { m_course = value; } }
        /// <summary>
        /// Gets the course made good (track made good in the North Lateral plane of the navigational coordinate system) in degrees MorthMagnetic.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new VTG sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data double.nan</para>
        /// </remarks>
        public double CourseMagnetic { get { return m_courseMagnetic; } protected set { m_courseMagnetic = value; } }
        /// <summary>
        /// Gets the UTC data time.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new RMC, GLL sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to DateTime.MinValue.</para>
        /// </remarks>
        public DateTime DateTime { get { return m_dateTime; } protected set { m_dateTime = value; } }
        /// <summary>
        /// Gets the speed of this GpsConnection over ground in knots.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new RMC or VTG sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN.</para></remarks>
        public double Speed { get { return m_speed; } protected set { m_speed = value; } }
        /// <summary>
        /// Gets the number of satellites which were used to generate the latest fix.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new GGA sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to 0.</para></remarks>
        public int FixSatelliteCount { get { return m_fixsatelliteCount; } protected set { m_fixsatelliteCount = value; } }
        /// <summary>
        /// Gets the altitude above mean sea level in meters.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new GGA sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN.</para></remarks>
        public double Altitude { get { return m_altitude; } protected set { m_altitude = value; } }
        /// <summary>
        /// Gets the difference between the WGS-84 earth ellipsoid and mean-sea-level geoid.
        /// <para>Meters  Mean-Sea-Level geoid is &lt; WGS-84 earth ellipsoid</para>
        /// <para>Meters  Mean-Sea-Level geoid is &gt; WGS-84 earth ellipsoid</para>
        /// <para>Mean-Sea-Level Altim alt + (-geoidHeight)</para>
        /// <para>WGSh-84  Altim alt + (-(-geoidHeight))</para>
        ///</summary>
        /// <remarks><para> the value of this property is updated whenever new GGA sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN.</para></remarks>
        public double GeoidHeight { get { return m_geoidHeight; } protected set { m_geoidHeight = value; } }
        /// <summary>
        /// Gets the position (spherical coordinate) dilution of precision.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new GSA sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN</para></remarks>
        public double PositionDilutionOfPrecision { get { return m_pdop; } protected set { m_pdop = value; } }
        /// <summary>
        /// Gets the horizontal (2D) dilution of precision.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new GSA sentences are parsed. If the value of this property is changed the GpsChanged event is raised.</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN</para></remarks>
        public double HorizontalDilutionOfPrecision { get { return m_hdop; } protected set { m_hdop = value; } }
        /// <summary>
        /// Gets the vertical (3D) dilution of precision.
        /// </summary>
        /// <remarks><para> the value of this property is updated whenever new GSA sentences are parsed. If the value of this property is changed the GpsChanged event is raised</para>
        /// <para>If there is no valid data this property is assigned to Double.NaN</para>
        /// </remarks>
        public double VerticalDilutionOfPrecision { get { return m_vdop; } protected set { m_vdop = value; } }
        /// <summary>
        /// Gets a read only statellite list.
        /// </summary>
        /// <remarks><para>the value of this property is updated whenever new GSA and GSV sentences are parsed.</para>
        /// </remarks>
        public IList<Satellite> Satellites
        {
            get
            {
                return m_roSatellites;
            }
        }
        /// <summary>
        /// Gets if the library is in design mode.
        /// </summary>
        internal bool DesignMode
        {
            get
            {
                // Always false here, so code that tests DesignMode inside the library never takes
                // a design-time path.
                return false;
            }
        }

        /// <summary>
        /// Closes this GpsConnection.
        /// </summary>
        public virtual void Close()
        {
            // Closing only resets the cached fix data. Subclasses that own a port or stream
            // override this method to release it and should call the base.
            ResetProperties();
        }
        /// <summary>
        /// Releases the unmanaged resources used by the GpsConnection and optionally disposes of the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base.Dispose runs even when Close throws, so the
            // component is still removed from its container.
            try
            {
                if (disposing)
                {
                    // Close is called only on explicit disposal. During finalization, other
                    // managed objects may already be gone.
                    Close();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Raises the GpsChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected void RaiseGpsChanged(System.EventArgs e)
        {
            // When no handler is attached, the event field is null, so this check is needed to
            // avoid a NullReferenceException.
            if (GpsChanged != null)
            {
                GpsChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the GpsClosed event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected void RaiseGpsClosed(System.EventArgs e)
        {
            if (GpsClosed != null)
            {
                GpsClosed(this, e);
            }
        }
        /// <summary>
        /// Raises the GpsClosing event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected void RaiseGpsClosing(System.EventArgs e)
        {
            if (GpsClosing != null)
            {
                GpsClosing(this, e);
            }
        }
        /// <summary>
        /// Raises the GpsOpened event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected void RaiseGpsOpened(System.EventArgs e)
        {
            if (GpsOpened != null)
            {
                GpsOpened(this, e);
            }
        }
        /// <summary>
        /// Raises the GpsError event.
        /// </summary>
        protected void RaiseGpsError(Exception ex)
        {
            if (GpsError != null)
            {
                // Handlers receive the exception wrapped in the event args. Nothing is thrown
                // here, so an error is reported only if someone subscribes.
                GpsError(this, new GpsErrorEventArgs(ex));
            }
        }
        /// <summary>
        /// Gets the degree minute second representation for Longitude in string.
        /// </summary>
        public string LongitudeToDegreeMinutesSeconds
        {
            get
            {
                // NaN means no valid fix. Callers get an empty string rather than a formatted
                // "NaN".
                if (Double.IsNaN(Longitude))
                {
                    return string.Empty;
                }
                return AngleToString(Longitude, false);
            }
        }
        /// <summary>
        /// Gets the degree minute second representation for Latitude in string.
        /// </summary>
        public string LatitudeToDegreeMinutesSeconds
        {
            get
            {
                if (Double.IsNaN(Latitude))
                {
                    return string.Empty;
                }
                return AngleToString(Latitude, true);
            }
        }
        /// <summary>
        /// Gets the degree minute second representation for given angle in string.
        /// </summary>
        static string AngleToString(double angle, bool isLatitude)
        {
            // Sign selects the hemisphere letter: negative gives S or W, zero or positive gives N
            // or E. The magnitude is then formatted without a sign.
            if (Double.IsNaN(angle))
            {
                return string.Empty;
            }

            char dir;

            if (isLatitude)
            {
                dir = (angle < 0.0d) ? 'S' : 'N';
            }
            else
            {
                dir = (angle < 0.0d) ? 'W' : 'E';
            }

            if (angle < 0.0d)
            {
                angle = -angle;
            }

            // Example: 12.5125 gives 12 degrees. Then 0.5125 × 60 = 30.75, so 30 minutes. Then
            // (0.5125 − 0.5) × 3600 = 45.0 seconds. The result is "N 12°30' 45.0" or "E 12°30'
            // 45.0".
            int angleIntegral = Convert.ToInt32(Math.Floor(angle));
            int angleMinutes = Convert.ToInt32(Math.Floor(60.0d * (angle - Convert.ToDouble(angleIntegral))));
            double angleSeconds = 3600.0d * (angle - angleIntegral - Convert.ToDouble(angleMinutes) * (1.0d / 60.0d));
            // Character code 176 is the degree sign.
            char degSymbol = Convert.ToChar(176);

            // Seconds are rounded to one decimal place but minutes are not carried. A value like
            // 59.96 seconds therefore prints as "60.0".
            return String.Format("{0} {1}{2}{3}' {4}", dir, angleIntegral, degSymbol, angleMinutes, angleSeconds.ToString("F1"));
        }

    }
}
