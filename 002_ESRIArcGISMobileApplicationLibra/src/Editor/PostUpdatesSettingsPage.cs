/*
 * Lets the user choose whether updates post automatically when the device is cradled. OnLoad
 * builds a checkbox from the project's stored setting; the left soft key writes the checkbox back
 * to the project, while the right soft key restores the stored value and goes back without saving.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using ESRI.ArcGIS.Mobile.ApplicationLibrary;
using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal partial class PostUpdatesSettingsPage : PageBase
    {
        public PostUpdatesSettingsPage()
        {
            InitializeComponent();
        }


        private EsriCheckBox AutoSyncCheckBox;
        protected override void OnLoad(EventArgs e)
        {
            // The designer leaves this null, so navigation is attached once the page loads.
            dynamicPanel1.FormNavigation = this.FormNavigation;
            dynamicPanel1.TabStop = false;

            AutoSyncCheckBox = new EsriCheckBox();
            AutoSyncCheckBox.Text = ApplicationLibrary.Properties.Resources.AutoSyncWhenCradled;
            AutoSyncCheckBox.Checked = ProjectManager.Project.SynchronizePage.PostUpdatesSettings.AutoPostWhenCradled;

            dynamicPanel1.AddControl(AutoSyncCheckBox, 0, 0);

            base.OnLoad(e);
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            ProjectManager.Project.SynchronizePage.PostUpdatesSettings.AutoPostWhenCradled = AutoSyncCheckBox.Checked;
            base.LeftSoftKeyClick(sender, e);
        }


        private void RightSoftKey_Click(object sender, EventArgs e)
        {
            // Discards unsaved changes by resetting the checkbox from the project setting.
            AutoSyncCheckBox.Checked = ProjectManager.Project.SynchronizePage.PostUpdatesSettings.AutoPostWhenCradled;
            Flow.GoBack();
        }

        public override Bitmap SmallIcon
        {
            // Shares the synchronize page's icon.
            get { return ProjectManager.Project.SynchronizePage.SmallIcon; }

        }



    }
}
