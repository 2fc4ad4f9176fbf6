/*
 * Shows a status page of battery state and strength readings taken from SystemState. OnLoad
 * connects the panel to the form's navigation and gives it focus. Each activation clears the panel
 * and rebuilds its labels, so readings refresh only when the page is activated again. Low or
 * critical readings are shown in red. The backup battery groups appear only when a backup battery
 * is present.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Status
{
	internal partial class BatteryStatusPage : PageBase
	{
		protected override void OnLoad(EventArgs e)
		{
			// Runs before base.OnLoad, handing the panel the navigation object created in
			// InitializeComponent.
			DynamicPanel.FormNavigation = FormNavigation;
			
			DynamicPanel.TabStop = true;
			DynamicPanel.Focus();
			
			base.OnLoad(e);
		}
		
		protected override void OnActivated(EventArgs e)
		{
			// Rebuilds the labels before base.OnActivated runs, so readings are re-read on every
			// activation.
			DynamicallyCreateControls();
			
			base.OnActivated(e);
		}
		
		private void DynamicallyCreateControls()
		{
			// Clearing first keeps repeated activations from stacking duplicate groups.
			DynamicPanel.ClearDynamicControls();
			
			// One colour is used only for warning-level readings. Normal readings use the label's
			// default colour.
			Color color = Color.Red;
			
			DynamicPanel.AddGroupLabel(Resources.BatteryState);
			//only change color on error
			if ((SystemState.PowerBatteryState == BatteryState.Critical) || (SystemState.PowerBatteryState == BatteryState.Low))
			{
				DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryState), color, false);
			}
			else
			{
				DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryState));
			}
			
			DynamicPanel.AddGroupLabel(Resources.BatteryStrength);
			//only change color on error
			if ((SystemState.PowerBatteryStrength == BatteryLevel.Low) || (SystemState.PowerBatteryStrength == BatteryLevel.VeryLow))
			{
				DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryStrength), color, false);
			}
			else
			{
				DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryStrength));
			}
			
			//do not display backup battery if not available
			if (SystemState.PowerBatteryBackupState != BatteryState.NotPresent)
			{
				DynamicPanel.AddGroupLabel (Resources.BackupBatteryState);
				//only change color on error
				if ((SystemState.PowerBatteryBackupState == BatteryState.Critical) || (SystemState.PowerBatteryBackupState == BatteryState.Low))
				{
					DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryBackupState), color, false);
				}
				else
				{
					DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryBackupState));
				}
				
				DynamicPanel.AddGroupLabel (Resources.BackupBatteryStrength);
				//only change color on error
				if ((SystemState.PowerBatteryBackupStrength == BatteryLevel.Low) || (SystemState.PowerBatteryBackupStrength == BatteryLevel.VeryLow))
				{
					DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryBackupStrength), color, false);
				}
				else
				{
					DynamicPanel.AddLabel(ApplicationManager.GetResourceString(SystemState.PowerBatteryBackupStrength));
				}
			}
		}
		
		public override Bitmap SmallIcon
		{
			get
			{
				// Both icon properties come from ApplicationManager and differ only in the
				// IconSize they request.
				return ApplicationManager.GetBatteryIcon(IconSize.Small);
			}
		}
		
		public override Bitmap LargeIcon
		{
			get
			{
				return ApplicationManager.GetBatteryIcon(IconSize.Large);
			}
		}
	}
}
