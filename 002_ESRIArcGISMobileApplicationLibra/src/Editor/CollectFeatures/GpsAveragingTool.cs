#region Using Directives

using System;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.SpatialReferences;

#endregion

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeatures
{
  /// <summary>
  /// An <see cref="GpsConstructionTool"/>
  /// that averages positions as they are acquired.
  /// </summary>
  /// <seealso cref="IGeometryConstruction"/>
  /// <seealso cref="GpsConstructionTool"/>
  /// <seealso cref="GpsQualityFilter"/>
  /// <seealso cref="GpsConnection"/>
  /// <seealso cref="GoodPositionAcquired"/> 
  /// <seealso cref="InvalidPositionIgnored"/>
  /// <seealso cref="GpsQualityChanged"/>
  /// <remarks>This tool correctly handles geographic differences in coordinate space
  /// by using <see cref="SpatialReference.FromWgs84"/> to correctly translate
  /// to the coordinate space of the geometry construction.</remarks>
  /// <threadsafety>
  /// The methods <see cref="Start"/>, <see cref="Pause"/>, <see cref="Stop"/>, 
  /// <see cref="Cancel"/>, and <see cref="CheckQuality"/> of this class are expected to be 
  /// only called from one thread amongst all threads.  However, the members
  /// <see cref="IsGpsQualityAcceptable"/>, <see cref="GoodPositionsAcquired"/>,
  /// and <see cref="InvalidPositionsIgnored"/> are thread safe with respect to
  /// the <b>Start</b>, <b>Pause</b>, <b>Stop</b>, and <b>Cancel</b> methods.
  /// </threadsafety>
  internal class GpsAveragingTool : GpsConstructionTool
  {
    /// <summary>
    /// Collects the points that are acquired from the GPS into some type
    /// of geometry.  Typically, an instance of <see cref="Construction"/> is
    /// passed to this parameter.
    /// </summary>
    private IGeometryConstruction m_geometryConstruction;

    /// <summary>
    /// All points acquired from the GPS will be translated into the
    /// coordinate system defined by this <see cref="SpatialReference"/>.
    /// </summary>
    private SpatialReference m_spatialReference;

    /// <summary>
    /// The current <see cref="GpsConnection"/> to track when constructing
    /// the geometry.
    /// </summary>
    private GpsConnection m_gpsConnection;

    /// <summary>
    /// Defines the minimum level of filtering for positions that
    /// can be acquired.  Use 
    /// <see cref="IsGpsQualityAcceptable"/> to determine if the
    /// current quality in <see cref="m_gpsConnection"/>
    /// currently meets the criteria of this filter.
    /// </summary>
    private GpsQualityFilter m_gpsQualityFilter;

    /// <summary>
    /// The number of positions that the tool has acquired since
    /// acquisition was started by a call to <see cref="Start"/>.
    /// </summary>
    private int m_goodPositionsAcquired;

    /// <summary>
    /// The number of positions that the tool has ignored since
    /// acquisition was started by a call to <see cref="Start"/>
    /// due to poor quality.
    /// </summary>
    private int m_invalidPositionsIgnored;

    /// <summary>
    /// The running total of the x-coordinates that have been
    /// acquired.  This value is used along with 
    /// <see cref="m_runningYTotal"/> and <see cref="m_goodPositionsAcquired"/>
    /// to compute the average point.
    /// </summary>
    private double m_runningXTotal;

    /// <summary>
    /// The running total of the y-coordinates that have been
    /// acquired.  This value is used along with 
    /// <see cref="m_runningXTotal"/> and <see cref="m_goodPositionsAcquired"/>
    /// to compute the average point.
    /// </summary>
    private double m_runningYTotal;

    /// <summary>
    /// These hold the extent of the accepted fixes in WGS84 degrees. ResetAveragingVariables seeds
    /// them with the opposite extremes, so the first fix sets both ends.
    /// </summary>
    private double m_minX;
    private double m_minY;
    private double m_maxX;
    private double m_maxY;

    /// <summary>
    /// Indicates whether the <see cref="m_gpsConnection"/> currently
    /// has a position that matches the filter in <see cref="m_gpsQualityFilter"/>.
    /// </summary>
    private bool m_isGpsQualityAcceptable;

    /// <summary>
    /// Indicates whether the quality has ever been checked.
    /// </summary>
    private bool m_initializedQuality = false;

    #region Events

    /// <summary>
    /// Raised when a good position is acquired.
    /// </summary>
    /// <seealso cref="InvalidPositionIgnored"/>
    /// <seealso cref="GpsQualityChanged"/>
    public event EventHandler GoodPositionAcquired;

    /// <summary>
    /// Raised when a position is ignored due to low quality.
    /// </summary>
    /// <seealso cref="GoodPositionAcquired"/>
    /// <seealso cref="GpsQualityChanged"/>
    public event EventHandler InvalidPositionIgnored;

    /// <summary>
    /// Raised when <see cref="IsGpsQualityAcceptable"/> changes.
    /// </summary>
    /// <seealso cref="GoodPositionAcquired"/>
    /// <seealso cref="InvalidPositionIgnored"/>
    public event EventHandler GpsQualityChanged;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="GpsAveragingTool"/> class for the given
    /// parameters.
    /// </summary>
    /// <param name="gpsQualityFilter">See <see cref="m_gpsQualityFilter"/>.</param>
    /// <param name="gpsConnection">See <see cref="m_gpsConnection"/>.</param>
    /// <param name="geometryConstruction">See <see cref="m_geometryConstruction"/>.</param>
    /// <param name="spatialReference">
    /// See <see cref="m_spatialReference"/>. 
    /// </param>
    public GpsAveragingTool(GpsQualityFilter gpsQualityFilter, GpsConnection gpsConnection,
      IGeometryConstruction geometryConstruction, SpatialReference spatialReference)
    {
      // Validate input
      if (geometryConstruction == null)
      {
        throw new ArgumentNullException("geometryConstruction");
      }
      if (gpsQualityFilter == null)
      {
        throw new ArgumentNullException("gpsQualityFilter");
      }
      if (gpsConnection == null)
      {
        throw new ArgumentNullException("gpsConnection");
      }
      if (spatialReference == null)
      {
        throw new ArgumentNullException("spatialReference");
      }

      // Initialize parameters
      m_geometryConstruction = geometryConstruction;
      m_gpsQualityFilter = gpsQualityFilter;
      m_gpsConnection = gpsConnection;
      m_spatialReference = spatialReference;

      // Start tracking gps quality
      CheckQuality();
      // This listener stays attached for the tool's whole life and is removed only in Dispose.
      // Handlers cannot be attached before the constructor returns, so the first CheckQuality call
      // above only sets m_isGpsQualityAcceptable.
      m_gpsConnection.GpsChanged += new EventHandler(GpsChangedQualityListener);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Indicates whether the <see cref="m_gpsConnection"/> currently
    /// has a position that matches the filter in <see cref="m_gpsQualityFilter"/>.
    /// </summary>
    public bool IsGpsQualityAcceptable
    {
      get { return m_isGpsQualityAcceptable; }
    }  

    /// <summary>
    /// Gets the number of positions that the tool has acquired since
    /// acquisition was started by a call to <see cref="Start"/>.
    /// </summary>
    public int GoodPositionsAcquired
    {
      get { return m_goodPositionsAcquired; }
    }    

    /// <summary>
    /// Gets the number of positions that the tool has ignored since
    /// acquisition was started by a call to <see cref="Start"/>
    /// due to poor quality.
    /// </summary>
    public int InvalidPositionsIgnored
    {
      get { return m_invalidPositionsIgnored; }
    }    

    #endregion

    #region Public Methods

    /// <summary>
    /// Overriden to indicate that acquisition is no longer happening.
    /// </summary>
    /// <remarks>May safely be called from any state.</remarks>
    public override void Pause()
    {
      // Pause keeps the totals and counters, so a later Start continues the same average.
      this.IsConstructing = false;

      // Stop Gps changed listening
      m_gpsConnection.GpsChanged -= new EventHandler(GpsChangedAveragingListener);
    }

    /// <summary>
    /// Overriden to indicate that acquisition has started.
    /// </summary>
    /// <remarks>
    /// <para>May safely be called from any state, but the <see cref="GpsConnection"/>
    /// must be open.</para>
    /// <para>Note, calls to <b>Start</b> will not clear the point information
    /// collected from prior calls to <b>Start</b>.  That information can be 
    /// cleared by calling <see cref="Stop"/> or <see cref="Cancel"/>.</para>
    /// </remarks>
    /// <exception cref="InvalidOperationException">
    /// Thrown if the <see cref="GpsConnection"/> is not open.
    /// </exception>
    public override void Start()
    {
      this.IsConstructing = true;
      // Acquisition needs an open connection.
      if (m_gpsConnection == null || !m_gpsConnection.IsOpen)
      {
        throw new System.InvalidOperationException(
          ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.InvalidOperationException_GpsConnectionMustBeOpen);
      }
      // Start gps averaging listening
      m_gpsConnection.GpsChanged += new EventHandler(GpsChangedAveragingListener);
    }

    /// <summary>
    /// Overriden to indicate that acquisition is no longer happening and
    /// all information about the points already acquired has been cleared.
    /// </summary>
    /// <remarks>May safely be called from any state.</remarks>
    /// <seealso cref="GpsConstructionTool.Stop"/>
    public override void Stop()
    {
      this.IsConstructing = false;

      // Stop Gps changed listening
      m_gpsConnection.GpsChanged -= new EventHandler(GpsChangedAveragingListener);

      // Add the point of the geometry construction to match the average
      if (m_goodPositionsAcquired > 0)
      {
        double x_avg = m_runningXTotal / m_goodPositionsAcquired;
        // This is the mean of the accepted fixes. For example, longitudes -117.1 and -117.3 give
        // -234.4 / 2 = -117.2.
        double y_avg = m_runningYTotal / m_goodPositionsAcquired;
        Coordinate c = new Coordinate();
        // The average is in WGS84 longitude/latitude. It is converted into the construction's
        // coordinate system before being added.
        m_spatialReference.FromWgs84(x_avg, y_avg, c);
        m_geometryConstruction.AddCoordinate(c);
      }

      // Clear the averaging variables
      ResetAveragingVariables();
    }

    /// <summary>
    /// Overriden to indicate that acquisition is no longer happening and
    /// all information about the points already acquired has been cleared.
    /// </summary>
    /// <remarks>May safely be called from any state.</remarks>
    /// <seealso cref="GpsConstructionTool.Cancel"/>
    public override void Cancel()
    {
      // Cancel is the same as Stop, except that no averaged point is added to the construction.
      this.IsConstructing = false;

      // Stop Gps changed listening
      m_gpsConnection.GpsChanged -= new EventHandler(GpsChangedAveragingListener);

      // Clear the averaging variables
      ResetAveragingVariables();
    }

    /// <summary>
    /// Reset the averaging variables to initial conditions.
    /// </summary>
    private void ResetAveragingVariables()
    {
      // The counters are zeroed too, so GoodPositionsAcquired and InvalidPositionsIgnored count
      // again from the next Start.
      m_invalidPositionsIgnored = 0;
      m_goodPositionsAcquired = 0;
      m_runningXTotal = 0;
      m_runningYTotal = 0;
      m_minX = Double.MaxValue;
      m_minY = Double.MaxValue;
      m_maxX = Double.MinValue;
      m_maxY = Double.MinValue;
    }

    /// <summary>
    /// Gets called whenever the GPS reports on new position data.
    /// </summary>
    /// <param name="sender">
    /// The GpsConnection that sent the event.</param>
    /// <param name="e">-- not used --</param>
    private void GpsChangedAveragingListener(Object sender, EventArgs e)
    {
      // GpsChanged fires for several kinds of change. Only events carrying the Position flag add a
      // sample, so a fix-status or DOP update never counts a fix twice.
      if ((GpsChangeType.Position & m_gpsConnection.GpsChangeType) != GpsChangeType.Position)
      {
        // We are only interested in position events
        return;
      }

      bool positionMeetsQualityCriteria = LastPositionMeetsQualityCriteria();
      if (!positionMeetsQualityCriteria)
      {
        // The counter is updated before the event is raised, so handlers read the new count.
        m_invalidPositionsIgnored++;
        OnInvalidPositionIgnored();
        return;
      }

      // X is longitude and Y is latitude, matching the argument order of FromWgs84.
      double x = m_gpsConnection.Longitude;
      double y = m_gpsConnection.Latitude;

      m_goodPositionsAcquired++;
      m_runningXTotal += x;
      m_runningYTotal += y;
      m_minX = Math.Min(m_minX, x);
      m_minY = Math.Min(m_minY, y);
      m_maxX = Math.Max(m_maxX, x);
      m_maxY = Math.Max(m_maxY, y);

      OnGoodPositionAcquired();
    }

    /// <summary>
    /// Checks the last position obtained from the GPS received
    /// via GPS connection to see if it is acceptable.
    /// </summary>
    /// <returns>
    /// <b>true</b> if it is acceptable, <b>false</b> if it isn't.
    /// </returns>
    private bool LastPositionMeetsQualityCriteria()
    {
      GpsConnection c = m_gpsConnection;

      // NaN coordinates are rejected whatever the fix type. A single NaN added to the running
      // totals would make the average NaN.
      if (Double.IsNaN(c.Longitude) ||
        Double.IsNaN(c.Latitude))
      {
        return false;
      }

      return DoesFixTypeMeetFilter() &&
             DoesPdopMeetFilter();
    }

    /// <summary>
    /// Gets called whenever the GPS reports on new data.
    /// </summary>
    /// <param name="sender">
    /// The GpsConnection that send the event.
    /// </param>
    /// <param name="e">-- not used --</param>
    private void GpsChangedQualityListener(Object sender, EventArgs e)
    {
      // Quality is recomputed only when DOP or fix status changes. A position-only event cannot
      // change it.
      if ((GpsChangeType.DilutionOfPrecision & m_gpsConnection.GpsChangeType) == GpsChangeType.DilutionOfPrecision ||
        (GpsChangeType.FixStatus & m_gpsConnection.GpsChangeType) == GpsChangeType.FixStatus)
      {
        CheckQuality();
      }
    }

    /// <summary>
    /// Runs the current quality calculations apart from a specific
    /// position trigger.
    /// </summary>
    /// <remarks>Should be called after the gps quality filter has been changed.</remarks>
    public void CheckQuality()
    {
      // Unlike the per-fix check, this does not test the coordinates for NaN.
      bool newQuality = DoesFixTypeMeetFilter() &&
                        DoesPdopMeetFilter();

      // The first call always raises GpsQualityChanged. Later calls raise it only when the result
      // flips.
      if (newQuality != m_isGpsQualityAcceptable ||
        !m_initializedQuality)
      {
        m_isGpsQualityAcceptable = newQuality;
        m_initializedQuality = true;
        OnGpsQualityChanged();
      }
    }

    /// <summary>
    /// Checks the PDOP value stored in <see cref="m_gpsConnection"/> 
    /// against the maximum PDOP value found in 
    /// <see cref="m_gpsQualityFilter"/>.
    /// </summary>
    /// <returns>
    /// <b>true</b> if the PDOP in the connection is smaller than the filter,
    /// <b>false</b> otherwise.
    /// </returns>
    private bool DoesPdopMeetFilter()
    {
      double filterPdop = m_gpsQualityFilter.MaximumPdop;
      double connectionPdop = m_gpsConnection.PositionDilutionOfPrecision;
      // With no satellites there is no PDOP, so the fix fails the filter.
      if (Double.IsNaN(connectionPdop))
      {
        // If we have zero satellites, there's no PDOP, but this is always the worst case
        return false;
      }
      // A PDOP equal to the maximum passes. For example, with a maximum of 6, 6.0 passes and 6.1
      // fails.
      if (connectionPdop > filterPdop)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Determines if the fix type stored in the GPS connection current
    /// meets the fix status specified in the filter.
    /// </summary>
    /// <returns>True if so, false otherwise</returns>
    private bool DoesFixTypeMeetFilter()
    {
      GpsFixStatus filterFixType = m_gpsQualityFilter.FixStatus;
      GpsFixStatus connectionFixType = m_gpsConnection.FixStatus;

      // PrecisePositioningService requires an exact match. The other filter values form a ladder:
      // Estimated, GpsFix, DifferentialGpsFix, FloatRealTimeKinematic, RealTimeKinematic.
      if (filterFixType == GpsFixStatus.PrecisePositioningService)
      {
        return (connectionFixType == GpsFixStatus.PrecisePositioningService);
      }
      else if (filterFixType == GpsFixStatus.Estimated ||
        filterFixType == GpsFixStatus.GpsFix ||
        filterFixType == GpsFixStatus.DifferentialGpsFix ||
        filterFixType == GpsFixStatus.FloatRealTimeKinematic ||
        filterFixType == GpsFixStatus.RealTimeKinematic)
      {
        // Each case rejects only the weaker statuses it names. Any other connection status,
        // PrecisePositioningService included, passes.
        switch (filterFixType)
        {
          case GpsFixStatus.Estimated: // Worst - any fix meets it
            return true;
          case GpsFixStatus.GpsFix:
            return (connectionFixType != GpsFixStatus.Estimated);
          case GpsFixStatus.DifferentialGpsFix:
            return ((connectionFixType != GpsFixStatus.Estimated) &&
                    (connectionFixType != GpsFixStatus.GpsFix));
          case GpsFixStatus.FloatRealTimeKinematic:
            return ((connectionFixType != GpsFixStatus.Estimated) &&
                    (connectionFixType != GpsFixStatus.GpsFix) &&
                    (connectionFixType != GpsFixStatus.DifferentialGpsFix));

          case GpsFixStatus.RealTimeKinematic:
            return ((connectionFixType != GpsFixStatus.Estimated) &&
                    (connectionFixType != GpsFixStatus.GpsFix) &&
                    (connectionFixType != GpsFixStatus.DifferentialGpsFix) &&
                    (connectionFixType != GpsFixStatus.FloatRealTimeKinematic));
        }
      }
      // A filter fix status outside those handled above never matches.
      return false;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Raises <see cref="GoodPositionAcquired"/> event.
    /// </summary>
    protected void OnGoodPositionAcquired()
    {
      if (GoodPositionAcquired != null)
      {
        // The sender passed is null, not this tool, so handlers cannot identify the tool from it.
        GoodPositionAcquired(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Raises <see cref="InvalidPositionIgnored"/> event.
    /// </summary>
    protected void OnInvalidPositionIgnored()
    {
      if (InvalidPositionIgnored != null)
      {
        InvalidPositionIgnored(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Raises <see cref="GpsQualityChanged"/> event.
    /// </summary>
    protected void OnGpsQualityChanged()
    {
      if (GpsQualityChanged != null)
      {
        GpsQualityChanged(null, EventArgs.Empty);
      }
    }
    #endregion

    #region Clean up

    private bool m_disposed;

    /// <exclude></exclude>
    protected override void Dispose(bool disposing)
    {
      // A second Dispose call returns here without detaching again or disposing the base twice.
      if (m_disposed) return;
      try
      {
        // unregister with the GPS connection
        m_gpsConnection.GpsChanged -= new EventHandler(GpsChangedQualityListener);
      }
      finally
      {
        // The base dispose and the flag run even if detaching from the connection throws.
        base.Dispose(disposing);
        m_disposed = true;
      }
    }
    #endregion
  }
}
