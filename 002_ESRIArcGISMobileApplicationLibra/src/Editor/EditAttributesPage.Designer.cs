namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    partial class EditAttributesPage
    {
        private System.ComponentModel.IContainer components = null;
        private FormNavigation formNavigation1;
        private DynamicPanel DynamicPanel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditAttributesPage));
            this.formNavigation1 = new FormNavigation(this.components);
            this.DynamicPanel = new DynamicPanel();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKey_Click);
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // formNavigation1
            // 
            this.formNavigation1.Form = this;
            // 
            // DynamicPanel
            // 
            resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
            this.DynamicPanel.Name = "DynamicPanel";
            this.DynamicPanel.TabStop = false;
            // 
            // EditAttributesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DynamicPanel);
            this.Name = "EditAttributesPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.DynamicPanel, 0);
            this.ResumeLayout(false);
        }
    }
}
