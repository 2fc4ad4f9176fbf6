/*
 * A dialog lists the project's feature layers with checkboxes, filtered by mode, and turns the
 * unchecked layers into a filter expression. m_checkedItems holds the committed check state. The
 * left soft key commits the current checks, while ActivateModuleDialog and Cancel restore the
 * checks from that list. ClearFilter checks and commits every item. ComputeFilter reads the live
 * checkboxes, not the committed list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal partial class ChooseLayersPage : DialogBase
    {
        internal enum LayerListMode
        {
            /// <summary>
            /// In FillLayerList, All is the only mode that none of the three skip tests matches, so
            /// every layer is listed.
            /// </summary>
            Queryable,
            Editable,
            Visible,
            All
        }

        LayerListMode m_layerListMode = LayerListMode.All;
        /// <summary>
        /// The committed selection; it holds references to items in LayerList.
        /// </summary>
        List<ListViewItem> m_checkedItems = new List<ListViewItem>();

        public ChooseLayersPage(LayerListMode layerListMode, Form owner)
            : base(owner)
        {
            InitializeComponent();

            // The designer's List view is replaced by a single headerless Details column two
            // pixels narrower than the list.
            LayerList.HeaderStyle = ColumnHeaderStyle.None;
            LayerList.View = View.Details;
            LayerList.Columns.Add("Layer", LayerList.Width - 2, HorizontalAlignment.Left);
            m_layerListMode = layerListMode;

            FillLayerList();
        }

        private void FillLayerList()
        {
            LayerList.Items.Clear();
            m_checkedItems.Clear();
            ListViewItem item;
            
            foreach (FeatureLayer layer in ProjectManager.Project.EnumerateFeatureLayers())
            {
                // A layer with no info entry is kept; it is skipped only when an entry exists and
                // its flag is false.
                if (m_layerListMode == LayerListMode.Queryable &&
                    ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name] != null &&
                    !ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name].Queryable)
                    continue;

                if (m_layerListMode == LayerListMode.Visible &&
                    ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name] != null &&
                    !ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name].Visible)
                    continue;

                if (m_layerListMode == LayerListMode.Editable &&
                    ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name] != null &&
                    !ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name].Editable)
                    continue;
                    
               
                item = new ListViewItem(layer.Name);
                item.Tag = layer;
                // Every listed layer starts checked and committed, so ComputeFilter initially
                // returns an empty string.
                item.Checked = true;
                LayerList.Items.Add(item);
                
                
                m_checkedItems.Add(item);

            }
            // The first row is selected so the list has a current item.
            if(LayerList.Items.Count > 0)
                LayerList.Items[0].Selected = true;
        }



        public override DialogResult ActivateModuleDialog()
        {
            foreach (ListViewItem item in LayerList.Items)
            {
                // Contains compares references; this works because items are created only once, in
                // the constructor.
                if (m_checkedItems.Contains(item))
                {
                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }
            }
            return base.ActivateModuleDialog();
        }

 

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public void ClearFilter()
        {
            m_checkedItems.Clear();
            foreach (ListViewItem item in LayerList.Items)
            {
                item.Checked = true;
                m_checkedItems.Add(item);
            }
        }
        /// <summary>
        /// Joins one clause per unchecked item; for example, unchecked Wells and Owner's Lots give
        /// FeatureLayer.Name!='Wells' AND FeatureLayer.Name!='Owner''s Lots'.
        /// </summary>
        public string ComputeFilter()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ListViewItem item in LayerList.Items)
            {
                if (!item.Checked)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(@"FeatureLayer.Name!=");
                    sb.Append("'");
                    string layerName = ((FeatureLayer)item.Tag).Name;
                    // Single quotes are doubled to stay inside the quoted literal; a null name
                    // appends nothing and yields ''.
                    sb.Append(layerName == null ? null : layerName.Replace("'", "''"));
                    sb.Append("'");
                }
            }
            
            return sb.ToString();
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            // The current checks become the committed state before the base handles the key.
            m_checkedItems.Clear();
            foreach (ListViewItem item in LayerList.Items)
            {
                if (item.Checked)
                {
                    m_checkedItems.Add(item);
                }
            }
            base.LeftSoftKeyClick(sender, e);
        }


        private void CancelMenuItem_Click(object sender, EventArgs e)
        {
            // Cancel discards edits by unchecking everything and then rechecking only the
            // committed items.
            foreach (ListViewItem item in LayerList.Items)
            {
                item.Checked = false;
            }
            foreach (ListViewItem item in m_checkedItems)
            {
                item.Checked = true;
            }

            this.DialogResult = DialogResult.Cancel;
        }

        private void UnselectAllMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in LayerList.Items)
            {
                item.Checked = false;
            }
        }

        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in LayerList.Items)
            {
                item.Checked = true;
            }
        }
        /// <summary>
        /// Left empty: the right soft key acts only through the menu items attached to it in
        /// InitializeComponent.
        /// </summary>
        protected override void RightSoftKeyClick(object sender, EventArgs e)
        {

        }

        public override System.Drawing.Bitmap SmallIcon
        {
            // The page shows the icon of the module it was opened from.
            get { return PreviousModule.SmallIcon; }
        }
    }
}
