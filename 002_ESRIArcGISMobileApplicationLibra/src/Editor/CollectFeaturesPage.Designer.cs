using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor {
    partial class CollectFeaturesPage {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private EsriTreeView ListView;
        private EsriTextBox FilterTextBox;
        private EsriPictureBox cancelFilterPictureBox;
        private System.Windows.Forms.Panel panel1;
        private FormNavigation FormNavigation;
        private MenuItem GroupByLayerMenuItem;
        private MenuItem ClearFilterMenuItem;
        private MenuItem ChooseLayersMenuItem;
        private MenuItem ViewCollectedFeaturesMenuItem;
        private MenuItem menuItem1;
        private EsriHLineControl esriHLineControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region OG_DesignerGeneratedCode
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectFeaturesPage));
            this.ListView = new EsriTreeView();
            this.cancelFilterPictureBox = new EsriPictureBox();
            this.FilterTextBox = new EsriTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FormNavigation = new FormNavigation(this.components);
            this.GroupByLayerMenuItem = new System.Windows.Forms.MenuItem();
            this.ClearFilterMenuItem = new System.Windows.Forms.MenuItem();
            this.ChooseLayersMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.ViewCollectedFeaturesMenuItem = new System.Windows.Forms.MenuItem();
            this.esriHLineControl1 = new EsriHLineControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.ViewCollectedFeaturesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.menuItem1);
            this.RightSoftKey.MenuItems.Add(this.ClearFilterMenuItem);
            this.RightSoftKey.MenuItems.Add(this.ChooseLayersMenuItem);
            this.RightSoftKey.MenuItems.Add(this.GroupByLayerMenuItem);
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
            this.ListView.VerticalPad = 3;
            this.ListView.ItemActivated += new System.EventHandler(this.ListView_ItemActivated);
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
            // GroupByLayerMenuItem
            // 
            resources.ApplyResources(this.GroupByLayerMenuItem, "GroupByLayerMenuItem");
            this.GroupByLayerMenuItem.Click += new System.EventHandler(this.GroupByLayerMenuItemClick);
            // 
            // ClearFilterMenuItem
            // 
            resources.ApplyResources(this.ClearFilterMenuItem, "ClearFilterMenuItem");
            this.ClearFilterMenuItem.Click += new System.EventHandler(this.ClearFilterMenuItemClick);
            // 
            // ChooseLayersMenuItem
            // 
            resources.ApplyResources(this.ChooseLayersMenuItem, "ChooseLayersMenuItem");
            this.ChooseLayersMenuItem.Click += new System.EventHandler(this.ChooseLayersMenuItemClick);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // ViewCollectedFeaturesMenuItem
            // 
            resources.ApplyResources(this.ViewCollectedFeaturesMenuItem, "ViewCollectedFeaturesMenuItem");
            this.ViewCollectedFeaturesMenuItem.Click += new System.EventHandler(this.ViewCollectedFeaturesMenuItemClick);
            // 
            // esriHLineControl1
            // 
            resources.ApplyResources(this.esriHLineControl1, "esriHLineControl1");
            this.esriHLineControl1.Name = "esriHLineControl1";
            // 
            // CollectFeaturesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.esriHLineControl1);
            this.Controls.Add(this.panel1);
            this.Name = "CollectFeaturesPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.esriHLineControl1, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion

        #endregion
    }
}
