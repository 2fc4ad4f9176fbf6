namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    partial class PostUpdatesSettingsPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostUpdatesSettingsPage));
            this.FormNavigation = new FormNavigation(this.components);
            this.dynamicPanel1 = new DynamicPanel();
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
            // FormNavigation
            // 
            this.FormNavigation.Form = this;
            // 
            // dynamicPanel1
            // 
            resources.ApplyResources(this.dynamicPanel1, "dynamicPanel1");
            this.dynamicPanel1.FormNavigation = null;
            this.dynamicPanel1.Name = "dynamicPanel1";
            // 
            // PostUpdatesSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dynamicPanel1);
            this.Name = "PostUpdatesSettingsPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.dynamicPanel1, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private FormNavigation FormNavigation;
        private DynamicPanel dynamicPanel1;








    }
}
