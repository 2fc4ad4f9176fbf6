/*
 * Lists the features whose geometry intersects a small square around a tapped map point, and lets
 * the user sort, filter, view or edit them, or add them to a work list. The constructor turns the
 * point into a map envelope. OnLoad binds a fresh feature collection to the list view and starts a
 * background thread. That thread queries each queryable feature layer and adds rows to the
 * collection through Invoke on the UI thread. Sorting and filtering act on the list view's binding
 * source: the name box and the layer chooser each keep a filter clause, and ApplyFilter joins the
 * two. Menu states follow the selection and the list count, and closing the page aborts the query
 * thread.
 */
using System;
using System.Text;
using System.Threading;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
	/// This page lists the features identified around a map point.
    /// </summary>
    internal class IdentifyResultsPage : PageBase
    {
        /// <summary>
        /// Wraps m_featureCollection for binding. Its ListChanged event drives the Entire List menu
        /// state, and it is what EntireListMenuItemClick hands to the work list.
        /// </summary>
        private BindingListView<Feature> m_bindingListView;
        /// <summary>
        /// Filled by the query thread and replaced in OnLoad each time the page loads.
        /// </summary>
        private FeatureCollection m_featureCollection;

        private ESRI.ArcGIS.Mobile.Geometries.Point m_point;
        /// <summary>
        /// Map-space search area, built once in the constructor and used by every layer query.
        /// </summary>
        private Envelope m_envelope;
        /// <summary>
        /// Side of the search square in client pixels; half of it is taken on each side of the
        /// point.
        /// </summary>
        private int m_tolerance = 10;

        /// <summary>
        /// Runs RunQuery; it is started in OnLoad and aborted in OnClosing.
        /// </summary>
        private Thread m_queryThread;

        /// <summary>
        /// Work list page taken from the project; when it is null, the add-to-work-list menu items
        /// are disabled.
        /// </summary>
        private FeatureListPage m_featureListPage;

        /// <summary>
        /// The LIKE clause built from the name box, or an empty string; ApplyFilter joins it with
        /// m_layerFilter.
        /// </summary>
        private string m_nameFilter;
        /// <summary>
        /// The layer clause computed by the choose-layers page, or an empty string.
        /// </summary>
        private string m_layerFilter;

        /// <summary>
        /// Created on first use and then kept, so the layer choices persist between visits to the
        /// chooser.
        /// </summary>
        private ChooseLayersPage m_chooseLayersPage; 
        
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private EsriListView ListView;
        private EsriTextBox FilterTextBox;
        private EsriPictureBox cancelFilterPictureBox;
        private System.Windows.Forms.Panel panel1;
        private FormNavigation FormNavigation;
        private System.Windows.Forms.MenuItem SortByMenuItem;
        private System.Windows.Forms.MenuItem SortByNameMenuItem;
        private System.Windows.Forms.MenuItem FilterMenuItem;
        private System.Windows.Forms.MenuItem SortByFeatureTypeMenuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem AscendingMenuItem;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem ViewAttributesMenuItem;
        private System.Windows.Forms.MenuItem ClearFilterMenuItem;
        private System.Windows.Forms.MenuItem FilterByLayerMenuItem;
        private System.Windows.Forms.MenuItem EditAttributesMenuItem;
        private InfoPanel InfoPanel;
        private EsriHLineControl esriHLineControl1;
        private System.Windows.Forms.MenuItem AddToWorkListMenuItem;
        private System.Windows.Forms.MenuItem EntireListMenuItem;
        private System.Windows.Forms.MenuItem SelectedFeatureMenuItem;
        private System.Windows.Forms.MenuItem menuItem6;


        public IdentifyResultsPage(ESRI.ArcGIS.Mobile.Geometries.Point point)
        {            
            // Rejects a null point before the designer setup, since the envelope below is built
            // from it.
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();           

			FilterTextBox.TipText = ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.EnterSearchStringEllipsis;
            
            m_point = point;
            // Converts the map coordinate to client pixels so that the tolerance can be applied in
            // screen units.
            System.Drawing.Point clientPoint = ProjectManager.Project.MapPage.Map.ToClient(m_point.Coordinate);
            // With a tolerance of 10, m_tolerance >> 1 is 5. A point at client (100, 200)
            // therefore gives the rectangle (95, 195, 10, 10), a square centred on the tap.
            Rectangle clientRect = new Rectangle(clientPoint.X - (m_tolerance >> 1), clientPoint.Y - (m_tolerance >> 1), m_tolerance, m_tolerance);
            // Converting back yields an envelope whose size in map units depends on the current
            // map scale.
            m_envelope = ProjectManager.Project.MapPage.Map.ToMap(clientRect);
            
            // Binds row text and images to Feature properties by name. DisplayName and FeatureType
            // are also the names that the sort and filter expressions below use.
            ListView.DisplayMember = "DisplayName";
            ListView.SecondaryDisplayMembers.Add("FeatureType");
            ListView.SecondaryDisplayMembers.Add("DisplayEditState");
            ListView.ImageDisplayMember = "Swatch";
            ListView.HighlightImageDisplayMember = "Swatch";
            ListView.BackgroundImage = ApplicationManager.BackgroundImage;
            ListView.SelectedIndexChanged += new EventHandler(ListViewSelectedIndexChanged);
            ListView.GotFocus += new EventHandler(ListView_GotFocus);

			cancelFilterPictureBox.Image = ApplicationManager.GetResourceIcon("Cancel", IconSize.Small);

            // populate WorkList with the ResultsList as the current FeatureCollection
            // will be set on the next results query
            m_featureListPage = ProjectManager.Project.FeatureListPage;
            // Without a project feature list page, the add-to-work-list submenu is disabled; with
            // one, its text names that page's task.
            AddToWorkListMenuItem.Enabled = (m_featureListPage != null);
            if (m_featureListPage != null)
            {
                this.AddToWorkListMenuItem.Text = string.Format(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.AddToWorkListFormatString, m_featureListPage.TaskName);
            }
        }

        /// <summary>
        /// Restores a selection whenever the list gains focus, so the selection-based menu items
        /// have an item to act on.
        /// </summary>
        private void ListView_GotFocus(object sender, EventArgs e)
        {
            if (this.ListView.SelectedIndex < 0)
            {
                this.ListView.SelectFirstItem();
            }
        }

        /// <summary>
        /// Runs on each load. It binds a new collection, sets the menu states for an empty list,
        /// and then starts the query so that results appear as they arrive.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // new FeatureCollection must be created as it has been added 
            // to the WorkList page's FeatureCollection
            m_featureCollection = new FeatureCollection();
            m_bindingListView = new BindingListView<Feature>(m_featureCollection);
            m_bindingListView.ListChanged += new ListChangedEventHandler(this.BindingListViewChanged);
            ListView.DataSource = m_bindingListView;            
            ListView.Focus();
            // Called directly so that the menu items needing a selection start out disabled while
            // the list is empty.
            ListViewSelectedIndexChanged(null, EventArgs.Empty);
            
            // The query runs off the UI thread, and RunQuery marshals every change it makes to the
            // controls.
            m_queryThread = new Thread(RunQuery);
            m_queryThread.Start();
            base.OnLoad(e);
        }

        private void BindingListViewChanged(object sender, ListChangedEventArgs e)
        {
            // Both conditions are needed: an empty list has nothing to add, and a null work list
            // page has nowhere to add it.
            EntireListMenuItem.Enabled = (m_bindingListView.Count > 0) && (m_featureListPage != null);
        }

        /// <summary>
        /// Body of the query thread. For each queryable layer, it reports progress, queries the
        /// rows intersecting m_envelope, and adds one Feature per row; at the end it reports the
        /// total count. Off the UI thread, every control update and collection add goes through
        /// Invoke, because adding to m_featureCollection raises binding events that update the list
        /// view.
        /// </summary>
        private void RunQuery()
        {                         
            foreach(FeatureLayer layer in ProjectManager.Project.EnumerateFeatureLayers())
            {
                // Layers whose service info marks them as not queryable are skipped without any
                // progress message.
                if(ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[layer.Name].Queryable)
                {
                    if(InfoPanel.InvokeRequired)
                        InfoPanel.Invoke( new ThreadStart( delegate { InfoPanel.Text = string.Format(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.IdentifyingFormatString, layer.Name) ; } ) );
                    else
                        InfoPanel.Text = string.Format(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.IdentifyingFormatString, layer.Name);

                    // setup query
                    FeatureDataTable featureDataTable = layer.GetDataTable(new ESRI.ArcGIS.Mobile.QueryFilter(m_envelope, GeometricRelationshipType.Intersects), new string[0]);

                    // One delegate per layer is created on first use and reused for every row. It
                    // reads the loop variable i only when it runs, and that is the current row,
                    // because Invoke blocks until the UI thread has finished it.
                    ThreadStart start = null;
                    for(int i = 0; i < featureDataTable.Rows.Count; i++)
                    {
                        if(ListView.InvokeRequired)
							ListView.Invoke(start ?? (start = new ThreadStart(delegate { m_featureCollection.Add(new Feature((FeatureDataRow)featureDataTable.Rows[i]));})));
                        else
                        {
                            m_featureCollection.Add(new Feature((FeatureDataRow)featureDataTable.Rows[i]));
                        }
                    }
                }
            }

            // Reports the total across all layers, which is zero when nothing intersected.
            if(InfoPanel.InvokeRequired)
				InfoPanel.Invoke(new ThreadStart(delegate { InfoPanel.Text = string.Format(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.FeaturesIdentifiedFormatString, m_featureCollection.Count); }));
            else
                InfoPanel.Text = string.Format(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.FeaturesIdentifiedFormatString, m_featureCollection.Count);
        }

        /// <summary>
        /// Activating a row opens its attributes, the same as the View Attributes menu item.
        /// </summary>
        private void ListViewItemActivated(object sender, EventArgs e)
        {
            ViewAttributesMenuItemClick(null, EventArgs.Empty);
        }   

        private void ListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            ViewAttributesMenuItem.Enabled = (ListView.SelectedIndex >= 0);
            // Edit is enabled only when a feature is selected and that feature's layer allows
            // modification.
            EditAttributesMenuItem.Enabled = (ListView.SelectedIndex >= 0) ? ((Feature)ListView.SelectedItem).FeatureLayer.AllowModify : false;
            SelectedFeatureMenuItem.Enabled = (ListView.SelectedIndex >= 0);
        }

        private void CancelFilterPictureBoxClick(object sender, EventArgs e)
        {
            ClearFilterMenuItemClick(sender, e);
        }

        private void SortByNameMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByNameMenuItem);
            // Setting Sort replaces any ASC or DESC suffix that AscendingMenuItemClick added
            // earlier.
            ListView.BindingSource.Sort = "DisplayName";
        }

        private void SortByFeatureTypeMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByFeatureTypeMenuItem);
            ListView.BindingSource.Sort = "FeatureType";
        }

        /// <summary>
        /// Keeps the two sort choices mutually exclusive in the menu.
        /// </summary>
        private void SetSortByMenuItemChecked(MenuItem menuItem)
        {
            SortByNameMenuItem.Checked = (SortByNameMenuItem == menuItem);
            SortByFeatureTypeMenuItem.Checked = (SortByFeatureTypeMenuItem == menuItem);
        }

        /// <summary>
        /// Toggles the sort direction. With no sort set yet, only the check mark flips. Otherwise,
        /// a checked item becomes unchecked and the sort gets DESC: "DisplayName" becomes
        /// "DisplayName DESC", and the next click turns that into "DisplayName ASC".
        /// </summary>
        private void AscendingMenuItemClick(object sender, EventArgs e)
        {
            string currentSort;
            if (string.IsNullOrEmpty(ListView.BindingSource.Sort))
            {
                AscendingMenuItem.Checked = !AscendingMenuItem.Checked;
                return;
            }
            if (AscendingMenuItem.Checked)
            {
                AscendingMenuItem.Checked = false;
                currentSort = ListView.BindingSource.Sort;
                if (currentSort.EndsWith(" ASC"))
                {
                    currentSort = currentSort.Replace(" ASC", " DESC");
                }
                else
                {
                    currentSort = currentSort + " DESC";
                }
                ListView.BindingSource.Sort = currentSort;
            }
            else
            {
                AscendingMenuItem.Checked = true;
                currentSort = ListView.BindingSource.Sort;
                if (currentSort.EndsWith(" DESC"))
                {
                    currentSort = currentSort.Replace(" DESC", " ASC");
                }
                else
                {
                    currentSort = currentSort + " ASC";
                }
                ListView.BindingSource.Sort = currentSort;
            }
        }

        /// <summary>
        /// Opens the attribute page for the selected feature as a forward step in the flow.
        /// </summary>
        private void ViewAttributesMenuItemClick(object sender, EventArgs e)
        {
            ViewAttributesPage page = new ViewAttributesPage((Feature)ListView.SelectedItem, true);
            // Don't popup since we need to preserve the feature list's selected index and rebind 
            // the dataset in LinkTable made to it when we come back
            Flow.GoForward(page);
        }

        private void EditAttributesMenuItem_Click(object sender, EventArgs e)
        {
            EditAttributesPage page = new EditAttributesPage((Feature)ListView.SelectedItem, EditAttributesPage.EditMode.Edit);
            // Don't popup since we need to preserve the feature list's selected index and rebind 
            // the dataset in LinkTable made to it when we come back
            Flow.GoForward(page);
        }

        /// <summary>
        /// Icon for the page to show as part of an icon set
		/// Default is Page.SmallIcon
        /// </summary>
        public override System.Drawing.Bitmap SmallIcon
        {
            get
            {
                // Borrows the icon of the page that opened this one, or returns none when there is
                // no such page.
                if (PreviousModule != null)
                    return PreviousModule.SmallIcon;
                else
                    return null;
            }
        }

        /// <summary>
        /// Clears both filter parts and reapplies the filter. The layer filter is reset only if the
        /// chooser was ever created, since until then it cannot have been set.
        /// </summary>
        private void ClearFilterMenuItemClick(object sender, EventArgs e)
        {
            // If the box held text, this raises FilterNameTextBoxTextChanged, which empties
            // m_nameFilter.
            FilterTextBox.Text = string.Empty;
            if (m_chooseLayersPage != null)
            {
                m_chooseLayersPage.ClearFilter();
                m_layerFilter = string.Empty;
            }
            ApplyFilter();
            // Filtering may have removed the selected row, so the first visible row is selected
            // again.
            ListView.SelectFirstItem();
            ListView.Focus();
        }

        private void FilterNameTextBoxTextChanged(object sender, EventArgs e)
        {
            // Input that is only whitespace counts as no filter.
            if (string.IsNullOrEmpty(FilterTextBox.Text.Trim()))
            {
                m_nameFilter = string.Empty;
            }
            else
            {
                // Single quotes are doubled so the text stays inside the literal. Typing O'Hara
                // yields DisplayName LIKE '*O''Hara*', which matches the text anywhere in the
                // name.
                m_nameFilter = "DisplayName LIKE '*" + FilterTextBox.Text.Trim().Replace("'", "''") + "*'";
            }
            ApplyFilter();
        }

        /// <summary>
        /// Shows the layer chooser modally. The layer filter changes only when the user confirms
        /// with OK; otherwise the previous filter stays in force.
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
        /// Joins the non-empty name and layer clauses with AND, so both together give m_nameFilter
        /// AND m_layerFilter. When both are empty the result is an empty string, which removes
        /// filtering.
        /// </summary>
        private void ApplyFilter()
        {
            // The wait cursor is restored in finally, even if the filter expression throws.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                StringBuilder filter = new StringBuilder();
                if (!string.IsNullOrEmpty(m_nameFilter))
                {
                    if (filter.Length > 0)
                    {
                        filter.Append(" AND ");
                    }
                    filter.Append(m_nameFilter);
                }

                if (!string.IsNullOrEmpty(m_layerFilter))
                {
                    if (filter.Length > 0)
                    {
                        filter.Append(" AND ");
                    }
                    filter.Append(m_layerFilter);
                }

                ListView.BindingSource.Filter = filter.ToString();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        
        protected override void OnClosing(CancelEventArgs e)
        {            
            // Stops the query thread before the page closes, so it no longer adds rows to the
            // controls of a closing page.
            m_queryThread.Abort();
            base.OnClosing(e);
        }

        /// <summary>
        /// Shared by the list and the cancel picture box. A letter or digit typed there is appended
        /// to the filter box, which then takes focus with the caret at the end so typing continues
        /// there.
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
        /// Enabled only while a row is selected, and its parent item is disabled when
        /// m_featureListPage is null.
        /// </summary>
        private void SelectedFeatureMenuItemClick(object sender, EventArgs e)
        {
            m_featureListPage.AddFeature((Feature)ListView.SelectedItem);            
        }

        private void EntireListMenuItemClick(object sender, EventArgs e)
        {
            // Hands the whole bound result view to the work list page.
            m_featureListPage.AddFeatures(m_bindingListView);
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdentifyResultsPage));
            this.ListView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
            this.cancelFilterPictureBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriPictureBox();
            this.FilterTextBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
            this.SortByMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByNameMenuItem = new System.Windows.Forms.MenuItem();
            this.SortByFeatureTypeMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.AscendingMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterMenuItem = new System.Windows.Forms.MenuItem();
            this.FilterByLayerMenuItem = new System.Windows.Forms.MenuItem();
            this.ClearFilterMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.ViewAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.EditAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.InfoPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.InfoPanel();
            this.esriHLineControl1 = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriHLineControl();
            this.AddToWorkListMenuItem = new System.Windows.Forms.MenuItem();
            this.SelectedFeatureMenuItem = new System.Windows.Forms.MenuItem();
            this.EntireListMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.ViewAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.EditAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.menuItem6);
            this.RightSoftKey.MenuItems.Add(this.AddToWorkListMenuItem);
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
            // esriHLineControl1
            // 
            resources.ApplyResources(this.esriHLineControl1, "esriHLineControl1");
            this.esriHLineControl1.Name = "esriHLineControl1";
            // 
            // AddToWorkListMenuItem
            // 
            resources.ApplyResources(this.AddToWorkListMenuItem, "AddToWorkListMenuItem");
            this.AddToWorkListMenuItem.MenuItems.Add(this.SelectedFeatureMenuItem);
            this.AddToWorkListMenuItem.MenuItems.Add(this.EntireListMenuItem);
            // 
            // SelectedFeatureMenuItem
            // 
            resources.ApplyResources(this.SelectedFeatureMenuItem, "SelectedFeatureMenuItem");
            this.SelectedFeatureMenuItem.Click += new System.EventHandler(this.SelectedFeatureMenuItemClick);
            // 
            // EntireListMenuItem
            // 
            resources.ApplyResources(this.EntireListMenuItem, "EntireListMenuItem");
            this.EntireListMenuItem.Click += new System.EventHandler(this.EntireListMenuItemClick);
            // 
            // menuItem6
            // 
            resources.ApplyResources(this.menuItem6, "menuItem6");
            // 
            // IdentifyResultsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.esriHLineControl1);
            this.Controls.Add(this.InfoPanel);
            this.Controls.Add(this.panel1);
            this.Name = "IdentifyResultsPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.InfoPanel, 0);
            this.Controls.SetChildIndex(this.esriHLineControl1, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
