using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;


namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a data table that stores feature data.
    /// </summary>
    [DesignerCategory("code")]
    [DesignTimeVisible(false)]
    public class FeatureDataTable : DataTable
    {
        private FeatureLayer m_featureLayer;
        private SpatialIndex<object> m_index;
        private Envelope m_envelope;
        private Envelope m_fullExtent;
        private int m_fidIndex = -1;
        private int m_gidIndex = -1;
        private int m_geometryIndex = -1;
        private int m_subtypeIndex = -1;
        private int m_displayIndex = -1;

        /// <summary>
        /// Used by CreateInstance, so DataTable.Clone and Copy build a FeatureDataTable. The caller
        /// must set the layer and column positions.
        /// </summary>
        private FeatureDataTable()
        {
        }
 
        /// <summary>
        /// Initializes a new instance of the FeatureDataTable class using 
        /// the specified feature data reader.
        /// </summary>
        /// <param name="reader">A feature data reader instance.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <i>reader</i> is null.
        /// </exception>
        public FeatureDataTable(FeatureDataReader reader) : this()
        {
            if (reader == null) 
            {
                throw new ArgumentNullException("reader");
            }
            Initialize(reader.FeatureLayer);
          
            // Columns come from the reader's schema during Load, so the id setup and the index
            // lookups by name must follow it.
            BeginLoadData();
            Load(reader, LoadOption.OverwriteChanges);
            EndLoadData();
            // Loaded rows start as Unchanged rather than Added, so only later edits count as
            // changes.
            AcceptChanges();
            // Unique constraints are applied after loading. Duplicate FID or GlobalId values in
            // the reader therefore raise a ConstraintException here.
            DefineIdColumn();
          
            // Looked up by name because the reader's column order need not match the layer's. A
            // missing column yields -1.
            m_geometryIndex = Columns.IndexOf(m_featureLayer.GeometryColumnName);
            m_subtypeIndex = Columns.IndexOf(m_featureLayer.SubtypeColumnName);
            m_displayIndex = Columns.IndexOf(m_featureLayer.DisplayColumnName);
            // Lets the table find its stored column positions again when a column is removed.
            Columns.CollectionChanged += OnColumnsCollectionChanged;
        }

        internal FeatureDataTable(FeatureLayer featureLayer, bool withGeometry) : this()
        {
            // Columns come from the layer. With withGeometry false the geometry position stays -1,
            // so Envelope and Select return null.
            Initialize(featureLayer, withGeometry);
        }
        /// <summary>
        /// Initializes a new instance of the FeatureDataTable class with the 
        /// specified feature layer.
        /// </summary>
        /// <param name="featureLayer">A feature layer instance.</param>
        public FeatureDataTable(FeatureLayer featureLayer) : this(featureLayer, true)
        {
        }

        /// <summary>
        /// Creates a new instance of the FeatureDataTable class. 
        /// </summary>
        /// <returns>A new FeatureDataTable instance.</returns>
        protected override DataTable CreateInstance()
        {
            return new FeatureDataTable();
        }

        /// <summary>
        /// Gets the DataRow type for the data table.
        /// </summary>
        /// <returns>The DataRow type for the data table.</returns>
        protected override Type GetRowType()
        {
            return typeof (FeatureDataRow);
        }

        /// <summary>
        /// Initializes a new instance of the FeatureDataRow class with the specified builder.
        /// </summary>
        /// <param name="builder">The DataRowBuilder associated with the data row on the server.</param>
        /// <returns>A new FeatureDataRow instance.</returns>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new FeatureDataRow(builder);
        }

        /// <summary>
        /// Creates a new FeatureDataRow instance.
        /// </summary>
        /// <returns>A new FeatureDataRow instance.</returns>
        public new FeatureDataRow NewRow()
        {
            if (!FeatureLayer.AllowNew)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_CannotCreateNewRow);
            }

            FeatureDataRow row = base.NewRow() as FeatureDataRow;
            row.Fid = FeatureLayer.GetNewFID();
            row.GlobalId = FeatureLayer.GetNewGlobalId();
            // Setting the subtype raises OnColumnChanged, which fills the layer's default values
            // for that subtype.
            row.SubtypeCode = FeatureLayer.DefaultSubtypeValue;

            return row;
        }

        /// <summary>
        /// Creates a new FeatureDataRow instance.
        /// </summary>
        /// <param name="subtypeCode">The subtype of the feature.</param>
        /// <returns>A new FeatureDataRow instance.</returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown if a FeatureDataRow instance cannot be created.
        /// </exception>
        public FeatureDataRow NewRow(int subtypeCode)
        {
            if (!FeatureLayer.AllowNew)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_CannotCreateNewRow);
            }

            FeatureDataRow row = base.NewRow() as FeatureDataRow;
            row.Fid = FeatureLayer.GetNewFID();
            row.GlobalId = FeatureLayer.GetNewGlobalId();
            //validate the subtype
            string validateResult = FeatureLayer.ValidateSubtype(subtypeCode);
            // Subtype 0 is accepted even when validation reports an error. Any other code must
            // validate to an empty message, or nothing is returned.
            if (subtypeCode == 0 || validateResult == string.Empty)
            {
                row.SubtypeCode = subtypeCode;
            }
            else
            {
                throw new InvalidOperationException(validateResult);
            }

            return row;
        }

        /// <summary>
        /// Loads a FeatureDataTable with values from a specified FeatureDataReader.
        /// </summary>
        /// <param name="reader">A FeatureDataReader instance to load values from.</param>
        /// <param name="loadOption">Determines how new values overwrite preexisting values in the DataTable.</param>
        /// <param name="errorHandler">
        /// A FillErrorEventHandler instance that the method calls when an error is encountered while loading the
        /// FeatureDataTable.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <i>reader</i> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Thrown if <i>reader</i> is not a valid FeatureDataReader instance.
        /// </exception>
        public override void Load(IDataReader reader, LoadOption loadOption, FillErrorEventHandler errorHandler)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // The signature accepts any IDataReader, but only a FeatureDataReader can supply the
            // layer schema.
            FeatureDataReader featureReader = reader as FeatureDataReader;
            if (featureReader == null)
            {
                throw new ArgumentException(Properties.Resources.ArgumentException_InvalidDataReader, "reader");
            }
            base.Load(reader, loadOption, errorHandler);
        }

        /// <summary>
        /// Copies the structure of the FeatureDataTable instance.
        /// </summary>
        /// <returns>A new FeatureDataTable instance with the same schema as the current instance.</returns>
        public override DataTable Clone()
        {
            // base.Clone copies only the schema. The layer and column positions are private
            // fields, so they are copied here by hand.
            DataTable result = base.Clone();
            FeatureDataTable newTable = result as FeatureDataTable;
            newTable.m_featureLayer = m_featureLayer;
            newTable.m_geometryIndex = this.m_geometryIndex;
            newTable.m_subtypeIndex = this.m_subtypeIndex;
            newTable.m_displayIndex = this.m_displayIndex;
            newTable.m_fidIndex = this.m_fidIndex;
            newTable.m_gidIndex = this.m_gidIndex;
            return result;
        }

        /// <summary>
        /// Gets a FeatureLayer instance that used to populate the FeatureDataTable or the one 
        /// associated with the current instance.
        /// </summary>
        public FeatureLayer FeatureLayer
        {
            get { return m_featureLayer; }
            internal set { m_featureLayer = value; }
        }

        private void DefineIdColumn()
        {
            DataColumn fidColumn = null;
            // The layer reports that the column exists. Its position in this table is then found
            // by name, since the column order here may differ.
            if (m_featureLayer.FidColumnIndex >= 0)
            {
                m_fidIndex = Columns.IndexOf(m_featureLayer.FidColumnName);
                if (m_fidIndex >= 0)
                {
                    fidColumn = Columns[m_fidIndex];
                    // ReadOnly stops edits to rows already in the table. Detached rows from NewRow
                    // can still receive their ids.
                    fidColumn.Unique = true;
                    fidColumn.AllowDBNull = false;
                    fidColumn.ReadOnly = true;
                }
            }
            DataColumn gidColumn = null;
            if (m_featureLayer.GlobalIdColumnIndex >= 0)
            {
                m_gidIndex = Columns.IndexOf(m_featureLayer.GlobalIdColumnName);
                if (m_gidIndex >= 0)
                {
                    gidColumn = Columns[m_gidIndex];
                    gidColumn.Unique = true;
                    gidColumn.AllowDBNull = false;
                    gidColumn.ReadOnly = true;
                }
            }
            // When both id columns exist the primary key is composite, FID first, then GlobalId.
            if (gidColumn != null && fidColumn != null)
            {
                PrimaryKey = new DataColumn[] { fidColumn, gidColumn };
            }
            else if (gidColumn != null)
            {
                PrimaryKey = new DataColumn[] { gidColumn };
            }
            else if (fidColumn != null)
            {
                PrimaryKey = new DataColumn[] { fidColumn };
            }
        }

        private void Initialize(FeatureLayer featureLayer)
        {
            FeatureLayer = featureLayer;
            TableName = FeatureLayer.Name;
            m_fullExtent = FeatureLayer.MobileService.GetExtent();
        }

        private void Initialize(FeatureLayer featureLayer, bool withGeometry)
        {
            Initialize(featureLayer);
            List<DataColumn> columns = m_featureLayer.CreateColumnList(withGeometry);
            foreach(DataColumn column in columns)
            {
                Columns.Add(column);
            }
            DefineIdColumn();
            if (withGeometry)
            {
                m_geometryIndex = m_featureLayer.GeometryColumnIndex;
            }
            m_subtypeIndex = m_featureLayer.SubtypeColumnIndex;
            m_displayIndex = m_featureLayer.DisplayColumnIndex;
        }

        /// <summary>
        /// Gets the index of the column that contains subtype codes.
        /// </summary>
        public int SubtypeColumnIndex
        {
            get { return m_subtypeIndex; }
        }

        /// <summary>
        /// Gets the index of the column that contains display field values.
        /// </summary>
        public int DisplayColumnIndex
        {
            get { return m_displayIndex; }
        }

        /// <summary>
        /// Gets the index of the column that contains geometry values.
        /// </summary>
        public int GeometryColumnIndex
        {
            get { return m_geometryIndex; }
        }

        /// <summary>
        /// Gets the index of the column that contains Fid values.
        /// </summary>
        public int FidColumnIndex
        {
            get { return m_fidIndex; }
        }

        /// <summary>
        /// Gets the index of the column that contains GlobalId values.
        /// </summary>
        public int GlobalIdColumnIndex
        {
            get { return m_gidIndex; }
        }

        /// <summary>
        /// Raises the OnColumnChanging event.
        /// </summary>
        /// <param name="e">A DataColumnChangeEventArgs instance that contains the event data.</param>
        protected override void OnColumnChanging(DataColumnChangeEventArgs e)
        {
            try
            {
                // don't validate Fid, GlobalId, Geometry columns
                if (m_fidIndex >= 0 && e.Column == Columns[m_fidIndex])
                {
                    return;
                }
                if (m_gidIndex >= 0 && e.Column == Columns[m_gidIndex])
                {
                    return;
                }
                if (m_subtypeIndex >= 0 && e.Column == Columns[m_subtypeIndex])
                {
                    // Problems are recorded as column errors, not thrown, so the proposed value is
                    // still stored. An empty message clears a previous error.
                    e.Row.SetColumnError(e.Column, FeatureLayer.ValidateSubtype(e.ProposedValue));
                    return;
                }
                if (m_geometryIndex >= 0 && e.Column == Columns[m_geometryIndex])
                {
                    e.Row.SetColumnError(e.Column, FeatureLayer.ValidateGeometry(e.ProposedValue));
                    return;
                }
                //validate value according to subtype
                FeatureDataRow featureDataRow = e.Row as FeatureDataRow;
                // Every row is a FeatureDataRow (see GetRowType). Values are checked against the
                // row's current subtype.
                e.Row.SetColumnError(e.Column, FeatureLayer.ValidateValue(featureDataRow.SubtypeCode, e.Column.ColumnName, e.ProposedValue));
            }
            finally
            {
                // Runs even if a validator throws, so ColumnChanging subscribers still see the
                // change.
                base.OnColumnChanging(e);
            }
        }

        /// <summary>
        /// Raises the OnColumnChanged event.
        /// </summary>
        /// <param name="e">A DataColumnChangeEventArgs instance that contains the event data.</param>
        protected override void OnColumnChanged(DataColumnChangeEventArgs e)
        {
            try
            {
                if (m_geometryIndex >= 0 && e.Column == Columns[m_geometryIndex])
                {
                    // Any geometry edit invalidates the cached index and extent. They are rebuilt
                    // on the next Envelope or Select.
                    m_index = null;
                    m_envelope = null;
                    return;
                }
                if (m_subtypeIndex >= 0 && e.Column == Columns[m_subtypeIndex])
                {
                    // set domain default values
                    SetDefaultValues(e.Row, e.ProposedValue);
                    return;
                }
            }
            finally
            {
                base.OnColumnChanged(e);
            }
        }

        private void SetDefaultValues(DataRow row, Object subtypeCodeObject)
        {
            // A cleared subtype leaves the other values unchanged.
            if (subtypeCodeObject == null || subtypeCodeObject == DBNull.Value)
            {
                return;
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                // Skipping the subtype column keeps SetDefaultValue from raising another subtype
                // change and recursing. Columns the layer does not know are left alone.
                if (!Columns[i].ReadOnly &&
                    i != SubtypeColumnIndex &&
                    i != FidColumnIndex &&
                    i != GeometryColumnIndex &&
                    i != GlobalIdColumnIndex &&
                    FeatureLayer.Columns.Contains(Columns[i].ColumnName))
                {
                        // Throws if the subtype value is not numeric.
                        int subtypeCode = Convert.ToInt32(subtypeCodeObject);
                        FeatureLayer.SetDefaultValue(row, i, Columns[i], subtypeCode);
                }
            }
       }

        /// <summary>
        /// Raises the OnRowChanged event.
        /// </summary>
        /// <param name="e">A DataRowChangeEventArgs instance that contains the event data.</param>
        protected override void OnRowChanged(DataRowChangeEventArgs e)
        {
            try
            {
                // Adding a row invalidates the cached index and extent. Value edits are already
                // handled column by column in OnColumnChanged.
                if (e.Action == DataRowAction.Add)
                {
                    m_index = null;
                    m_envelope = null;
                    return;
                }
            }
            finally 
            {
                base.OnRowChanged(e);
            }
        }

        /// <summary>
        /// Raises the OnRowDeleted event.
        /// </summary>
        /// <param name="e">A DataRowChangeEventArgs instance that contains the event data.</param>
        protected override void OnRowDeleted(DataRowChangeEventArgs e)
        {
            m_index = null;
            m_envelope = null;
            base.OnRowDeleted(e);
        }

        /// <summary>
        /// Gets an Envelope instance that represents the extent of the features in the data table.
        /// </summary>
        public Envelope Envelope
        {
            get
            {
                // Null when the table has no geometry column. It is also null when no live row has
                // a geometry.
                if (m_geometryIndex < 0)
                {
                    return null;
                }
                // Rebuilding the index also rebuilds the extent. The loop below runs only when no
                // index could be built.
                RefreshIndex();
                if (m_envelope == null)
                {
                    foreach(DataRow row in Rows)
                    {
                        if (row.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        Geometry geometry = row[m_geometryIndex] as Geometry;
                        if (geometry == null)
                        {
                            continue;
                        }
                        Envelope extent = geometry.GetExtent();
                        if (m_envelope == null)
                        {
                            m_envelope = extent;
                        }
                        else
                        {
                            m_envelope.Union(extent);
                        }
                    }
                }

                return m_envelope;
            }
        }

        private void RefreshIndex()
        {
            if (m_fidIndex < 0 || m_geometryIndex < 0)
            {
                m_index = null;
                return;
            }
            // The index stores the rows themselves and Select returns them directly. It is built
            // only when the FID column is unique.
            if (!Columns[m_fidIndex].Unique)
            {
                m_index = null;
                return;
            }
            if (m_index != null)
            {
                return;
            }
            // The extent is rebuilt together with the index, so the two always describe the same
            // rows.
            m_envelope = null;
            m_index = new SpatialIndex<object>();
            foreach (DataRow row in Rows)
            {
                if(row.RowState == DataRowState.Deleted)
                {
                    continue; // ignore deleted row                   
                }                  
                Geometry geometry = row[m_geometryIndex] as Geometry;
                if (geometry == null)
                {
                    continue;
                }
                Envelope envelope = geometry.GetExtent();
                if (m_envelope == null)
                {
                    m_envelope = envelope;
                }
                else
                {
                    m_envelope.Union(envelope);
                }
                m_index.Insert(envelope, row);
            }
        }

        /// <summary>
        /// Gets an array of FeatureDataRow instances representing all rows whose envelopes 
        /// intersect the specified envelope.
        /// </summary>
        /// <param name="envelope">The envelope to use when querying the rows.</param>
        /// <returns>An array of FeatureDataRow instances that represent the queried rows.</returns>
        public DataRow[] Select(Envelope envelope)
        {
            if (m_geometryIndex < 0)
            {
                // Returns null rather than an empty array when there is no geometry column.
                return null;
            }
            RefreshIndex();
            List<DataRow> results = new List<DataRow>();
            if (m_index != null)
            {
                // The index matches on extents only. Each candidate is checked against its real
                // geometry before it is returned.
                foreach(object fid in m_index.Query(envelope))
                {
                    DataRow row = fid as DataRow;
                    if (row == null || row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    Geometry geometry = row[m_geometryIndex] as Geometry;
                    if (envelope.Intersects(geometry))
                    {
                        results.Add(row);                       
                    }
                }
            }
            else
            {
                // Without an index every live row is tested, so the cost grows with the table
                // size.
                foreach (DataRow row in Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    Geometry geometry = row[m_geometryIndex] as Geometry;
                    if (envelope.Intersects(geometry))
                    {
                        results.Add(row);
                    }
                }
            }

            return results.ToArray();
        }

        private void OnColumnsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove)
            {
                // update special indices
                if (m_fidIndex >= 0)
                {
                    m_fidIndex = Columns.IndexOf(m_featureLayer.FidColumnName);
                    if (m_fidIndex < 0)
                    {
                        m_index = null;
                    }
                }
                if (m_gidIndex >= 0)
                {
                    m_gidIndex = Columns.IndexOf(m_featureLayer.GlobalIdColumnName);
                }
                if (m_geometryIndex >= 0)
                {
                    m_geometryIndex = Columns.IndexOf(m_featureLayer.GeometryColumnName);
                    if (m_geometryIndex < 0)
                    {
                        m_index = null;
                        m_envelope = null;
                    }
                }
                if (m_subtypeIndex >= 0)
                {
                    m_subtypeIndex = Columns.IndexOf(m_featureLayer.SubtypeColumnName);
                }
                if (m_displayIndex >= 0)
                {
                    m_displayIndex = Columns.IndexOf(m_featureLayer.DisplayColumnName);
                }
            }
        }

        /// <summary>
        /// Saves the data table changes to the feature layer to which the data table is associated.
        /// </summary>
        public int SaveInFeatureLayer()
        {
            return m_featureLayer.SaveEdits(this);
        }
    }
}
