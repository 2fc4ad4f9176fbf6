/*
 * Two classes that work with the project's map page and GPS settings. MapPageMode ties a map
 * action to a menu item, and clicking that item switches the project's map page into or out of
 * this mode. GpsConnectionInfo reads and writes GPS connection settings as XML through
 * IXmlSerializable. Open reads the settings first, and only then may it start the connection on a
 * worker thread. Both classes unsubscribe or release what they hold in Dispose, and they guard
 * against running it twice.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using ESRI.ArcGIS.Mobile.Gps;
using ESRI.ArcGIS.Mobile.MapActions;

using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	public class MapPageMode : IDisposable
	{
		#region Private Fields

		private MapAction m_mapAction;
		/// <summary>
		/// True only when the MenuItem getter created the item itself; only then does Dispose
		/// dispose it.
		/// </summary>
		private bool m_ownsMenuItem;
		private MenuItem m_menuItem;
		private bool m_disposed;

		#endregion

		#region Constructor

		public MapPageMode()
		{
		}

		/// <summary>
		/// A menu item passed in here is subscribed to but not owned, so Dispose unhooks it without
		/// disposing it.
		/// </summary>
		public MapPageMode(MapAction mapAction, MenuItem menuItem)
		{
			m_mapAction = mapAction;
			m_menuItem = menuItem;

			if (m_menuItem != null)
			{
				m_menuItem.Click += MenuItemClick;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The item's current Checked state decides the action: a checked item clears the map
		/// page's mode, and an unchecked one makes this instance the mode.
		/// </summary>
		protected virtual void MenuItemClick(object sender, EventArgs e)
		{
			if (m_menuItem.Checked)
			{
				ProjectManager.Project.MapPage.ClearMode();
			}
			else
			{
				ProjectManager.Project.MapPage.SetMode(this);
			}
		}

		#endregion

		#region Public Properties

		public MapAction MapAction
		{
			get { return m_mapAction; }
			protected set { m_mapAction = value; }
		}

		/// <summary>
		/// Created on first access when none was supplied, and marked as owned so that Dispose
		/// frees it.
		/// </summary>
		public MenuItem MenuItem
		{
			get
			{
				if (m_menuItem == null)
				{
					m_ownsMenuItem = true;
					m_menuItem = new MenuItem();
					m_menuItem.Click += MenuItemClick;
				}

				return m_menuItem;
			}
		}

		#endregion

		#region Public Functions

		/// <summary>
		/// Sets the correct UI based on settings
		/// </summary>
		public virtual void PushUI()
		{
		}

		/// <summary>
		/// Grabs UI settings for later use
		/// </summary>
		public virtual void PullUI()
		{
		}

		#endregion

		#region Finalizer

		~MapPageMode()
		{
			Dispose(false);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The handler is removed on both the Dispose and finalizer paths, but the item is disposed
		/// only on the Dispose path. Setting m_disposed in finally makes later calls return early
		/// even if the first cleanup threw.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (m_disposed)
				return;

			try
			{
				if (m_menuItem != null)
				{
					m_menuItem.Click -= MenuItemClick;
				}

				if (disposing && m_ownsMenuItem && m_menuItem != null)
				{
					m_menuItem.Dispose();
				}
			}
			finally
			{
				m_disposed = true;
			}
		}

		#endregion
	}

	[XmlRoot("GpsConnection")]
	public class GpsConnectionInfo : IXmlSerializable, IDisposable
	{
		#region Private Fields

		private bool m_openOnStartup;
		private GpsConnection m_connection;
		private bool m_disposed;

		#endregion

		#region Constructor

		/// <summary>
		/// Internal, so instances come from code in this assembly.
		/// </summary>
		internal GpsConnectionInfo()
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A null path throws, and a missing file throws InvalidOperationException. Malformed
		/// content only shows a warning and is not rethrown. The Connection getter never returns
		/// null, so OpenOnStartup alone decides whether a connection is started.
		/// </summary>
		public void Open(string filepath)
		{
			if (filepath == null)
				throw new ArgumentNullException("filepath");

			if (!File.Exists(filepath))
				throw new InvalidOperationException();

			// create a reader
			XmlReader reader = null;

			var settings = new XmlReaderSettings();
			// Fragment conformance lets the reader accept a file whose root is the GpsConnection
			// element without requiring a full document.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;

			reader = XmlReader.Create(filepath, settings);

			try
			{
				// move to the start tag
				reader.MoveToContent();

				// read the gps connection xml
				this.ReadXml(reader);
			}
			catch (XmlException)
			{
				MessageBox.Show(Properties.Resources.InvalidGpsConnectionSettingsFile, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
			catch (Exception)
			{
				MessageBox.Show(Properties.Resources.InvalidGpsConnectionSettingsFile, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
			finally
			{
				// close the reader
				reader.Close();
			}

			// open connection if connection is not null and OpenOnStartup is true
			if (Connection != null && OpenOnStartup)
			{
				// The connection opens on its own thread, so Open returns without waiting for the
				// device.
				Thread connect = new Thread(OpenGpsConnection);
				connect.Start();
			}
		}

		/// <summary>
		/// If the open fails, the connection is closed before the warning is shown.
		/// </summary>
		private void OpenGpsConnection()
		{
			try
			{
				Connection.Open();
			}
			catch
			{
				Connection.Close();
				MessageBox.Show(Properties.Resources.ErrorOpeningGpsConnection, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Gets or sets whether to open the gps connection on program startup
		/// </summary>
		public bool OpenOnStartup
		{
			get { return m_openOnStartup; }
			set { m_openOnStartup = value; }
		}

		public GpsConnection Connection
		{
			get
			{
				if (m_connection == null)
				{
					// When nothing was loaded, the default is a serial port connection.
					m_connection = new SerialPortGpsConnection();
				}
				return m_connection;
			}
		}

		public void Save(string filepath)
		{
			if (filepath == null)
				throw new ArgumentNullException("filepath");

			// Only serial connections are saved. Because the getter creates a serial connection on
			// first access, a fresh instance is saved too.
			if (Connection is SerialPortGpsConnection)
			{
				FileStream stream = null;
				try
				{
					// XmlSerializer calls this class's WriteXml under the GpsConnection root, and
					// FileMode.Create overwrites any existing file.
					XmlSerializer serializer = new XmlSerializer(typeof(GpsConnectionInfo));
					stream = new FileStream(filepath, FileMode.Create);
					serializer.Serialize(stream, this);
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
					}
				}
			}
		}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// The attribute must be read before Read moves off the element. A missing attribute
			// gives null, which Convert.ToBoolean turns into false.
			m_openOnStartup = Convert.ToBoolean(reader.GetAttribute("openOnStartup"), ApplicationManager.EnglishUSCulture.NumberFormat);

			reader.Read();

			// Unrecognised child names leave m_connection as it was. The else branch just steps
			// past the element, reading an empty one or skipping a whole subtree.
			if (reader.Name == "FileGpsConnection")
			{
				FileGpsConnection fileConnect = new FileGpsConnection();
				fileConnect.ReadXml(reader);
				m_connection = fileConnect;
			}
			else if (reader.Name == "SerialPortGpsConnection")
			{
				SerialPortGpsConnection serialConnect = new SerialPortGpsConnection();
				serialConnect.ReadXml(reader);
				m_connection = serialConnect;
			}
			else
			{
				// handles reading InternalGpsConnection and other null cases
				if (reader.IsEmptyElement)
				{
					reader.Read();
				}
				else
				{
					reader.Skip();
				}
			}

			// advance the reader to the next element
			reader.Read();
		}

		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			// bool.ToString writes "True" or "False", which ReadXml's Convert.ToBoolean accepts.
			writer.WriteAttributeString("openOnStartup", m_openOnStartup.ToString());

			// Connections of other types write only the attribute, so reading them back leaves the
			// existing connection unchanged.
			if (Connection is FileGpsConnection)
			{
				writer.WriteStartElement("FileGpsConnection");
				((IXmlSerializable)Connection).WriteXml(writer);
				writer.WriteEndElement();
			}
			else if (Connection is SerialPortGpsConnection)
			{
				writer.WriteStartElement("SerialPortGpsConnection");
				((IXmlSerializable)Connection).WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		#endregion

		#region IDisposable Members

		~GpsConnectionInfo()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The connection is closed before it is disposed, then cleared. The finalizer path leaves
		/// it untouched.
		/// </summary>
		public void Dispose(bool disposing)
		{
			if (m_disposed)
				return;

			try
			{
				if (disposing && m_connection != null)
				{
					m_connection.Close();
					m_connection.Dispose();
					m_connection = null;
				}
			}
			finally
			{
				m_disposed = true;
			}
		}

		#endregion
	}
}
