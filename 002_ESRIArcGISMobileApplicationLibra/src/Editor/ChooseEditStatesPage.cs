/*
 * Dialog page that lists edit states as checkable rows and turns the checked ones into a filter
 * expression. The constructor lays out a single headerless column and fills the list with every
 * row checked. ComputeFilter then reads the check marks, and SelectAll checks every row again.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal class ChooseEditStatesPage : DialogBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView ListView;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseEditStatesPage));
            this.ListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // ListView
            // 
            this.ListView.CheckBoxes = true;
            resources.ApplyResources(this.ListView, "ListView");
            this.ListView.Name = "ListView";
            this.ListView.View = System.Windows.Forms.View.List;
            // 
            // ChooseEditStatesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Name = "ChooseEditStatesPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.ResumeLayout(false);

        }

		public ChooseEditStatesPage(Form owner) : base(owner)
		{                            
            InitializeComponent();

            // Add a single column- this is a list and there is no option
            // to have a list with no columns.
            ListView.HeaderStyle = ColumnHeaderStyle.None;
            // The designer sets List view. Details is set here so that the one added column, two
            // pixels narrower than the list, holds the rows.
            ListView.View = View.Details;
            ListView.Columns.Add("Layer", ListView.Width-2, HorizontalAlignment.Left);

            // Populate the list
            this.RefreshListView();        
		}

        private void RefreshListView()
        {
            ListView.Items.Clear();
          
            // Deleted and Unknown are taken out, so they are never offered and can never appear in
            // the filter.
            LocalizableEnumMemberCollection<EditState> editStates = new LocalizableEnumMemberCollection<EditState>();
            editStates.Remove(EditState.Deleted);
            editStates.Remove(EditState.Unknown);

            for (int i = 0; i < editStates.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.Text = editStates[i].Value;
                item.Checked = true;
                // Each row shows the member's Value and keeps its Key as the tag. ComputeFilter
                // writes the tag's ToString into the filter.
                item.Tag = editStates[i].Key;
                ListView.Items.Add(item);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public string ComputeFilter()
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            // Checked rows are joined with OR in list order. For example, two checked rows tagged
            // A and B give EditState='A' OR EditState='B'.
            foreach (ListViewItem item in ListView.Items)
            {
                if (item.Checked)
                {
                    if (result.Length > 0)
                    {
                        result.Append(" OR ");
                    }
                    result.Append("EditState='");
                    result.Append(item.Tag.ToString());
                    result.Append("'");
                }
            }
            if (result.Length == 0)
            {
                // If they hit OK with no states selected, do a filter that will 
                // never return anything.
                result.Append("EditState=''");
            }
            return result.ToString();
        }

        public void SelectAll()
        {
            foreach (ListViewItem item in ListView.Items)
            {
                item.Checked = true;
            }
        }
        #region Properties
        /// <summary>
        /// The page shows the same small icon as the module it was opened from.
        /// </summary>
        public override System.Drawing.Bitmap SmallIcon
        {
            get
            {
                return this.PreviousModule.SmallIcon;
            }
        }
        #endregion
    }
}
