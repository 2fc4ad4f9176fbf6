using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A <c>FeatureDataReader</c> reads a forward-only stream of <c>FeatureDataRecord</c>s from a <c>FeatureLayer</c>
    /// in a MobileServices. 
    /// </summary>
    public sealed class FeatureDataReader : IDataReader
    {
        // Fields
        private FeatureLayer m_featureLayer;
        /// <summary>
        /// Native cursor handle; IntPtr.Zero once it has been deleted.
        /// </summary>
        private IntPtr m_cursorHandle;
        private FeatureDataRecord m_currentRecord;
        private bool m_closed;
        /// <summary>
        /// Used only when m_spatialFilter is true.
        /// </summary>
        private ESRI.ArcGIS.Mobile.Geometries.IGeometry m_filterGeometry;
        private GeometricRelationshipType m_geometricRelationship;
        private bool m_spatialFilter;
        private ESRI.ArcGIS.Mobile.Geometries.Envelope m_fullExtent;

        // Constructors
        internal FeatureDataReader(
            FeatureLayer featureLayer,
            QueryFilter filter,
            EditState state,
            List<string> columns)
        {
            if (featureLayer == null)
                throw new ArgumentNullException("featureLayer");

            m_featureLayer = featureLayer;

            // Read once, when the reader is created.
            m_fullExtent = m_featureLayer.MobileService.GetExtent();

            QueryFilter filter2 = filter;

            if (filter2 == null)
            {
                // A null filter is replaced with a new QueryFilter, so the checks below need no
                // null tests.
                filter2 = new QueryFilter();
            }

            m_cursorHandle =
                MobileCoreApi.FeatureLayer_CreateFeatureCursor(featureLayer.NativeHandle, (int)state);

            try
            {
                if (filter2.HasSpatialConstraint)
                {
                    // The native cursor can only filter by envelope. A feature disjoint from the
                    // filter geometry may lie outside its envelope, so no envelope prefilter is
                    // set for Disjoint, and every feature is then tested exactly in Read.
                    if (filter2.GeometricRelationship != GeometricRelationshipType.Disjoint)
                        MobileCoreApi.FeatureCursor_SetSpatialFilter(m_cursorHandle, filter2.GetEnvelope());

                    // The geometry is cloned so that changes the caller makes to the filter after
                    // construction do not alter which features Read returns.
                    m_filterGeometry = filter2.Geometry.Clone() as ESRI.ArcGIS.Mobile.Geometries.IGeometry;
                    m_geometricRelationship = filter2.GeometricRelationship;
                    m_spatialFilter = true;
                }

                // A where clause that the native cursor rejects makes construction fail, rather
                // than the first Read.
                if (filter2.HasAttributeConstraint && !MobileCoreApi.FeatureCursor_SetAttributeFilter(
                    m_cursorHandle, filter2.WhereClause, filter2.IgnoreCase))
                {
                    throw new System.InvalidOperationException(
                        ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_InvalidWhereClause);
                }

                // A null or empty Fid list leaves the cursor unrestricted by Fid.
                if (filter2.FidList != null && filter2.FidList.Count > 0)
                {
                    // The native call takes a plain int array and its length, so the list is
                    // copied first.
                    int[] fids = new int[filter2.FidList.Count];
                    filter2.FidList.CopyTo(fids, 0);
                    MobileCoreApi.FeatureCursor_SetFeatureIDList(m_cursorHandle, fids, fids.Length);
                }

                // The columns list is passed on to the record. The column index properties read
                // from it, so they are usable before the first Read.
                m_currentRecord = new FeatureDataRecord(this, columns);
            }
            catch (System.Exception)
            {
                // The cursor is created before this try block, so a failure while applying filters
                // or building the record must delete it here. Zeroing the handle keeps Close,
                // which the finalizer also reaches, from deleting it a second time.
                MobileCoreApi.FeatureCursor_Delete(m_cursorHandle);
                m_cursorHandle = IntPtr.Zero;
                throw;
            }
        }

        /// <summary>
        /// Frees the native cursor when the reader was never disposed.
        /// </summary>
        ~FeatureDataReader()
        {
            Dispose();
        }

        internal ESRI.ArcGIS.Mobile.Geometries.Envelope FullExtent
        {
            get
            {
                return m_fullExtent;
            }
        }

        /// <summary>
        /// Gets the ordinal of the geometric column.
        /// </summary>
        /// <value>The 0 based ordinal of the geometric column.</value>
        public int GeometryColumnIndex
        {
            get
            {
                return m_currentRecord.GeometryColumnIndex;
            }
        }

        /// <summary>
        /// Gets the ordinal of the display column.
        /// </summary>
        /// <value>The 0 based ordinal of the display column.</value>
        public int DisplayColumnIndex
        {
            get
            {
                return m_currentRecord.DisplayColumnIndex;
            }
        }

        /// <summary>
        /// Gets the ordinal of the Fid (Feature Identifier) column.
        /// </summary>
        /// <value>The 0 based ordinal of the Fid column.</value>
        public int FidColumnIndex
        {
            get
            {
                return m_currentRecord.FidColumnIndex;
            }
        }

        /// <summary>
        /// Gets the ordinal of the Global Id column.
        /// </summary>
        /// <value>The 0 based ordinal of the Global Id column.</value>
        public int GlobalIdColumnIndex
        {
            get
            {
                return m_currentRecord.GlobalIdColumnIndex;
            }
        }

        /// <summary>
        /// Gets the source FeatureLayer.
        /// </summary>
        /// <value>The source FeatureLayer.</value>
        public FeatureLayer FeatureLayer
        {
            get
            {
                return m_featureLayer;
            }
        }

        /// <summary>
        /// Gets the MobileService associated to this FeatureDataReader.
        /// </summary>
        /// <value>The MobileService associated to this FeatureDataReader.</value>
        public MobileService MobileService
        {
            get
            {
                return m_featureLayer.MobileService;
            }
        }

        private TransactionManager TransactionManager
        {
            get
            {
                return m_featureLayer.MobileService.TransactionManager;
            }
        }

        //internal
        internal DataColumn[] GetColumns()
        {
            return m_currentRecord.GetColumns();
        }

        public EditState GetCachedEditSate()
        {
            return m_currentRecord.GetCachedEditSate();
        }

        /// <summary>
        /// Gets the <c>Geometry</c> instance which exists in the geometric column of the current row.
        /// </summary>
        /// <returns>The Geometry.</returns>
        public ESRI.ArcGIS.Mobile.Geometries.Geometry GetGeometry()
        {
            return m_currentRecord.GetGeometry();
        }

        /// <summary>
        /// Sets the <c>Geometry</c> instance in the geometric column of the current row.
        /// </summary>
        /// <param name="value">The Geometry to be set.</param>
        public void SetGeometry(ESRI.ArcGIS.Mobile.Geometries.Geometry value)
        {
            // Goes through SetValue, so a closed reader ignores it and a non-editable layer
            // throws.
            SetValue(m_currentRecord.GeometryColumnIndex, value);
        }

        /// <summary>
        /// Gets the Fid (Feature Identifier) value in the Fid column of the current row.
        /// </summary>
        /// <returns>The feature identifier.</returns>
        public int GetFid()
        {
            return m_currentRecord.GetFid();
        }

        /// <summary>
        /// Gets the Global Id value in the Globalid column of the current row.
        /// </summary>
        /// <returns>The Global Id.</returns>
        public GlobalId GetGlobalId()
        {
            return m_currentRecord.GetGlobalId();
        }

        #region IDataReader & IDataRecord Members
        /// <summary>
        /// Gets the number of rows changed, inserted, or deleted by execution of the SQL statement.
        /// </summary>
        /// <value>The number of rows changed, inserted, or deleted.
        /// -1 for SELECT statements; 0 if no rows were affected
        /// or the statement failed.</value>
        public int RecordsAffected
        {
            // Always -1, because this reader does not report affected rows.
            get
            {
                // Not currently supported.
                return -1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the data reader is closed.
        /// </summary>
        /// <value>True if the reader is closed; otherwise, false.</value>
        public bool IsClosed
        {
            get
            {
                return m_closed;
            }
        }

        /// <summary>
        /// Gets a value indicating if new rows can be added through insert operation in the underlying data source.
        /// </summary>
        /// <value>True if the underlying data source of this FeatureDataReader allows row inserting; otherwise, false.</value>
        public bool AllowNew
        {
            get
            {
                return m_featureLayer.AllowNew;
            }
        }

        /// <summary>
        /// Gets a value indicating if the underlying data souce of this FeatureDataReader allows updating. 
        /// </summary>
        /// <value>True if the underlying data source of this FeatureDataReader allows updating; otherwise, false.</value>
        public bool AllowModify
        {
            get
            {
                return m_featureLayer.AllowModify;
            }
        }

        /// <summary>
        /// Advances the data reader to the next result. This method is unsupported in 
        /// <c>FeatureDataReader</c>, and always returns false.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool NextResult()
        {
            // A reader has only one result set.
            return false;
        }

        /// <summary>
        /// Closes the data reader, and iterator in the mobile service is released.
        /// </summary>
        public void Close()
        {
            // m_closed makes Close idempotent, so Dispose and the finalizer can both call it
            // without deleting the cursor twice.
            if (!m_closed)
            {
                m_closed = true;

                if (m_cursorHandle != IntPtr.Zero)
                {
                    MobileCoreApi.FeatureCursor_Delete(m_cursorHandle);
                    m_cursorHandle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Read the next row from the data reader.
        /// </summary>
        /// <returns>True if there is another record available; otherwise, false.</returns>
        public bool Read()
        {
            // Unlike ReadFirst, reading from a closed reader returns false rather than throwing.
            if (m_closed)
            {
                return false;
            }

            while (true)
            {
                bool bOK = MobileCoreApi.FeatureCursor_MoveNext(m_cursorHandle);
                if (!bOK)
                {
                    return false;
                }

                using (FeatureHandle featureHandle = MobileCoreApi.FeatureCursor_GetCurrentFeature(m_cursorHandle))
                {
                    ESRI.ArcGIS.Mobile.Geometries.Geometry geometry =
                        m_featureLayer.ExtractGeometry(featureHandle);

                    // The envelope prefilter only narrows the candidates; this exact relation test
                    // decides. A feature with a null geometry skips the test and is returned
                    // whenever a spatial filter is set.
                    if (geometry != null && m_spatialFilter)
                    {
                        bool bOk = m_filterGeometry.Relate((ESRI.ArcGIS.Mobile.Geometries.IGeometry)geometry, m_geometricRelationship);

                        if (!bOk)
                        {
                            // A rejected feature does not end the read; the loop moves on until
                            // one passes or the cursor is exhausted.
                            continue;
                        }
                    }

                    // The feature handle is released when the using block ends, so the current
                    // record has to be filled from it inside this block.
                    m_currentRecord.InitializeInternalValues((
                        IntPtr)featureHandle, geometry);
                }

                return true;
            }
        }

        /// <summary>
        /// Resets current feature iterator, and gets the first feature in the work space. The feature
        /// is contained in the current row.
        /// </summary>
        /// <returns>True if there is a record available; otherwise, false.</returns>
        public bool ReadFirst()
        {
            if (IsClosed)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_ReaderClosed);
            }

            // Reset rewinds the cursor and keeps its filters; Read then applies the exact spatial
            // test again.
            MobileCoreApi.FeatureCursor_Reset(m_cursorHandle);

            return Read();
        }

        /// <summary>
        /// Delete current feature in the mobile service database.
        /// </summary>
        public void Delete()
        {
            // Editability is checked before the closed state, so a closed reader on a non-editable
            // layer reports the layer as non-editable.
            if (!AllowModify)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }

            if (IsClosed)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_ReaderClosed);
            }

            // Call the transaction manager to process the transaction.
            DeleteFeatureTransaction deleteFeatureTransaction =
                new DeleteFeatureTransaction(this.GetFid(), this.GetGeometry().GetExtent());

            // Delete, Insert and Update all hand UpdateFeatures to the service's transaction
            // manager; the transaction object carries which kind of edit it is.
            TransactionManager.ExecuteTransaction(new TransactionHandler(m_featureLayer.UpdateFeatures),
                deleteFeatureTransaction);

            // A non-empty TransactionError is how a failed transaction is reported; it is rethrown
            // so the caller sees it.
            if ((deleteFeatureTransaction.TransactionError != null) && (deleteFeatureTransaction.TransactionError != ""))
            {
                throw new System.InvalidOperationException(deleteFeatureTransaction.TransactionError);
            }
        }

        /// <summary>
        /// Creates a new <c>FeatureDataRecord</c> instance and assigns a new Fid (Feature Identifier) to it.
        /// </summary>
        /// <returns>The new instance of FeatureDataRecord.</returns>
        public FeatureDataRecord CreateRecord()
        {
            if (!AllowNew)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }

            // The new record does not move with the cursor; it is stored only when passed to
            // Insert.
            FeatureDataRecord featureDataRecord = new FeatureDataRecord(this, null);

            // Each call takes a new Fid and Global Id from the layer, even if the record is never
            // inserted.
            int fid = m_featureLayer.GetNewFID();
            featureDataRecord.SetFid(fid);

            GlobalId globalId = m_featureLayer.GetNewGlobalId();
            featureDataRecord.SetGlobalId(globalId);

            return featureDataRecord;
        }

        /// <summary>
        /// Adds a new <c>FeatureDataRecord</c> to the mobile service database.
        /// </summary>
        /// <param name="featureDataRecord">The FeatureDataRecord instance to be saved into the 
        /// mobile service database.</param>
        public void Insert(FeatureDataRecord featureDataRecord)
        {
            if (featureDataRecord == null)
            {
                throw new System.ArgumentNullException("featureDataRecord");
            }

            // Insert does not check IsClosed, so a record from CreateRecord can still be stored
            // after the reader is closed.
            if (!AllowNew)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }

            // A record with no values set since it was created or last saved is not stored, and no
            // error is raised.
            if (!featureDataRecord.Updated)
            {
                return;
            }

            Geometries.Geometry geometry = featureDataRecord.GetGeometry();
            if (geometry == null)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_InvalidNullGeometry);
            }

            if (!geometry.Validate())
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_InvalidGeometry);
            }

            MemoryStream stream = new MemoryStream();
            // Disposing the writer flushes and closes the MemoryStream too; ToArray still returns
            // the written bytes after the stream is closed.
            using (BinaryWriter bw = new BinaryWriter(stream, System.Text.Encoding.Unicode))
            {
                featureDataRecord.Write(bw);
            }

            Geometries.Geometry geo1 = featureDataRecord.GetGeometry();
            AddNewFeatureTransaction addNewFeatureTransaction =
                new AddNewFeatureTransaction(stream.ToArray(), geo1.GetExtent());

            TransactionManager.ExecuteTransaction(new TransactionHandler(m_featureLayer.UpdateFeatures),
                addNewFeatureTransaction);
            if ((addNewFeatureTransaction.TransactionError != null) && (addNewFeatureTransaction.TransactionError != ""))
            {
                throw new System.InvalidOperationException(addNewFeatureTransaction.TransactionError);
            }

            // Cleared only after the transaction reports no error, so a failed insert leaves the
            // record marked and it can be retried.
            featureDataRecord.Updated = false;
        }

        /// <summary>
        /// Stores the current <c>FeatureDataRecord</c> to the mobile service database.
        /// </summary>
        public void Update()
        {
            if (!AllowModify)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }

            if (IsClosed)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_ReaderClosed);
            }

            // Nothing is written when the current record has not changed since it was read or last
            // saved.
            if (!m_currentRecord.Updated)
            {
                return;
            }

            Geometries.Geometry geometry = GetGeometry();
            if (geometry == null)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_InvalidNullGeometry);
            }

            // Update rejects empty geometries, while Insert calls Validate; each path enforces
            // only its own check.
            if (geometry.IsEmpty)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_InvalidEmptyGeometry);
            }

            MemoryStream stream = new MemoryStream();
            // Disposing the writer flushes and closes the MemoryStream too; ToArray still returns
            // the written bytes after the stream is closed.
            using (BinaryWriter bw = new BinaryWriter(stream, System.Text.Encoding.Unicode))
            {
                m_currentRecord.Write(bw);
            }

            ModifyFeatureTransaction modifyFeatureTransaction =
                new ModifyFeatureTransaction(stream.ToArray(), GetGeometry().GetExtent());

            TransactionManager.ExecuteTransaction(new TransactionHandler(m_featureLayer.UpdateFeatures),
                modifyFeatureTransaction);
            if ((modifyFeatureTransaction.TransactionError != null) && (modifyFeatureTransaction.TransactionError != ""))
            {
                throw new System.InvalidOperationException(modifyFeatureTransaction.TransactionError);
            }

            // Cleared only after the transaction reports no error, so a failed update leaves the
            // record marked and it can be retried.
            m_currentRecord.Updated = false;
        }

        /// <summary>
        /// Gets the depth of nesting for the current row. This method is unspported in
        /// <c>FeatureDataRecord</c>, and always returns 0.
        /// </summary>
        /// <value>Always 0.</value>
        public int Depth
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets a DataTable that describes the column metadata of the current row. 
        /// </summary>
        /// <returns>A <c>DataTable</c> that describes the column metadata.</returns>
        public DataTable GetSchemaTable()
        {
            DataTable schemaTable = new System.Data.DataTable();

            // The invariant culture keeps the table's string comparisons independent of the
            // machine's locale.
            schemaTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
            schemaTable.Columns.Add("ColumnName", typeof(string));
            schemaTable.Columns.Add("ColumnOrdinal", typeof(int));
            schemaTable.Columns.Add("ColumnSize", typeof(int));
            schemaTable.Columns.Add("NumericPrecision", typeof(short));
            schemaTable.Columns.Add("NumericScale", typeof(short));
            schemaTable.Columns.Add("DataType", typeof(Type));
            schemaTable.Columns.Add("ProviderType", typeof(short));
            schemaTable.Columns.Add("IsLong", typeof(bool));
            schemaTable.Columns.Add("AllowDBNull", typeof(bool));
            schemaTable.Columns.Add("IsReadOnly", typeof(bool));
            schemaTable.Columns.Add("IsRowVersion", typeof(bool));
            schemaTable.Columns.Add("IsUnique", typeof(bool));
            schemaTable.Columns.Add("IsKey", typeof(bool));
            schemaTable.Columns.Add("IsAutoIncrement", typeof(bool));
            schemaTable.Columns.Add("BaseCatalogName", typeof(string));
            schemaTable.Columns.Add("BaseSchemaName", typeof(string));
            schemaTable.Columns.Add("BaseTableName", typeof(string));
            schemaTable.Columns.Add("BaseColumnName", typeof(string));
            schemaTable.Columns.Add("DefaultValue", typeof(object));

            // Both branches below assign all four flags, so nothing carries over from the previous
            // column.
            bool bReadOnly = false;
            bool bIsKey = false;
            bool bIsUnique = false;
            bool bIsAutoIncrement = false;

            DataColumn[] columns = GetColumns();

            // FieldCount and GetColumns both come from the current record, and the loop expects
            // them to have the same length.
            for (int i1 = 0, count = FieldCount; i1 < count; i1++)
            {
                DataColumn col = columns[i1];

                // The Fid and Global Id columns are always reported as read-only unique keys,
                // whatever their DataColumn settings say.
                if ((i1 == m_currentRecord.FidColumnIndex) || (i1 == m_currentRecord.GlobalIdColumnIndex))
                {
                    bReadOnly = true;
                    bIsKey = true;
                    bIsUnique = true;
                    bIsAutoIncrement = false;
                }
                else
                {
                    bReadOnly = col.ReadOnly;
                    bIsKey = false;
                    bIsUnique = col.Unique;
                    bIsAutoIncrement = col.AutoIncrement;
                }

                DataRow r = schemaTable.NewRow();
                r["ColumnName"] = col.ColumnName;
                // Schema ordinals are written zero-based, like every index elsewhere in this
                // reader. The column at index 0 gets ColumnOrdinal 0.
                r["ColumnOrdinal"] = i1;
                r["ColumnSize"] = col.MaxLength;
                r["NumericPrecision"] = 0;
                r["NumericScale"] = 0;
                r["DataType"] = col.DataType;
                r["ProviderType"] = -1;
                r["IsLong"] = false;
                r["AllowDBNull"] = col.AllowDBNull;
                r["IsReadOnly"] = bReadOnly;
                r["IsRowVersion"] = false;
                r["IsUnique"] = bIsUnique;
                r["IsKey"] = bIsKey;
                r["IsAutoIncrement"] = bIsAutoIncrement;
                r["DefaultValue"] = col.DefaultValue;
                schemaTable.Rows.Add(r);
            }

            return schemaTable;
        }

        /// <summary>
        /// Disposes FeatureDataReader object.
        /// </summary>
        public void Dispose()
        {
            Close();

            // After an explicit Dispose the cursor is already released, so the finalizer has
            // nothing left to do.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the value of the given column in its native format.
        /// </summary>
        public object this[string name]
        {
            get
            {
                return m_currentRecord[name];
            }
        }

        /// <summary>
        /// Gets the value of the given column in its native format.
        /// </summary>
        public object this[int i]
        {
            get
            {
                return m_currentRecord[i];
            }
        }

        /// <summary>
        /// Gets the value of the specified column in its native format.
        /// </summary>
        /// <param name="i">The column to retrieve.</param>
        /// <returns>The value of the specified column, or null if the reader is closed.</returns>
        public object GetValue(int i)
        {
            // Returns null once closed, so typed getters that cast to a value type throw
            // NullReferenceException, and GetString returns null.
            if (IsClosed)
            {
                return null;
            }

            return m_currentRecord.GetValue(i);
        }

        public void SetValue(int i, object value)
        {
            // A closed reader ignores writes silently, before the editability check, so a
            // non-editable layer raises no exception once the reader is closed.
            if (IsClosed)
            {
                return;
            }

            if (!AllowModify)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }

            m_currentRecord.SetValue(i, value);
        }

        /// <summary>
        /// Gets all the attribute columns in the current row.
        /// </summary>
        /// <param name="values">The array to copy the values into.</param>
        /// <returns>The number of values copied, or 0 if the reader is closed.</returns>
        public int GetValues(object[] values)
        {
            // Returns 0 once closed, without touching the array.
            if (m_closed)
            {
                return 0;
            }

            return m_currentRecord.GetValues(values);
        }

        /// <summary>
        /// Same closed and editability rules as SetValue; returns 0 once closed.
        /// </summary>
        public int SetValues(object[] values)
        {
            if (m_closed)
            {
                return 0;
            }

            if (!AllowModify)
            {
                throw new System.InvalidOperationException(
                    ESRI.ArcGIS.Mobile.Properties.Resources.InvalidOperationException_FeatureLayerNonEditable);
            }

            return m_currentRecord.SetValues(values);
        }

        /// <summary>
        /// Reads the stored values for the current Fid as they were before unsaved edits.
        /// </summary>
        internal int GetOriginalValues(object[] values)
        {
            if (m_closed)
            {
                return 0;
            }

            int iFeatid = m_currentRecord.GetFid();

            using (FeatureHandle featureHandle =
                MobileCoreApi.FeatureLayer_GetOriginalFeature(m_featureLayer.NativeHandle, iFeatid))
            {
                // A zero handle means no stored original exists for this Fid, so the current
                // values are returned instead.
                if ((IntPtr)featureHandle == IntPtr.Zero)
                    return GetValues(values);

                Geometries.Geometry geometry =
                    m_featureLayer.ExtractGeometry(featureHandle);

                m_currentRecord.QueryValues((IntPtr)featureHandle, geometry, values);
            }

            // Returns the array length, not a count of filled columns, so the caller's array
            // should be sized to FieldCount.
            return values.Length;
        }

        /// <summary>
        /// Gets a value indicating whether the column contains non-existent values.
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>True if the specified column value is equivalent to System.DBNull otherwise false.</returns>
        public bool IsDBNull(int i)
        {
            return m_currentRecord.IsDBNull(i);
        }

        /// <summary>
        /// Gets the column's name at the specified column index.
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>The name of the specified column.</returns>
        public string GetName(int i)
        {
            return m_currentRecord.GetName(i);
        }

        /// <summary>
        /// Gets the number of columns in the current row. 
        /// </summary>        
        public int FieldCount
        {
            get
            {
                return m_currentRecord.FieldCount;
            }
        }

        /// <summary>
        /// Retrieves the column ordinal for the specified column name.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <returns>The zero-based column ordinal.</returns>
        public int GetOrdinal(string name)
        {
            return m_currentRecord.GetOrdinal(name);
        }

        /// <summary>
        /// Returns the System.Type information corresponding to the type of System.Object
        /// that would be returned from GetValue(Int32).
        /// </summary>
        /// <param name="i">The zero-based column ordinal.</param>
        /// <returns>The data type for the specified column ordinal.</returns>
        public Type GetFieldType(int i)
        {
            return m_currentRecord.GetFieldType(i);
        }

        /// <summary>
        /// Returns the name of the data type indicated by the specified column index.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The name of the data type.</returns>
        public string GetDataTypeName(int i)
        {
            return GetFieldType(i).Name;
        }

        /// <summary>
        /// Gets the value of the specified column as a 32-bit signed integer.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public int GetInt32(int i)
        {
            return (int)GetValue(i);
        }

        public void SetInt32(int i, int value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// This method is not supported by the <c>FeatureDataReader</c>.
        /// </summary>
        long System.Data.IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///  Gets the value of the specified column as a byte.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public byte GetByte(int i)
        {
            return (byte)GetValue(i);
        }

        public void SetByte(int i, byte value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// Gets the value of the specified column as a System.Decimal.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public decimal GetDecimal(int i)
        {
            return (decimal)GetValue(i);
        }

        public void SetDecimal(int i, decimal value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// Gets the value of the specified column as an array.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public byte[] GetBlob(int i)
        {
            return (byte[])GetValue(i);
        }

        public void SetBlob(int i, byte[] blob)
        {
            SetValue(i, blob);
        }

        /// <summary>
        ///  Gets the value of the specified column as a 64-bit signed integer.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public Int64 GetInt64(int i)
        {
            return (Int64)GetValue(i);
        }

        public void SetInt64(int i, Int64 value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// Gets the value of the specified column as a System.Double.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public double GetDouble(int i)
        {
            return (double)GetValue(i);
        }

        public void SetDouble(int i, double value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// Gets the value of the specified column as a Boolean.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public bool GetBoolean(int i)
        {
            return (bool)GetValue(i);
        }

        public void SetBoolean(int i, bool value)
        {
            SetValue(i, value);
        }

        /// <summary>
        ///  Gets the value of the specified column as a Guid.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public Guid GetGuid(int i)
        {
            // Goes to the record directly instead of through GetValue, so the closed check is not
            // applied here.
            return m_currentRecord.GetGuid(i);
        }

        public void SetGuid(int i, Guid value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// Gets the value of the specified column as a System.DateTime object.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public DateTime GetDateTime(int i)
        {
            return (DateTime)GetValue(i);
        }

        public void SetDateTime(int i, DateTime value)
        {
            SetValue(i, value);
        }

        /// <summary>
        ///  Gets the value of the specified column as a single-precision floating point number.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public float GetFloat(int i)
        {
            return (float)GetValue(i);
        }

        public void SetFloat(int i, float value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// This method is not supported by the <c>FeatureDataReader</c>. It returns null always.
        /// </summary>
        public IDataReader GetData(int i)
        {
            // Nested readers are not supported, so this always returns null.
            return null;
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        long System.Data.IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the value of the specified column as a System.String object.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public string GetString(int i)
        {
            return (string)GetValue(i);
        }

        public void SetString(int i, string value)
        {
            SetValue(i, value);
        }

        /// <summary>
        ///  Gets the value of the specified column as a Unicode character.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public char GetChar(int i)
        {
            return (char)GetValue(i);
        }

        public void SetChar(int i, char value)
        {
            SetValue(i, value);
        }

        /// <summary>
        /// Returns the value of the specified column as a 16-bit signed integer.
        /// </summary>
        /// <param name="i">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        public Int16 GetInt16(int i)
        {
            return (Int16)GetValue(i);
        }

        public void SetInt16(int i, Int16 value)
        {
            SetValue(i, value);
        }
        #endregion
    }
}
