/*
 * Shows a filterable list of feature types and, when one is activated, passes the chosen type and
 * its layer to the search page of the owning module and moves the flow forward. The list is filled
 * once on load from every feature layer that is marked Queryable or has no layer info entry. Two
 * filter strings are kept apart: one is built from the typed name text, the other comes from a
 * layer-choosing page. ApplyFilter joins them into the list's BindingSource filter, and any change
 * to either one reruns it. Letters or digits typed while the list has focus are redirected into
 * the filter box. A menu item switches between sorting by name and grouping by layer.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// The page displaying feature types.
    /// </summary>
    internal partial class ChooseFeatureTypePage : PageBase
    {
        /// <summary>
        /// The module whose search page receives the chosen layer and type; it also supplies
        /// SmallIcon and is set to null in OnClosed.
        /// </summary>
        private SearchFeaturesModule m_searchFeaturesModule;
        /// <summary>
        /// Name filter expression built from FilterTextBox, or empty; ApplyFilter joins it with
        /// m_layerFilter.
        /// </summary>
        private string m_nameFilter;
        /// <summary>
        /// Layer filter expression returned by the layer page; it is only assigned after that page
        /// exists, which is why ClearFilterMenuItem_Click resets it only in that case.
        /// </summary>
        private string m_layerFilter;
        /// <summary>
        /// Created on the first click of the Choose Layers menu and reused by later clicks instead
        /// of being recreated; OnClosed closes and disposes it.
        /// </summary>
        private ChooseLayersPage m_chooseLayersPage;

        /// <summary>
        /// The constructor of this page.
        /// </summary>
        /// <param name="searchFeaturesModule">the module that this page will work for</param>
        public ChooseFeatureTypePage(SearchFeaturesModule searchFeaturesModule)
        {
            InitializeComponent();

            // A null module is rejected because setup, activation and SmallIcon all read from it.
            if (searchFeaturesModule == null)
            {
                throw new ArgumentNullException("searchFeaturesModule");
            }

            m_searchFeaturesModule = searchFeaturesModule;
            ListView.BackgroundImage = ApplicationManager.BackgroundImage;
            TitlePanel.Text = Properties.Resources.ChooseFeatureType;
            ListView.GotFocus += ListView_GotFocus;
            FilterTextBox.TipText = Properties.Resources.EnterSearchStringEllipsis;
            cancelFilterPictureBox.Image = ApplicationManager.GetResourceIcon("Cancel", IconSize.Small);
        }

        /// <summary>
        /// Whenever the list gains focus with no node selected, the first node is selected so
        /// keyboard use starts on an item.
        /// </summary>
        void ListView_GotFocus(object sender, EventArgs e)
        {
            if (ListView.SelectedNode == null)
            {
                ListView.SelectFirstNode();
            }
        }

        /// <summary>
        /// The event function
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> object that contains the event datae</param>
        protected override void OnLoad(EventArgs e)
        {
            // Binding runs before focusing so the GotFocus handler has nodes to select.
            BindToFeatureTypes();
            ListView.Focus();
            base.OnLoad(e);
        }

        private void BindToFeatureTypes()
        {
            ListView.DisplayMember = "Name";
            ListView.BitmapDisplayMember = "Swatch";

            BindingList<FeatureType> allFeatureTypes = new BindingList<FeatureType>();

            // A layer's types are added when FeatureLayerInfoCollection has no entry for its name
            // or that entry is Queryable; every other layer is skipped.
            foreach (FeatureLayer featureLayer in ProjectManager.Project.FeatureTypeHelper.FeatureTypeDictionary.Keys)
            {
                if (ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[featureLayer.Name] == null ||
                   ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[featureLayer.Name].Queryable)
                {
                    Collection<FeatureType> featureTypesForFeatureLayer = ProjectManager.Project.FeatureTypeHelper.FeatureTypeDictionary[featureLayer];

                    foreach (FeatureType featureType in featureTypesForFeatureLayer)
                    {
                        allFeatureTypes.Add(featureType);
                    }
                }
            }

            // Items start sorted by Name; GroupByLayerMenuItem_Click replaces this sort and
            // ApplyFilter sets the filter on the same BindingSource.
            ListView.DataSource = new BindingListView<FeatureType>(allFeatureTypes);
            ListView.BindingSource.Sort = "Name";
            ListView.SelectFirstNode();
        }

        /// <summary>
        /// Called when the <see cref="cancelFilterPictureBox"/> control is clicked
        /// </summary>
        /// <param name="sender">the object which sent the event</param>
        /// <param name="e">the event argument</param>
        private void CancelFilterPictureBoxClick(object sender, EventArgs e)
        {
            ClearFilterMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Called when item in <see cref="ListView"/> is activated
        /// </summary>
        /// <param name="sender">the object which sent the event</param>
        /// <param name="e">the event argument</param>
        private void ListViewItemActivated(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                FeatureLayer selectedFeatureLayer = null;
                FeatureType selectedFeatureType = null;
                // A DataNode carries a FeatureType, and that type's own layer is used; a
                // TextNode's text is looked up as a layer name and the type stays null; with any
                // other node or no selection both stay null and are still passed to SetupSearch.
                if (ListView.SelectedNode is DataNode)
                {
                    DataNode selectedNode = (DataNode)ListView.SelectedNode;
                    selectedFeatureType = (FeatureType)(selectedNode.Data);
                    selectedFeatureLayer = selectedFeatureType.FeatureLayer;
                }
                else if (ListView.SelectedNode is TextNode)
                {
                    selectedFeatureLayer = ProjectManager.Project.FindFeatureLayer(ListView.SelectedNode.Text);
                }
                m_searchFeaturesModule.SearchFeaturesPage.SetupSearch(selectedFeatureLayer, selectedFeatureType);
                Flow.GoForward(m_searchFeaturesModule.SearchFeaturesPage);
            }
            finally
            {
                // Restored in finally so an exception in SetupSearch or GoForward does not leave
                // the wait cursor showing.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The textChange method for <see cref="FilterTextBox"/> control
        /// </summary>
        /// <param name="sender">the object which sent the event</param>
        /// <param name="e">the event argument</param>
        private void FilterNameTextBoxTextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(FilterTextBox.Text.Trim()))
            {
                m_nameFilter = String.Empty;
            }
            else
            {
                // Example: typing " pipe's " trims to pipe's and gives Name LIKE '*pipe''s*';
                // doubling the quote keeps it inside the quoted pattern, and the stars match any
                // text around it. Text made only of spaces gives an empty filter.
                m_nameFilter = "Name LIKE '*" + FilterTextBox.Text.Trim().Replace("'", "''") + "*'";
            }
            ApplyFilter();
        }

        /// <summary>
        /// Called when the <see cref="ChooseLayersMenuItem"/> is clicked
        /// </summary>
        /// <param name="sender">the object which sent the event</param>
        /// <param name="e">the event argument</param>
        private void ChooseLayersMenuItemClick(object sender, EventArgs e)
        {
            if (m_chooseLayersPage == null)
            {
                // Created once in Queryable mode; later clicks reopen the same instance.
                m_chooseLayersPage = new ChooseLayersPage(ChooseLayersPage.LayerListMode.Queryable, this);
                m_chooseLayersPage.PreviousModule = this;
            }

            // Only an OK result replaces m_layerFilter; any other result leaves the previous layer
            // filter in force.
            if (m_chooseLayersPage.ActivateModuleDialog() == DialogResult.OK)
            {
                m_layerFilter = m_chooseLayersPage.ComputeFilter();
                ApplyFilter();
            }
        }

        /// <summary>
        /// Joins the two filters with AND. For example, layer filter L and name filter N give "L
        /// AND N"; if only one is set, it is used alone; if neither is set, an empty string is
        /// assigned.
        /// </summary>
        private void ApplyFilter()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                StringBuilder builder = new StringBuilder();

                if (!String.IsNullOrEmpty(m_layerFilter))
                {
                    builder.Append(m_layerFilter);
                }

                if (!String.IsNullOrEmpty(m_nameFilter))
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(" AND ");
                    }
                    builder.Append(m_nameFilter);
                }

                ListView.BindingSource.Filter = builder.ToString();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ClearFilterMenuItem_Click(object sender, EventArgs e)
        {
            // If the box had text, clearing it raises TextChanged, which empties m_nameFilter and
            // applies the filter once; the later ApplyFilter also covers the layer reset.
            FilterTextBox.Text = String.Empty;
            // m_layerFilter is only ever assigned through the layer page, so when that page does
            // not exist there is nothing to reset.
            if (m_chooseLayersPage != null)
            {
                m_chooseLayersPage.ClearFilter();
                m_layerFilter = String.Empty;
            }
            ApplyFilter();
            // After the filter change the first visible item is selected and the list takes focus
            // back from the text box or menu.
            ListView.SelectFirstNode();
            ListView.Focus();
        }

        private void GroupByLayerMenuItem_Click(object sender, EventArgs e)
        {
            // When checked, sorting by FeatureLayer then SymbolIndex keeps each layer's types next
            // to each other while groups are shown; when unchecked, the Name sort from
            // BindToFeatureTypes returns.
            GroupByLayerMenuItem.Checked = !GroupByLayerMenuItem.Checked;

            if (GroupByLayerMenuItem.Checked)
            {
                ListView.BindingSource.Sort = "FeatureLayer,SymbolIndex";
                ListView.ShowGroups = true;
            }
            else
            {
                ListView.ShowGroups = false;
                ListView.BindingSource.Sort = "Name";
            }
        }

        /// <summary>
        /// The icon for this page
        /// </summary>
        public override System.Drawing.Bitmap SmallIcon
        {
            get
            {
                return m_searchFeaturesModule.SmallIcon;
            }
        }

        private void ListViewPictureBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // A letter or digit pressed on the list or the cancel image is appended to the filter
            // text, and TextChanged reruns the filter. Focus moves to the box with the caret at
            // the end, so further keys keep appending.
            if(Char.IsLetterOrDigit(e.KeyChar))
            {
                FilterTextBox.Text += e.KeyChar.ToString();
                FilterTextBox.Focus();
                FilterTextBox.SelectionStart = FilterTextBox.Text.Length;
            }
        }

        /// <summary>
        /// The method called when the page is closed.
        /// </summary>
        /// <param name="e">an <see cref="EventArgs"/> object containing the event data</param>
        protected override void OnClosed(EventArgs e)
        {
            // Drops the module reference, then closes and disposes the layer page if this page
            // created one.
            m_searchFeaturesModule = null;
            if (m_chooseLayersPage != null)
            {
                m_chooseLayersPage.Close(false);
                m_chooseLayersPage.Dispose();
            }
            base.OnClosed(e);
        }
    }
}
