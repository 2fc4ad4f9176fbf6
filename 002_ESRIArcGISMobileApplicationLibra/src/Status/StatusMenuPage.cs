/*
 * Shows a task page listing GPS, network and battery status, each opening its own status page when
 * activated. OnLoad builds the three list items and keeps them in fields. The activation handler,
 * wired in InitializeComponent, compares the selected item against those fields by reference.
 * ReadXml and WriteXml exchange the task's name and description as attributes. TaskName and
 * Description fall back to built-in text when nothing was read.
 */
using System;
using System.Xml;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Status
{
	public class StatusMenuPage : PageBase, ITask
	{
		/// <summary>
		/// These fields let ListViewItemActivated tell the items apart by reference instead of by
		/// text.
		/// </summary>
		private EsriListViewItem m_gps;
		private EsriListViewItem m_network;
		private EsriListViewItem m_battery;
		private string m_taskName;
		private string m_description;
		private System.ComponentModel.IContainer components;
		private EsriListView ListView;

		public StatusMenuPage()
		{
			InitializeComponent();

			// ListView exists only once InitializeComponent has run. The following cast throws if
			// the descriptor is not a ListItemUIDescriptor.
			ListView.BackgroundImage = ApplicationManager.BackgroundImage;
			((ListItemUIDescriptor)ListView.UIDescriptor).HasConsistentRowCount = true;
		}

		protected override void OnLoad(EventArgs e)
		{
			// The TaskName getter never returns null, but an empty name read from XML keeps the
			// designer-set title.
			if (!String.IsNullOrEmpty(TaskName))
				TitlePanel.Text = TaskName;

			// The items are added in the order GPS, network, battery, and each uses the same icon
			// for its normal and highlighted images.
			m_gps = new EsriListViewItem(Resources.GPS);
			m_gps.SecondaryStrings.Add(Resources.ViewGpsStatus);
			m_gps.Image = ApplicationManager.GetGpsIcon(IconSize.Small);
			m_gps.HighlightImage = ApplicationManager.GetGpsIcon(IconSize.Small);
			ListView.Items.Add(m_gps);

			m_network = new EsriListViewItem(Resources.Network);
			m_network.SecondaryStrings.Add(Resources.ViewNetworkStatus);
			m_network.Image = ApplicationManager.GetNetworkIcon(IconSize.Small);
			m_network.HighlightImage = ApplicationManager.GetNetworkIcon(IconSize.Small);
			ListView.Items.Add(m_network);

			m_battery = new EsriListViewItem(Resources.Battery);
			m_battery.SecondaryStrings.Add(Resources.ViewBatteryStatus);
			m_battery.Image = ApplicationManager.GetBatteryIcon(IconSize.Small);
			m_battery.HighlightImage = ApplicationManager.GetBatteryIcon(IconSize.Small);
			ListView.Items.Add(m_battery);

			// The base OnLoad runs only after the list has been filled.
			base.OnLoad(e);
		}

		private void ListViewItemActivated(object sender, EventArgs e)
		{
			// A selection that is not an EsriListViewItem becomes null, matches no branch, and
			// does nothing.
			EsriListViewItem item = ListView.SelectedItem as EsriListViewItem;
			if (item == m_gps)
			{
				Flow.GoForward(new GpsStatusPage());
			}
			else if (item == m_network)
			{
				Flow.GoForward(new NetworkStatusPage());
			}
			else if (item == m_battery)
			{
				Flow.GoForward(new BatteryStatusPage());
			}
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// A missing attribute stores null. The getters then give "Status" and "View device
			// status", and only TaskName keeps its default.
			TaskName = reader.GetAttribute("name");
			Description = reader.GetAttribute("description");

			// Consume the rest of the tag
			reader.Skip();
		}

		public void WriteXml(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			// Values are written through the getters, so defaults are written when nothing was
			// read.
			writer.WriteAttributeString("name", TaskName);
			writer.WriteAttributeString("description", Description);
		}

		#endregion

		#region ITask Members

		public override Bitmap SmallIcon
		{
			get { return ApplicationManager.GetResourceIcon("Status", IconSize.Small); }
		}

		public override Bitmap LargeIcon
		{
			get { return ApplicationManager.GetResourceIcon("Status", IconSize.Large); }
		}

		public void LoadState()
		{
			return;
		}

		public void SaveState()
		{
			return;
		}

		public string TaskName
		{
			get
			{
				if (m_taskName == null)
					m_taskName = "Status";
				return m_taskName;
			}
			protected set { m_taskName = value; }
		}

		public string Description
		{
			get
			{
				if (m_description == null)
					return "View device status";
				return m_description;
			}
			protected set { m_description = value; }
		}

		#endregion

	    protected override void Dispose(bool disposing)
	    {
	        if (disposing && components != null)
	        {
	            components.Dispose();
	        }
	        base.Dispose(disposing);
	    }

        /// <summary>
        /// Besides layout, this wires ItemActivated to the handler. The final SetChildIndex calls
        /// leave ListView at index 0 and TitlePanel after it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusMenuPage));
            this.ListView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // ListView
            // 
            this.ListView.AlwaysShowSecondaryItems = true;
            this.ListView.BackgroundImage = null;
            resources.ApplyResources(this.ListView, "ListView");
            this.ListView.Name = "ListView";
            this.ListView.SecondaryFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.ListView.ItemActivated += new System.EventHandler(this.ListViewItemActivated);
            // 
            // StatusMenuPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Name = "StatusMenuPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.ResumeLayout(false);

        }
	}
}
