/*
 * Connects to an NMEA GPS device over a serial port through native port and driver handles. Open
 * first opens the base connection and then obtains a port handle, either by auto-discovery when
 * the port name matches the default resource string or by creating a port with the configured baud
 * rate and fixed framing. It then builds a native driver on that port, passing callback delegates
 * as function pointers, sets the driver timeout and starts it. The connection counts as open
 * exactly while the driver handle is nonzero, and baud rate and port name reject changes during
 * that time. Settings round-trip through XML as BaudRate, PortName and LoggingFile elements.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.Properties;
using System.Text;

namespace ESRI.ArcGIS.Mobile.Gps
{
	// EventArgs for the GpsErrorOccurred delegate.
	public class GpsErrorEventArgs : EventArgs
	{
		private Exception m_exception;

		public GpsErrorEventArgs(Exception exception)
		{
			m_exception = exception;
		}

		// The exception that was thrown, if present.
		public Exception Exception
		{
			get { return m_exception; }
		}
	}

	/// <summary>
	/// Represents a GPS connection over a serial port.
	/// </summary>
	[DesignerCategory("code")]
	[XmlRoot("SerialPortGpsConnection")]
	public class SerialPortGpsConnection : NmeaGpsConnection, IXmlSerializable
	{
		/// <summary>
		/// Byte size, parity and stop-bit codes are fixed for every port and copied into the native
		/// parameters in OpenPort.
		/// </summary>
		private const int			BYTE_SIZE = 8;
		private const int			PARITY_TYPE = 0;
		private const int			STOP_BITS_TYPE = 0;
		private const string		ERROR_INVALID_PORT = "COM port is invalid";

		string						m_loggingFile;
		StreamWriter				m_loggingWriter;
		IntPtr						m_nativePortHandle = IntPtr.Zero;
		/// <summary>
		/// Starts as AUTO, the same value the PortName setter substitutes for null or empty input.
		/// </summary>
		string						m_portName = Convert.ToString("AUTO", CultureInfo.InvariantCulture);
		GpsBaudRate					m_baudeRate = GpsBaudRate.BaudRate4800;
		/// <summary>
		/// Cached timeout, pushed to the driver in Open and refreshed from it while open.
		/// </summary>
		int							m_timeoutInterval = 3000;

		/// <summary>
		/// Initializes a new instance of the SerialPortGpsConnection class.
		/// </summary>
		public SerialPortGpsConnection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SerialPortGpsConnection class.
		/// </summary>
		/// <param name="container">A container for this SerialPortGpsConnection</param>
		public SerialPortGpsConnection(IContainer container) 
            : this()
		{
			if (container == null)
				throw new ArgumentNullException("container");

			container.Add(this);
		}

		~SerialPortGpsConnection()
		{
			// Assigning zero goes through the setter, which releases any port handle still held.
			NativePortHandle = IntPtr.Zero;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// read until finding the Gps element
			if (reader.IsEmptyElement)
				return;
			// The enclosing name identifies which end tag terminates the loop; end tags of nested
			// elements are stepped over.
			String enclosingElementName = reader.Name;
			if (!reader.Read())
				return;

			// read all the elements
			while (true)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.Name == enclosingElementName)
						break;

					if (!reader.Read())
						break;

					continue;
				}

				if (reader.Name == "BaudRate")
				{
					string baudRate = reader.ReadElementContentAsString();
					// Parsing ignores case; an unknown name makes Enum.Parse throw. The property
					// setters throw if the connection is open.
					this.BaudRate = (GpsBaudRate)Enum.Parse(typeof(GpsBaudRate), baudRate, true);
				}
				else if (reader.Name == "PortName")
					this.PortName = reader.ReadElementContentAsString();
				else if (reader.Name == "LoggingFile")
					m_loggingFile = reader.ReadElementContentAsString();
				else
					reader.Skip();
			}

			// Consumes the closing tag so the reader is left just past this element.
			if (reader.NodeType == XmlNodeType.EndElement)
				reader.Read();
		}

		/// <summary>
		/// Serializes the SerialPortGpsConnection to its XML representation.
		/// </summary>
		/// <param name="writer">The XmlWriter stream to where the object is serialized</param>
		/// <exception cref="System.ArgumentNullException">Thrown when the XmlWriter is a null reference</exception>
		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteElementString("BaudRate", this.BaudRate.ToString());
			writer.WriteElementString("PortName", this.PortName.ToString());
			writer.WriteElementString("LoggingFile", m_loggingFile);
		}

		/// <summary>
		/// Gets and sets the SerialPortGpsConnection's BaudRate property.
		/// </summary>
		public GpsBaudRate BaudRate
		{
			get { return m_baudeRate; }
			set
			{
				if (this.IsOpen)
					throw new System.InvalidOperationException(Resources.InvalidOperationException_CantChangePropertiesWhenOpened);

				m_baudeRate = value;
			}
		}

		/// <summary>
		/// Gets and sets the SerialPortGpsConnection's SerialPort property.
		/// </summary>
		[Obsolete("Will always return null.")]
		public SerialPort SerialPort
		{
			get { return null; }
		}

		/// <summary>
		/// The name of the Serial port to user by default.
		/// </summary>
		public string PortName
		{
			get
			{
				return Convert.ToString(m_portName.ToUpper(), CultureInfo.InvariantCulture);
			}

			set
			{
				if (this.IsOpen)
					throw new System.InvalidOperationException(Resources.InvalidOperationException_CantChangePropertiesWhenOpened);

				// Input is upper-cased and spaces are removed, and a trailing colon removes every
				// colon. For example, "com 4:" becomes "COM4", and "4" becomes "COM4". Text that
				// is not COM followed by a number, and not a number, makes Convert.ToInt32 throw
				// FormatException. A bare negative number reaches the ArgumentOutOfRangeException.
				if (string.IsNullOrEmpty(value))
					value = "AUTO";

				string p = Convert.ToString(value.ToUpper(), CultureInfo.InvariantCulture);
				p = p.Replace(" ", "");
				if (p == "AUTO")
				{
					m_portName = p;
					return;
				}

				if (p.EndsWith(":"))
					p = p.Replace(":", "");

				if (p.StartsWith("COM") &&
					Convert.ToInt32(p.Substring(3), CultureInfo.InvariantCulture) >= 0)
				{
					m_portName = p;
					return;
				}

				int c = Convert.ToInt32(p, CultureInfo.InvariantCulture);
				if (c >= 0)
				{
					m_portName = "COM" + Convert.ToString(c, CultureInfo.InvariantCulture);
					return;
				}

				throw new ArgumentOutOfRangeException(ERROR_INVALID_PORT);
			}
		}

		/// <summary>
		/// The port that is really opened to accept GPS data.
		/// </summary>
		public string UsedPortName
		{
			get
			{
				// While a port handle exists, the name comes from native code, so with AUTO it
				// reports the discovered port. A null name raises the last Win32 error as an
				// exception.
				if (NativePortHandle != IntPtr.Zero)
				{
					string s = NativeMethods.ComPortInfo_GetName(NativePortHandle);
					if (s == null)
					{
						int lastError = Marshal.GetLastWin32Error();
						WindowsExceptionHelper.ThrowWin32ErrorCode(lastError);
					}

					return Convert.ToString(s.ToUpper(), CultureInfo.InvariantCulture);
				}

				return PortName;
			}
		}

		/// <summary>
		/// The file used for logging.
		/// </summary>
		public string LoggingFile
		{
			get { return m_loggingFile; }
			set { m_loggingFile = value; }
		}

		/// <summary>
		/// The timeout interval for receiving sentences once the device has been marked as GPS.
		/// </summary>
		public int TimeoutInterval
		{
			get
			{
				// While open, the driver's value wins and is cached for later.
				if (this.IsOpen)
					m_timeoutInterval = NativeMethods.GpsDriver_GetTimeoutInterval(NativeDriverHandle);

				return m_timeoutInterval;
			}

			set
			{
				if (this.IsOpen)
					NativeMethods.GpsDriver_SetTimeoutInterval(NativeDriverHandle, value);

				m_timeoutInterval = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the serial port connection is open.
		/// </summary>
		public override bool IsOpen
		{
			get
			{
				// A port handle alone does not make the connection open; only the driver handle
				// does.
				if (NativeDriverHandle != IntPtr.Zero)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Prepares the GPS connection.
		/// </summary>
		public override void Open()
		{
			if (this.IsOpen)
				return;

			try
			{
				base.Open();

				// A case-insensitive match with the default name selects auto-discovery instead of
				// a named port.
				if (String.Compare(m_portName, Resources.SerialPortGpsConnection_PortNameDefault, true) == 0)
					AutoDiscoverPortName();
				else
					OpenPort();

				// The driver is built on the port handle obtained just above.
				IntPtr hDriver = (IntPtr)NativeMethods.GpsDriver_CreateFromComPort(
					NativePortHandle,
					Marshal.GetFunctionPointerForDelegate(m_statusHandler),
					Marshal.GetFunctionPointerForDelegate(m_locationHandler),
					Marshal.GetFunctionPointerForDelegate(m_sentenseHandler)
				);
				this.NativeDriverHandle = hDriver;

				NativeMethods.GpsDriver_SetTimeoutInterval(NativeDriverHandle, m_timeoutInterval);
				NativeMethods.GpsDriver_Start(NativeDriverHandle);

				// Logging is optional; the handler writes every received sentence to a Unicode
				// file, overwriting any previous contents.
				if (!String.IsNullOrEmpty(m_loggingFile))
				{
					m_loggingWriter = new System.IO.StreamWriter(m_loggingFile, false, Encoding.Unicode);
					m_loggingWriter.AutoFlush = false;
					this.SentenceReceived += new EventHandler<NmeaSentenceEventArgs>(NativeSerialPortGpsConnection_SentenceReceived);
				}
			}
			catch (Exception)
			{
				// Any failure closes the connection to release handles created so far, then
				// rethrows. GpsOpened is raised only on success.
				Close();
				throw;
			}

			RaiseGpsOpened(EventArgs.Empty);	
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public override void Close()
		{
			RaiseGpsClosing(EventArgs.Empty);
			// The driver is stopped before the port handle underneath it is released.
			if (NativeDriverHandle != IntPtr.Zero)
                NativeMethods.GpsDriver_Stop(NativeDriverHandle);

            NativePortHandle = IntPtr.Zero;
            NativeDriverHandle = IntPtr.Zero;

            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added in Open.
            SentenceReceived -= new EventHandler<NmeaSentenceEventArgs>(NativeSerialPortGpsConnection_SentenceReceived);

			if (m_loggingWriter != null)
				m_loggingWriter.Close();

			m_loggingWriter = null;
			RaiseGpsClosed(EventArgs.Empty);
			base.Close();
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// Disposing closes the connection; the finally block makes the base disposal run
				// even if Close throws.
				if (disposing)
					Close();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#region Private section

		private IntPtr NativePortHandle
		{
			get { return m_nativePortHandle; }
            set
            {
                // Releases the previously held handle before storing the new one, so assigning
                // zero is how the port is freed.
                if (m_nativePortHandle != IntPtr.Zero)
                    NativeMethods.ComPortInfo_Release(m_nativePortHandle);

                m_nativePortHandle = value;
            }
		}

		private void NativeSerialPortGpsConnection_SentenceReceived(object sender, NmeaSentenceEventArgs e)
		{
            if (m_loggingWriter != null)
            {
                m_loggingWriter.WriteLine(e.Sentence);
                // Flushes each line itself even though AutoFlush was turned off in Open.
                m_loggingWriter.Flush();
            }
		}

		private void AutoDiscoverPortName()
		{
			// The native search result replaces any earlier port handle through the setter.
			IntPtr portHandle = NativeMethods.ComPortInfo_FindGpsCOMPort(32);
            NativePortHandle = portHandle;
		}

		private void OpenPort()
		{
			NativeMethods.ComPortParameters portParams = new NativeMethods.ComPortParameters();
			portParams.m_baudRate = m_baudeRate;
			portParams.m_byteSize = BYTE_SIZE;
			portParams.m_parity = PARITY_TYPE;
			portParams.m_stopBitsType = STOP_BITS_TYPE;

			// Uses the normalised name stored by the PortName setter, such as COM4.
			IntPtr portHandle = NativeMethods.ComPortInfo_Create(m_portName, ref portParams);
			NativePortHandle = portHandle;
		}

		#endregion
	}
}
