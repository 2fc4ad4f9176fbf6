/*
 * Builds a page of data-bound edit controls for one feature row, either editing an existing
 * feature or collecting a new one. The constructors settle the row, its table, layer and feature
 * type, and Initialize adds the subtype column index and the layer's info. OnLoad then positions a
 * currency manager on the row, begins an edit, and creates the controls. Every control binds to
 * the feature table through this page's BindingContext, so all edits land in the same current row
 * view. The left soft key checks required and numeric fields, commits the row, saves it to the
 * layer and notifies the project; the right soft key cancels the edit and goes back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal partial class EditAttributesPage : PageBase
    {
        /// <summary>
        /// Edit works on an existing row. In Collect mode, renderer unique values preset fields and
        /// hide their controls, and the subtype combo is placed first.
        /// </summary>
        internal enum EditMode { Edit=0, Collect=1}

        /// <summary>
        /// Taken from the layer in Initialize. Every check tests for &gt;= 0, so a negative index
        /// means the layer has no subtype column.
        /// </summary>
        private int m_subtypeIndex = -1;
        private FeatureLayer m_featureLayer;
        private FeatureDataTable m_featureDataTable;
        private FeatureDataRow m_featureDataRow;
        private FeatureType m_featureType;
        private FeatureLayerInfo m_featureLayerInfo;
        /// <summary>
        /// Binding manager for the feature table in this page's BindingContext. Its Current row
        /// view is what every control edits, what EndEdit commits and what CancelCurrentEdit
        /// discards.
        /// </summary>
        private CurrencyManager m_currencyManager;
        private Feature m_feature;
        /// <summary>
        /// Set in Edit mode when the row's subtype is DBNull. The panel then holds only an error
        /// label, and SubtypeChanged replaces that label with edit controls and clears the flag.
        /// </summary>
        private bool m_nullSubtype;
        /// <summary>
        /// The feature type cast to a unique-value type, or null. Its UniqueValue map goes from
        /// column ordinal to value.
        /// </summary>
        private UniqueValueFeatureType m_uvft;
        private EditMode m_editMode;
        /// <summary>
        /// Kept per column so SubtypeChanged can reload domains, which GetDomain reads from the row
        /// and so may change with the subtype.
        /// </summary>
        private Dictionary<DataColumn, ComboBox> m_cvdCombos = new Dictionary<DataColumn, ComboBox>();
        private Dictionary<DataColumn, EsriTextBox> m_rangeTextBoxes = new Dictionary<DataColumn, EsriTextBox>();
        /// <summary>
        /// Controls for columns that disallow DBNull. LeftSoftKeyClick refuses to save while any of
        /// them has empty Text.
        /// </summary>
        private List<Control> m_required = new List<Control>();
        /// <summary>
        /// Lets only the first control that CreateEditControl adds without error take focus.
        /// </summary>
        private bool m_gaveFocusToControlAlready = false;

        /// <summary>
        /// Queries the layer for just this feature's ObjectId into a new table and takes row 0; the
        /// page owns this table and OnClosed disposes it. Initialize must run after the layer and
        /// feature type are set.
        /// </summary>
        public EditAttributesPage(Feature feature, EditMode editMode)
        {
            if (feature == null) { throw new ArgumentNullException("feature"); }
            m_feature = feature;
            m_editMode = editMode;
            m_featureLayer = feature.FeatureLayer;
            m_featureDataTable = m_featureLayer.GetDataTable(new QueryFilter(new int[] { feature.ObjectId }), null);
            m_featureDataRow = (FeatureDataRow)m_featureDataTable.Rows[0];
            m_featureType = feature.FeatureType;
            Initialize();
            InitializeComponent();

            //Make sure the pnl is not a tab stop
            DynamicPanel.TabStop = false;
        }

        /// <summary>The featureDataRow must not be the same featureDataRow that currently exists in the project.
        /// For example, if you are trying to edit a FeatureDataRow using an EditAttributesPage, you must obtain another copy of that
        /// featureDataRow from the project because once you save the featureDataRow, the project will not be able
        /// to fire the FeatureChanged event for that featureDataRow. </summary>
        public EditAttributesPage(FeatureDataRow featureDataRow, FeatureType featureType, EditMode editMode)
        {
            // Binds directly to the caller's row and its table. m_feature stays null, so OnClosed
            // leaves that table undisposed.
            if (featureDataRow == null) { throw new ArgumentNullException(); }
            m_featureDataRow = featureDataRow;
            m_editMode = editMode;
            m_featureDataTable = featureDataRow.Table;
            if (m_featureDataTable == null) { throw new ArgumentNullException(); }
            m_featureLayer = m_featureDataTable.FeatureLayer;
            m_featureType = featureType;
            Initialize();
            InitializeComponent();
        }

        /// <summary>
        /// The layer info is looked up in the project's mobile service info by layer name; its
        /// EditMode field list later chooses which columns get controls.
        /// </summary>
        private void Initialize()
        {
            if (m_featureType != null)
            {
                m_uvft = m_featureType as UniqueValueFeatureType;
            }
            m_subtypeIndex = m_featureLayer.SubtypeColumnIndex;
            m_featureLayerInfo = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[m_featureLayer.Name];
        }

        /// <summary>
        /// The currency manager must exist before the controls are built, because
        /// SetValuesInDataRowView writes into its Current view and the bindings share it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            SetupCurrencyManager();
            SetupEditControls();
            base.OnLoad(e);
        }

        private void SetupCurrencyManager()
        {
            // Each binding on this page uses m_featureDataTable as its data source through the
            // same BindingContext, so they all resolve to this one manager.
            m_currencyManager = BindingContext[m_featureDataTable] as CurrencyManager;
            // Moves to the row's index so the bound controls show this row; for a table queried
            // from a Feature this is index 0. BeginEdit opens the edit that Save ends and
            // RightSoftKey_Click cancels.
            m_currencyManager.Position = m_featureDataTable.Rows.IndexOf(m_featureDataRow);
            ((DataRowView)m_currencyManager.Current).BeginEdit();
        }

        /// <summary>
        /// The order matters. In Collect mode the subtype combo comes first, then the unique values
        /// are written into the row, then either the null-subtype label or the field controls
        /// follow. Returns whether anything was added; OnLoad ignores the result.
        /// </summary>
        private bool SetupEditControls()
        {
            bool controlCreated = false;
            // The layer has subtypes, the subtype field is editable
            if (m_subtypeIndex >= 0 && m_featureLayerInfo.EditMode.Fields.Contains(m_featureLayer.SubtypeColumnName) && m_editMode == EditMode.Collect)
            {
                // collect attributes
                // subtypes are always an editable field and there is no unique value
                if (m_uvft == null || m_uvft.UniqueValue == null || !m_uvft.UniqueValue.ContainsKey(m_subtypeIndex))
                {
                    // Skipped when the unique-value map holds the subtype ordinal; the subtype is
                    // then set only by SetValuesInDataRowView. For example, with the subtype at
                    // index 2 and the map {2: 5}, no combo is created and the row gets 5.
                    CreateSubtypeCombo();
                    controlCreated = true;
                }
            }

            // Check if the Editable fields have UniqueValue set from the renderer, if featureType is UniqueValueFeatureType
            // and the feature is new (being collected). This will set the values for those fields
            if (m_editMode == EditMode.Collect && m_uvft != null && m_uvft.UniqueValue != null) { SetValuesInDataRowView(m_uvft.UniqueValue); }

            // Modify attributes. The subtype is null
            if (m_editMode == EditMode.Edit && m_subtypeIndex >= 0 && m_featureDataRow[m_subtypeIndex] is DBNull)
            {
                // No field controls are built in this branch. The message names the subtype column
                // and gives the row's FID and GlobalID values.
                m_nullSubtype = true;
                // Since the Subtype value is null (maybe because null values are sent by the mobile server), the attributes page cannot be edited.
                // Show a label with informative text
                string errorMessage = string.Format(CultureInfo.CurrentUICulture.NumberFormat, Resources.FeatureAttributesInvalidFormatString,
                    m_featureDataTable.Columns[m_subtypeIndex].ColumnName, m_featureDataRow[m_featureLayer.FidColumnIndex],
                    m_featureDataRow[m_featureLayer.GlobalIdColumnIndex]);
                this.DynamicPanel.AddLabel(errorMessage);
                controlCreated = true;
            }
            else
            {
                // |= keeps true when the subtype combo was already created above.
                controlCreated |= CreateEditControls();
            }
            return controlCreated;
        }

        /// <summary>
        /// Writes each preset value into the row under edit by ordinal. In Collect mode
        /// CallCreateEditControl gives these columns no control, so these values are what Save
        /// stores.
        /// </summary>
        private void SetValuesInDataRowView(UniqueValue uv)
        {
            DataRowView view = m_currencyManager.Current as DataRowView;
            foreach (KeyValuePair<int, object> pair in uv)
            {
                int key = pair.Key;
                object value = pair.Value;

                view[key] = value;
            }
        }

        /// <summary>
        /// Shows the layer's subtypes table, used as a coded-value domain, as a drop-down list. The
        /// list displays "Value" and writes "Code" into the subtype column.
        /// </summary>
        private void CreateSubtypeCombo()
        {
            DataColumn subtypeColumn = m_featureDataTable.Columns[m_subtypeIndex];

            string label = subtypeColumn.Caption;
            label = m_featureLayerInfo.GetAlias(subtypeColumn.ColumnName);
            DataTable subtypesTable = m_featureLayer.GetSubtypes();

            this.DynamicPanel.AddGroupLabel(label);
            CodedValueDomain cvd = subtypesTable as CodedValueDomain;
            EsriComboBox comboBox = new EsriComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.DataSource = cvd.DefaultView;
            comboBox.DisplayMember = "Value";
            comboBox.ValueMember = "Code";
            Binding bnd = new Binding("SelectedValue", m_featureDataTable, subtypeColumn.ColumnName);
            // Update when there is a change in the control since there is only one control for each value
            bnd.ControlUpdateMode = ControlUpdateMode.OnPropertyChanged;
            bnd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            // BindingContext is set before the binding is added, so the combo edits the same
            // current row as the other controls.
            comboBox.BindingContext = BindingContext;
            comboBox.DataBindings.Add(bnd);
            comboBox.SelectedIndexChanged += SubtypeChanged;
            this.DynamicPanel.AddControl(comboBox);
            // Add the control to the panel
        }
        
        /// <summary>
        /// In the null-subtype case, swaps the error label for edit controls. Otherwise the row
        /// already holds the new subtype through the two-way binding, so each stored column's
        /// domain is read again: combos get a new list and range boxes get new bounds. For example,
        /// a range of "0" to "100" gives MinValue 0, MaxValue 100 and a tip built from those
        /// numbers.
        /// </summary>
        private void SubtypeChanged(object sender, EventArgs e)
        {
            if (m_nullSubtype)
            {
                // The error label is the last control SetupEditControls added to the panel.
                this.DynamicPanel.Controls.RemoveAt(this.DynamicPanel.Controls.Count - 1);
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    CreateEditControls();
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
                m_nullSubtype = false;
            }
            else
            {
                // refresh the domains
                foreach (KeyValuePair<DataColumn, ComboBox> pair in m_cvdCombos)
                {
                    DataColumn dc = pair.Key;
                    ComboBox cb = pair.Value;
                    // A column whose domain is now missing or of another kind keeps its old list.
                    CodedValueDomain cvd = m_featureDataRow.GetDomain(dc.ColumnName) as CodedValueDomain;
                    if (cvd != null)
                    {
                        cb.DataSource = cvd.DefaultView;
                    }
                }
                foreach (KeyValuePair<DataColumn, EsriTextBox> pair in m_rangeTextBoxes)
                {
                    DataColumn dc = pair.Key;
                    EsriTextBox textBox = pair.Value;
                    RangeValueDomain range = m_featureDataRow.GetDomain(dc.ColumnName) as RangeValueDomain;
                    if (range != null)
                    {
                        textBox.MinValue = Convert.ToDouble(range.MinimumValue, ProjectManager.Project.MobileServerCulture.NumberFormat);
                        textBox.MaxValue = Convert.ToDouble(range.MaximumValue, ProjectManager.Project.MobileServerCulture.NumberFormat);
                        textBox.TipText = string.Format(CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, textBox.MinValue, textBox.MaxValue);
                    }
                }
                // Pushes the row's values back into the bound controls once the data sources have
                // changed.
                m_currencyManager.Refresh();
            }
        }

        /// <summary>
        /// Uses the layer's EditMode field list when it has entries, else every table column, and
        /// lets CallCreateEditControl filter each one. Returns true if any column took a control
        /// path.
        /// </summary>
        private bool CreateEditControls()
        {
            bool controlCreated = false;
            if (m_featureLayerInfo.EditMode.Fields.Count > 0)
            {
                DataColumn dc;
                // use EditMode fields to create editAttributes
                foreach (FieldInfo fieldInfo in m_featureLayerInfo.EditMode.Fields)
                {
                    dc = m_featureDataTable.Columns[fieldInfo.Name];
                    controlCreated |= CallCreateEditControl(dc);
                }
            }
            else
            {
                // use all columns to create ediAttributes page since no EditMode Fields are defined
                foreach (DataColumn dc in m_featureDataTable.Columns)
                {
                    controlCreated |= CallCreateEditControl(dc);
                }
            }

            // give focus to first control
            for(int i = 0; i<this.DynamicPanel.Controls.Count;i++)
            {
                Control c = this.DynamicPanel.Controls[i];
                if (c.TabStop)
                {
                    c.Focus();
                    // From then on, each time this control gets focus the panel scrolls back to
                    // its origin.
                    c.GotFocus += FirstControlGotFocus;
                    break;
                }
            }
            return controlCreated;
        }

        private void FirstControlGotFocus(object sender, EventArgs e)
        {
            this.DynamicPanel.AutoScrollPosition = new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// Read-only columns get nothing. The subtype column gets nothing in Collect mode, where
        /// SetupEditControls handles it, and a combo in Edit mode. Collect-mode columns preset by a
        /// unique value get nothing. Any other column goes to CreateEditControl, and true is
        /// returned even if its data type yields no control.
        /// </summary>
        private bool CallCreateEditControl(DataColumn dc)
        {
            if (dc.ReadOnly) { return false; }
            if (m_editMode == EditMode.Collect && dc.Ordinal == m_subtypeIndex) { return false; }
            if (m_editMode == EditMode.Edit && dc.Ordinal == m_subtypeIndex)
            {
                CreateSubtypeCombo();
                return true;
            }
            if (m_editMode == EditMode.Collect && m_uvft != null && m_uvft.UniqueValue != null && m_uvft.UniqueValue.ContainsKey(dc.Ordinal)) { return false; }
            CreateEditControl(dc);
            return true;
        }

        /// <summary>
        /// Chooses the control by domain first, then by data type: a coded-value domain gives a
        /// combo, string a text box, DateTime a picker, a numeric type a numeric box, and bool a
        /// check box; other types get nothing. Then it adds a label, adds the control, and records
        /// required columns.
        /// </summary>
        private void CreateEditControl(DataColumn dc)
        {
            string label = dc.Caption;
            label = m_featureLayerInfo.GetAlias(dc.ColumnName);
            Control control = null;

            // Read from the row, so the domain can depend on the row's current subtype.
            object domain = m_featureDataRow.GetDomain(dc.ColumnName);
            CodedValueDomain cvd = domain as CodedValueDomain;
            if (cvd != null)
            {
                EsriComboBox comboBox = new EsriComboBox();
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.DataSource = cvd.DefaultView;
                comboBox.DisplayMember = "Value";
                comboBox.ValueMember = "Code";
                Binding bnd = new Binding("SelectedValue", m_featureDataTable, dc.ColumnName);
                bnd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                comboBox.DataBindings.Add(bnd);
                if (comboBox.Items.Count > 0)
                {
                    comboBox.SelectedIndex = 0;
                }
                control = comboBox;
                //We need to do store the coded value domains
                m_cvdCombos.Add(dc, comboBox);
            }
            else if (dc.DataType == typeof(string))
            {
                EsriTextBox textBox = new EsriTextBox();
                textBox.Mode = EsriTextBoxMode.String;
                textBox.MaxLength = dc.MaxLength;
                if (dc.DefaultValue != null)
                {
                    // set the default value, this can be overwritten by a unique value
                    textBox.Text = dc.DefaultValue.ToString();
                }
                Binding bnd = new Binding("Text", m_featureDataTable, dc.ColumnName);
                bnd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                // Columns that reject DBNull keep the binding's default null value; those same
                // columns are recorded as required below.
                if (dc.AllowDBNull)
                {
                    bnd.DataSourceNullValue = DBNull.Value;
                }
                textBox.DataBindings.Add(bnd);
                control = textBox;
            }
            else if (dc.DataType == typeof(DateTime))
            {
                DateTimePicker dtp = new DateTimePicker();
                dtp.Height = ApplicationManager.CalculateDateTimePickerAbsoluteHeight(); 
                Binding bnd = new Binding("Value", m_featureDataTable, dc.ColumnName);
                bnd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;

                // The picker is filled once from the row, because ControlUpdateMode.Never stops
                // the binding from pushing row values into it. A DBNull column leaves the picker
                // on its own value, while changes in the picker still reach the row.
                if (m_featureDataRow[dc] != DBNull.Value)
                {
                    dtp.Value = (DateTime)m_featureDataRow[dc];
                }                
                bnd.ControlUpdateMode = ControlUpdateMode.Never;
                dtp.DataBindings.Add(bnd);
                control = dtp;
            }
            else if (Utility.IsNumeric(dc.DataType))
            {
                EsriTextBox textBox = new EsriTextBox();
                textBox.Mode = EsriTextBoxMode.Numeric;
                // Class-break limits apply only to the column the renderer classifies. A range
                // domain on the same column is checked next and overrides these limits and the
                // tip.
                if (m_featureType != null && m_featureType is ClassBreakFeatureType)
                {
                    ClassBreakFeatureType cft = (ClassBreakFeatureType)m_featureType;
                    if (cft.ClassBreaksRenderer.FieldIndex == dc.Ordinal)
                    {
                        textBox.MinValue = cft.MinValue;
                        textBox.MaxValue = cft.MaxValue;
                        textBox.TipText = string.Format(CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, textBox.MinValue, textBox.MaxValue);
                    }
                }
                RangeValueDomain range = domain as RangeValueDomain;
                if (range != null)
                {
                    // Bounds are parsed with the mobile server's number format, while the tip is
                    // formatted with the UI culture.
                    textBox.MinValue = Convert.ToDouble(range.MinimumValue, ProjectManager.Project.MobileServerCulture.NumberFormat);
                    textBox.MaxValue = Convert.ToDouble(range.MaximumValue, ProjectManager.Project.MobileServerCulture.NumberFormat);
                    textBox.TipText = string.Format(CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, textBox.MinValue, textBox.MaxValue);
                    m_rangeTextBoxes.Add(dc, textBox);
                }

                if (dc.DefaultValue != null && dc.DefaultValue != DBNull.Value)
                {
                    // set the default value, this can be overwritten by a unique value
                    textBox.Text = dc.DefaultValue.ToString();
                }
                Binding bnd = new Binding("Text", m_featureDataTable, dc.ColumnName);
                bnd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                if (dc.AllowDBNull)
                {
                    bnd.DataSourceNullValue = DBNull.Value;
                }
                // Mono: a binding that formats keeps a text that is no number yet (empty, "-") from
                // throwing out of TextChanged; and the box keeps what was typed, as the row's column
                // check would otherwise write the row's previous value back, so it is filled once here.
                bnd.FormattingEnabled = true;
                bnd.ControlUpdateMode = ControlUpdateMode.Never;
                // This replaces any default text set just above with the row's current value.
                textBox.Text = m_featureDataRow[dc].ToString();
                textBox.DataBindings.Add(bnd);
                control = textBox;
            }
            else if (dc.DataType == typeof(bool))
            {
                CheckBox cb = new CheckBox();
                // The check box shows the column caption itself, so the labelling step below skips
                // it.
                cb.Text = dc.Caption;
                Binding bnd = new Binding("Checked", m_featureDataTable, dc.ColumnName);
                bnd.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                cb.DataBindings.Add(bnd);
                control = cb;
            }

            // Columns that disallow DBNull get a red label, and all others get a group label.
            if (control != null && !(control is CheckBox))
            {
                if (!dc.AllowDBNull)
                {
                    this.DynamicPanel.AddLabel(label, System.Drawing.Color.Red, true);
                }
                else
                {
                    this.DynamicPanel.AddGroupLabel(label);
                }
            }

            bool errorAddingControl = false;
            if (control != null)
            {
                // Add the control to the panel
                try
                {
                    this.DynamicPanel.AddControl(control);
                    // Set after the control joins the panel, so its binding uses the page's
                    // currency manager.
                    control.BindingContext = BindingContext;
                }
                catch (ArgumentException)
                {
                    // On ArgumentException the control is taken out and a red label naming the
                    // column replaces it. Such a control is never focused or recorded as required.
                    errorAddingControl = true;
                    if (this.DynamicPanel.Controls.Contains(control))
                    {
                        this.DynamicPanel.Controls.Remove(control);
                    }
                    this.DynamicPanel.AddLabel(string.Format(Resources.FieldContainsInvalidCharactersFormatString, dc.ColumnName),
                        System.Drawing.Color.Red,false);
                }
            }
            if (!errorAddingControl && control != null)
            {
                if (m_gaveFocusToControlAlready == false)
                {
                    control.Focus();
                    m_gaveFocusToControlAlready = true;
                }
                if (!dc.AllowDBNull)
                {
                    m_required.Add(control);
                }
            }
        }

        /// <summary>
        /// Runs three gates in order. A required control with empty Text stops the save with a
        /// message, and a numeric box that fails Validate, with auto-validation off, stops it
        /// without one. After that the page goes back only if Save returns true.
        /// </summary>
        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            for (int i = 0; i < m_required.Count; i++ )
            {
                Control c = m_required[i];
                if (string.IsNullOrEmpty(c.Text))
                {
                    MessageBox.Show("You must fill out all required fields.", "Required Fields", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            foreach (Control c in this.DynamicPanel.Controls)
            {
                EsriTextBox textBox = c as EsriTextBox;
                if (textBox != null && textBox.Mode == EsriTextBoxMode.Numeric)
                {
                    textBox.AllowAutoValidate = false;
                    if (!textBox.Validate())
                    {
                        return;
                    }
                }
            }
            if (Save())
                Flow.GoBack();
        }

        /// <summary>
        /// EndEdit commits the values the controls proposed to the row. Row errors are shown, then
        /// cleared, and return false so the page stays open. Otherwise the table is written to the
        /// layer, and any count other than 1 is handled like an exception with the cache-error
        /// message. On success, FeatureChanged is raised in Edit mode and FeatureAdded, carrying
        /// the fid and layer name, in Collect mode. True is returned after any save attempt, so the
        /// page closes even after an error message.
        /// </summary>
        private bool Save()
        {
            ((DataRowView)m_currencyManager.Current).EndEdit();
            if (m_featureDataRow.HasErrors)
            {
                MessageBox.Show(string.Format("{0}: {1}", Resources.ErrorUpdatingCache, m_featureDataRow.RowError), Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                m_featureDataRow.ClearErrors();
                return false;
            }
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    int count = m_featureDataTable.SaveInFeatureLayer();
                    if (count != 1) { throw new Exception(); }
                    if (m_editMode == EditMode.Edit)
                    {
                        ProjectManager.Project.NotifyFeatureChanged(new FeatureChangedEventArgs(m_featureDataRow));
                    }
                    else if (m_editMode == EditMode.Collect)
                    {
                        ProjectManager.Project.NotifyFeatureAdded(new FeatureAddedEventArgs(m_featureDataRow.Fid,m_featureLayer.Name));
                    }
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show(Resources.ErrorUpdatingCache, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                catch (Exception)
                {
                    MessageBox.Show(Resources.ErrorUpdatingCache, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return true;
        }

        /// <summary>
        /// Numeric boxes have their bounds set to NaN before CancelCurrentEdit discards the values
        /// proposed since BeginEdit and the page goes back.
        /// </summary>
        private void RightSoftKey_Click(object sender, EventArgs e)
        {
            foreach (Control c in this.DynamicPanel.Controls)
            {
                EsriTextBox textBox = c as EsriTextBox;
                if (textBox != null && textBox.Mode == EsriTextBoxMode.Numeric)
                {
                    textBox.MinValue = double.NaN;
                    textBox.MaxValue = double.NaN;
                }
            }
            m_currencyManager.CancelCurrentEdit();
            Flow.GoBack();
        }
        public override System.Drawing.Bitmap SmallIcon
        {
            get
            {
                // The page shows the icon of the module it was opened from.
                return PreviousModule.SmallIcon;
            }
        }

        /// <summary>
        /// The table is disposed only when m_feature is set, meaning the page queried that table
        /// itself. A table passed in by a caller is left alone.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            m_featureLayer = null;
            m_featureType = null;
            if (m_feature != null)
            {
                m_featureDataTable.Dispose();
            }
            m_featureDataTable = null;
            m_featureDataRow = null;
            m_feature = null;
            base.OnClosed(e);
        }
    }
}
