using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.Xml.Serialization;

using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// File based GPS device.
    /// </summary>
    [XmlRoot("FileGpsConnection")]
    [DesignerCategory("code")]
    public partial class FileGpsConnection
    {
        #region State variables

        private bool m_isOpen;
        private bool m_bCycling;
        private string m_fileName = string.Empty;

        #endregion

        private bool m_enabled = true;
        private int m_readInterval = 200;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileGpsConnection"/> class.
        /// Standard constructor
        /// </summary>
        public FileGpsConnection()
            :base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileGpsConnection"/> class.
        /// Constructor used when dropping object from toolbox.
        /// </summary>
        /// <param name="container">The container.</param>
        public FileGpsConnection(IContainer container)
            : this()
        {
            if (null == container)
            {
                throw new ArgumentNullException("container");
            }

            container.Add(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the
        /// gps feed should generate events.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                bool prevEnable = m_enabled;
                m_enabled = value;

                // The native driver is started or stopped only while open; when closed, the flag
                // is used by the next Open.
                if (!DesignMode && IsOpen)
                {
                    // pause/unpause device
                    Pause(prevEnable, m_enabled);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the NMEA file used in FileGpsConnection.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        /// <summary>
        /// Returns whether or not the gps is open for communication.
        /// </summary>
        /// <value><c>true</c> if the gps is Open, <c>false</c> if not.</value>
        public override bool IsOpen
        {
            get { return m_isOpen; }
        }

        /// <summary>
        /// Gets or sets the read interval for this instance.  This only applies to file
        /// based Gps devices.  Port based devices already have an interval.
        /// </summary>
        /// <value>The read interval, in milliseconds,</value>
        public int ReadInterval
        {
            get
            {
                return m_readInterval;
            }
            set
            {
                // Zero or a negative value is rejected, since the driver reads the file at this
                // interval.
                if (0 >= value)
                {
                    throw new ArgumentException(Resources.ArgumentException_GreaterThanZero);
                }

                m_readInterval = value;
            }
        }

        public bool Cycling
        {
            get { return m_bCycling; }
            set { m_bCycling = value; }
        }

        /// <summary>
        /// Opens the communication channel to the GPS device.
        /// </summary>
        public override void Open()
        {
            // early out
            if (IsOpen)
            {
                return;
            }

            // The event threads start before the driver exists, so no native callback can signal
            // before they are listening.
            base.Open();

            // The callbacks go to native code as raw pointers; the delegate fields keep them alive
            // as long as this object lives.
            IntPtr driver =
                NativeMethods.GpsDriver_CreateFromFile(
                    m_fileName,
                    m_readInterval,
                    m_bCycling,
                    Marshal.GetFunctionPointerForDelegate(m_statusHandler), 
                    Marshal.GetFunctionPointerForDelegate(m_locationHandler),
                    Marshal.GetFunctionPointerForDelegate(m_sentenseHandler));

            NativeDriverHandle = driver;

            // start in pause mode to avoid race conditions on first location message
            Pause(false, m_enabled);
            m_isOpen = true;


            // do this at the end in case one of the events it triggers was experiencing an error
            RaiseGpsOpened(EventArgs.Empty);
        }

        /// <summary>
        /// Closes the communication channel to the GPS device.
        /// </summary>
        public override void Close()
        {
            // Closing is raised before the driver is released, and Closed after, so handlers can
            // still use the open connection.
            RaiseGpsClosing(EventArgs.Empty);
            NativeDriverHandle = IntPtr.Zero;

            m_isOpen = false;
            RaiseGpsClosed(EventArgs.Empty);

            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Runs on every call, even one that is not open, since Close does not check IsOpen and
            // raises the closing events anyway.
            try
            {
                if (disposing)
                {
                    // release native driver
                    Close();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Pauses or unpauses the gps device based on the change action.
        /// </summary>
        /// <param name="prevEnabled">A value indicating whether the event reader was previously enabled.</param>
        /// <param name="newEnabled">A value indicating whether the event reader should be enabled.</param>
        private void Pause(bool prevEnabled, bool newEnabled)
        {
            // if we are going from disabled to enabled, unpause
            if (!prevEnabled && newEnabled)
            {
                NativeMethods.GpsDriver_Start(NativeDriverHandle);
            }

            // if we are going from enabled to disabled, pause
            if (prevEnabled && !newEnabled)
            {
                NativeMethods.GpsDriver_Stop(NativeDriverHandle);
            }
        }
    }
}
