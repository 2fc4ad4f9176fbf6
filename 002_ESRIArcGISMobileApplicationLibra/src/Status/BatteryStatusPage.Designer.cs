using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using ESRI.ArcGIS.Mobile.ApplicationLibrary;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Status
{
	partial class BatteryStatusPage
	{
		private IContainer components;
		
		#region Windows Form Designer generated code
		
		public BatteryStatusPage()
		{
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private FormNavigation FormNavigation;
		private ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel DynamicPanel;
		private void InitializeComponent()
		{
            components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatteryStatusPage));
			this.FormNavigation = new FormNavigation(components);
			this.DynamicPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel();
            this.SuspendLayout();
			//TopPanel
			//
			resources.ApplyResources(this.TitlePanel, "TopPanel");
			this.FormNavigation.Form = this;
			//DynamicPanel
			//
			resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
			this.DynamicPanel.Name = "DynamicPanel";
			//Me
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DynamicPanel);
			this.Name = "BatteryStatusPage";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.DynamicPanel, 0);
			this.ResumeLayout(false);

		}
		
		#endregion
	}
}
