/*
 * Lists every added, edited and deleted feature from all of the project's feature layers, and lets
 * the user sort, filter, inspect, cancel or browse them on a map. OnLoad wraps the features in a
 * bindable view and binds it to the list, so changes to that view refresh the counter and menu
 * states. Sorting and filtering both work by setting text expressions on the list's binding
 * source. Three filter fragments (edit state, name, layer) are stored separately and recombined by
 * ApplyFilter whenever one of them changes. A map browse module is built on first use and kept,
 * with its selection mirrored both ways, until OnClosed disposes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Data;
using System.Drawing;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal partial class UpdatesListPage : PageBase
    {
        /// <summary>
        /// Bindable view over m_featureCollection; the list, the counter text and the map browse
        /// layer all read from it.
        /// </summary>
        private BindingListView<Feature> m_bindingListView;
        private FeatureCollection m_featureCollection;

        /// <summary>
        /// Created lazily by BrowseOnMapMenuItemClick and reused on later visits; disposed only in
        /// OnClosed.
        /// </summary>
        private BrowseMapModule m_browseMapModule;
        private BrowseFeatureLayer m_browseFeatureLayer;
        /// <summary>
        /// Taken from the title text after InitializeComponent has applied resources, and used as
        /// the browse layer's name.
        /// </summary>
        private string m_graphicLayerName;

        /// <summary>
        /// Each filter fragment is an expression string, and an empty or null value means that
        /// criterion does not restrict the list.
        /// </summary>
        private string m_nameFilter;
        private string m_editStateFilter;
        /// <summary>
        /// Created on first use and kept, so the user's previous choices remain when the dialog is
        /// reopened.
        /// </summary>
        private ChooseEditStatesPage m_chooseEditStatesPage;

        private string m_layerFilter;
        private ChooseLayersPage m_chooseLayersPage;


        public UpdatesListPage()
        {
            InitializeComponent();
            this.FilterTextBox.TipText = global::ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.EnterSearchStringEllipsis;
            // Reads the title after InitializeComponent, so this is the resource-applied title
            // text.
            m_graphicLayerName = TitlePanel.Text;

            ListView.DisplayMember = "DisplayName";
            ListView.SecondaryDisplayMembers.Add("FeatureType");
            ListView.SecondaryDisplayMembers.Add("DisplayEditState");
            ListView.ImageDisplayMember = "Swatch";
            ListView.HighlightImageDisplayMember = "Swatch";
            ListView.BackgroundImage = ApplicationManager.BackgroundImage;
            ListView.SelectedIndexChanged += ListViewSelectedIndexChanged;

            cancelFilterPictureBox.Image = ApplicationManager.GetResourceIcon("Cancel", IconSize.Small);
        }

        protected override void OnLoad(EventArgs e)
        {
            m_featureCollection = new FeatureCollection();
            DataTable table;
            // Queries each layer three times, once per edit state, so one feature collection holds
            // every pending change across all layers.
            foreach (FeatureLayer featureLayer in ProjectManager.Project.EnumerateFeatureLayers())
            {
                table = featureLayer.GetDataTable(null, EditState.Added, null);
                foreach (DataRow row in table.Rows)
                {
                    m_featureCollection.Add(new Feature((FeatureDataRow)row));
                }

                table = featureLayer.GetDataTable(null, EditState.Edited, null);
                foreach (DataRow row in table.Rows)
                {
                    m_featureCollection.Add(new Feature((FeatureDataRow)row));
                }

                table = featureLayer.GetDataTable(null, EditState.Deleted, null);
                foreach (DataRow row in table.Rows)
                {
                    m_featureCollection.Add(new Feature((FeatureDataRow)row));
                }

                // Binding happens only inside the layer loop, so if the project has no feature
                // layers the list gets no data source.
                m_bindingListView = new BindingListView<Feature>(m_featureCollection);
                m_bindingListView.ListChanged += BindingListViewChanged;
                ListView.DataSource = m_bindingListView;
                // Starts sorted by distance from the map center, matching the Distance and
                // Ascending items that the designer marks as checked.
                SortByDistanceMenuItemClick(null, EventArgs.Empty);
            }
            ListView.SelectFirstItem();
            ListView.Focus();
            // Called directly so the View Attributes and Cancel Edits items get their enabled
            // state even if selecting the first item raised no event.
            ListViewSelectedIndexChanged(null, EventArgs.Empty);
            base.OnLoad(e);
        }

        void BindingListViewChanged(object sender, ListChangedEventArgs e)
        {
            // Runs on every change to the bound view, including filtering and removals, so the
            // counter reflects what is currently visible.
            if (m_bindingListView.Count > 0)
            {
                InfoPanel.Text = string.Format(global::ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.UpdatesListUpdatedFeatureCountFormatString, m_bindingListView.Count);
            }
            else
            {
                InfoPanel.Text = global::ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.UpdatesListNoUpdates;
            }
            // Map browsing needs at least one feature to show.
            BrowseOnMapMenuItem.Enabled = m_bindingListView.Count > 0;
        }

        void ListViewItemActivated(object sender, EventArgs e)
        {
            ViewAttributesMenuItemClick(null, EventArgs.Empty);
        }

        void ListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            // These two items act on ListView.SelectedItem, so they are disabled when nothing is
            // selected (index -1).
            ViewAttributesMenuItem.Enabled = ListView.SelectedIndex >= 0;
            CancelEditsMenuItem.Enabled = ListView.SelectedIndex >= 0;

            // Keeps the map's selection in step with the list's;
            // BrowseFeatureLayerSelectedIndexChanged syncs in the other direction.
            if (m_browseFeatureLayer != null)
                m_browseFeatureLayer.SelectedIndex = ListView.SelectedIndex;
        }

        void CancelFilterPictureBoxClick(object sender, EventArgs e)
        {
            ClearFilterMenuItemClick(sender, e);
        }

        private void SortByNameMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByNameMenuItem);
            ListView.BindingSource.Sort = @"DisplayName"; ;
        }

        private void SortByFeatureTypeMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByFeatureTypeMenuItem);
            ListView.BindingSource.Sort = @"FeatureType";
        }

        private void SortByEditStateMenuItem_Click(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByEditStateMenuItem);
            ListView.BindingSource.Sort = @"DisplayEditState";
        }

        private void SortByDistanceMenuItemClick(object sender, EventArgs e)
        {
            SetSortByMenuItemChecked(SortByDistanceMenuItem);
            ListView.BindingSource.Sort = @"DistanceFromMapCenter";
        }
 
        /// <summary>
        /// Makes the sort fields act like radio items, so exactly the clicked item is checked.
        /// </summary>
        private void SetSortByMenuItemChecked(MenuItem menuItem)
        {
            SortByNameMenuItem.Checked = SortByNameMenuItem == menuItem;
            SortByFeatureTypeMenuItem.Checked = SortByFeatureTypeMenuItem == menuItem;
            SortByEditStateMenuItem.Checked = SortByEditStateMenuItem == menuItem;
            SortByDistanceMenuItem.Checked = SortByDistanceMenuItem == menuItem;
        }

        /// <summary>
        /// Toggles the direction by rewriting the suffix of the current sort expression:
        /// "DisplayName" or "DisplayName ASC" becomes "... DESC", and "DisplayName DESC" becomes
        /// "DisplayName ASC". Picking a new sort field resets the expression to a bare field name,
        /// but the Ascending check mark is left as it was.
        /// </summary>
        private void AscendingMenuItemClick(object sender, EventArgs e)
        {
            string sort;
            if (AscendingMenuItem.Checked)
            {
                AscendingMenuItem.Checked = false;
                sort = ListView.BindingSource.Sort;
                if (sort.EndsWith(" ASC"))
                {
                    sort = sort.Replace(" ASC", " DESC");
                }
                else
                {
                    sort = sort + " DESC";
                }
                ListView.BindingSource.Sort = sort;
            }
            else
            {
                AscendingMenuItem.Checked = true;
                sort = ListView.BindingSource.Sort;
                if (sort.EndsWith(" DESC"))
                {
                    sort = sort.Replace(" DESC", " ASC");
                }
                else
                {
                    sort = sort + " ASC";
                }
                ListView.BindingSource.Sort = sort;
            }
        }

        private void ViewAttributesMenuItemClick(object sender, EventArgs e)
        {
            // Relies on a selected item; the menu item is disabled otherwise, and item activation
            // implies a selection.
            ViewAttributesPage ap = new ViewAttributesPage((Feature)ListView.SelectedItem, false);
            Flow.GoForward(ap);
        }

        private void CancelEditsMenuItemClick(object sender, EventArgs e)
        {
            Feature feature = (Feature)ListView.SelectedItem;
            // The default button is No (Button2), so an accidental confirm keeps the edits.
            DialogResult result = MessageBox.Show(global::ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.CancelEditsConfirmationQuestion, global::ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.CancelEditsConfirmationCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                // Discards the pending edit for this one object in its own layer, then notifies
                // the project so other views refresh, then drops it from the collection, which
                // updates the list through the bound view.
                feature.FeatureLayer.CancelEdits(new int[] { feature.ObjectId });
                ProjectManager.Project.NotifyFeatureChanged(new FeatureChangedEventArgs(feature.ObjectId, feature.FeatureLayer.Name));
                m_featureCollection.Remove(m_featureCollection.Find(feature.FeatureLayer.Name, feature.ObjectId));
            }
        }

        private void BrowseOnMapMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The layer and module are built once and then reused, so the map keeps its state
                // between visits.
                if (m_browseFeatureLayer == null)
                {
                    m_browseFeatureLayer = new BrowseFeatureLayer(m_graphicLayerName, m_bindingListView);
                    m_browseFeatureLayer.SelectedIndex = ListView.SelectedIndex;
                    m_browseFeatureLayer.SelectedIndexChanged += BrowseFeatureLayerSelectedIndexChanged;
                }
                if (m_browseMapModule == null)
                {
                    m_browseMapModule = new BrowseMapModule(m_browseFeatureLayer, true);
                    // The page keeps ownership of the module and disposes it in OnClosed.
                    m_browseMapModule.WorkFlowDisposable = false;
                }
                Flow.GoForward(m_browseMapModule);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        void BrowseFeatureLayerSelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedIndex = m_browseFeatureLayer.SelectedIndex;
        }

        public override Bitmap SmallIcon
        {
            get
            {
                // Shows the icon of the module this page was opened from, or none if there is
                // none.
                if (PreviousModule != null)
                    return PreviousModule.SmallIcon;
                return null;
            }
        }

        /// <summary>
        /// Clearing the text raises FilterNameTextBoxTextChanged, which empties m_nameFilter. The
        /// edit-state and layer fragments are reset only if their pages exist, because those
        /// fragments are set only through those pages.
        /// </summary>
        private void ClearFilterMenuItemClick(object sender, EventArgs e)
        {
            FilterTextBox.Text = string.Empty;
            if (m_chooseEditStatesPage != null)
            {
                m_chooseEditStatesPage.SelectAll();
                m_editStateFilter = string.Empty;
            }
            if (m_chooseLayersPage != null)
            {
                m_chooseLayersPage.ClearFilter();
                m_layerFilter = string.Empty;
            }

            ApplyFilter();
            ListView.SelectFirstItem();
            ListView.Focus();
        }

        private void FilterNameTextBoxTextChanged(object sender, EventArgs e)
        {
            // Whitespace-only input counts as no filter. Otherwise the trimmed text is matched
            // anywhere in DisplayName, for example "ab" gives "DisplayName LIKE '*ab*'".
            if (string.IsNullOrEmpty(FilterTextBox.Text.Trim()))
            {
                m_nameFilter = string.Empty;
            }
            else
            {
                m_nameFilter = "DisplayName LIKE '*" + EscapeLikeValue(FilterTextBox.Text.Trim()) + "*'";
            }
            ApplyFilter();
        }

        /// <summary>
        /// Makes typed characters match literally inside the LIKE pattern. Wildcard and bracket
        /// characters are wrapped in brackets, and single quotes are doubled so they cannot end the
        /// quoted literal. For example, a*b's becomes a[*]b''s.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    escaped.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(ch);
            }
            return escaped.ToString();
        }

        private void FilterByEditStateMenuItemClick(object sender, EventArgs e)
        {
            if (m_chooseEditStatesPage == null)
            {
                m_chooseEditStatesPage = new ChooseEditStatesPage(this);
                m_chooseEditStatesPage.PreviousModule = this;
            }
            // The filter fragment changes only when the user confirms with OK; cancelling keeps
            // the previous one.
            if (m_chooseEditStatesPage.ShowDialog() == DialogResult.OK)
            {
                m_editStateFilter = m_chooseEditStatesPage.ComputeFilter();
                ApplyFilter();
            }
        }

        private void ChooseLayersMenuItemClick(object sender, EventArgs e)
        {
            if (m_chooseLayersPage == null)
            {
                m_chooseLayersPage = new ChooseLayersPage(ChooseLayersPage.LayerListMode.All, this);
                m_chooseLayersPage.PreviousModule = this;
            }
            // As with edit states, only an OK result replaces the layer fragment.
            if (m_chooseLayersPage.ActivateModuleDialog() == DialogResult.OK)
            {
                m_layerFilter = m_chooseLayersPage.ComputeFilter();
                ApplyFilter();
            }
        }

        /// <summary>
        /// Joins the non-empty fragments in a fixed order (edit state, name, layer) with AND. For
        /// example, a name fragment and a layer fragment give "&lt;name&gt; AND &lt;layer&gt;".
        /// When all three are empty, the filter is the empty string and every feature is shown.
        /// </summary>
        private void ApplyFilter()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                StringBuilder filter = new StringBuilder();
                if (!string.IsNullOrEmpty(m_editStateFilter))
                {
                    filter.Append(m_editStateFilter);
                }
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
                // Setting the filter changes the bound view, which raises BindingListViewChanged
                // and refreshes the counter.
                ListView.BindingSource.Filter = filter.ToString();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Disposes the module before the layer it was built on, then the feature collection,
            // and nulls each field so a second close does nothing.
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
        /// Shared by the list and the cancel picture box, so typing a letter or digit there starts
        /// or extends the name filter. The caret is moved to the end so further typing appends.
        /// </summary>
        private void ListViewPictureBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsLetterOrDigit(e.KeyChar))
            {
                FilterTextBox.Text += e.KeyChar.ToString();
                FilterTextBox.Focus();
                FilterTextBox.SelectionStart = FilterTextBox.Text.Length;
            }
        }
    }
}
