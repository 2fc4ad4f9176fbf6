namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Represents a GPS satellite.
    /// </summary>
    public sealed class Satellite
    {
        #region Constructors

        /// <summary>
        /// The Satellite constructor.
        /// </summary>
        public Satellite(int id, int elevation, int azimuth, int signalstrength)
        { }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the ID of the Satellite.  The ID is typically the satellite number.
        /// </summary>
        public int Id
        {
            // The property setters are internal, so callers see a satellite's values as read-only
            // once it has been built.
            get
            {
                return 0;
            }
            internal set
            { }
        }

        /// <summary>
        /// Gets the Elevation of the Satellite in degrees (from 0 to 90)
        /// </summary>
        public int Elevation
        {
            // An elevation of 90 is directly overhead and 0 is on the horizon.
            get
            {
                return 0;
            }
            internal set
            { }
        }

        /// <summary>
        /// Gets the Azimuth of the Satellite in degrees (from 0 to 359, true to north)
        /// </summary>
        public int Azimuth
        {
            // Like Course, 0 is north and 90 is east.
            get
            {
                return 0;
            }
            internal set
            { }
        }

        /// <summary>
        /// Gets the Signal strength of of the Satellite (0 to 99). If the SNR
        /// is 0 then no satellite is being tracked.
        /// </summary>
        public int SignalStrength
        {
            // A value of 0 means the satellite is not being tracked, so leave such entries out of
            // any signal average.
            get
            {
                return 0;
            }
            internal set
            { }
        }

        #endregion
    }
}
