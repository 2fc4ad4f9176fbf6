using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Serves as the base class definition for all GPS classes.
    /// </summary>
    /// <remarks>
    /// The GpsService is the base class for all GPS Connection classes in the GPS Connection library.
    /// </remarks>
    public abstract class GpsConnection : Component
    {
        #region Public Properties

        /// <summary>
        /// Indicates if the port is open.
        /// </summary>
        /// <value>True indicates the port is open.</value>
        public abstract bool IsOpen { get; }

        /// <summary>
        /// Gets the kind of GPS changes that just occurred. It indicates if a property from the GPS device is valid.
        /// </summary>
        /// <remarks>
        /// Typically a GPS Service will get a GPS reading from a GPS. To determine if a GPS property
        /// has changed simply look at the GpsChangeType enumeration.
        /// </remarks>
        public GpsChangeType GpsChangeType
        {
            // Read this inside a GpsChanged handler to see which values in the latest reading are
            // valid.
            get
            {
                return GpsChangeType.None;
            }
            // Every reading property has a protected setter; a derived connection should set them
            // before calling RaiseGpsChanged so handlers see the new values.
            protected set
            { }
        }

        /// <summary>
        /// Gets the current status of the GPS.
        /// </summary>
        public GpsFixStatus FixStatus
        {
            get
            {
                return GpsFixStatus.A;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the latitude of the current location. The geodetic latitude of the 
        /// device's location.
        /// </summary>
        /// <returns>Returns the latitude of the receiver's current position.</returns>
        /// <remarks>
        /// The latitude is true latitude, based on the ellipsoid (Earth). It is not
        /// the magnetic latitude.
        /// </remarks>
        public double Latitude
        {
            // Geodetic (true) latitude of the receiver, not magnetic.
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the longitude of the current location. The geodetic longitude of the 
        /// device's location.
        /// </summary>
        /// <returns>Returns the longitude of the receiver's current position.</returns>
        /// <remarks>
        /// The longitude is true longitude, based on the ellipsoid (Earth).  It is not
        /// the magnetic longitude.
        /// </remarks>
        public double Longitude
        {
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the course, also known as the heading or azimuth, that the device is moving. It
        /// is expressed in degrees, based on true (geodetic) North.
        /// </summary>
        /// <returns>Returns the receiver's direction (or heading) of movement relative to true North.</returns>
        /// <remarks>
        /// Course is also know as the heading or azimuth and is based on true (geodetic) North.
        /// <para>0 degrees is true North, 90 degrees is East, 180 degrees is South and 270 degrees is West</para>
        /// This differs from magnetic north by an angle that varies from place to place and changes with time. See 
        /// <see cref="GpsConnection.CourseMagnetic"/> for a value based on magnetic north.
        /// </remarks>
        public double Course
        {
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the course, also knows as the heading or azimuth, that the device is moving, expressed
        /// in degrees based magnetic north.
        /// </summary>
        public double CourseMagnetic
        {
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the Date and Time that the device received the GPS signal.
        /// </summary>
        /// <returns>Returns the DateTime related to when the GPS signal was received by the antenna.</returns>
        /// <remarks>
        /// This is the universal time when the device received the signal. 
        /// </remarks>
        public DateTime DateTime
        {
            get
            {
                // DateTime.MinValue marks a time that has not been received; a real value is
                // universal time, so convert it before comparing with local clock values.
                return DateTime.MinValue;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the ground speed of the device in meters/second.
        /// </summary>
        /// <returns>Returns the Speed in meters/second.</returns>
        public double Speed
        {
            // Meters per second: a reading of 10 is 36 km/h, since 1 m/s equals 3.6 km/h.
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the number of satellites used to fix the last GPS measurement.
        /// </summary>
        /// <returns>Returns the number of satellites being used to calculate position.</returns>
        /// <remarks>
        /// This is the number of satellites used to fix the last GPS measurement.  Typically a better set of data is
        /// received when 4 or more satellites are used.
        /// </remarks>
        public int FixSatelliteCount
        {
            // The first FixSatelliteCount entries of Satellites are the satellites used in the
            // fix.
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the altitude above sea level of the antenna.
        /// </summary>
        /// <value>Altitude is measured in meters.</value>
        public double Altitude
        {
            // Height above the ellipsoid is Altitude plus GeoidHeight; for example, 100 + (-30)
            // gives 70 meters.
            get
            {
                return 0;
            }
            protected set
            { }
        }
        
        /// <summary>
        /// Gets the difference between the WGS84 earth ellipsoid and mean sea level.
        /// </summary>
        /// <remarks>
        /// GeoidHeight is a value in meters.  GeoidHeight is negative if the mean sea
        /// level surface is below the WGS84 ellipsoid
        /// </remarks>
        /// <returns>The difference between the WGS84 earth ellipsoid and mean sea level.</returns>
        public double GeoidHeight
        {
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the position dilution of precision (%REL).  PDOP is a measure of the accuracy of 
        /// the obtained latitude and longitude values.
        /// </summary>
        /// <returns>Returns the PDOP in %REL.</returns>
        /// <remarks>
        /// Lower numbers are better. 2x PDOP will be worse than x PDOP, 1 is considered good but may
        /// be different for each application. 
        /// </remarks>
        public double PositionDilutionOfPrecision
        {
            // Receivers normally report PDOP as the square root of HDOP squared plus VDOP squared;
            // for example, HDOP 1.2 and VDOP 1.6 give PDOP 2.0.
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the horizontal dilution of precision (%REL).  HDOP is a measure of the accuracy of the obtained latitude and longitude values.
        /// </summary>
        /// <returns>Returns the HDOP in %REL.</returns>
        /// <remarks>
        /// Lower numbers are better. 2x HDOP will be worse than x HDOP, 1 is considered good but may
        /// be different for each application. 
        /// </remarks>
        public double HorizontalDilutionOfPrecision
        {
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets the vertical dilution of precision (%REL).  VDOP is a measure of the accuracy of the obtained
        /// altitude value.
        /// </summary>
        /// <returns>Returns the VDOP in %REL.</returns>
        /// <remarks>
        /// Lower numbers are better. 2x VDOP will be worse than x VDOP, 1 is considered good but may
        /// be different for each application. 
        /// </remarks>
        public double VerticalDilutionOfPrecision
        {
            get
            {
                return 0;
            }
            protected set
            { }
        }

        /// <summary>
        /// Gets all of the satellites that the GPS device sees. 
        /// </summary>
        /// <value>
        /// This list can vary from 0 to 12 satellites. The first
        /// <see cref="FixSatelliteCount"/> satellites should be the ones used during the last
        /// GPS measurement.
        /// </value>
        public IList<Satellite> Satellites
        {
            // The list may be empty, and holds at most 12 satellites, per the value description.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the longitude of the current location in a String format. The geodetic longitude in a string format.
        /// </summary>
        /// <returns>Returns the longitude of the receiver's current position in DMS_NORMALIZED_SIGNED String format.</returns>
        public string LongitudeToDegreeMinutesSeconds
        {
            // Both text forms give the same position as Latitude and Longitude, formatted as
            // degrees, minutes and seconds.
            get
            {
                return null;
            }           
        }

        /// <summary>
        /// Gets the latitude of the current location in a String format. The geodetic latitude in a string format.
        /// </summary>
        /// <returns>Returns the latitude of the receiver's current position as in DMS_NORMALIZED_SIGNED String format.</returns>
       
        public string LatitudeToDegreeMinutesSeconds
        {
            get
            {
                return null;
            }
        }

        /// <summary> 
        /// Event fired when the GPS has changed.  This event is fired by the GpsProvider
        /// and should be received and processed by the client that is listening to the GpsProvider.
        /// </summary>
        public event EventHandler GpsChanged
        {
            // Handlers attach through these accessors; derived connections fire the event with
            // RaiseGpsChanged.
            add
            { }
            remove
            { }
        }

        /// <summary> 
        /// Event fired when the GPS is closed.  This event is fired by the GpsProvider
        /// and should be received and processed by the client that is listening to the GpsProvider.
        /// </summary>
        public event EventHandler GpsClosed
        {
            add
            { }
            remove
            { }
        }

        /// <summary> 
        /// Event fired when the gps is closing.  This event is fired by the GpsProvider
        /// and should be received and processed by the client that is listening to the GpsProvider.
        /// </summary>
        public event EventHandler GpsClosing
        {
            // By its name, GpsClosing is for work to do before the port closes, and GpsClosed for
            // after it has closed.
            add
            { }
            remove
            { }
        }

        /// <summary> 
        /// Event fired when the GPS has opened.  This event is fired by the GpsProvider
        /// and can be received and processed by the client that is listening to the GpsProvider.
        /// </summary>
        public event System.EventHandler GpsOpened
        {
            add
            { }
            remove
            { }
        }

        /// <summary> 
        /// Event fired when there is an error with the GPS.  This event is fired by the GpsProvider
        /// and should be received and processed by the client that is listening to the GpsProvider.
        /// </summary>
        public event EventHandler<GpsErrorEventArgs> GpsError
        {
            add
            { }
            remove
            { }
        }
        #endregion

        #region Public or Internal Methods

        /// <summary>
        /// Defines a method to open the GPS Service and start gathering GPS readings.
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// Resets the properties of the GPS Service.
        /// </summary>
        /// <remarks>Resets the properties of the GPS Service.</remarks>
        protected void ResetProperties()
        { }

        /// <summary>
        /// Virtual, so a derived connection can add its own shutdown steps to closing the port.
        /// </summary>
        public virtual void Close()
        { }

        #endregion
        
        #region IDisposable Members
        /// <summary>
        /// Dispose method used for releasing unmanaged resources
        /// </summary>
        protected override void Dispose(bool disposing)
        { }

        #endregion

        /// <summary>
        /// The Raise methods are protected, so only connection classes fire these events.
        /// </summary>
        protected void RaiseGpsChanged(System.EventArgs args)
        { }

        protected void RaiseGpsClosed(System.EventArgs args)
        { }

        protected void RaiseGpsClosing(System.EventArgs args)
        { }

        protected void RaiseGpsOpened(System.EventArgs args)
        { }

        /// <summary>
        /// Takes the exception behind a GPS failure, which handlers of GpsError read from
        /// GpsErrorEventArgs.Exception.
        /// </summary>
        protected void RaiseGpsError(System.Exception exception)
        { }
    }
}
