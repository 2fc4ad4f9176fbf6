using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Serialization;

using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Base class for Standard NMEA GPS devices. It implements all NMEA related methods and properties. 
    /// </summary>
    [DesignerCategory("code")]
    public abstract class NmeaGpsConnection : GpsConnection 
    {
        #region Private Constants

        /// <summary>
        /// Degrees per radian is 1 / RADIAN_RATIO; for example, an angle of 0.7854 rad /
        /// RADIAN_RATIO gives 45 degrees.
        /// </summary>
        private const double RADIAN_RATIO = Math.PI / 180.0;
        private const double METERS_PER_MILE = 1609.33;

        private const string ERROR_UNKNOWN = "Unknown error";
        private const string ERROR_PARSER_FAILURE = "NMEA parser failure";
        private const string ERROR_CRITICAL_FAILURE = "Critical failure";
        private const string ERROR_GPS_NOT_CONNECTED = "GPS device is not connected";
        private const string ERROR_GPS_TIMEOUT = "GPS device reading timeout error";

        private const int DEFAULT_SENTENCE_QUEUE_SIZE = 10;

        #endregion

        private IntPtr m_nativeDriverHandle = IntPtr.Zero;

        #region Event Threads

        private AutoResetEvent m_gpsChangeEvent;
        private Thread m_gpsChangeThread;
        
        private AutoResetEvent m_gpsErrorEvent;
        private Thread m_gpsErrorThread;
        
        private AutoResetEvent m_gpsSentenceEvent;
        private Thread m_gpsSentenceThread;

        #endregion

        #region Spying Handles

        /// <summary>
        /// These delegates are held in fields because the native driver gets only function pointers
        /// to them; if they were collected, its callbacks would call into freed code.
        /// </summary>
        internal NativeMethods.GpsLocationUpdate m_locationHandler;
        internal NativeMethods.GpsSentenceUpdate m_sentenseHandler;
        internal NativeMethods.StatusUpdate m_statusHandler;
        private Exception m_gpsError;
        private object m_gpsErrorLock;

        #endregion

        /// <summary>
        /// Native callbacks fill the collector queue under its lock. The sentence thread moves the
        /// items into the event queue so handlers run without holding the lock.
        /// </summary>
        private Queue<string> m_gpsSentencesCollectorBuffer;
        private Queue<string> m_gpsSentencesEventBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="NmeaGpsConnection"/> class.
        /// Protected constructor accessible only to be used by the inherited class
        /// without the need to create explicit constructors
        /// in the inherited class
        /// </summary>
        protected NmeaGpsConnection()
        {
            m_locationHandler = LocationUpdateHandler;
            m_sentenseHandler = GpsSentenceHandler;
            m_statusHandler = StatusUpdateHandler;

            m_gpsChangeEvent = new AutoResetEvent(false);
            m_gpsErrorEvent = new AutoResetEvent(false);
            m_gpsSentenceEvent = new AutoResetEvent(false);

            m_gpsSentencesCollectorBuffer = new Queue<string>(DEFAULT_SENTENCE_QUEUE_SIZE);
            m_gpsSentencesEventBuffer = new Queue<string>(DEFAULT_SENTENCE_QUEUE_SIZE);

            m_gpsErrorLock = new object();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="NmeaGpsConnection"/> class.
        /// </summary>
        ~NmeaGpsConnection()
        {
            // Releases the native driver through the property setter even if Close was never
            // called.
            NativeDriverHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Event notification method that is invoked when a complete
        /// sentence is received in the message queue.
        /// </summary>
        public event EventHandler<NmeaSentenceEventArgs> SentenceReceived;

        /// <summary>
        /// Raises a SentenceReceived event
        /// </summary>
        /// <param name="sentence">The sentence to send through the event..</param>
        protected void RaiseSentenceReceived(string sentence)
        {
            // early out, no events registered
            if (null == SentenceReceived)
            {
                return;
            }

            // raise event
            SentenceReceived(this, new NmeaSentenceEventArgs(sentence));
        }

        /// <summary>
        /// Opens the communication channel to the GPS device.
        /// </summary>
        public override void Open()
        {
            // If any thread fails to start, the ones already started are aborted before the
            // exception is passed on.
            try
            {
                m_gpsChangeThread = new Thread(GpsChangeThread);
                m_gpsErrorThread = new Thread(GpsErrorThread);
                m_gpsSentenceThread = new Thread(GpsSentenceReceivedThread);

                m_gpsChangeThread.Start();
                m_gpsErrorThread.Start();
                m_gpsSentenceThread.Start();
            }
            catch (Exception)
            {
                KillEventThreads();
                throw;
            }
        }

        /// <summary>
        /// Closes communication to the IGpsFeed
        /// </summary>
        public override void Close()
        {
            KillEventThreads();
            base.Close();
        }

        /// <summary>
        /// Event thread function that loops until the property changed
        /// event is received.  It will then respond by raising the PropertyChanged event.
        /// </summary>
        private void GpsChangeThread()
        {
            try
            {
                while (true)
                {
                    // Signals from several changes that come before the wait returns merge into
                    // one event, since AutoResetEvent does not count them.
                    this.m_gpsChangeEvent.WaitOne();
                    try
                    {
                        // A handler's exception is swallowed so the loop keeps running; only a
                        // ThreadAbortException, raised by KillEventThreads, ends it.
                        RaiseGpsChanged(EventArgs.Empty);
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch
                    {
                        // ignore
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Event thread function that loops until the error event is signaled.
        /// It will then respond by raising the error event.
        /// </summary>
        private void GpsErrorThread()
        {
            try
            {
                while (true)
                {
                    this.m_gpsErrorEvent.WaitOne();
                    Exception gpsError;
                    lock (m_gpsErrorLock)
                    {
                        // Only the latest error is kept; errors raised before this thread wakes
                        // overwrite each other, and just the last one is reported.
                        gpsError = m_gpsError;
                    }

                    try
                    {
                        RaiseGpsError(gpsError);
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch
                    {
                        // ignore
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Event thread that loops until the sentence received event is signaled.  It 
        /// will then respond by raising the appropriate <see cref="SentenceReceived"/>
        /// event.
        /// </summary>
        private void GpsSentenceReceivedThread()
        {
            try
            {
                while (true)
                {
                    this.m_gpsSentenceEvent.WaitOne();

                    lock (m_gpsSentencesCollectorBuffer)
                    {
                        while (m_gpsSentencesCollectorBuffer.Count > 0)
                        {
                            m_gpsSentencesEventBuffer.Enqueue(m_gpsSentencesCollectorBuffer.Dequeue());
                        }
                    }

                    // The event queue is touched only by this thread, so it is drained without a
                    // lock.
                    while (m_gpsSentencesEventBuffer.Count > 0)
                    {
                        try
                        {
                            RaiseSentenceReceived(m_gpsSentencesEventBuffer.Dequeue());
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch
                        {
                            // ignore
                        }
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

        protected IntPtr NativeDriverHandle
        {
            get { return m_nativeDriverHandle; }
            set
            {
                // Setting a new handle releases the previous one first; setting IntPtr.Zero
                // releases the driver and leaves no handle.
                if (IntPtr.Zero != m_nativeDriverHandle)
                {
                    NativeMethods.GpsDriver_Release(m_nativeDriverHandle);
                }

                m_nativeDriverHandle = value;
            }
        }

        /// <summary>
        /// kill message loops
        /// </summary>
        private void KillEventThreads()
        {
            if (null != m_gpsChangeThread)
            {
                m_gpsChangeThread.Abort();
                m_gpsChangeThread = null;
            }

            if (null != m_gpsErrorThread)
            {
                m_gpsErrorThread.Abort();
                m_gpsErrorThread = null;
            }

            if (null != m_gpsSentenceThread)
            {
                m_gpsSentenceThread.Abort();
                m_gpsSentenceThread = null;
            }
        }
        
        /// <summary>
        /// Handles the location updates received from the native driver.
        /// </summary>
        /// <param name="changeType">Type of the change.</param>
        private void LocationUpdateHandler(int changeType)
        {
            // convert to .NET types
            GpsChangeType type = (GpsChangeType)changeType;

            try
            {
                if (GpsChangeType.None != type)
                {
                    // update the satellite info if needed (this will also change 
                    // the dop values)
                    if ((type & GpsChangeType.Satellites) == GpsChangeType.Satellites)
                    {
                        UpdateSatellitesInfo();                        
                    }

                    // update the location info
                    if (GpsChangeType.Satellites != type)
                    {
                        UpdateLocationInfo();
                    }

                    //update the event info
                    GpsChangeType = type;

                    // raise the event (Done here because we only want to raise one gps event)
                    RaiseNativeGpsChanged();
                }
            }
            catch (Exception ex)
            {
                RaiseNativeGpsError(ex);
            }
        }

        /// <summary>
        /// Raises the native GPS changed event.
        /// </summary>
        private void RaiseNativeGpsChanged()
        {
            this.m_gpsChangeEvent.Set();
        }

        /// <summary>
        /// Handles the NMEA sentences received from the native driver.
        /// </summary>
        /// <param name="sentence">The sentence.</param>
        private void GpsSentenceHandler(IntPtr sentence)
        {
            try
            {
                // With no subscriber the native string is never marshalled, so sentences that
                // arrive then are dropped, not queued.
                if (null != SentenceReceived)
                {
                    // marshal the pointer
                    string s = Marshal.PtrToStringUni(sentence);

                    // called in thread, only raises the event in the thread 
                    RaiseNativeGpsSentenceReceived(s);
                }
            }
            catch (Exception ex)
            {
                RaiseNativeGpsError(ex);
            }
        }

        /// <summary>
        /// Raises the native GPS sentence received event.
        /// </summary>
        /// <param name="sentence">The sentence.</param>
        private void RaiseNativeGpsSentenceReceived(string sentence)
        {
            lock (m_gpsSentencesCollectorBuffer)
            {
                m_gpsSentencesCollectorBuffer.Enqueue(sentence);
            }

            m_gpsSentenceEvent.Set();
        }

        /// <summary>
        /// Handles the GPS error notifications from the native driver.
        /// </summary>
        private void StatusUpdateHandler()
        {
            NativeMethods.GpsStatus status = NativeMethods.GpsDriver_GetStatus(NativeDriverHandle);

            switch (status)
            {
                case NativeMethods.GpsStatus.OK:
                    return;
                case NativeMethods.GpsStatus.Timeout:
                    RaiseNativeGpsError(new TimeoutException(ERROR_GPS_TIMEOUT));
                    return;
                case NativeMethods.GpsStatus.NotConnected:
                    RaiseNativeGpsError(new IOException(ERROR_GPS_NOT_CONNECTED));
                    return;
                case NativeMethods.GpsStatus.CriticalFailure:
                    // The error type tells the status apart; a critical failure is reported as
                    // OutOfMemoryException.
                    RaiseNativeGpsError(new OutOfMemoryException(ERROR_CRITICAL_FAILURE));
                    return;
                case NativeMethods.GpsStatus.ParseFailure:
                    RaiseNativeGpsError(new InvalidDataException(ERROR_PARSER_FAILURE));
                    return;
                default:
                    RaiseNativeGpsError(new Exception(ERROR_UNKNOWN));
                    return;
            }
        }

        /// <summary>
        /// Raises the GPS error to the user.
        /// </summary>
        /// <param name="ex">The ex.</param>
        private void RaiseNativeGpsError(Exception ex)
        {
            lock (m_gpsErrorLock)
            {
                m_gpsError = ex;
            }
            m_gpsErrorEvent.Set();
        }

        /// <summary>
        /// Updates the satellite info on receiving a new sentence.
        /// </summary>
        private void UpdateSatellitesInfo()
        {
            IntPtr satState = IntPtr.Zero;

            try
            {
                // get state information
                satState = NativeMethods.GpsDriver_GetSatellitesInfo(NativeDriverHandle);

                // update dop info
                int count = NativeMethods.GpsSatellitesState_GetVisibleSatellitesCount(satState);

                // clear out the current info
                for (int i = 0; i < Satellites.Count; i++)
                {
                    Satellites[i].Clear();
                }

                // go through the info and assign it to our properties
                for (int i = 0; i < count; i++)
                {
                    // get the base information
                    NativeMethods.GpsSatellite sat = NativeMethods.GpsSatellitesState_GetSatellite(satState, i);

                    // update values
                    Satellites[i].Id = sat.m_id;
                    // The driver gives radians, so 1.5708 rad becomes 90 degrees, cut to an
                    // integer.
                    Satellites[i].Elevation = (int)(sat.m_elevation / RADIAN_RATIO);
                    Satellites[i].Azimuth = (int)(sat.m_azimuth / RADIAN_RATIO);
                    Satellites[i].SignalStrength = sat.m_power;
                }
            }
            finally
            {
                if (IntPtr.Zero != satState)
                {
                    NativeMethods.GpsSatellitesState_Release(satState);
                }
            }
        }

        /// <summary>
        /// Updates the location info on receiving a new sentence.
        /// </summary>
        private void UpdateLocationInfo()
        {
            NativeMethods.GpsLocationInfo loc_info = NativeMethods.GpsDriver_GetLocation(NativeDriverHandle);
            
            // Each field is first set to NaN, or to 0 for the count, so a value the driver marks
            // invalid never keeps a stale reading.
            Latitude = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.Latitude) == NativeMethods.GpsLocationValidFields.Latitude)
            {
                Latitude = loc_info.m_latitude;
            }          

            Longitude = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.Longitude) == NativeMethods.GpsLocationValidFields.Longitude)
            {
                Longitude = loc_info.m_longitude;
            }            

            Altitude = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.Altitude) == NativeMethods.GpsLocationValidFields.Altitude)
            {
                Altitude = loc_info.m_altitude;
            }

            GeoidHeight = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.EllipsoidHeight) == NativeMethods.GpsLocationValidFields.EllipsoidHeight)
            {
                GeoidHeight = loc_info.m_ellipsoidHeight;
            }

            Course = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.Course) == NativeMethods.GpsLocationValidFields.Course)
            {
                Course = loc_info.m_course / RADIAN_RATIO;
            }

            CourseMagnetic = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.MagneticCourse) == NativeMethods.GpsLocationValidFields.MagneticCourse)
            {
                CourseMagnetic = loc_info.m_magneticCourse / RADIAN_RATIO;
            }

            Speed = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.Speed) == NativeMethods.GpsLocationValidFields.Speed)
            {
                // For example, 10 gives 10 * 1609.33 / 1000 = 16.09.
                Speed = loc_info.m_speed * METERS_PER_MILE / 1000;
            }

            FixStatus = (GpsFixStatus)loc_info.m_fixType;

            FixSatelliteCount = 0;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.SatellitesUsed) == NativeMethods.GpsLocationValidFields.SatellitesUsed)
            {
                FixSatelliteCount = loc_info.m_satelitesUsed;
            }

            PositionDilutionOfPrecision = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.PositionDop) == NativeMethods.GpsLocationValidFields.PositionDop)
            {
                PositionDilutionOfPrecision = loc_info.m_DopInfo.m_pdop;
            }

            HorizontalDilutionOfPrecision = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.HorizontalDop) == NativeMethods.GpsLocationValidFields.HorizontalDop)
            {
                HorizontalDilutionOfPrecision = loc_info.m_DopInfo.m_hdop;
            }

            VerticalDilutionOfPrecision = double.NaN;
            if ((loc_info.m_validType & NativeMethods.GpsLocationValidFields.VerticalDop) == NativeMethods.GpsLocationValidFields.VerticalDop)
            {
                VerticalDilutionOfPrecision = loc_info.m_DopInfo.m_vdop;
            }

            // Without GPS time the timestamp is left as it is, and cleared only once there is no
            // fix.
            if (NativeMethods.GpsTimeType.GPS != loc_info.m_timeType)
            {
                // even when the system clock is synced, a system time without a GPS time is still not guaranteed to
                // be UTC time.  Therefore, we will clear the system time until the GPS device starts sending 
                // GPS times.
                if (NativeMethods.GpsFixStatus.NoFix == loc_info.m_fixType)
                {
                    DateTime = DateTime.MinValue;
                }
            }
            else
            {
                // The timestamp is an OLE Automation date, marked UTC.
                DateTime = DateTime.SpecifyKind(DateTime.FromOADate(loc_info.m_timestamp), DateTimeKind.Utc);
            }
        }
    }
}
