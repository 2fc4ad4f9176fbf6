namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal partial class UpdatesListPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatesListPage));
            this.ListView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
            this.cancelFilterPictureBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriPictureBox();
            this.FilterTextBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
            this.SortByMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByNameMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByFeatureTypeMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByEditStateMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByDistanceMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.AscendingMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterByEditStateMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterByLayerMenuItem = new System.Windows.Forms.MenuItem();
            this.ClearFilterMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.ViewAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.CancelEditsMenuItem = new System.Windows.Forms.MenuItem();
            this.BrowseOnMapMenuItem = new System.Windows.Forms.MenuItem();
            this.esriHLineControl1 = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriHLineControl();
            this.InfoPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.InfoPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.ViewAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.BrowseOnMapMenuItem);
            this.RightSoftKey.MenuItems.Add(this.CancelEditsMenuItem);
            this.RightSoftKey.MenuItems.Add(this.menuItem3);
            this.RightSoftKey.MenuItems.Add(this.SortByMenuItem);
            this.RightSoftKey.MenuItems.Add(this.FilterMenuItem);
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // ListView
            // 
            this.ListView.BackgroundImage = null;
            this.ListView.CheckTopLeftPixelOfImages = false;
            resources.ApplyResources(this.ListView, "ListView");
            this.ListView.Name = "ListView";
            this.ListView.VerticalSpace = 3;
            this.ListView.SelectedIndexChanged += new System.EventHandler(this.ListViewSelectedIndexChanged);
            this.ListView.ItemActivated += new System.EventHandler(this.ListViewItemActivated);
            this.ListView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ListViewPictureBoxKeyPress);
            // 
            // cancelFilterPictureBox
            // 
            resources.ApplyResources(this.cancelFilterPictureBox, "cancelFilterPictureBox");
            this.cancelFilterPictureBox.Name = "cancelFilterPictureBox";
            this.cancelFilterPictureBox.Click += new System.EventHandler(this.CancelFilterPictureBoxClick);
            this.cancelFilterPictureBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ListViewPictureBoxKeyPress);
            // 
            // FilterTextBox
            // 
            resources.ApplyResources(this.FilterTextBox, "FilterTextBox");
            this.FilterTextBox.Name = "FilterTextBox";
            this.FilterTextBox.TextChanged += new System.EventHandler(this.FilterNameTextBoxTextChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.FilterTextBox);
            this.panel1.Controls.Add(this.cancelFilterPictureBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // FormNavigation
            // 
            this.FormNavigation.Form = this;
            // 
            // SortByMenuItem
            // 
            this.SortByMenuItem.MenuItems.Add(this.SortByNameMenuItem);
            this.SortByMenuItem.MenuItems.Add(this.SortByFeatureTypeMenuItem);
            this.SortByMenuItem.MenuItems.Add(this.SortByEditStateMenuItem);
            this.SortByMenuItem.MenuItems.Add(this.SortByDistanceMenuItem);
            this.SortByMenuItem.MenuItems.Add(this.menuItem1);
            this.SortByMenuItem.MenuItems.Add(this.AscendingMenuItem);
            resources.ApplyResources(this.SortByMenuItem, "SortByMenuItem");
            // 
            // SortByNameMenuItem
            // 
            resources.ApplyResources(this.SortByNameMenuItem, "SortByNameMenuItem");
            this.SortByNameMenuItem.Click += new System.EventHandler(this.SortByNameMenuItemClick);
            // 
            // SortByFeatureTypeMenuItem
            // 
            resources.ApplyResources(this.SortByFeatureTypeMenuItem, "SortByFeatureTypeMenuItem");
            this.SortByFeatureTypeMenuItem.Click += new System.EventHandler(this.SortByFeatureTypeMenuItemClick);
            // 
            // SortByEditStateMenuItem
            // 
            resources.ApplyResources(this.SortByEditStateMenuItem, "SortByEditStateMenuItem");
            this.SortByEditStateMenuItem.Click += new System.EventHandler(this.SortByEditStateMenuItem_Click);
            // 
            // SortByDistanceMenuItem
            // 
            this.SortByDistanceMenuItem.Checked = true;
            resources.ApplyResources(this.SortByDistanceMenuItem, "SortByDistanceMenuItem");
            this.SortByDistanceMenuItem.Click += new System.EventHandler(this.SortByDistanceMenuItemClick);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // AscendingMenuItem
            // 
            this.AscendingMenuItem.Checked = true;
            resources.ApplyResources(this.AscendingMenuItem, "AscendingMenuItem");
            this.AscendingMenuItem.Click += new System.EventHandler(this.AscendingMenuItemClick);
            // 
            // FilterMenuItem
            // 
            this.FilterMenuItem.MenuItems.Add(this.FilterByEditStateMenuItem);
            this.FilterMenuItem.MenuItems.Add(this.FilterByLayerMenuItem);
            this.FilterMenuItem.MenuItems.Add(this.ClearFilterMenuItem);
            resources.ApplyResources(this.FilterMenuItem, "FilterMenuItem");
            // 
            // FilterByEditStateMenuItem
            // 
            resources.ApplyResources(this.FilterByEditStateMenuItem, "FilterByEditStateMenuItem");
            this.FilterByEditStateMenuItem.Click += new System.EventHandler(this.FilterByEditStateMenuItemClick);
            // 
            // FilterByLayerMenuItem
            // 
            resources.ApplyResources(this.FilterByLayerMenuItem, "FilterByLayerMenuItem");
            this.FilterByLayerMenuItem.Click += new System.EventHandler(this.ChooseLayersMenuItemClick);
            // 
            // ClearFilterMenuItem
            // 
            resources.ApplyResources(this.ClearFilterMenuItem, "ClearFilterMenuItem");
            this.ClearFilterMenuItem.Click += new System.EventHandler(this.ClearFilterMenuItemClick);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // ViewAttributesMenuItem
            // 
            resources.ApplyResources(this.ViewAttributesMenuItem, "ViewAttributesMenuItem");
            this.ViewAttributesMenuItem.Click += new System.EventHandler(this.ViewAttributesMenuItemClick);
            // 
            // CancelEditsMenuItem
            // 
            resources.ApplyResources(this.CancelEditsMenuItem, "CancelEditsMenuItem");
            this.CancelEditsMenuItem.Click += new System.EventHandler(this.CancelEditsMenuItemClick);
            // 
            // BrowseOnMapMenuItem
            // 
            resources.ApplyResources(this.BrowseOnMapMenuItem, "BrowseOnMapMenuItem");
            this.BrowseOnMapMenuItem.Click += new System.EventHandler(this.BrowseOnMapMenuItemClick);
            // 
            // esriHLineControl1
            // 
            resources.ApplyResources(this.esriHLineControl1, "esriHLineControl1");
            this.esriHLineControl1.Name = "esriHLineControl1";
            // 
            // InfoPanel
            // 
            this.InfoPanel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.InfoPanel, "InfoPanel");
            this.InfoPanel.Name = "InfoPanel";
            // 
            // UpdatesListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.esriHLineControl1);
            this.Controls.Add(this.InfoPanel);
            this.Controls.Add(this.panel1);
            this.Name = "UpdatesListPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.InfoPanel, 0);
            this.Controls.SetChildIndex(this.esriHLineControl1, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private EsriListView ListView;
        private EsriTextBox FilterTextBox;
        private EsriPictureBox cancelFilterPictureBox;
        private System.Windows.Forms.Panel panel1;
        private ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation FormNavigation;
        private System.Windows.Forms.MenuItem SortByMenuItem;
        private System.Windows.Forms.MenuItem SortByNameMenuItem;
        private System.Windows.Forms.MenuItem FilterMenuItem;
        private System.Windows.Forms.MenuItem SortByFeatureTypeMenuItem;
        private System.Windows.Forms.MenuItem SortByEditStateMenuItem;
        private System.Windows.Forms.MenuItem SortByDistanceMenuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem AscendingMenuItem;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem FilterByEditStateMenuItem;
        private System.Windows.Forms.MenuItem ViewAttributesMenuItem;
        private System.Windows.Forms.MenuItem ClearFilterMenuItem;
        private System.Windows.Forms.MenuItem FilterByLayerMenuItem;
        private System.Windows.Forms.MenuItem CancelEditsMenuItem;
        private System.Windows.Forms.MenuItem BrowseOnMapMenuItem;
        private EsriHLineControl esriHLineControl1;
        private InfoPanel InfoPanel;
    }
}
