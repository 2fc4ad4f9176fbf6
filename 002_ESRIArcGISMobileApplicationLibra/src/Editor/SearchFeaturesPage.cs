/*
 * Searches one feature layer, optionally narrowed to a single renderer feature type, and lists the
 * matching features so they can be viewed, edited, added to a work list or browsed on the map.
 * SetupSearch builds a fixed base clause from the feature type and fills the field picker.
 * Choosing a field swaps in a value editor suited to that column's domain or data type. FindClick
 * turns the editor value into a condition and stores it in one of two builders: refined-query
 * conditions force a new cache query through QueryCacheForDataTable, while filter conditions only
 * reset the DefaultView RowFilter of the table already loaded. Project feature events mark the
 * results dirty, and ClearSearch resets all of this shared state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// Soft keys, the title panel and Flow navigation are used here but not declared here. The page
    /// creates its dynamic editors itself and disposes them in OnClosed.
    /// </summary>
    internal class SearchFeaturesPage : PageBase
    {
        /// <summary>
        /// Name of the extra column that PrepFeatureDataTable adds to each result table to hold a
        /// Feature per row. The list view's display, type and swatch bindings go through this
        /// column, and the menu handlers read the selected Feature back from it.
        /// </summary>
        private const string m_featureColumnName = "ESRI_ArcGIS_Mobile_ApplicationLibrary_Feature";
        private FeatureListPage m_featureListPage;
        private FeatureLayer m_featureLayer;
        /// <summary>
        /// The cached query result. Null means either that no query has run yet or that the next
        /// Find must query again. Setting it to null is how FindClick, ExtentMenuItemClick and the
        /// subtype branch force a requery, and IsSearchStarted reports whether it is non-null.
        /// </summary>
        private FeatureDataTable m_featureDataTable;
        private FeatureLayerInfo m_featureLayerInfo;
        /// <summary>
        /// The editor currently shown in DynamicControlPanel. FindClick compares this by reference
        /// against each editor to decide where to read the search value from.
        /// </summary>
        private Control m_currentValueControl;
        //Clauses
        private DataColumn m_allFieldsColumn = new DataColumn(Resources.AllTextFieldsWithBrackets);
        /// <summary>
        /// Clause that pins the chosen feature type. It is built once per SetupSearch, and its text
        /// is kept in m_baseQueryString, which prefixes every cache query.
        /// </summary>
        private Clause m_baseQuery = new Clause();
        /// <summary>
        /// Conditions sent to the cache with the base query. Changing any of them needs a new
        /// GetDataTable call.
        /// </summary>
        private DrillDownQueryBuilder m_refinedQuery = new DrillDownQueryBuilder();
        /// <summary>
        /// Conditions applied locally as the loaded table's DefaultView.RowFilter. These narrow the
        /// results without querying the cache again.
        /// </summary>
        private DrillDownQueryBuilder m_filter = new DrillDownQueryBuilder();
        private string m_baseQueryString = string.Empty;
        //Basic editors and their operator combobox
        private EsriTextBox m_dynamicNumericTextBox;
        private EsriCheckBox m_dynamicCheckBox;
        private EsriComboBox m_dynamicComboBox;
        private DateTimePicker m_dynamicDateTimePicker;
        //Dynamic controls
        private EsriComboBox m_currentOperatorComboBox;
        private EsriComboBox m_numericOperatorComboBox;
        private EsriComboBox m_dateOperatorComboBox;
        //Subtype and/or Domain
        private EsriComboBox m_subtypeAndDomainComboBox;
        /// <summary>
        /// -1 means no single subtype is known. The value is set from a unique value, from a
        /// subtype pick or from a subtype-and-domain pick, and it selects which subtype's domains
        /// the editors and the all-fields search use.
        /// </summary>
        private int m_subtypeCode = -1;
        /// <summary>
        /// Subtype table with the code in column 0 and the name in column 1. The code treats null
        /// as a layer without subtypes.
        /// </summary>
        private CodedValueDomain m_subtypes;
        //UniqueValue and ClassBreaks info
        private ChooseFeatureTypePage m_chooseFeatureTypePage;
        private SearchFeaturesModule m_searchFeaturesModule;
        private UniqueValueFeatureType m_uvft;
        private ClassBreakFeatureType m_cbft;
        //Browsing Results
        private BrowseFeatureLayer m_browseFeatureLayer;
        private BrowseFeatureMode m_browseFeatureMode;
        //Searching Results
        private SearchResults m_searchResults;
        //dirty results because of someone editing attributes, for example
        private bool m_dirtyResults;

        private IContainer components;
        private EsriListView ListView;
        private EsriTextBox SearchText;
        private System.Windows.Forms.Panel panel1;
        private ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation FormNavigation;
        private MenuItem BrowseOnMapMenuItem;
        private MenuItem AddToListMenuItem;
        private MenuItem EditAttributesMenuItem;
        private MenuItem ViewAttributesMenuItem;
        private EsriComboBox FieldComboBox;
        private MenuItem separator1;
        private MenuItem separator2;
        private Panel DynamicControlPanel;
        private MenuItem NewSearchMenuItem;
        private MenuItem menuItem1;
        private MenuItem SearchAreaMenuItem;
        private MenuItem FullExtentOfMapMenuItem;
        private MenuItem CurrentExtentOfMapMenuItem;
        private MenuItem SelectedItemMenuItem;
        private MenuItem EntireListMenuItem;
        private MenuItem ChangeExtentMenuItem;
        private MenuItem BackMenuItem;
        private EsriHLineControl esriHLineControl1;
        private InfoPanel InfoPanel;

        public SearchFeaturesPage(SearchFeaturesModule searchFeaturesModule)
        {
            InitializeComponent();

            // The check runs after InitializeComponent, so the designer controls already exist
            // even when the argument is rejected.
            if (searchFeaturesModule == null)
            {
                throw new ArgumentNullException("searchFeaturesModule");
            }
            SearchText.TipText = Resources.EnterSearchStringEllipsis;
            m_searchFeaturesModule = searchFeaturesModule;

            m_chooseFeatureTypePage = m_searchFeaturesModule.ChooseFeatureTypePage;

            // Each binding path reads a property of the Feature object stored in the extra column,
            // so a table must go through PrepFeatureDataTable before it is bound here.
            ListView.DisplayMember = m_featureColumnName + ".DisplayName";
            ListView.SecondaryDisplayMembers.Add(m_featureColumnName + ".FeatureType");
            ListView.ImageDisplayMember = m_featureColumnName + ".Swatch";
            ListView.HighlightImageDisplayMember = m_featureColumnName + ".Swatch";
            ListView.BackgroundImage = ApplicationManager.BackgroundImage;

            // The list and the map browse layer mirror each other's selection through this handler
            // and BrowseFeatureLayerSelectedIndexChanged.
            ListView.SelectedIndexChanged += ListViewSelectedIndexChanged;
            ListView.GotFocus += ListView_GotFocus;

            //Setup dynamic controls for search value
            Font font = SearchText.Font;

            // The value editors are created once and reused; FieldComboBoxSelectedIndexChanged
            // puts only one of them into DynamicControlPanel at a time. They are registered with
            // FormNavigation because they are not part of the designer layout.
            m_dynamicNumericTextBox = new EsriTextBox();
            m_dynamicNumericTextBox.Mode = EsriTextBoxMode.Numeric;
            m_dynamicNumericTextBox.TipText = Resources.EnterNumericValueEllipsis;
            m_dynamicNumericTextBox.Font = font;
            // Pressing Enter in the numeric box starts a search, just as it does in SearchText.
            m_dynamicNumericTextBox.KeyUp += SearchTextKeyUp;
            this.FormNavigation.RegisterDynamicControl(m_dynamicNumericTextBox);
            m_dynamicCheckBox = new EsriCheckBox();
            m_dynamicCheckBox.Font = font;
            this.FormNavigation.RegisterDynamicControl(m_dynamicCheckBox);
            m_dynamicComboBox = new EsriComboBox();
            m_dynamicComboBox.Font = font;
            this.FormNavigation.RegisterDynamicControl(m_dynamicComboBox);
            m_subtypeAndDomainComboBox = new EsriComboBox();
            m_subtypeAndDomainComboBox.Font = font;
            this.FormNavigation.RegisterDynamicControl(m_subtypeAndDomainComboBox);
            m_dynamicDateTimePicker = new DateTimePicker();
            m_dynamicDateTimePicker.Height = ApplicationManager.CalculateDateTimePickerAbsoluteHeight();
            m_dynamicDateTimePicker.Font = font;
            this.FormNavigation.RegisterDynamicControl(m_dynamicDateTimePicker);

            //numeric & date operators
            m_numericOperatorComboBox = new EsriComboBox();
            m_numericOperatorComboBox.Font = font;
            m_numericOperatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The operator lists are bound as data sources, and FindClick casts SelectedValue to
            // ConditionOperator.
            m_numericOperatorComboBox.DataSource = NumericOperators.Operators;
            m_numericOperatorComboBox.DisplayMember = "DisplayString";
            this.FormNavigation.RegisterDynamicControl(m_numericOperatorComboBox);

            m_dateOperatorComboBox = new EsriComboBox();
            m_dateOperatorComboBox.Font = font;
            m_dateOperatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_dateOperatorComboBox.DataSource = DateOperators.Operators;
            m_dateOperatorComboBox.DisplayMember = "DisplayString";
            this.FormNavigation.RegisterDynamicControl(m_dateOperatorComboBox);

            // Any change to the criteria relabels the left soft key from Refresh back to Find. The
            // key runs FindClick either way.
            SearchText.TextChanged += SearchCriteriaChanged;
            FieldComboBox.SelectedIndexChanged += SearchCriteriaChanged;
            m_dynamicNumericTextBox.TextChanged += SearchCriteriaChanged;
            m_dynamicCheckBox.CheckStateChanged += SearchCriteriaChanged;
            m_dynamicComboBox.SelectedIndexChanged += SearchCriteriaChanged;
            m_subtypeAndDomainComboBox.SelectedIndexChanged += SearchCriteriaChanged;
            m_dynamicDateTimePicker.ValueChanged += SearchCriteriaChanged;
            m_numericOperatorComboBox.SelectedIndexChanged += SearchCriteriaChanged;
            m_dateOperatorComboBox.SelectedIndexChanged += SearchCriteriaChanged;

            // These subscriptions keep the page referenced by the project until OnClosed removes
            // them.
            ProjectManager.Project.FeatureAdded += ProjectFeatureAdded;
            ProjectManager.Project.FeatureChanged += ProjectFeatureChanged;
            ProjectManager.Project.FeatureDeleted += ProjectFeatureDeleted;
        }

        void ListView_GotFocus(object sender, EventArgs e)
        {
            // Selecting the first item on focus enables the menu items that need a selection.
            if (ListView.SelectedIndex < 0)
            {
                ListView.SelectFirstItem();
            }
        }

        void SearchCriteriaChanged(object sender, EventArgs e)
        {
            LeftSoftKey.Text = Resources.Find;
        }

        void ProjectFeatureDeleted(object sender, FeatureDeletedEventArgs e)
        {
            m_dirtyResults = true;
        }

        void ProjectFeatureChanged(object sender, FeatureChangedEventArgs e)
        {
            m_dirtyResults = true;
        }

        void ProjectFeatureAdded(object sender, FeatureAddedEventArgs e)
        {
            m_dirtyResults = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs each time the page is shown. It restores focus and selection, then re-syncs the
        /// menu items with the current list and work list.
        /// </summary>
        public override void ActivateModule()
        {
            if (ListView.Items.Count > 0)
            {
                ListView.Focus();
                if (ListView.SelectedIndex < 0)
                {
                    ListView.SelectFirstItem();
                }
            }

            m_featureListPage = ProjectManager.Project.FeatureListPage;
            // Called directly so that the browse layer and the selection-dependent menu items
            // match the list state.
            ListViewSelectedIndexChanged(null, EventArgs.Empty);
            // There may be no work list page; in that case the add-to-list submenu is disabled.
            AddToListMenuItem.Enabled = m_featureListPage != null;
            ToggleMenuItems();

            if (m_featureListPage != null)
            {
                AddToListMenuItem.Text = string.Format(Resources.AddToWorkListFormatString, m_featureListPage.TaskName);
            }
            base.ActivateModule();
        }

        public static string FeatureColumnName
        {
            get { return m_featureColumnName; }
        }

        /// <summary>
        /// Copies a selection made on the map back into the list.
        /// </summary>
        private void BrowseFeatureLayerSelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedIndex = m_browseFeatureLayer.SelectedIndex;
        }

        /// <summary>
        /// Pushes the list selection to the map browse layer, if one exists, and enables the item
        /// menus only while a row is selected. Editing additionally requires the layer to allow
        /// modification.
        /// </summary>
        private void ListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_browseFeatureLayer != null)
            {
                m_browseFeatureLayer.SelectedIndex = ListView.SelectedIndex;
            }
            SelectedItemMenuItem.Enabled = ListView.SelectedIndex >= 0;
            ViewAttributesMenuItem.Enabled = ListView.SelectedIndex >= 0;
            EditAttributesMenuItem.Enabled = ListView.SelectedIndex >= 0 && m_featureLayer.AllowModify;
        }

        /// <summary>
        /// Resets every piece of search state to what it is before SetupSearch. The browse mode is
        /// removed from the map page before it is disposed, and the layer's handler is detached
        /// before the layer is disposed, so the map does not keep a disposed mode and this page
        /// does not receive events from a disposed layer.
        /// </summary>
        private void ClearSearch()
        {
            m_searchResults = null;
            if (m_featureDataTable != null)
            {
                m_featureDataTable.Dispose();
            }
            if (m_browseFeatureMode != null)
            {
                ProjectManager.Project.MapPage.RemoveBrowseMode(m_browseFeatureMode);
                m_browseFeatureMode.Dispose();
                m_browseFeatureMode = null;
            }
            if (m_browseFeatureLayer != null)
            {
                m_browseFeatureLayer.SelectedIndexChanged -= BrowseFeatureLayerSelectedIndexChanged;
                m_browseFeatureLayer.Dispose();
                m_browseFeatureLayer = null;
            }
            m_featureLayer = null;
            m_featureLayerInfo = null;
            m_featureDataTable = null;
            m_baseQuery.Clear();
            m_baseQueryString = null;
            m_refinedQuery.Clear();
            m_filter.Clear();
            m_subtypeCode = -1;
            m_subtypes = null;
            m_uvft = null;
            m_cbft = null;
            ListView.DataSource = null;
            SearchText.Text = string.Empty;
            InfoPanel.Text = string.Empty;
            m_dirtyResults = false;
            LeftSoftKey.Text = Resources.Find;
        }

        /// <summary>
        /// Must run before Find, because FindClick and AddToFieldComboBox depend on m_featureLayer
        /// and m_featureLayerInfo. A null featureType searches the whole layer with an empty base
        /// query.
        /// </summary>
        public void SetupSearch(FeatureLayer featureLayer, FeatureType featureType)
        {
            ClearSearch();

            m_featureLayer = featureLayer;
            m_featureLayerInfo = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[m_featureLayer.Name];

            //setup subtypes if they exist
            m_subtypes = m_featureLayer.GetSubtypes();

            if (featureType != null)
            {
                this.TitlePanel.Text = "Search " + featureType.Name;
                m_uvft = featureType as UniqueValueFeatureType;
                m_cbft = featureType as ClassBreakFeatureType;
                //BASE QUERY
                if (m_uvft != null)
                {
                    if (m_uvft.UniqueValue != null)
                    {
                        //store subtype for easy access
                        if (m_uvft.UniqueValue.ContainsKey(m_featureLayer.SubtypeColumnIndex))
                        {
                            m_subtypeCode = (int)m_uvft.UniqueValue[m_featureLayer.SubtypeColumnName];
                        }
                        //recreate unique value clause
                        Clause uvClause = new Clause();
                        foreach (KeyValuePair<int, object> pair in m_uvft.UniqueValue)
                        {
                            DataColumn dc = m_featureLayer.Columns[pair.Key];
                            uvClause.AddPart(
                                new Condition(dc, ConditionOperators.EqualsOperator, pair.Value, ClauseConnector.And));
                        }
                        m_baseQuery.AddPart(uvClause);
                    }
                    else if (m_uvft.UniqueValue == null)
                    {
                        //this part is tricky.  we need to invert the sql
                        //so we can search for things in this layer that we did NOT draw
                        Clause uvClause = new Clause();
                        foreach (Collection<UniqueValue> uv in m_uvft.UniqueValueRenderer.SymbolMap)
                        {
                            foreach (UniqueValue value in uv)
                            {
                                foreach (KeyValuePair<int, object> pair in value)
                                {
                                    DataColumn dc = m_featureLayer.Columns[pair.Key];
                                    uvClause.AddPart(new Condition(dc, ConditionOperators.NotEquals, pair.Value, ClauseConnector.And));
                                }
                            }
                        }
                        m_baseQuery.AddPart(uvClause);
                    }
                }
                else if (m_cbft != null)
                {
                    // A class break becomes an inclusive range on the renderer field. It is
                    // formatted with the server culture so decimal separators match what the cache
                    // parses; for example, MinValue 10.5 and MaxValue 20 give "F >= 10.5 AND F <=
                    // 20".
                    DataColumn dc = m_featureLayer.Columns[m_cbft.ClassBreaksRenderer.FieldIndex];
                    m_baseQuery.AddPart(
                        new Condition("BaseQuery", string.Format(ProjectManager.Project.MobileServerCulture.NumberFormat,
                                                                 "{0} >= {1} AND {0} <= {2}", dc.ColumnName,
                                                                 m_cbft.MinValue, m_cbft.MaxValue)));
                }
                m_baseQueryString = m_baseQuery.ToString();
            }
            else
            {
                // With no feature type the base query stays empty, so QueryCacheForDataTable uses
                // only the refined conditions.
                this.TitlePanel.Text = "Search " + featureLayer.Name;
            }

            //setup field combobox
            FieldComboBox.Items.Clear();
            // Items are KeyValuePair<DataColumn, string>: "Value" shows the alias, and
            // SelectedColumn reads the Key. The all-fields entry is always item 0.
            FieldComboBox.DisplayMember = "Value";
            FieldComboBox.Items.Add(
                new KeyValuePair<DataColumn, string>(m_allFieldsColumn, m_allFieldsColumn.Caption));

            // When view mode lists fields, only those are offered; otherwise every layer column is
            // offered, subject to the exclusions in AddToFieldComboBox.
            if (m_featureLayerInfo.ViewMode.Fields.Count > 0)
            {
                foreach (FieldInfo info in m_featureLayerInfo.ViewMode.Fields)
                {
                    AddToFieldComboBox(m_featureLayer.Columns[info.Name]);
                }
            }
            else
            {
                foreach (DataColumn dataColumn in featureLayer.Columns)
                {
                    AddToFieldComboBox(dataColumn);
                }
            }
            // The selection changes from the emptied list to item 0, which raises
            // FieldComboBoxSelectedIndexChanged and lays out the all-fields text editor.
            FieldComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Skips system columns (geometry, FID and global ID) and any column the feature type's
        /// renderer already fixes through the base query. Every other column is added under its
        /// alias from the layer info.
        /// </summary>
        private void AddToFieldComboBox(DataColumn dc)
        {
            int i = m_featureLayer.Columns.IndexOf(dc);
            if (dc.ColumnName == m_featureLayer.GeometryColumnName)
            {
                return;
            }
            if (dc.ColumnName == m_featureLayer.FidColumnName)
            {
                return;
            }
            if (dc.ColumnName == m_featureLayer.GlobalIdColumnName)
            {
                return;
            }
            if (m_uvft != null)
            {
                if (m_uvft.UniqueValueRenderer.ColumnIndexes.Contains(i))
                {
                    return;
                }
            }
            else if (m_cbft != null && m_cbft.ClassBreaksRenderer.FieldIndex == i)
            {
                return;
            }
            FieldComboBox.Items.Add(new KeyValuePair<DataColumn, string>(dc, m_featureLayerInfo.GetAlias(dc.ColumnName)));
        }

        /// <summary>
        /// Requires a selected item; unboxing a null SelectedItem into the KeyValuePair throws.
        /// </summary>
        private DataColumn SelectedColumn
        {
            get { return ((KeyValuePair<DataColumn, string>)FieldComboBox.SelectedItem).Key; }
        }

        private void BrowseOnMapMenuItemClick(object sender, EventArgs e)
        {
            // Nothing can be browsed until a query has produced at least one row and built the
            // browse layer.
            if (m_browseFeatureLayer == null)
            {
                return;
            }
            try
            {
                // The finally block restores the cursor even when navigation throws.
                Cursor.Current = Cursors.WaitCursor;

                Flow.GoForward(new BrowseMapModule(m_browseFeatureLayer, false));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Activating a list item behaves like the View Attributes menu item.
        /// </summary>
        private void ListView_ItemActivated(object sender, EventArgs e)
        {
            ViewAttributesMenuItem_Click(null, EventArgs.Empty);
        }

        private void AddSelectedItemMenuItemClick(object sender, EventArgs e)
        {
            // Rows are DataRowViews over the result table; the Feature comes from the extra column
            // that PrepFeatureDataTable added.
            DataRowView drv = ListView.SelectedItem as DataRowView;
            if (drv == null)
            {
                return;
            }
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                m_featureListPage.AddFeature((Feature)drv[m_featureColumnName]);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds every feature in m_searchResults. The menu item is enabled only while the list has
        /// items, as set by ToggleMenuItems.
        /// </summary>
        private void AddEntireListMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                m_featureListPage.AddFeatures(m_searchResults);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void SearchTextKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                FindClick(null, EventArgs.Empty);
            }
        }

        private void EditAttributesMenuItemClick(object sender, EventArgs e)
        {
            // Assumes a selected row. The menu item is enabled only with a selection and when the
            // layer allows modification.
            Feature feature = (Feature)((DataRowView)ListView.SelectedItem)[m_featureColumnName];
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                EditAttributesPage eap = new EditAttributesPage(feature, EditAttributesPage.EditMode.Edit);
                Flow.GoForward(eap);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ViewAttributesMenuItem_Click(object sender, EventArgs e)
        {
            // Reached from the menu and from item activation; both assume a row is selected.
            Feature feature = (Feature)((DataRowView)ListView.SelectedItem)[m_featureColumnName];
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                ViewAttributesPage vap = new ViewAttributesPage(feature, true);
                Flow.GoForward(vap);
            }

            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds an empty table shaped like a coded value domain, with Code and Value columns in
        /// the server culture, so domain rows can be imported and bound through "Code" and "Value".
        /// </summary>
        private DataTable BuildEmptyDomainTable()
        {
            return new DataTable { Locale = ProjectManager.Project.MobileServerCulture, Columns = { { "Code", typeof(object) }, { "Value", typeof(string) } } };
        }

        /// <summary>
        /// Merges one column's coded value domains across all subtypes. Codes that repeat across
        /// subtypes stay as separate rows. Returns null when no subtype has a domain, so callers
        /// can treat the result like a missing domain.
        /// </summary>
        private DataTable GetAllDomains(DataColumn dc)
        {
            DataTable dt = BuildEmptyDomainTable();
            foreach (DataRow dr in m_subtypes.Rows)
            {
                CodedValueDomain d = m_featureLayer.GetDomain(dr[0], dc.ColumnName) as CodedValueDomain;
                if (d != null)
                {
                    foreach (DataRow row in d.Rows)
                    {
                        dt.ImportRow(row);
                    }
                }
            }
            return dt.Rows.Count > 0 ? dt : null;
        }

        /// <summary>
        /// Picks the value editor for the chosen field in this order: the all-fields entry gets
        /// SearchText; then come the subtype list, the known subtype's domain, the domain for code
        /// 0 when there are no subtypes, or a combined per-subtype list; failing those, a numeric,
        /// boolean, date or text editor chosen by data type. The panel is re-laid out only when the
        /// editor changes.
        /// </summary>
        private void FieldComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (FieldComboBox.SelectedIndex < 0)
            {
                return;
            }

            // Only the numeric and date branches set an operator box; every other editor compares
            // with Equals.
            m_currentOperatorComboBox = null;
            DataColumn dc = SelectedColumn;
            if (m_subtypeCode >= 0 && dc.ColumnName != m_featureLayer.SubtypeColumnName && FieldComboBox.Items.Contains(m_featureLayer.Columns[m_featureLayer.SubtypeColumnName]))
            {
                FieldComboBox.Items.Remove(m_featureLayer.Columns[m_featureLayer.SubtypeColumnName]);
            }
            bool changed;
            if (dc == m_allFieldsColumn)
            {
                changed = m_currentValueControl != SearchText;
                m_currentValueControl = SearchText;
            }
            else
            {
                DataTable dt = null;
                bool showSubTypeAndDomainComboBox = false;
                if (m_subtypes != null && dc.ColumnName == m_featureLayer.SubtypeColumnName)
                {
                    dt = m_subtypes;
                }
                else if (m_subtypeCode >= 0)
                {
                    dt = m_featureLayer.GetDomain(m_subtypeCode, dc.ColumnName) as CodedValueDomain;
                }
                else if (m_subtypes == null)
                {
                    dt = m_featureLayer.GetDomain(0, dc.ColumnName) as CodedValueDomain;
                }
                else
                {
                    //we have subtypes, no subtypecode, and field is not subtype
                    showSubTypeAndDomainComboBox = true;

                    dt = BuildEmptyDomainTable();
                    dt.Columns.Add("SubtypeCode", typeof(int));

                    foreach (DataRow dr in m_subtypes.Rows)
                    {
                        CodedValueDomain d = m_featureLayer.GetDomain(dr[0], dc.ColumnName) as CodedValueDomain;
                        if (d != null)
                        {
                            foreach (DataRow row in d.Rows)
                            {
                                DataRow dr2 = dt.NewRow();
                                dt.Rows.Add(dr2);
                                dr2[0] = row[0];
                                dr2[1] = string.Format("{0} - {1}", dr[1], row[1]);
                                dr2[2] = dr[0];
                            }
                        }
                    }

                    // When no subtype has a domain for this column, the editor falls back to one
                    // chosen by data type.
                    if (dt.Rows.Count == 0)
                    {
                        showSubTypeAndDomainComboBox = false;
                        dt = null;
                    }
                }
                // Because this is cleared first, every branch below reports changed, so a specific
                // field always rebuilds the panel. Only the all-fields choice can skip the
                // rebuild.
                m_currentValueControl = null;

                if (showSubTypeAndDomainComboBox)
                {
                    m_subtypeAndDomainComboBox.DataSource = dt;
                    m_subtypeAndDomainComboBox.DisplayMember = "Value";
                    m_subtypeAndDomainComboBox.ValueMember = "Code";
                    changed = m_currentValueControl != m_subtypeAndDomainComboBox;
                    m_currentValueControl = m_subtypeAndDomainComboBox;
                }
                else if (dt != null)
                {
                    m_dynamicComboBox.DataSource = dt;
                    m_dynamicComboBox.DisplayMember = "Value";
                    m_dynamicComboBox.ValueMember = "Code";
                    changed = m_currentValueControl != m_dynamicComboBox;
                    m_currentValueControl = m_dynamicComboBox;
                }
                else if (dc.DataType.IsNumeric())
                {
                    m_currentOperatorComboBox = m_numericOperatorComboBox;
                    changed = m_currentValueControl != m_dynamicNumericTextBox;
                    m_currentValueControl = m_dynamicNumericTextBox;
                }
                else if (dc.DataType == typeof(bool))
                {
                    // The checkbox label shows the column caption because the box carries no other
                    // hint about what it filters.
                    m_dynamicCheckBox.Text = dc.Caption;
                    changed = m_currentValueControl != m_dynamicCheckBox;
                    m_currentValueControl = m_dynamicCheckBox;
                }
                else if (dc.DataType == typeof(DateTime))
                {
                    m_currentOperatorComboBox = m_dateOperatorComboBox;
                    changed = m_currentValueControl != m_dynamicDateTimePicker;
                    m_currentValueControl = m_dynamicDateTimePicker;
                }
                else
                {
                    changed = m_currentValueControl != SearchText;
                    m_currentValueControl = SearchText;
                }
            }

            // Stacks the optional operator box above the value editor with 3-pixel gaps and
            // 3-pixel side margins, then sizes the panel to fit. For example, two 22-pixel
            // controls place the editor at top 25 and make the panel 50 high. Tab order runs:
            // field, operator, value, list.
            if (changed)
            {
                DynamicControlPanel.Controls.Clear();
                int top = 0;
                int distance = 3;
                int offset = 3;

                int tabIndex = 0;
                FieldComboBox.TabIndex = tabIndex;
                panel1.TabIndex = tabIndex;
                ++tabIndex;

                if (m_currentOperatorComboBox != null)
                {
                    DynamicControlPanel.Controls.Add(m_currentOperatorComboBox);
                    m_currentOperatorComboBox.Top = top;
                    m_currentOperatorComboBox.Left = offset;
                    m_currentOperatorComboBox.Width = DynamicControlPanel.Width - offset * 2;
                    m_currentOperatorComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    top += m_currentOperatorComboBox.Height + distance;
                    m_currentOperatorComboBox.TabIndex = tabIndex;
                    ++tabIndex;
                }

                DynamicControlPanel.Controls.Add(m_currentValueControl);
                m_currentValueControl.Top = top;
                m_currentValueControl.Left = offset;
                m_currentValueControl.Width = DynamicControlPanel.Width - offset * 2;
                m_currentValueControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                top += m_currentValueControl.Height + distance;
                m_currentValueControl.TabIndex = tabIndex;
                DynamicControlPanel.TabIndex = tabIndex;
                ++tabIndex;

                DynamicControlPanel.Height = top;
                ListView.TabIndex = tabIndex;
            }
        }

        /// <summary>
        /// Builds one condition from the current field and editor. It then decides whether to query
        /// the cache again or only re-filter the loaded table, and finally shows the count and
        /// relabels the soft key Refresh.
        /// </summary>
        private void FindClick(object sender, EventArgs e)
        {
            // A dirty flag drops the cached table, so this Find queries again.
            if (m_dirtyResults)
            {
                m_featureDataTable = null;
            }
            // The trimmed text serves both the all-fields search and a specific text column.
            string searchTextValue = SearchText.Text.Trim();
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                InfoPanel.Text = Resources.SearchFeaturesPageSearchingEllipses;
                DataColumn dc = SelectedColumn;
                Condition condition = null;
                bool removeCondition = false;

                //Build the condition for adding to a clause
                if (dc == m_allFieldsColumn)
                {
                    // Empty text removes any existing all-fields condition instead of adding one.
                    if (string.IsNullOrEmpty(searchTextValue))
                    {
                        removeCondition = true;
                    }
                    else if (!string.IsNullOrEmpty(searchTextValue))
                    {
                        StringBuilder sb = new StringBuilder();
                        // Single quotes are doubled for the SQL-style literal: O'Brien becomes
                        // O''Brien.
                        string likeText = searchTextValue.Replace("'", "''");
                        // Builds an OR list over the searchable columns. Renderer-fixed columns
                        // and columns outside the view mode are skipped. Subtype and domain
                        // columns match when a description contains the text, yielding equality on
                        // the code; string columns also match by LIKE. For example, "oak" with
                        // domain TYPE (code 3, "Oak") and text NAME gives (TYPE = 3 OR NAME LIKE
                        // '%oak%').
                        foreach (DataColumn col in m_featureLayer.Columns)
                        {
                            if (m_uvft != null)
                            {
                                if (m_uvft.UniqueValueRenderer.ColumnIndexes.Contains(col.Ordinal))
                                {
                                    continue;
                                }
                            }
                            else if (m_cbft != null && m_cbft.ClassBreaksRenderer.FieldIndex == col.Ordinal)
                            {
                                continue;
                            }

                            if (m_featureLayerInfo.ViewMode.Fields.Count == 0 || m_featureLayerInfo.ViewMode.Fields.Contains(col.ColumnName))
                            {
                                if (col.ColumnName == m_featureLayer.SubtypeColumnName)
                                {
                                    if (m_subtypes != null)
                                    {
                                        DataRow[] drs = null;
                                        try
                                        {
                                            // Finds the subtypes whose names contain the text and
                                            // turns each matching code into an equality test.
                                            drs = m_subtypes.Select(m_subtypes.Columns[1].ColumnName + " LIKE '%" + likeText + "%'");
                                        }
                                        catch (EvaluateException) //Found in bug ASXE_009616, but not known how to reproduce it.
                                        {
                                            // Returning here still runs the finally block, which
                                            // resets the cursor, the info panel and the soft key.
                                            MessageBox.Show(Resources.ErrorInQuery, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                            return;
                                        }
                                        if (drs != null)
                                        {
                                            foreach (DataRow dr in drs)
                                            {
                                                if (sb.Length > 0)
                                                {
                                                    sb.Append(" OR ");
                                                }
                                                // The literal form follows the column type: quoted
                                                // for string columns, bare for numeric columns.
                                                if (col.DataType == typeof(string))
                                                {
                                                    sb.Append(col.ColumnName + " = '" + dr[0] + "'");
                                                }
                                                else if (col.DataType.IsNumeric())
                                                {
                                                    sb.Append(col.ColumnName + " = " + dr[0]);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Domain choice mirrors FieldComboBoxSelectedIndexChanged: the
                                    // known subtype's domain, code 0 when there are no subtypes,
                                    // or the union across subtypes otherwise.
                                    DataTable dt = null;
                                    if (m_subtypeCode >= 0)
                                    {
                                        dt = m_featureLayer.GetDomain(m_subtypeCode, col.ColumnName) as
                                             CodedValueDomain;
                                    }
                                    else if (m_subtypes == null)
                                    {
                                        dt = m_featureLayer.GetDomain(0, col.ColumnName) as
                                             CodedValueDomain;
                                    }
                                    else
                                    {
                                        dt = GetAllDomains(col);
                                    }
                                    if (dt != null)
                                    {
                                        DataRow[] drs = null;
                                        try
                                        {
                                            drs =
                                                dt.Select(dt.Columns[1].ColumnName + " LIKE '%" + likeText +
                                                          "%'");
                                        }
                                        catch (EvaluateException) //Found in bug ASXE_009616, but not known how to reproduce it.
                                        {
                                            MessageBox.Show(Resources.ErrorInQuery, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                            return;
                                        }
                                        if (drs != null)
                                        {
                                            foreach (DataRow dr in drs)
                                            {
                                                if (sb.Length > 0)
                                                {
                                                    sb.Append(" OR ");
                                                }
                                                if (col.DataType.IsNumeric())
                                                {
                                                    sb.Append(col.ColumnName + " = " + dr[0] + string.Empty);
                                                }
                                                else
                                                {
                                                    sb.Append(col.ColumnName + " = '" + dr[0] + "'");
                                                }
                                            }
                                        }

                                        // A string column with a domain is also matched on its raw
                                        // text, not only through descriptions.
                                        if (col.DataType == typeof(string))
                                        {
                                            if (sb.Length > 0)
                                            {
                                                sb.Append(" OR ");
                                            }
                                            sb.Append(col.ColumnName + " LIKE '%" + likeText + "%'");
                                        }
                                    }
                                    else if (col.DataType == typeof(string))
                                    {
                                        if (sb.Length > 0)
                                        {
                                            sb.Append(" OR ");
                                        }
                                        sb.Append(col.ColumnName + " LIKE '%" + likeText + "%'");
                                    }
                                }
                            }
                        }
                        // The whole OR list is parenthesised so that it combines correctly with
                        // the And-joined parts of the query.
                        sb.Insert(0, "(");
                        sb.Append(")");
                        condition = new Condition(m_allFieldsColumn.ColumnName, sb.ToString());
                    }
                }
                else
                {
                    object compareValue = null;
                    ConditionOperator conditionOperator = ConditionOperators.EqualsOperator;
                    if (m_currentValueControl == m_subtypeAndDomainComboBox)
                    {
                        // Column 2 of the combined row holds the subtype code. It becomes
                        // m_subtypeCode and a subtype equality condition in the refined query, so
                        // a cache requery follows.
                        m_subtypeCode = (int)((DataRowView)m_subtypeAndDomainComboBox.SelectedItem)[2];                        
                        if (FieldComboBox.Items.Contains(m_featureLayer.Columns[m_featureLayer.SubtypeColumnName]))
                        {
                            FieldComboBox.Items.Remove(m_featureLayer.Columns[m_featureLayer.SubtypeColumnName]);
                        }
                        Condition subtypeCondition = new Condition(m_featureLayer.Columns[m_featureLayer.SubtypeColumnName], ConditionOperators.EqualsOperator, m_subtypeCode);
                        m_refinedQuery.AddPart(subtypeCondition);
                        m_featureDataTable = null; //Don't want to redraw on the map if not needed.

                        // SelectedValue is the domain code, bound through the "Code" column.
                        compareValue = m_subtypeAndDomainComboBox.SelectedValue;
                    }
                    else if (m_currentValueControl == m_dynamicComboBox)
                    {
                        compareValue = m_dynamicComboBox.SelectedValue;
                        if (dc.ColumnName == m_featureLayer.SubtypeColumnName)
                        {
                            // Picking a subtype fixes m_subtypeCode, so later field choices show
                            // only that subtype's domains.
                            m_subtypeCode = (int)compareValue;
                        }
                    }
                    else if (m_currentValueControl == SearchText)
                    {
                        if (!string.IsNullOrEmpty(searchTextValue))
                        {
                            compareValue = searchTextValue;
                            // A text column is matched with Like rather than Equals.
                            conditionOperator = ConditionOperators.Like;
                        }
                        else
                        {
                            removeCondition = true;
                        }
                    }
                    else if (m_currentValueControl == m_dynamicNumericTextBox)
                    {
                        if (!string.IsNullOrEmpty(m_dynamicNumericTextBox.Text.Trim()))
                        {
                            // The numeric value is passed as the text typed in the box.
                            compareValue = m_dynamicNumericTextBox.Text;
                        }
                        else
                        {
                            removeCondition = true;
                        }
                    }
                    else if (m_currentValueControl == m_dynamicCheckBox)
                    {
                        compareValue = m_dynamicCheckBox.Checked;
                    }
                    else if (m_currentValueControl == m_dynamicDateTimePicker)
                    {
                        compareValue = m_dynamicDateTimePicker.Value;
                    }

                    // The numeric or date operator box replaces the default Equals.
                    if (m_currentOperatorComboBox != null)
                    {
                        conditionOperator = m_currentOperatorComboBox.SelectedValue as ConditionOperator;
                    }

                    // Only empty text inputs set removeCondition. Checkbox, date and combobox
                    // editors always produce a condition.
                    if (!removeCondition)
                    {
                        condition = new Condition(dc, conditionOperator, compareValue);
                    }
                }

                {
                    // Date conditions always go to the local filter. Any other condition goes to
                    // the refined query when no table exists yet or when its column is already
                    // refined, and to the local filter otherwise. For example: a first Find on
                    // NAME queries the cache; a later Find on STATUS only re-filters; a further
                    // Find on NAME queries again.
                    DrillDownQueryBuilder filter = null;

                    if (dc.DataType == typeof(DateTime))
                    {
                        filter = m_filter;
                    }
                    else if (m_featureDataTable == null || m_refinedQuery.ContainsKey(dc.ColumnName))
                    {
                        //if the data table is null we have not done a base query yet.  Forget about
                        //trying to filter it.  Remove info from the refined query.
                        filter = m_refinedQuery;
                        // Clearing the table makes the refined change reach the cache below.
                        m_featureDataTable = null;
                    }
                    else
                    {
                        filter = m_filter;
                    }

                    if (condition != null)
                    {
                        filter.AddPart(condition);
                    }
                    else if (removeCondition)
                    {
                        // Removal is by column name, matching the key the condition was added
                        // under.
                        filter.RemovePart(dc.ColumnName);
                    }

                    if (m_featureDataTable == null)
                    {
                        QueryCacheForDataTable();
                        // QueryCacheForDataTable restores the default cursor in its finally, so
                        // the wait cursor is set again until this method's own finally.
                        Cursor.Current = Cursors.WaitCursor;
                    }
                    else
                    {
                        if (m_featureDataTable != null)
                        {
                            // Local filtering replaces the DataView row filter without touching
                            // the cache; the bound list follows the view.
                            m_featureDataTable.DefaultView.RowFilter = m_filter.ToString();
                        }
                        ToggleMenuItems();
                    }
                }
            }
            finally
            {
                if (m_featureDataTable != null)
                {
                    // Counts the filtered view, not the raw rows.
                    InfoPanel.Text = string.Format(Resources.SearchFeaturesPageFeaturesFoundFormatString, m_featureDataTable.DefaultView.Count);
                }
                else
                {
                    InfoPanel.Text = string.Empty;
                }
                Cursor.Current = Cursors.Default;
                LeftSoftKey.Text = Resources.Refresh;
            }
        }

        /// <summary>
        /// Makes the current-extent and full-extent items act as a radio pair; a null sender leaves
        /// the checks as they are. Dropping the table makes the next Find query with the new area.
        /// </summary>
        private void ExtentMenuItemClick(object sender, EventArgs e)
        {
            if (sender != null)
            {
                CurrentExtentOfMapMenuItem.Checked = sender == CurrentExtentOfMapMenuItem;
                FullExtentOfMapMenuItem.Checked = sender == FullExtentOfMapMenuItem;
            }
            LeftSoftKey.Text = Resources.Find;
            m_featureDataTable = null;
        }

        /// <summary>
        /// Joins the base query and the refined conditions with AND; for example, "(A = 1)" and "B
        /// = 2" give "(A = 1) AND B = 2". An empty result uses an unfiltered QueryFilter. The
        /// method then applies the local filter, rebinds the list and rebuilds the map browse
        /// objects.
        /// </summary>
        private void QueryCacheForDataTable()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                InfoPanel.Text = Resources.SearchFeaturesPageSearchingEllipses;

                StringBuilder sb = new StringBuilder();

                sb.Append(m_baseQueryString);
                string refined = m_refinedQuery.ToString();
                if (refined.Length > 0)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(refined);
                }
                //refine m_filter and build a queryfilter
                QueryFilter qf = null;
                if (sb.Length > 0)
                {
                    qf = new QueryFilter(sb.ToString(), true);
                }
                else
                {
                    qf = new QueryFilter();
                }

                // Current-extent mode restricts the query to features that intersect the map's
                // visible extent. Full-extent mode sets no geometry, so the whole layer is
                // searched.
                if (CurrentExtentOfMapMenuItem.Checked)
                {
                    qf.Geometry = ProjectManager.Project.MapPage.Map.GetExtent();
                    qf.GeometricRelationship = GeometricRelationshipType.Intersects;
                }
                else if (FullExtentOfMapMenuItem.Checked)
                {
                    //nothing to do since we didn't set anything in the query filter
                }

                try
                {
                    // If the cache rejects the query, a warning is shown and the field keeps
                    // whatever it held before.
                    m_featureDataTable = m_featureLayer.GetDataTable(qf, null);
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show(Resources.ErrorInQuery, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                if (m_featureDataTable != null)
                {
                    // The local filter carries over to every newly loaded table.
                    m_featureDataTable.DefaultView.RowFilter = m_filter.ToString();
                }

                // Browse mode is rebuilt only when the cache returns at least one row; an
                // empty result leaves the old browse layer in place.
                if (m_featureDataTable != null && m_featureDataTable.Rows.Count > 0)
                {
                    // The Feature column must exist before binding, because the list view's
                    // display paths read through it.
                    PrepFeatureDataTable(m_featureDataTable);
                    ListView.DataSource = m_featureDataTable;

                    m_searchResults = new SearchResults(m_featureDataTable);
                    if (m_browseFeatureMode != null)
                    {
                        ProjectManager.Project.MapPage.RemoveBrowseMode(m_browseFeatureMode);
                        m_browseFeatureMode.Dispose();
                        m_browseFeatureMode = null;
                    }
                    if (m_browseFeatureLayer != null)
                    {
                        m_browseFeatureLayer.SelectedIndexChanged -= BrowseFeatureLayerSelectedIndexChanged;
                        m_browseFeatureLayer.Dispose();
                    }
                    // A fresh browse layer wraps the new results and starts at the list's current
                    // selection.
                    m_browseFeatureLayer = new BrowseFeatureLayer(m_searchFeaturesModule.GraphicLayerName, m_searchResults);
                    m_browseFeatureLayer.SelectedIndex = ListView.SelectedIndex;
                    m_browseFeatureMode = new BrowseFeatureMode(m_browseFeatureLayer);
                    // The handler is attached only after the initial selection is set, so that
                    // assignment cannot call back into the list.
                    m_browseFeatureLayer.SelectedIndexChanged += BrowseFeatureLayerSelectedIndexChanged;

                    ProjectManager.Project.MapPage.AddBrowseMode(m_browseFeatureMode);
                }
                else
                {
                    ListView.DataSource = null;
                }

                //Finally, select the first item in the list and give it to the listview:
                ListView.Focus();
                ListView.SelectFirstItem();
                ToggleMenuItems();
            }
            finally
            {
                if (m_featureDataTable != null)
                {
                    InfoPanel.Text = string.Format(Resources.SearchFeaturesPageFeaturesFoundFormatString, m_featureDataTable.DefaultView.Count);
                }
                else
                {
                    InfoPanel.Text = string.Empty;
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Wraps each row in a Feature stored in the extra column. It expects a table that does not
        /// have that column yet, since DataTable rejects duplicate column names.
        /// </summary>
        private static void PrepFeatureDataTable(FeatureDataTable fdt)
        {
            fdt.Columns.Add(m_featureColumnName, typeof(Feature));
            foreach (FeatureDataRow row in fdt.Rows)
            {
                Feature f = new Feature(row);
                row[m_featureColumnName] = f;
            }
        }

        /// <summary>
        /// Clears all state before returning to the feature type chooser, so the next SetupSearch
        /// starts from nothing.
        /// </summary>
        private void StartNewSearch(object sender, EventArgs e)
        {
            ClearSearch();
            Flow.GoBack(m_searchFeaturesModule.ChooseFeatureTypePage);
        }

        /// <summary>
        /// True while a queried table is cached. It turns false after ClearSearch, an extent change
        /// or a dirty Find, until the next query succeeds.
        /// </summary>
        public bool IsSearchStarted
        {
            get { return m_featureDataTable != null; }
        }

        /// <summary>
        /// These two items depend on the list having rows, not on a selection.
        /// </summary>
        private void ToggleMenuItems()
        {
            EntireListMenuItem.Enabled = ListView.Items.Count > 0;
            BrowseOnMapMenuItem.Enabled = ListView.Items.Count > 0;
        }

        /// <summary>
        /// The extent chooser reports back through NewExtentChosen.
        /// </summary>
        private void ChangeExtentMenuItemClick(object sender, EventArgs e)
        {
            ChooseExtentMapModule cemm = new ChooseExtentMapModule();
            cemm.ExtentChanged += NewExtentChosen;
            Flow.GoForward(cemm);
        }

        private void NewExtentChosen(object sender, EventArgs e)
        {
            // Only current-extent mode depends on the map extent, so only that mode requeries.
            if (CurrentExtentOfMapMenuItem.Checked)
            {
                QueryCacheForDataTable();
            }
        }

        /// <summary>
        /// The left soft key always searches, whether it is labelled Find or Refresh.
        /// </summary>
        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            FindClick(sender, e);
        }

        private void BackMenuItem_Click(object sender, EventArgs e)
        {
            Flow.GoBack(ProjectManager.Project.HomePage);
        }

        /// <summary>
        /// The page shows its module's icon.
        /// </summary>
        public override Bitmap SmallIcon
        {
            get { return m_searchFeaturesModule.SmallIcon; }
        }

        /// <summary>
        /// Project events are detached first so no dirty updates arrive during teardown.
        /// ClearSearch then releases the browse objects, and the dynamic editors are disposed here
        /// because they may not be in any control collection.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            ProjectManager.Project.FeatureAdded -= ProjectFeatureAdded;
            ProjectManager.Project.FeatureChanged -= ProjectFeatureChanged;
            ProjectManager.Project.FeatureDeleted -= ProjectFeatureDeleted;
            
            ClearSearch();
            m_chooseFeatureTypePage = null;
            m_searchFeaturesModule = null;
            m_dynamicNumericTextBox.Dispose();
            m_dynamicNumericTextBox = null;
            m_dynamicCheckBox.Dispose();
            m_dynamicCheckBox = null;
            m_dynamicComboBox.Dispose();
            m_dynamicComboBox = null;
            m_dynamicDateTimePicker.Dispose();
            m_dynamicDateTimePicker = null;
            m_numericOperatorComboBox.Dispose();
            m_numericOperatorComboBox = null;
            m_dateOperatorComboBox.Dispose();
            m_dateOperatorComboBox = null;
            
            base.OnClosed(e);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer's component container, which holds FormNavigation, before the base
        /// disposal.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchFeaturesPage));
            this.ListView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
            this.SearchText = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FieldComboBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriComboBox();
            this.DynamicControlPanel = new System.Windows.Forms.Panel();
            this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
            this.BrowseOnMapMenuItem = new System.Windows.Forms.MenuItem();
            this.AddToListMenuItem = new System.Windows.Forms.MenuItem();
            this.SelectedItemMenuItem = new System.Windows.Forms.MenuItem();
            this.EntireListMenuItem = new System.Windows.Forms.MenuItem();
            this.EditAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.ViewAttributesMenuItem = new System.Windows.Forms.MenuItem();
            this.separator1 = new System.Windows.Forms.MenuItem();
            this.separator2 = new System.Windows.Forms.MenuItem();
            this.NewSearchMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.SearchAreaMenuItem = new System.Windows.Forms.MenuItem();
            this.CurrentExtentOfMapMenuItem = new System.Windows.Forms.MenuItem();
            this.FullExtentOfMapMenuItem = new System.Windows.Forms.MenuItem();
            this.ChangeExtentMenuItem = new System.Windows.Forms.MenuItem();
            this.BackMenuItem = new System.Windows.Forms.MenuItem();
            this.esriHLineControl1 = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriHLineControl();
            this.InfoPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.InfoPanel();
            this.panel1.SuspendLayout();
            this.DynamicControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.BrowseOnMapMenuItem);
            this.RightSoftKey.MenuItems.Add(this.separator1);
            this.RightSoftKey.MenuItems.Add(this.ViewAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.EditAttributesMenuItem);
            this.RightSoftKey.MenuItems.Add(this.separator2);
            this.RightSoftKey.MenuItems.Add(this.AddToListMenuItem);
            this.RightSoftKey.MenuItems.Add(this.menuItem1);
            this.RightSoftKey.MenuItems.Add(this.SearchAreaMenuItem);
            this.RightSoftKey.MenuItems.Add(this.NewSearchMenuItem);
            this.RightSoftKey.MenuItems.Add(this.BackMenuItem);
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // ListView
            // 
            this.ListView.BackgroundImage = null;
            this.ListView.CheckTopLeftPixelOfImages = false;
            resources.ApplyResources(this.ListView, "ListView");
            this.ListView.Name = "ListView";
            this.ListView.VerticalSpace = 3;
            this.ListView.ItemActivated += new System.EventHandler(this.ListView_ItemActivated);
            // 
            // SearchText
            // 
            resources.ApplyResources(this.SearchText, "SearchText");
            this.SearchText.Name = "SearchText";
            this.SearchText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SearchTextKeyUp);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.FieldComboBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // FieldComboBox
            // 
            resources.ApplyResources(this.FieldComboBox, "FieldComboBox");
            this.FieldComboBox.Name = "FieldComboBox";
            this.FieldComboBox.SelectedIndexChanged += new System.EventHandler(this.FieldComboBoxSelectedIndexChanged);
            // 
            // DynamicControlPanel
            // 
            this.DynamicControlPanel.Controls.Add(this.SearchText);
            resources.ApplyResources(this.DynamicControlPanel, "DynamicControlPanel");
            this.DynamicControlPanel.Name = "DynamicControlPanel";
            // 
            // FormNavigation
            // 
            this.FormNavigation.Form = this;
            // 
            // BrowseOnMapMenuItem
            // 
            resources.ApplyResources(this.BrowseOnMapMenuItem, "BrowseOnMapMenuItem");
            this.BrowseOnMapMenuItem.Click += new System.EventHandler(this.BrowseOnMapMenuItemClick);
            // 
            // AddToListMenuItem
            // 
            resources.ApplyResources(this.AddToListMenuItem, "AddToListMenuItem");
            this.AddToListMenuItem.MenuItems.Add(this.SelectedItemMenuItem);
            this.AddToListMenuItem.MenuItems.Add(this.EntireListMenuItem);
            // 
            // SelectedItemMenuItem
            // 
            resources.ApplyResources(this.SelectedItemMenuItem, "SelectedItemMenuItem");
            this.SelectedItemMenuItem.Click += new System.EventHandler(this.AddSelectedItemMenuItemClick);
            // 
            // EntireListMenuItem
            // 
            resources.ApplyResources(this.EntireListMenuItem, "EntireListMenuItem");
            this.EntireListMenuItem.Click += new System.EventHandler(this.AddEntireListMenuItem_Click);
            // 
            // EditAttributesMenuItem
            // 
            resources.ApplyResources(this.EditAttributesMenuItem, "EditAttributesMenuItem");
            this.EditAttributesMenuItem.Click += new System.EventHandler(this.EditAttributesMenuItemClick);
            // 
            // ViewAttributesMenuItem
            // 
            resources.ApplyResources(this.ViewAttributesMenuItem, "ViewAttributesMenuItem");
            this.ViewAttributesMenuItem.Click += new System.EventHandler(this.ViewAttributesMenuItem_Click);
            // 
            // separator1
            // 
            resources.ApplyResources(this.separator1, "separator1");
            // 
            // separator2
            // 
            resources.ApplyResources(this.separator2, "separator2");
            // 
            // NewSearchMenuItem
            // 
            resources.ApplyResources(this.NewSearchMenuItem, "NewSearchMenuItem");
            this.NewSearchMenuItem.Click += new System.EventHandler(this.StartNewSearch);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // SearchAreaMenuItem
            // 
            this.SearchAreaMenuItem.MenuItems.Add(this.CurrentExtentOfMapMenuItem);
            this.SearchAreaMenuItem.MenuItems.Add(this.FullExtentOfMapMenuItem);
            this.SearchAreaMenuItem.MenuItems.Add(this.ChangeExtentMenuItem);
            resources.ApplyResources(this.SearchAreaMenuItem, "SearchAreaMenuItem");
            // 
            // CurrentExtentOfMapMenuItem
            // 
            this.CurrentExtentOfMapMenuItem.Checked = true;
            resources.ApplyResources(this.CurrentExtentOfMapMenuItem, "CurrentExtentOfMapMenuItem");
            this.CurrentExtentOfMapMenuItem.Click += new System.EventHandler(this.ExtentMenuItemClick);
            // 
            // FullExtentOfMapMenuItem
            // 
            resources.ApplyResources(this.FullExtentOfMapMenuItem, "FullExtentOfMapMenuItem");
            this.FullExtentOfMapMenuItem.Click += new System.EventHandler(this.ExtentMenuItemClick);
            // 
            // ChangeExtentMenuItem
            // 
            resources.ApplyResources(this.ChangeExtentMenuItem, "ChangeExtentMenuItem");
            this.ChangeExtentMenuItem.Click += new System.EventHandler(this.ChangeExtentMenuItemClick);
            // 
            // BackMenuItem
            // 
            resources.ApplyResources(this.BackMenuItem, "BackMenuItem");
            this.BackMenuItem.Click += new System.EventHandler(this.BackMenuItem_Click);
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
            // SearchFeaturesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.esriHLineControl1);
            this.Controls.Add(this.DynamicControlPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.InfoPanel);
            this.Name = "SearchFeaturesPage";
            this.Controls.SetChildIndex(this.InfoPanel, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.DynamicControlPanel, 0);
            this.Controls.SetChildIndex(this.esriHLineControl1, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.panel1.ResumeLayout(false);
            this.DynamicControlPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
