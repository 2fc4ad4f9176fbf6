namespace ESRI.ArcGIS.Mobile.Gps
{
	/// <summary>
	/// Represents a satellite vehicle's status.
	/// </summary>
    public sealed class Satellite
    {
        /// <summary>
        /// Every field defaults to 0, which Clear also restores. A zero signal means no signal.
        /// </summary>
        private int m_id = 0;
        private int m_elevation = 0;
        private int m_azimuth = 0;
        private int m_signalStrength = 0;

			/// <summary>
			/// Initializes a new instance of the <see cref="Satellite" /> class.
			/// </summary>
        internal Satellite()
        { }

			/// <summary>
			/// Initializes a new instance of the <see cref="Satellite" /> class with specified properties.
			/// </summary>
			/// <param name="id">The pseudorandom number (PRN) code that identifies the satellite.</param>
			/// <param name="elevation">The elevation of the satellite in degress.</param>
			/// <param name="azimuth">The azimuth of the satellite in degrees.</param>
			/// <param name="signalStrength">The strength of the signaal from the satellite, from 0 to 100.</param>
		public Satellite(int id, int elevation, int azimuth, int signalStrength)
        {
            m_id = id;
            m_elevation = elevation;
            m_azimuth = azimuth;
            m_signalStrength = signalStrength;
        }

			/// <summary>
			/// The pseudorandom number (PRN) code that identifies the satellite.
			/// </summary>
		public int Id
        {
            get { return m_id; }
            // The setters are internal so the GPS reader can reuse one instance, while callers
            // only read it.
            internal set { m_id = value; }
        }

			/// <summary>
			/// The elevation of the satellite in degress.
			/// </summary>
		public int Elevation
        {
            get { return m_elevation; }
            internal set { m_elevation = value; }
        }

			/// <summary>
			/// The azimuth of the satellite in degrees.
			/// </summary>
		public int Azimuth
        {
            get { return m_azimuth; }
            internal set { m_azimuth = value; }
        }

			/// <summary>
			/// The strength of the signaal from the satellite, from 0 to 100.
			/// </summary>
		/// <remarks>
		/// If no signal is from the satellite, the value is 0.
		/// </remarks>
		public int SignalStrength
        {
            get { return m_signalStrength; }
            internal set { m_signalStrength = value; }
        }

        /// <summary>
        /// Resets this instance to the same state as the parameterless constructor.
        /// </summary>
        internal void Clear()
        {
            m_id = 0;
            m_elevation = 0;
            m_azimuth = 0;
            m_signalStrength = 0;
        }
    }
}
