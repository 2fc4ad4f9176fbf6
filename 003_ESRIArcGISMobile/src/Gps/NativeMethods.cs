/*
 * Runs GPS drivers behind integer handles: each Create function wraps a driver or port object in a
 * GCHandle, and every other function turns that handle back into the object. A driver owns a
 * background thread that waits until Start, opens its reader on first use, and reads one line at a
 * time. For each non-blank line it first hands the text to the sentence callback, then parses it
 * under a lock into a location struct and satellite list, then reports the changed GpsChangeType
 * flags through the location callback. Status changes go through the status callback, and the
 * getters copy state under the same lock. The expected order is Create, Start, optional Stop and
 * Start, then Release; satellite snapshots and port handles each need their own Release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// The GPS driver that the NMEA connections call: it reads NMEA 0183 sentences from a file or a
    /// serial port on its own thread, parses them into the location and satellite state, and reports
    /// through the callbacks the connection hands in (sentence received, location changed, status).
    /// A malformed sentence changes nothing and is reported as a parse failure. Handles given out
    /// are GCHandles of the driver objects.
    /// </summary>
    internal static class NativeMethods
    {
        #region Callbacks, enums and structures

        /// <summary>
        /// Called on the driver thread with the GpsChangeType flags returned by Parse, and only
        /// when at least one flag is set.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void GpsLocationUpdate(int changeType);

        /// <summary>
        /// The pointer refers to a Unicode copy of the trimmed line that is freed as soon as the
        /// callback returns, so the receiver must copy the text if it keeps it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void GpsSentenceUpdate(IntPtr sentence);

        /// <summary>
        /// Carries no value; the receiver reads the new state through GpsDriver_GetStatus.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void StatusUpdate();

        /// <summary>
        /// OK is set after a sentence parses, Timeout when reading throws IOException, NotConnected
        /// when the reader cannot be opened or the handle is unknown, and ParseFailure for a
        /// rejected sentence.
        /// </summary>
        internal enum GpsStatus
        {
            OK,
            Timeout,
            NotConnected,
            CriticalFailure,
            ParseFailure
        }

        /// <summary>Fix quality of the GGA sentence; the numbers are those of the public GpsFixStatus.</summary>
        internal enum GpsFixStatus
        {
            NoFix = 0,
            GpsFix = 1,
            DifferentialGpsFix = 2,
            PrecisePositioningService = 3,
            RealTimeKinematic = 4,
            FloatRealTimeKinematic = 5,
            Estimated = 6
        }

        /// <summary>
        /// The Set helpers only OR bits into m_validType and never clear them, so a field stays
        /// marked valid after later sentences leave it empty.
        /// </summary>
        [Flags]
        internal enum GpsLocationValidFields
        {
            Latitude = 1,
            Longitude = 2,
            Altitude = 4,
            EllipsoidHeight = 8,
            Course = 16,
            MagneticCourse = 32,
            Speed = 64,
            SatellitesUsed = 128,
            PositionDop = 256,
            HorizontalDop = 512,
            VerticalDop = 1024
        }

        /// <summary>
        /// SetTime sets GPS once a date is known; until then the struct keeps its default, None.
        /// </summary>
        internal enum GpsTimeType
        {
            None,
            GPS
        }

        /// <summary>
        /// PDOP and VDOP come only from GSA, and HDOP from either GSA or GGA, whichever came last.
        /// </summary>
        internal struct GpsDopInfo
        {
            internal double m_pdop;
            internal double m_hdop;
            internal double m_vdop;
        }

        /// <summary>Course values are radians, speed is miles per hour, the timestamp an OLE date (UTC).</summary>
        internal struct GpsLocationInfo
        {
            /// <summary>
            /// Grows as fields are read; see GpsLocationValidFields.
            /// </summary>
            internal GpsLocationValidFields m_validType;
            internal double m_latitude;
            internal double m_longitude;
            internal double m_altitude;
            internal double m_ellipsoidHeight;
            internal double m_course;
            internal double m_magneticCourse;
            internal double m_speed;
            /// <summary>
            /// GGA sets this from its quality field, and an RMC with a status other than A resets
            /// it to NoFix.
            /// </summary>
            internal GpsFixStatus m_fixType;
            internal int m_satelitesUsed;
            internal GpsDopInfo m_DopInfo;
            internal GpsTimeType m_timeType;
            /// <summary>
            /// Written only when a date has been read, as fractional days from DateTime.ToOADate.
            /// </summary>
            internal double m_timestamp;
        }

        /// <summary>Elevation and azimuth are radians; power is the signal-to-noise ratio.</summary>
        internal struct GpsSatellite
        {
            internal int m_id;
            internal double m_elevation;
            internal double m_azimuth;
            /// <summary>
            /// Negative or empty SNR values become 0.
            /// </summary>
            internal int m_power;
        }

        /// <summary>
        /// m_parity is cast directly to System.IO.Ports.Parity; an m_stopBitsType of 2 gives two
        /// stop bits and any other value gives one.
        /// </summary>
        internal struct ComPortParameters
        {
            internal GpsBaudRate m_baudRate;
            internal int m_byteSize;
            internal int m_parity;
            internal int m_stopBitsType;
        }

        #endregion

        /// <summary>
        /// Example: a course of 90 degrees becomes 90 × π/180 ≈ 1.5708 radians.
        /// </summary>
        private const double RadiansPerDegree = Math.PI / 180.0;
        /// <summary>
        /// Example: 10 knots becomes 11.50779 mph.
        /// </summary>
        private const double MilesPerHourPerKnot = 1.150779;

        #region Driver

        /// <summary>One GPS source: reads lines on a thread while started, parses and reports them.</summary>
        private sealed class GpsDriver
        {
            /// <summary>
            /// Called on the driver thread whenever no reader is open, which happens on the first
            /// pass and again after end of data when cycling.
            /// </summary>
            private readonly Func<TextReader> m_openReader;
            /// <summary>
            /// Milliseconds to sleep after each processed line; the serial port driver passes 0.
            /// </summary>
            private readonly int m_readInterval;
            /// <summary>
            /// When true, end of data reopens the source and replays it from the start; when false,
            /// the thread ends.
            /// </summary>
            private readonly bool m_cycling;
            private readonly StatusUpdate m_statusCallback;
            private readonly GpsLocationUpdate m_locationCallback;
            private readonly GpsSentenceUpdate m_sentenceCallback;
            private readonly object m_lock = new object();
            /// <summary>
            /// Gate the thread passes before every line: Start sets it, Stop resets it, and Release
            /// sets it so a stopped thread can wake up and see m_released.
            /// </summary>
            private readonly ManualResetEvent m_running = new ManualResetEvent(false);
            private readonly Thread m_thread;
            /// <summary>
            /// Written by the caller's thread and read by the driver thread outside the lock, hence
            /// volatile.
            /// </summary>
            private volatile bool m_released;
            private GpsStatus m_status = GpsStatus.OK;
            private GpsLocationInfo m_location;
            /// <summary>
            /// Replaced by a new list rather than changed in place when a GSV series completes, so
            /// copies already handed out never change.
            /// </summary>
            private List<GpsSatellite> m_satellites = new List<GpsSatellite>();
            /// <summary>
            /// Collects satellites across the sentences of one GSV series until its last sentence
            /// arrives.
            /// </summary>
            private readonly List<GpsSatellite> m_satellitesInProgress = new List<GpsSatellite>();
            /// <summary>
            /// Stays MinValue until an RMC sentence supplies a date; SetTime ignores times until
            /// then.
            /// </summary>
            private DateTime m_date = DateTime.MinValue;
            /// <summary>
            /// Read only by the serial reader factory when the port is opened, so a new value takes
            /// effect at the next open. The default is 5000 ms.
            /// </summary>
            internal int TimeoutInterval = 5000;

            /// <summary>
            /// The function pointers are turned into delegates once and must stay callable for the
            /// driver's lifetime. The thread starts immediately but blocks on m_running until Start
            /// is called.
            /// </summary>
            internal GpsDriver(Func<TextReader> openReader, int readInterval, bool cycling, IntPtr status, IntPtr location, IntPtr sentence)
            {
                m_openReader = openReader;
                m_readInterval = readInterval;
                m_cycling = cycling;
                m_statusCallback = (StatusUpdate)Marshal.GetDelegateForFunctionPointer(status, typeof(StatusUpdate));
                m_locationCallback = (GpsLocationUpdate)Marshal.GetDelegateForFunctionPointer(location, typeof(GpsLocationUpdate));
                m_sentenceCallback = (GpsSentenceUpdate)Marshal.GetDelegateForFunctionPointer(sentence, typeof(GpsSentenceUpdate));
                m_thread = new Thread(Run);
                m_thread.IsBackground = true;
                m_thread.Name = "GPS driver";
                m_thread.Start();
            }

            internal GpsStatus Status
            {
                get { lock (m_lock) return m_status; }
            }

            internal GpsLocationInfo Location
            {
                // Returns a copy of the struct taken under the lock, so a caller sees the state
                // either before or after a whole sentence, never part of one.
                get { lock (m_lock) return m_location; }
            }

            internal List<GpsSatellite> Satellites
            {
                // A copy, so callers can enumerate it while the thread keeps parsing.
                get { lock (m_lock) return new List<GpsSatellite>(m_satellites); }
            }

            internal void Start()
            {
                m_running.Set();
            }

            internal void Stop()
            {
                m_running.Reset();
            }

            /// <summary>
            /// m_released is set before the event so the thread, once woken, returns instead of
            /// reading. A thread blocked inside ReadLine notices only after that read returns or
            /// throws.
            /// </summary>
            internal void Release()
            {
                m_released = true;
                m_running.Set();
            }

            /// <summary>
            /// The lock covers only the write, so it is not held while the status callback runs.
            /// </summary>
            private void SetStatus(GpsStatus status)
            {
                lock (m_lock)
                    m_status = status;
                m_statusCallback();
            }

            private void Run()
            {
                TextReader reader = null;
                try
                {
                    while (true)
                    {
                        // Stop therefore takes effect before the next line, not during a read
                        // already in progress.
                        m_running.WaitOne();
                        if (m_released)
                            return;
                        if (reader == null)
                        {
                            try
                            {
                                reader = m_openReader();
                            }
                            catch (Exception)
                            {
                                SetStatus(GpsStatus.NotConnected);
                                return;
                            }
                        }
                        string line = reader.ReadLine();
                        // End of data: the reader is closed, and with cycling the next pass
                        // reopens it from the beginning.
                        if (line == null)
                        {
                            reader.Dispose();
                            reader = null;
                            if (!m_cycling)
                                return;
                            continue;
                        }
                        // Blank lines are skipped without the read-interval sleep.
                        if (line.Trim().Length == 0)
                            continue;
                        Process(line.Trim());
                        // Paces the replay; for example, 1000 gives about one line per second.
                        if (m_readInterval > 0)
                            Thread.Sleep(m_readInterval);
                    }
                }
                catch (IOException)
                {
                    if (!m_released)
                        SetStatus(GpsStatus.Timeout);
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }
            }

            private void Process(string sentence)
            {
                // Unmanaged copy for the sentence callback; the finally block frees it even if the
                // callback throws.
                IntPtr text = Marshal.StringToHGlobalUni(sentence);
                try
                {
                    m_sentenceCallback(text);
                }
                finally
                {
                    Marshal.FreeHGlobal(text);
                }

                int changes;
                try
                {
                    // Parsing under m_lock keeps the Location and Satellites getters from reading
                    // while a sentence is being written.
                    lock (m_lock)
                        changes = Parse(sentence);
                }
                catch (InvalidOperationException)
                {
                    SetStatus(GpsStatus.ParseFailure);
                    return;
                }
                // Status is set back to OK only on a transition, so the status callback fires once
                // per recovery rather than once per sentence.
                if (Status != GpsStatus.OK)
                    SetStatus(GpsStatus.OK);
                // Unrecognised sentence types, and sentences that change nothing compared by
                // Changes, produce no location callback.
                if (changes != 0)
                    m_locationCallback(changes);
            }

            #region NMEA parsing

            /// <summary>Parses one sentence into the state; returns the GpsChangeType flags it changed.</summary>
            private int Parse(string sentence)
            {
                if (!sentence.StartsWith("$", StringComparison.Ordinal))
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                // The checksum is the XOR of every character between '$' and '*', compared with
                // the hex digits after '*'. For example, "$A*41" passes because 'A' is 0x41. A
                // sentence without '*' is not checked.
                int star = sentence.IndexOf('*');
                if (star >= 0)
                {
                    int checksum = 0;
                    for (int i = 1; i < star; i++)
                        checksum ^= sentence[i];
                    int expected;
                    if (!int.TryParse(sentence.Substring(star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out expected) || expected != checksum)
                        throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                    // The checksum is cut off before splitting so the last field does not carry
                    // "*hh".
                    sentence = sentence.Substring(0, star);
                }
                string[] fields = sentence.Split(',');
                // Only the sentence type is used: "$GPGGA" gives Substring(3) = "GGA". The two
                // talker letters are ignored, so "$GNRMC" is parsed as RMC too.
                if (fields[0].Length < 6)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                switch (fields[0].Substring(3))
                {
                    case "GGA":
                        return ParseGga(fields);
                    case "RMC":
                        return ParseRmc(fields);
                    case "GSA":
                        return ParseGsa(fields);
                    case "GSV":
                        return ParseGsv(fields);
                    case "VTG":
                        return ParseVtg(fields);
                    case "GLL":
                        return ParseGll(fields);
                    default:
                        return 0;
                }
            }

            private int ParseGga(string[] fields)
            {
                // Fields 10 and 12 to 14 are not read; only the field count is checked.
                if (fields.Length < 15)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEAGGASentence);
                // Snapshot of the previous state for Changes to compare against.
                GpsLocationInfo old = m_location;
                SetTime(fields[1]);
                SetPosition(fields[2], fields[3], fields[4], fields[5]);
                int quality = ParseInt(fields[6]);
                // An empty quality field parses as 0, and values outside 0..6 fall back to NoFix.
                m_location.m_fixType = quality >= 0 && quality <= 6 ? (GpsFixStatus)quality : GpsFixStatus.NoFix;
                SetValue(ref m_location.m_satelitesUsed, fields[7], GpsLocationValidFields.SatellitesUsed);
                SetValue(ref m_location.m_DopInfo.m_hdop, fields[8], GpsLocationValidFields.HorizontalDop);
                SetValue(ref m_location.m_altitude, fields[9], GpsLocationValidFields.Altitude);
                // fields[11], the field after the altitude unit, is stored as the ellipsoid
                // height.
                SetValue(ref m_location.m_ellipsoidHeight, fields[11], GpsLocationValidFields.EllipsoidHeight);
                return Changes(old);
            }

            private int ParseRmc(string[] fields)
            {
                if (fields.Length < 10)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                GpsLocationInfo old = m_location;
                // The date is set before the time so the sentence's time is placed on its own
                // date; the first RMC is also what lets SetTime start working.
                SetDate(fields[9]);
                SetTime(fields[1]);
                // Position, speed and course are taken only when the status is A. Otherwise they
                // keep their old values and only the fix becomes NoFix.
                if (fields[2] == "A")
                {
                    SetPosition(fields[3], fields[4], fields[5], fields[6]);
                    SetSpeed(fields[7]);
                    SetCourse(ref m_location.m_course, fields[8], GpsLocationValidFields.Course);
                }
                else
                {
                    m_location.m_fixType = GpsFixStatus.NoFix;
                }
                return Changes(old);
            }

            private int ParseGsa(string[] fields)
            {
                // Only fields 15 to 17 (PDOP, HDOP, VDOP) are used; the satellite ids in fields 3
                // to 14 are ignored.
                if (fields.Length < 18)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                GpsLocationInfo old = m_location;
                SetValue(ref m_location.m_DopInfo.m_pdop, fields[15], GpsLocationValidFields.PositionDop);
                SetValue(ref m_location.m_DopInfo.m_hdop, fields[16], GpsLocationValidFields.HorizontalDop);
                SetValue(ref m_location.m_DopInfo.m_vdop, fields[17], GpsLocationValidFields.VerticalDop);
                return Changes(old);
            }

            /// <summary>Collects the satellites of a GSV series; the series' last sentence replaces the list.</summary>
            private int ParseGsv(string[] fields)
            {
                if (fields.Length < 4)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEAGSVSentence);
                int count = ParseInt(fields[1]);
                int number = ParseInt(fields[2]);
                // fields[1] is the number of sentences in the series and fields[2] is this
                // sentence's index, which must be between 1 and the total.
                if (count < 1 || number < 1 || number > count)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEAGSVSentence);
                // The first sentence of a series starts a fresh collection.
                if (number == 1)
                    m_satellitesInProgress.Clear();
                // Satellites come in groups of four fields (id, elevation, azimuth, SNR) from
                // field 4 onward. The i + 3 check drops an incomplete group, and an empty id ends
                // the list. With 20 fields, groups start at 4, 8, 12 and 16, giving four
                // satellites.
                for (int i = 4; i + 3 < fields.Length; i += 4)
                {
                    if (fields[i].Length == 0)
                        break;
                    GpsSatellite satellite = new GpsSatellite();
                    satellite.m_id = ParseInt(fields[i]);
                    // Example: an elevation of 45 degrees becomes π/4 ≈ 0.785 radians.
                    satellite.m_elevation = ParseInt(fields[i + 1]) * RadiansPerDegree;
                    satellite.m_azimuth = ParseInt(fields[i + 2]) * RadiansPerDegree;
                    satellite.m_power = Math.Max(0, ParseInt(fields[i + 3]));
                    m_satellitesInProgress.Add(satellite);
                }
                // Sentences before the last one report no change and leave the published list
                // alone.
                if (number != count)
                    return 0;
                // Published as a copy so the next series' Clear cannot alter it.
                m_satellites = new List<GpsSatellite>(m_satellitesInProgress);
                return (int)GpsChangeType.Satellites;
            }

            private int ParseVtg(string[] fields)
            {
                if (fields.Length < 8)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                GpsLocationInfo old = m_location;
                // fields[1] is the true course, fields[3] the magnetic course and fields[5] the
                // speed in knots; fields[7] is not read.
                SetCourse(ref m_location.m_course, fields[1], GpsLocationValidFields.Course);
                SetCourse(ref m_location.m_magneticCourse, fields[3], GpsLocationValidFields.MagneticCourse);
                SetSpeed(fields[5]);
                return Changes(old);
            }

            private int ParseGll(string[] fields)
            {
                if (fields.Length < 7)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                GpsLocationInfo old = m_location;
                // Position and time are taken only when the status field is A.
                if (fields[6] == "A")
                {
                    SetPosition(fields[1], fields[2], fields[3], fields[4]);
                    SetTime(fields[5]);
                }
                return Changes(old);
            }

            /// <summary>The change flags: every value that differs from the previous reading.</summary>
            private int Changes(GpsLocationInfo old)
            {
                GpsChangeType changes = GpsChangeType.None;
                if (old.m_latitude != m_location.m_latitude || old.m_longitude != m_location.m_longitude)
                    changes |= GpsChangeType.LatitudeLongitude;
                if (old.m_altitude != m_location.m_altitude || old.m_ellipsoidHeight != m_location.m_ellipsoidHeight)
                    changes |= GpsChangeType.Altitude;
                if (old.m_course != m_location.m_course || old.m_speed != m_location.m_speed || old.m_magneticCourse != m_location.m_magneticCourse)
                    changes |= GpsChangeType.CourseSpeed;
                if (old.m_fixType != m_location.m_fixType)
                    changes |= GpsChangeType.FixStatus;
                if (old.m_satelitesUsed != m_location.m_satelitesUsed)
                    changes |= GpsChangeType.FixSatelliteCount;
                // The struct's Equals compares all three DOP values.
                if (!old.m_DopInfo.Equals(m_location.m_DopInfo))
                    changes |= GpsChangeType.DilutionOfPrecision;
                return (int)changes;
            }

            /// <summary>
            /// If either coordinate is empty, neither changes. Any hemisphere letter other than S
            /// or W leaves the value positive.
            /// </summary>
            private void SetPosition(string latitude, string northSouth, string longitude, string eastWest)
            {
                if (latitude.Length == 0 || longitude.Length == 0)
                    return;
                // Example: "4807.038" with 2 degree digits gives 48 + 7.038/60 ≈ 48.1173;
                // "01131.000" with 3 gives 11 + 31/60 ≈ 11.5167.
                double lat = ParseAngle(latitude, 2);
                double lon = ParseAngle(longitude, 3);
                m_location.m_latitude = northSouth == "S" ? -lat : lat;
                m_location.m_longitude = eastWest == "W" ? -lon : lon;
                m_location.m_validType |= GpsLocationValidFields.Latitude | GpsLocationValidFields.Longitude;
            }

            private void SetSpeed(string knots)
            {
                // An empty field keeps the previous speed.
                if (knots.Length == 0)
                    return;
                m_location.m_speed = ParseDouble(knots) * MilesPerHourPerKnot;
                m_location.m_validType |= GpsLocationValidFields.Speed;
            }

            private void SetCourse(ref double course, string degrees, GpsLocationValidFields field)
            {
                if (degrees.Length == 0)
                    return;
                // The ref parameter lets the same code fill either the true or the magnetic
                // course.
                course = ParseDouble(degrees) * RadiansPerDegree;
                m_location.m_validType |= field;
            }

            private void SetValue(ref double value, string text, GpsLocationValidFields field)
            {
                if (text.Length == 0)
                    return;
                value = ParseDouble(text);
                m_location.m_validType |= field;
            }

            private void SetValue(ref int value, string text, GpsLocationValidFields field)
            {
                if (text.Length == 0)
                    return;
                value = ParseInt(text);
                m_location.m_validType |= field;
            }

            /// <summary>hhmmss.ss on the last date read (RMC); without a date the time is not a GPS time.</summary>
            private void SetTime(string time)
            {
                // A time is dropped when shorter than hhmmss or when no date has been read yet.
                if (time.Length < 6 || m_date == DateTime.MinValue)
                    return;
                // Example: "123519.5" adds 12 hours, 35 minutes and 19.5 seconds to m_date.
                double seconds = ParseDouble(time.Substring(4));
                DateTime timestamp = m_date.AddHours(ParseInt(time.Substring(0, 2))).AddMinutes(ParseInt(time.Substring(2, 2))).AddSeconds(seconds);
                m_location.m_timestamp = timestamp.ToOADate();
                m_location.m_timeType = GpsTimeType.GPS;
            }

            /// <summary>ddmmyy of the RMC sentence.</summary>
            private void SetDate(string date)
            {
                DateTime parsed;
                if (date.Length == 0)
                    return;
                // A date that is present but not six digits in day, month, year order rejects the
                // whole sentence.
                if (!DateTime.TryParseExact(date, "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEADateValue);
                m_date = parsed;
            }

            /// <summary>Degrees and minutes (ddmm.mmmm or dddmm.mmmm) to decimal degrees.</summary>
            private static double ParseAngle(string text, int degreeDigits)
            {
                // Needs the degree digits plus at least two minute characters; minutes of 60 or
                // more are rejected.
                if (text.Length < degreeDigits + 2)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEAAngleValue);
                double degrees = ParseDouble(text.Substring(0, degreeDigits));
                double minutes = ParseDouble(text.Substring(degreeDigits));
                if (minutes >= 60)
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEAAngleValue);
                return degrees + minutes / 60.0;
            }

            private static double ParseDouble(string text)
            {
                double value;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                return value;
            }

            private static int ParseInt(string text)
            {
                // Unlike ParseDouble, an empty field gives 0 rather than an error; the double
                // setters check for empty text themselves.
                if (text.Length == 0)
                    return 0;
                int value;
                if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    throw new InvalidOperationException(Resources.InvalidOperationException_InvalidNMEASentence);
                return value;
            }

            #endregion
        }

        /// <summary>
        /// A zero handle gives null, as does a handle whose target is not a T.
        /// </summary>
        private static T Get<T>(IntPtr handle) where T : class
        {
            return handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(handle).Target as T;
        }

        /// <summary>
        /// A normal GCHandle keeps the target alive until Free, so each handle returned here must
        /// be released exactly once.
        /// </summary>
        private static IntPtr Handle(object target)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        private static void Free(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                GCHandle.FromIntPtr(handle).Free();
        }

        /// <summary>A driver that replays a recorded NMEA file, one line every readInterval ms.</summary>
        internal static IntPtr GpsDriver_CreateFromFile(string fileName, int readInterval, bool cycling, IntPtr statusCallback, IntPtr locationCallback, IntPtr sentenceCallback)
        {
            // The file is opened on the driver thread, so a missing file shows up as a
            // NotConnected status rather than an exception here.
            return Handle(new GpsDriver(
                delegate { return new StreamReader(fileName); },
                readInterval, cycling, statusCallback, locationCallback, sentenceCallback));
        }

        /// <summary>A driver that reads the serial port of the port handle.</summary>
        internal static IntPtr GpsDriver_CreateFromComPort(IntPtr portHandle, IntPtr statusCallback, IntPtr locationCallback, IntPtr sentenceCallback)
        {
            ComPortInfo port = Get<ComPortInfo>(portHandle);
            // An unknown port handle is reported to the caller right away as an IOException.
            if (port == null)
                throw new IOException(Resources.IOException_SerialPortError);
            // driver is declared before the delegate that uses it. The delegate runs only after
            // Start releases the thread, by which time driver has been assigned.
            GpsDriver driver = null;
            driver = new GpsDriver(
                delegate { return port.OpenReader(driver.TimeoutInterval); },
                0, false, statusCallback, locationCallback, sentenceCallback);
            return Handle(driver);
        }

        internal static void GpsDriver_Start(IntPtr driverHandle)
        {
            Get<GpsDriver>(driverHandle).Start();
        }

        internal static void GpsDriver_Stop(IntPtr driverHandle)
        {
            Get<GpsDriver>(driverHandle).Stop();
        }

        internal static void GpsDriver_Release(IntPtr driverHandle)
        {
            // The thread is told to stop and the handle is freed at once; the thread may still
            // finish its current line afterwards.
            GpsDriver driver = Get<GpsDriver>(driverHandle);
            if (driver != null)
                driver.Release();
            Free(driverHandle);
        }

        internal static GpsStatus GpsDriver_GetStatus(IntPtr driverHandle)
        {
            GpsDriver driver = Get<GpsDriver>(driverHandle);
            // A zero or unknown handle reads as NotConnected instead of throwing.
            return driver == null ? GpsStatus.NotConnected : driver.Status;
        }

        internal static GpsLocationInfo GpsDriver_GetLocation(IntPtr driverHandle)
        {
            // Unlike GetStatus, this and the following driver functions need a live driver handle;
            // a zero handle makes Get return null.
            return Get<GpsDriver>(driverHandle).Location;
        }

        internal static int GpsDriver_GetTimeoutInterval(IntPtr driverHandle)
        {
            return Get<GpsDriver>(driverHandle).TimeoutInterval;
        }

        internal static void GpsDriver_SetTimeoutInterval(IntPtr driverHandle, int timeoutInterval)
        {
            Get<GpsDriver>(driverHandle).TimeoutInterval = timeoutInterval;
        }

        /// <summary>A snapshot of the satellites in view; release it with GpsSatellitesState_Release.</summary>
        internal static IntPtr GpsDriver_GetSatellitesInfo(IntPtr driverHandle)
        {
            // A separate handle to a copied list, independent of the driver's own handle.
            return Handle(Get<GpsDriver>(driverHandle).Satellites);
        }

        internal static int GpsSatellitesState_GetVisibleSatellitesCount(IntPtr stateHandle)
        {
            return Get<List<GpsSatellite>>(stateHandle).Count;
        }

        internal static GpsSatellite GpsSatellitesState_GetSatellite(IntPtr stateHandle, int index)
        {
            // index must be from 0 to count - 1; the list throws otherwise.
            return Get<List<GpsSatellite>>(stateHandle)[index];
        }

        internal static void GpsSatellitesState_Release(IntPtr stateHandle)
        {
            Free(stateHandle);
        }

        #endregion

        #region Serial ports

        /// <summary>A serial port name and its settings.</summary>
        private sealed class ComPortInfo
        {
            internal string Name;
            internal ComPortParameters Parameters;

            internal TextReader OpenReader(int timeout)
            {
                // A new SerialPort is created on every open, so the settings in Parameters are
                // read fresh each time.
                SerialPort port = new SerialPort(Name, (int)Parameters.m_baudRate, (Parity)Parameters.m_parity, Parameters.m_byteSize,
                    Parameters.m_stopBitsType == 2 ? StopBits.Two : StopBits.One);
                // A timeout of 0 or less means reads wait forever.
                port.ReadTimeout = timeout > 0 ? timeout : SerialPort.InfiniteTimeout;
                port.NewLine = "\n";
                port.Open();
                return new StreamReader(port.BaseStream);
            }
        }

        internal static IntPtr ComPortInfo_Create(string portName, ref ComPortParameters parameters)
        {
            ComPortInfo port = new ComPortInfo();
            port.Name = portName;
            // The struct is copied, so later changes to the caller's parameters have no effect.
            port.Parameters = parameters;
            return Handle(port);
        }

        /// <summary>Tries the serial ports in turn (at most maxPorts) and returns the first that sends NMEA.</summary>
        internal static IntPtr ComPortInfo_FindGpsCOMPort(int maxPorts)
        {
            string[] names = SerialPort.GetPortNames();
            // Ports are tried in the order GetPortNames returns them, and maxPorts caps how many
            // are tried.
            for (int i = 0; i < names.Length && i < maxPorts; i++)
            {
                ComPortInfo port = new ComPortInfo();
                port.Name = names[i];
                // The probe uses 4800 baud and 8 data bits; parity and stop bits stay at their
                // zero defaults, which give Parity.None and one stop bit.
                port.Parameters.m_baudRate = GpsBaudRate.BaudRate4800;
                port.Parameters.m_byteSize = 8;
                try
                {
                    // Each port gets a 2000 ms read timeout and up to 10 lines to send something
                    // starting with "$GP".
                    using (TextReader reader = port.OpenReader(2000))
                    {
                        for (int line = 0; line < 10; line++)
                        {
                            string text = reader.ReadLine();
                            // The probe reader is disposed on return. The handle holds only the
                            // name and settings, and the driver reopens the port later.
                            if (text != null && text.StartsWith("$GP", StringComparison.Ordinal))
                                return Handle(port);
                        }
                    }
                }
                catch (Exception)
                {
                    // not a GPS port; try the next one
                }
            }
            // No port among those tried sent NMEA.
            return IntPtr.Zero;
        }

        internal static string ComPortInfo_GetName(IntPtr portHandle)
        {
            ComPortInfo port = Get<ComPortInfo>(portHandle);
            // A zero or unknown handle gives null.
            return port == null ? null : port.Name;
        }

        internal static void ComPortInfo_Release(IntPtr portHandle)
        {
            Free(portHandle);
        }

        #endregion
    }
}
