namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    partial class ChooseLayersPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseLayersPage));
            LayerList = new System.Windows.Forms.ListView();
            CancelMenuItem = new System.Windows.Forms.MenuItem();
            SelectAllMenuItem = new System.Windows.Forms.MenuItem();
            UnselectAllMenuItem = new System.Windows.Forms.MenuItem();
            SuspendLayout();
            // 
            // RightSoftKey
            // 
            RightSoftKey.MenuItems.Add(SelectAllMenuItem);
            RightSoftKey.MenuItems.Add(UnselectAllMenuItem);
            RightSoftKey.MenuItems.Add(CancelMenuItem);
            resources.ApplyResources(RightSoftKey, "RightSoftKey");
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // LayerList
            // 
            LayerList.CheckBoxes = true;
            resources.ApplyResources(LayerList, "LayerList");
            LayerList.Name = "LayerList";

            LayerList.View = System.Windows.Forms.View.List;

            // 
            // CancelMenuItem
            // 
            resources.ApplyResources(CancelMenuItem, "CancelMenuItem");
            CancelMenuItem.Click += new System.EventHandler(CancelMenuItem_Click);
            // 
            // SelectAllMenuItem
            // 
            resources.ApplyResources(SelectAllMenuItem, "SelectAllMenuItem");
            SelectAllMenuItem.Click += new System.EventHandler(SelectAllMenuItem_Click);
            // 
            // UnselectAllMenuItem
            // 
            resources.ApplyResources(UnselectAllMenuItem, "UnselectAllMenuItem");
            UnselectAllMenuItem.Click += new System.EventHandler(UnselectAllMenuItem_Click);
            // 
            // ChooseLayersPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(LayerList);
            this.Name = "ChooseLayersPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(LayerList, 0);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ListView LayerList;
        private System.Windows.Forms.MenuItem SelectAllMenuItem;
        private System.Windows.Forms.MenuItem UnselectAllMenuItem;
        private System.Windows.Forms.MenuItem CancelMenuItem;

    }
}
