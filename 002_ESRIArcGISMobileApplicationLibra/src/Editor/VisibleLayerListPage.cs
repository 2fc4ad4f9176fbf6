/*
 * Shows the map's layers as a checked list so the user can choose which are visible, and applies
 * the choice only on confirmation. Each time the dialog is activated, the list is rebuilt from the
 * current map layers. Each item's check mirrors the layer's visibility, and its Tag holds the
 * layer. The select-all and unselect-all menu items change only the checks. The left soft key
 * writes every check back to its layer's Visible flag, and Cancel leaves the layers as they were.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.SdcData;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	internal class VisibleLayerListPage : DialogBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ListView LayerList;
		private System.Windows.Forms.MenuItem SelectAllMenuItem;
		private System.Windows.Forms.MenuItem UnselectAllMenuItem;
		private System.Windows.Forms.MenuItem CancelMenuItem;

		/// <summary>
		/// Swaps the designer's List view for a headerless Details view, so that one column, two
		/// pixels narrower than the list, holds the layer names.
		/// </summary>
		public VisibleLayerListPage(PageBase owner) : base(owner)
		{
			//
			// Required for Windows Form Designer support
			//
            PreviousModule = owner;
            InitializeComponent();

            LayerList.HeaderStyle = ColumnHeaderStyle.None;
            LayerList.View = View.Details; 
            LayerList.Columns.Add("Layer", LayerList.Width - 2, HorizontalAlignment.Left);
		}


        private void FillLayerList()
        {
            LayerList.Items.Clear();
            ListViewItem item;

            foreach (MapLayer layer in ProjectManager.Project.MapPage.Map.MapLayers)
            {
                item = null;
                // The base-map layer is shown under a resource label instead of its own name.
                if (layer is SdcMapLayer)
                {
                    item = new ListViewItem(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.BaseMap);
                }
                else
                {
                    item = new ListViewItem(layer.Name);
                }
                // The Tag carries the layer itself, so LeftSoftKeyClick can write the check back
                // without looking the layer up by name.
                item.Tag = layer;
                item.Checked = layer.Visible;
                LayerList.Items.Add(item);
            }

            if (LayerList.Items.Count > 0)
            {
                // Opens the list with its first row selected; an empty map leaves nothing
                // selected.
                LayerList.Items[0].Selected = true;
            }
        }

        public override DialogResult ActivateModuleDialog()
        {
            // The list is refilled on every activation, so the checks show the current visibility
            // and any checks left from a cancelled visit are discarded.
            FillLayerList();
            return base.ActivateModuleDialog();
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            // Applies every check to its layer before the base class handles the key.
            foreach (ListViewItem item in LayerList.Items)
            {
                ((MapLayer)item.Tag).Visible = item.Checked;
            }
            base.LeftSoftKeyClick(sender, e);
        }

        /// <summary>
        /// Icon for the page to show as part of an icon set
		/// Default is Page.SmallIcon
        /// </summary>
        public override System.Drawing.Bitmap SmallIcon
        {
            get
            {
                return PreviousModule.SmallIcon;
            }
        }

        /// <summary>
        /// Routes Cancel through the right soft key handler. No visibility is written, because on
        /// this page only LeftSoftKeyClick writes it.
        /// </summary>
        private void CancelMenuItemClick(object sender, EventArgs e)
        {
            RightSoftKeyClick(sender, e);
        }

        private void UnselectAllMenuItemClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in LayerList.Items)
            {
                item.Checked = false;
            }
        }

        private void SelectAllMenuItemClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in LayerList.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisibleLayerListPage));
            this.LayerList = new System.Windows.Forms.ListView();
            this.SelectAllMenuItem = new System.Windows.Forms.MenuItem();
            this.UnselectAllMenuItem = new System.Windows.Forms.MenuItem();
            this.CancelMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.SelectAllMenuItem);
            this.RightSoftKey.MenuItems.Add(this.UnselectAllMenuItem);
            this.RightSoftKey.MenuItems.Add(this.CancelMenuItem);
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // LayerList
            // 
            this.LayerList.CheckBoxes = true;
            resources.ApplyResources(this.LayerList, "LayerList");
            this.LayerList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.LayerList.Name = "LayerList";
            this.LayerList.View = System.Windows.Forms.View.List;
            // 
            // SelectAllMenuItem
            // 
            resources.ApplyResources(this.SelectAllMenuItem, "SelectAllMenuItem");
            this.SelectAllMenuItem.Click += new System.EventHandler(this.SelectAllMenuItemClick);
            // 
            // UnselectAllMenuItem
            // 
            resources.ApplyResources(this.UnselectAllMenuItem, "UnselectAllMenuItem");
            this.UnselectAllMenuItem.Click += new System.EventHandler(this.UnselectAllMenuItemClick);
            // 
            // CancelMenuItem
            // 
            resources.ApplyResources(this.CancelMenuItem, "CancelMenuItem");
            this.CancelMenuItem.Click += new System.EventHandler(this.CancelMenuItemClick);
            // 
            // VisibleLayerListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.LayerList);
            this.Name = "VisibleLayerListPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.LayerList, 0);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
