/*
 * Shows as a list every feature row in the Added or Modified edit state across the project's
 * feature layers, wrapped as Feature objects in a FeatureCollection behind a BindingListView.
 * Sorting and filtering both work by setting Sort and Filter strings on the list's BindingSource.
 * The name filter from the text box and the layer filter from a ChooseLayersPage are kept apart
 * and joined in ApplyFilter. The selected row drives the view, edit, delete and browse actions,
 * and its index is mirrored both ways with a lazily created BrowseFeatureLayer shown in a
 * BrowseMapModule. The page keeps those browse objects and the collection, and disposes them in
 * OnClosed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal class CollectedListPage : PageBase
    {
        #region Member Variables

        /// <summary>
        /// Sorted and filtered view over m_featureCollection; it is both the list's data source and
        /// the collection passed to the BrowseFeatureLayer.
        /// </summary>
        private BindingListView<Feature> m_bindingListView;
        private FeatureCollection m_featureCollection;
        private BrowseMapModule m_browseMapModule;
        private BrowseFeatureLayer m_browseFeatureLayer;
        /// <summary>
        /// Read from the title text after InitializeComponent has applied resources, and used as
        /// the name of the BrowseFeatureLayer.
        /// </summary>
        private string m_graphicLayerName;

        /// <summary>
        /// Name clause of the BindingSource filter, such as DisplayName LIKE '*ab*', or empty when
        /// the filter box is blank.
        /// </summary>
        private string m_nameFilter;
        /// <summary>
        /// Layer clause computed by ChooseLayersPage; ApplyFilter joins it with m_nameFilter using
        /// AND.
        /// </summary>
        private string m_layerFilter;
        /// <summary>
        /// Created on first use and then kept, so the layer choices persist between openings of the
        /// chooser until ClearFilterMenuItemClick resets them.
        /// </summary>
        private ChooseLayersPage m_chooseLayersPage;

        private System.ComponentModel.IContainer components;
        private EsriListView ListView;
        private EsriTextBox FilterTextBox;
        private EsriPictureBox cancelFilterPictureBox;
        private System.Windows.Forms.Panel panel1;
        private FormNavigation FormNavigation;
        private EsriHLineControl esriHLineControl;
        private System.Windows.Forms.MenuItem SortByMenuItem;
        private System.Windows.Forms.MenuItem SortByNameMenuItem;
        private System.Windows.Forms.MenuItem FilterMenuItem;
        private System.Windows.Forms.MenuItem SortByFeatureTypeMenuItem;
        private System.Windows.Forms.MenuItem SortByDistanceMenuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem AscendingMenuItem;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem ViewAttributesMenuItem;
        private System.Windows.Forms.MenuItem ClearFilterMenuItem;
        private System.Windows.Forms.MenuItem FilterByLayerMenuItem;
        private System.Windows.Forms.MenuItem DeleteFeatureMenuItem;
        private System.Windows.Forms.MenuItem BrowseOnMapMenuItem;
        private System.Windows.Forms.MenuItem EditAttributesMenuItem;
        private InfoPanel InfoPanel;

        #endregion

        #region Constructor

        public CollectedListPage()
            : base()
        {
            // InitializeComponent must run first: it creates the controls configured below and
            // applies the title resource that is read into m_graphicLayerName.
            InitializeComponent();
            FilterTextBox.TipText = ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.EnterSearchStringEllipsis;
            m_graphicLayerName = TitlePanel.Text;
            // These member names are Feature properties the list binds to: the main text, two
            // secondary lines, and the swatch image for both normal and highlighted rows.
            this.ListView.DisplayMember = "DisplayName";
            this.ListView.SecondaryDisplayMembers.Add("FeatureType");
            this.ListView.SecondaryDisplayMembers.Add("DisplayEditState");
            this.ListView.ImageDisplayMember = "Swatch";
            this.ListView.HighlightImageDisplayMember = "Swatch";
            this.ListView.BackgroundImage = ApplicationManager.BackgroundImage;
            this.ListView.SelectedIndexChanged += new EventHandler(ListViewSelectedIndexChanged);

            this.cancelFilterPictureBox.Image = ApplicationManager.GetResourceIcon("Cancel", IconSize.Small);


        }

        /// <summary>
        /// Fills m_featureCollection from the project's feature layers, binds it to the list,
        /// applies the default distance sort and selects the first row.
        /// </summary>
        protected override void  OnLoad(EventArgs e)
        {
 	         m_featureCollection = new FeatureCollection();

             foreach (FeatureLayer layer in ProjectManager.Project.EnumerateFeatureLayers())
             {
                 // The collected (added) and the edited (modified) rows are loaded; rows in other
                 // states never appear in this list.
                 foreach (EditState state in new EditState[] { EditState.Added, EditState.Modified })
                 {
                     DataTable table = layer.GetDataTable(null, state, null);
                     foreach (FeatureDataRow row in table.Rows)
                     {
                         // Each row is wrapped in a Feature so the list can bind to its display
                         // properties.
                         m_featureCollection.Add(new Feature(row));
                     }
                 }

                 m_bindingListView = new BindingListView<Feature>(m_featureCollection);
                 this.ListView.DataSource = m_bindingListView;
                 m_bindingListView.ListChanged += new System.ComponentModel.ListChangedEventHandler(BindingListViewChanged);


                 // Matches the Distance and Ascending items that InitializeComponent marks
                 // checked, so the menu and the sort agree at the start.
                 SortByDistanceMenuItemClick(null, EventArgs.Empty);
             }
             ListView.SelectFirstItem();
             ListView.Focus();

             // Called directly so the enabled state of the menu items and any browse layer reflect
             // the selection left by SelectFirstItem, even if no change event fired.
             ListViewSelectedIndexChanged(null, EventArgs.Empty);          

            base.OnLoad(e);
        }

        /// <summary>
        /// Keeps the info panel in step with the list: with 0 items it shows the no-features text,
        /// otherwise the count, so 3 items are formatted into FeaturesCollectedFormatString as 3.
        /// </summary>
        void BindingListViewChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (m_bindingListView.Count == 0)
            {
                InfoPanel.Text = Resources.NoFeaturesCollected;
            }
            else
            {
                InfoPanel.Text = String.Format(Resources.FeaturesCollectedFormatString, m_bindingListView.Count);
            }
        }

        /// <summary>
        /// Activating an item does the same as choosing the View Attributes menu item.
        /// </summary>
        private void ListViewItemActivated(object sender, EventArgs e)
        {
            ViewAttributesMenuItemClick(null, EventArgs.Empty);
        }

        /// <summary>
        /// A SelectedIndex of -1 means no selection and disables the four actions that need a
        /// feature. Once the browse layer exists, the index is also pushed to it, and together with
        /// BrowseFeatureLayerSelectedIndexChanged this keeps the list and map selections in step.
        /// </summary>
        void ListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            ViewAttributesMenuItem.Enabled = this.ListView.SelectedIndex >= 0;
            EditAttributesMenuItem.Enabled = this.ListView.SelectedIndex >= 0;
            DeleteFeatureMenuItem.Enabled = this.ListView.SelectedIndex >= 0;
            BrowseOnMapMenuItem.Enabled = this.ListView.SelectedIndex >= 0;
            if (m_browseFeatureLayer != null)
            {
                m_browseFeatureLayer.SelectedIndex = this.ListView.SelectedIndex;
            }
        }
        void CancelFilterPictureBoxClick(object sender, EventArgs e)
        {
            ClearFilterMenuItemClick(sender, e);
        }

        #endregion

        #region Sorting

        void SortByNameMenuItemClick(object sender, EventArgs e)
        {


            SetSortByMenuItemChecked(SortByNameMenuItem);
            this.ListView.BindingSource.Sort = "DisplayName";

        }

        void SortByFeatureTypeMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByFeatureTypeMenuItem);
            this.ListView.BindingSource.Sort = "FeatureType";
        }

        void SortByDistanceMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByDistanceMenuItem);
            this.ListView.BindingSource.Sort = "DistanceFromMapCenter";
        }

        /// <summary>
        /// Checks exactly the given item among the three sort choices, so the sort menu behaves
        /// like a radio group.
        /// </summary>
        private void SetSortByMenuItemChecked(MenuItem menuItem)
        {
            this.SortByNameMenuItem.Checked = SortByNameMenuItem == menuItem;
            this.SortByFeatureTypeMenuItem.Checked = SortByFeatureTypeMenuItem == menuItem;
            this.SortByDistanceMenuItem.Checked = SortByDistanceMenuItem == menuItem;
        }

        /// <summary>
        /// Toggles the direction by rewriting the BindingSource Sort string: a trailing ASC or DESC
        /// is swapped, and a bare field name gets the suffix appended. For example, with Ascending
        /// checked and Sort set to DistanceFromMapCenter, one click gives DistanceFromMapCenter
        /// DESC and a second click gives DistanceFromMapCenter ASC.
        /// </summary>
        void AscendingMenuItemClick(object sender, EventArgs e)
        {

            if (AscendingMenuItem.Checked)
            {
                AscendingMenuItem.Checked = false;
                String qualifiedFieldName = this.ListView.BindingSource.Sort;
                if (qualifiedFieldName.EndsWith(" ASC"))
                {
                    qualifiedFieldName = qualifiedFieldName.Replace(" ASC", " DESC");
                }
                else
                {
                    qualifiedFieldName += " DESC";
                }
                this.ListView.BindingSource.Sort = qualifiedFieldName;
            }
            else
            {
                AscendingMenuItem.Checked = true;
                String qualifiedFieldName = this.ListView.BindingSource.Sort;
                if (qualifiedFieldName.EndsWith(" DESC"))
                {
                    qualifiedFieldName = qualifiedFieldName.Replace(" DESC", " ASC");
                }
                else
                {
                    qualifiedFieldName += " ASC";
                }
                this.ListView.BindingSource.Sort = qualifiedFieldName;
            }

        }

        #endregion

        #region Menu Handling

        /// <summary>
        /// Moves the flow forward to an attribute view of the selected row; this menu item is
        /// enabled only while a row is selected.
        /// </summary>
        private void ViewAttributesMenuItemClick(object sender, EventArgs e)
        {
            ViewAttributesPage page = new ViewAttributesPage((Feature)this.ListView.SelectedItem, true);
            Flow.GoForward(page);
        }

        /// <summary>
        /// Opens the selected feature in EditAttributesPage using its Edit mode.
        /// </summary>
        private void EditAttributesMenuItem_Click(object sender, EventArgs e)
        {
            EditAttributesPage page = new EditAttributesPage((Feature)this.ListView.SelectedItem, EditAttributesPage.EditMode.Edit);
            Flow.GoForward(page);
        }

        /// <summary>
        /// Asks for confirmation with No as the default button (Button2). On Yes, it cancels the
        /// feature's edits in its layer by object id, then raises the project's feature-deleted
        /// notification with that id and the layer name.
        /// </summary>
        private void DeleteFeatureMenuItemClick(object sender, EventArgs e)
        {
            Feature feature = (Feature)this.ListView.SelectedItem;
            if (MessageBox.Show(Resources.DeleteFeatureConfirmationQuestion, Resources.DeleteFeatureConfirmationCaption, MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                feature.FeatureLayer.CancelEdits(new int[] { feature.ObjectId });
                ProjectManager.Project.NotifyFeatureDeleted(new FeatureDeletedEventArgs(feature.ObjectId, feature.FeatureLayer.Name));
            
            }
        }

        /// <summary>
        /// The browse layer and map module are built on the first request and reused afterwards;
        /// the wait cursor is restored in finally even if creation or navigation throws.
        /// </summary>
        private void BrowseOnMapMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (m_browseFeatureLayer == null)
                {
                    m_browseFeatureLayer = new BrowseFeatureLayer(m_graphicLayerName, m_bindingListView);
                    // Starts the map on the row currently selected in the list.
                    m_browseFeatureLayer.SelectedIndex = this.ListView.SelectedIndex;
                    m_browseFeatureLayer.SelectedIndexChanged += new EventHandler(BrowseFeatureLayerSelectedIndexChanged);
                }

                if (m_browseMapModule == null)
                {
                    m_browseMapModule = new BrowseMapModule(m_browseFeatureLayer, true);
                    // The page keeps this module for reuse and disposes it itself in OnClosed.
                    m_browseMapModule.WorkFlowDisposable = false;
                }

                Flow.GoForward(m_browseMapModule);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Reverse direction of the selection sync: a feature picked on the map becomes the list
        /// selection.
        /// </summary>
        void BrowseFeatureLayerSelectedIndexChanged(object sender, EventArgs e)
        {
            this.ListView.SelectedIndex = m_browseFeatureLayer.SelectedIndex;
        }

        #endregion
                /// <summary>
                /// Borrows the previous module's icon, or returns null when there is no previous
                /// module.
                /// </summary>
                public override Bitmap SmallIcon
        {
            get
            {
                if (this.PreviousModule != null)
                {
                    return this.PreviousModule.SmallIcon;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Clears both filter inputs, resetting the layer choice only if a chooser page was ever
        /// created. It then reapplies the filter and returns focus to the first row of the list.
        /// </summary>
        private void ClearFilterMenuItemClick(object sender, EventArgs e)
        {
            FilterTextBox.Text = String.Empty;
            if (m_chooseLayersPage != null)
            {
                m_chooseLayersPage.ClearFilter();
                m_layerFilter = String.Empty;
            }

            ApplyFilter();
            ListView.SelectFirstItem();
            ListView.Focus();
        }

        private void FilterNameTextBoxTextChanged(object sender, EventArgs e)
        {

            // Input made only of whitespace counts as no filter.
            if (String.IsNullOrEmpty(FilterTextBox.Text.Trim()))
            {
                m_nameFilter = String.Empty;
            }
            else
            {
                // The * wildcards on both sides make this a contains match, and each single quote
                // is doubled so it stays inside the string literal; for example, O'Neil gives
                // DisplayName LIKE '*O''Neil*'.
                m_nameFilter = "DisplayName LIKE '*" + FilterTextBox.Text.Trim().Replace("'", "''") + "*'";
            }
            ApplyFilter();
        }

        /// <summary>
        /// The layer filter changes only when the dialog returns OK; cancelling keeps the previous
        /// filter.
        /// </summary>
        private void ChooseLayersMenuItemClick(object sender, EventArgs e)
        {
            if (m_chooseLayersPage == null)
            {
                m_chooseLayersPage = new ChooseLayersPage(ChooseLayersPage.LayerListMode.All, this);
                m_chooseLayersPage.PreviousModule = this;
            }


            if (m_chooseLayersPage.ActivateModuleDialog() == DialogResult.OK)
            {
                m_layerFilter = m_chooseLayersPage.ComputeFilter();
                ApplyFilter();

            }
        }

        /// <summary>
        /// Joins whichever of the name and layer clauses are non-empty with AND and sets the result
        /// as the BindingSource filter; with both empty, the filter is the empty string. For
        /// example, DisplayName LIKE '*ab*' and a layer clause L give DisplayName LIKE '*ab*' AND
        /// L.
        /// </summary>
        private void ApplyFilter()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                StringBuilder filterBuilder = new StringBuilder();
                if (!String.IsNullOrEmpty(m_nameFilter))
                {
                    if (filterBuilder.Length > 0)
                    {
                        filterBuilder.Append(" AND ");
                    }
                    filterBuilder.Append(m_nameFilter);
                }

                if (!String.IsNullOrEmpty(m_layerFilter))
                {
                    if (filterBuilder.Length > 0)
                    {
                        filterBuilder.Append(" AND ");
                    }
                    filterBuilder.Append(m_layerFilter);
                }
                this.ListView.BindingSource.Filter = filterBuilder.ToString();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }



        /// <summary>
        /// Disposes the browse module, browse layer and collection this page holds, and nulls each
        /// field so a second close does nothing.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (m_browseMapModule != null)
            {
                m_browseMapModule.Dispose();
                m_browseMapModule = null;
            }
            if (m_browseFeatureLayer != null)
            {
                m_browseFeatureLayer.Dispose();
                m_browseFeatureLayer = null;
            }
            if (m_featureCollection != null)
            {
                m_featureCollection.Dispose();
                m_featureCollection = null;
            }
        }

        /// <summary>
        /// Typing a letter or digit while the list or the cancel icon has focus starts or extends
        /// the name filter. The character is appended, focus moves to the filter box, and the caret
        /// goes to the end so further keys continue the text.
        /// </summary>
        private void ListViewPictureBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsLetterOrDigit(e.KeyChar))
            {
                FilterTextBox.Text += e.KeyChar.ToString();
                FilterTextBox.Focus();
                FilterTextBox.SelectionStart = FilterTextBox.Text.Length;
            }


        }

        /// <summary>
        /// Disposes the designer component container, then the base page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Designer-built layout: creates the controls and the soft-key menu, wires the event
        /// handlers, and starts with the Distance and Ascending items checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectedListPage));
            this.ListView = new EsriListView();
            this.cancelFilterPictureBox = new EsriPictureBox();
            this.FilterTextBox = new EsriTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FormNavigation = new FormNavigation(this.components);
            this.esriHLineControl = new EsriHLineControl();
            this.SortByMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByNameMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByFeatureTypeMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByDistanceMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.AscendingMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterByLayerMenuItem = new System.Windows.Forms.MenuItem();
            this.ClearFilterMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.ViewAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.DeleteFeatureMenuItem = new System.Windows.Forms.MenuItem();
            this.BrowseOnMapMenuItem = new System.Windows.Forms.MenuItem();
            this.EditAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.InfoPanel = new InfoPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.ViewAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.EditAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.BrowseOnMapMenuItem);
            this.RightSoftKey.MenuItems.Add(this.DeleteFeatureMenuItem);
            this.RightSoftKey.MenuItems.Add(this.menuItem3);
            this.RightSoftKey.MenuItems.Add(this.SortByMenuItem);
            this.RightSoftKey.MenuItems.Add(this.FilterMenuItem);
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            // 
            // TitlePanel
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
            // esriHLineControl
            // 
            this.esriHLineControl.BackColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.esriHLineControl, "esriHLineControl");
            this.esriHLineControl.Name = "esriHLineControl";
            // 
            // SortByMenuItem
            // 
            this.SortByMenuItem.MenuItems.Add(this.SortByNameMenuItem);
            this.SortByMenuItem.MenuItems.Add(this.SortByFeatureTypeMenuItem);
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
            this.FilterMenuItem.MenuItems.Add(this.FilterByLayerMenuItem);
            this.FilterMenuItem.MenuItems.Add(this.ClearFilterMenuItem);
            resources.ApplyResources(this.FilterMenuItem, "FilterMenuItem");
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
            // DeleteFeatureMenuItem
            // 
            resources.ApplyResources(this.DeleteFeatureMenuItem, "DeleteFeatureMenuItem");
            this.DeleteFeatureMenuItem.Click += new System.EventHandler(this.DeleteFeatureMenuItemClick);
            // 
            // BrowseOnMapMenuItem
            // 
            resources.ApplyResources(this.BrowseOnMapMenuItem, "BrowseOnMapMenuItem");
            this.BrowseOnMapMenuItem.Click += new System.EventHandler(this.BrowseOnMapMenuItemClick);
            // 
            // EditAttributesMenuItem
            // 
            resources.ApplyResources(this.EditAttributesMenuItem, "EditAttributesMenuItem");
            this.EditAttributesMenuItem.Click += new System.EventHandler(this.EditAttributesMenuItem_Click);
            // 
            // InfoPanel
            // 
            this.InfoPanel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.InfoPanel, "InfoPanel");
            this.InfoPanel.Name = "InfoPanel";
            // 
            // CollectedListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.InfoPanel);
            this.Controls.Add(this.esriHLineControl);
            this.Controls.Add(this.panel1);
            this.Name = "CollectedListPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.esriHLineControl, 0);
            this.Controls.SetChildIndex(this.InfoPanel, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
