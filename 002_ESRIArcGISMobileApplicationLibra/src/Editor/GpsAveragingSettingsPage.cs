/*
 * Lets the user edit the minimum number of GPS positions in a feature layer's GPS averaging
 * settings. The constructor finds the layer's info in the project by layer name and keeps its
 * current and default settings. ActivateModule fills the text box from the current settings. The
 * left soft key writes the parsed value back and returns through Flow, and the right soft key
 * returns without writing. Restore Defaults only changes the text box, so defaults are stored only
 * when the left soft key is then pressed.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	internal class GpsAveragingSettingsPage : PageBase
	{
		private GpsAveragingSettings m_gpsAveragingSettings;
		private GpsAveragingSettings m_defaultGpsAveragingSettings;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label MinimumPositionsLabel;
		private EsriTextBox MinimumPositionsText;
		private System.Windows.Forms.Button RestoreDefaultsButton;
		private FormNavigation FormNavigation;

		public GpsAveragingSettingsPage(MobileServices.FeatureLayer featureLayer)
		{
			InitializeComponent();

			// This runs after InitializeComponent because the text box is created there.
			MinimumPositionsText.Mode = EsriTextBoxMode.Numeric;

			#region Check Parameters
			if (featureLayer == null) { throw new ArgumentNullException("featureLayer"); }
			#endregion

			// The lookup uses featureLayer.Name, so the layer must be in the project's
			// FeatureLayerInfoCollection under that name.
			FeatureLayerInfo flInfo = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[featureLayer.Name];
			m_gpsAveragingSettings = flInfo.CurrentGpsAveragingSettings;
			m_defaultGpsAveragingSettings = flInfo.DefaultGpsAveragingSettings;
		}

		public override void ActivateModule()
		{
			base.ActivateModule();

			MinimumPositionsText.Text = m_gpsAveragingSettings.MinimumPositions.ToString(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat);
		}

		protected override void LeftSoftKeyClick(object sender, EventArgs e)
		{
			try
			{
				// If IntValue throws FormatException, the message is shown and the method returns
				// before GoBack, so the page stays open with the settings unchanged.
				m_gpsAveragingSettings.MinimumPositions = MinimumPositionsText.IntValue;
			}
			catch (FormatException)
			{
				MessageBox.Show("The minimum number of positions must be a whole number.");
				return;
			}
			Flow.GoBack();
		}

		private void RightSoftKeyClick(object sender, EventArgs e)
		{
			Flow.GoBack();
		}

		private void RestoreDefaultsButton_Click(object sender, EventArgs e)
		{
			MinimumPositionsText.Text = m_defaultGpsAveragingSettings.MinimumPositions.ToString(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpsAveragingSettingsPage));
			this.MinimumPositionsLabel = new System.Windows.Forms.Label();
			this.MinimumPositionsText = new EsriTextBox();
			this.RestoreDefaultsButton = new System.Windows.Forms.Button();
			this.FormNavigation = new FormNavigation(this.components);
			this.SuspendLayout();
			// 
			// RightSoftKey
			resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
			this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKeyClick);
			// 
			// LeftSoftKey
			resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
			// 
			// TitlePanel
			resources.ApplyResources(this.TitlePanel, "TopPanel");
			// 
			// MinimumPositionsLabel
			resources.ApplyResources(this.MinimumPositionsLabel, "MinimumPositionsLabel");
			this.MinimumPositionsLabel.Name = "MinimumPositionsLabel";
			// 
			// MinimumPositionsText
			resources.ApplyResources(this.MinimumPositionsText, "MinimumPositionsText");
			this.MinimumPositionsText.Name = "MinimumPositionsText";
			// 
			// RestoreDefaultsButton
			resources.ApplyResources(this.RestoreDefaultsButton, "RestoreDefaultsButton");
			this.RestoreDefaultsButton.Name = "RestoreDefaultsButton";
			this.RestoreDefaultsButton.Click += new System.EventHandler(this.RestoreDefaultsButton_Click);
			// 
			// FormNavigation
			this.FormNavigation.Form = this;
			// 
			// GpsAveragingSettingsPage
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.RestoreDefaultsButton);
			this.Controls.Add(this.MinimumPositionsText);
			this.Controls.Add(this.MinimumPositionsLabel);
			this.Name = "GpsAveragingSettingsPage";
			this.Controls.SetChildIndex(this.MinimumPositionsLabel, 0);
			this.Controls.SetChildIndex(this.MinimumPositionsText, 0);
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.RestoreDefaultsButton, 0);
			this.ResumeLayout(false);

		}
	}
}
