/*
 * Shows a fixed page telling the user that an unexpected error occurred and the application must
 * exit, and that an error log will be written. Its two labels are added at load, and the left soft
 * key exits the application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class ErrorPage : PageBase
    {
        private System.ComponentModel.IContainer components;
        private FormNavigation FormNavigation;
        private DynamicPanel DynamicPanel;


        public ErrorPage(Exception ex)
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The labels are added in OnLoad, after InitializeComponent has created the panel.
            DynamicPanel.AddLabel(Properties.Resources.UnexpectedErrorNeedToExit);
            DynamicPanel.AddLabel(Properties.Resources.ErrorLogWillBeCreatedContactSupport);

            base.OnLoad(e);
        }
        
        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            // Overrides base navigation: the left key exits the whole application instead of going
            // back.
            Application.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorPage));
            this.FormNavigation = new FormNavigation(this.components);
            this.DynamicPanel = new DynamicPanel();
            this.SuspendLayout();
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
            // 
            // TopPanel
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
            // ErrorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DynamicPanel);
            this.Name = "ErrorPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.DynamicPanel, 0);
            this.ResumeLayout(false);

        }

    }
}
