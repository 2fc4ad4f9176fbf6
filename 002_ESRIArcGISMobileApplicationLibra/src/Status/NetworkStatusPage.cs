/*
 * Shows the device's current network connections, grouped by connection type, on a scrollable
 * page. The constructor runs the designer setup and then hands the page's navigation helper to the
 * panel. Every activation focuses the panel and rebuilds its contents from the system state
 * description strings, so the list shows the connections present at activation time. Each
 * category's string is split on semicolons and adds one heading followed by one label per entry,
 * and a fallback message appears when no category added anything.
 */
using System;
using ESRI.ArcGIS.Mobile;
using System.Drawing;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Status
{
	class NetworkStatusPage : PageBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private FormNavigation FormNavigation;
		private DynamicPanel DynamicPanel;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkStatusPage));
			this.FormNavigation = new FormNavigation(components);
			this.DynamicPanel = new DynamicPanel();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			resources.ApplyResources(this.TitlePanel, "TopPanel");
			// 
			// FormNavigation
			// 
			this.FormNavigation.Form = this;
			// 
			// DynamicPanel
			// 
			resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
			this.DynamicPanel.Name = "DynamicPanel";
			// 
			// NetworkStatusPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DynamicPanel);
			this.Name = "NetworkStatusPage";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.DynamicPanel, 0);
			this.ResumeLayout(false);
		}
		#endregion

		public NetworkStatusPage()
		{
			InitializeComponent();

			// InitializeComponent creates FormNavigation, so this assignment must come after that
			// call or the panel would receive null.
			DynamicPanel.FormNavigation = FormNavigation;
			DynamicPanel.TabStop = true;// Make the DynamicPanel the default control on this page
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad ( e );

		}

		public override void ActivateModule()
		{
			DynamicPanel.Focus();	// we do this to make the DynamicPanel the default control on this page
			base.ActivateModule();
			// Rebuilding here rather than in OnLoad refreshes the list each time the page is
			// activated, not just once.
			this.DynamicallyCreateControls();
		}
		
		private void DynamicallyCreateControls()
		{
			// Clearing first keeps the labels from an earlier activation from piling up under the
			// new ones.
			DynamicPanel.ClearDynamicControls();

			string[] strArray;

			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsNetworkDescriptions.Split(';');
			// Splitting an empty string yields one empty element, so an empty description gives
			// Length 1 with strArray[0] empty and the category is skipped; "a;b" gives two entries
			// and so one heading plus two labels.
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					// The heading is added only for the first entry, so each category that is
					// shown gets exactly one heading above its labels.
					if (i == 0)
						DynamicPanel.AddGroupLabel ( ApplicationLibrary.Properties.Resources.NetworkConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}

			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsCellularDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel ( ApplicationLibrary.Properties.Resources.CellularConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}
	
			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsDesktopDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel ( ApplicationLibrary.Properties.Resources.DesktopConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}
			
			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsBluetoothDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel( ApplicationLibrary.Properties.Resources.BluetoothConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}
			
			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsModemDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel( ApplicationLibrary.Properties.Resources.ModemConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}

			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsProxyDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel( ApplicationLibrary.Properties.Resources.ProxyConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}

			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsVpnDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel( ApplicationLibrary.Properties.Resources.VPNConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}

			strArray= Microsoft.WindowsMobile.Status.SystemState.ConnectionsUnknownDescriptions.Split(';');
			if (strArray.Length != 1 || !string.IsNullOrEmpty(strArray[0]))
			{
				for(int i=0; i<strArray.Length; i++)
				{
					if (i == 0)
						DynamicPanel.AddGroupLabel( ApplicationLibrary.Properties.Resources.UnknownConnections);
					DynamicPanel.AddLabel ( strArray[i] );
				}
			}

			// Count covers every control on the panel, so the fallback message appears only when
			// none of the eight categories above added a heading or label.
			if (DynamicPanel.Controls.Count == 0)
			{
					DynamicPanel.AddLabel ( ApplicationLibrary.Properties.Resources.NoNetworkConnections );
			}

			DynamicPanel.AddGroupLabel ( string.Empty ); // Get an empty group label at the end to prevent the GPSStatusPage from changing the status panels when being moused over
		}	
		
		public override Bitmap SmallIcon
		{
			// Both icon sizes come from the same ApplicationManager source, differing only in the
			// IconSize requested.
			get { return ApplicationManager.GetNetworkIcon(IconSize.Small);}
		}
		public override Bitmap LargeIcon
		{
			get { return ApplicationManager.GetNetworkIcon(IconSize.Large);}
		}				
		
		
		protected override void Dispose( bool disposing )
		{
			// The designer components are released only on an explicit dispose, and the base class
			// is always disposed afterwards.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
