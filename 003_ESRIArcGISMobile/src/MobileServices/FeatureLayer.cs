using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Remoting;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Text;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;
using System.Collections.ObjectModel;


namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a feature layer from a mobile data source.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable"), ToolboxItem(false)]
    public sealed class FeatureLayer : FeatureLayerBase
    {

        /// <summary>
        /// The value of NaN used in the Geodatabase for double fields.
        /// </summary>
        private static double TheCoreNan = BitConverter.ToDouble(BitConverter.GetBytes(9221120237041090561L), 0);
        private ReadOnlyColumnCollection m_columns;
        private String m_fidColumnName;
        private String m_geometryColumnName;
        private String m_displayColumnName;
        private CodedValueDomain m_subtypes;
        private Dictionary<int, Dictionary<string, IDomain>> m_domains;
        /// <summary>
        /// -2 means the value has not been fetched yet. The native core returns -1 when the field
        /// does not exist.
        /// </summary>
        private int m_gidIndex = -2;
        private int m_subtypeIndex = -2;
        private ReadOnlyCollection<LabelClass> m_labelClasses;

        /// <summary>
        /// This constructor is used by the <see cref="MobileService"/> to create ranger
        /// </summary>
        /// <param name="mobileService">The mobile services that creates the new FeatureLayer</param>
        /// <param name="nativeHandle">The native feature layer found</param>
        internal FeatureLayer(MobileService mobileService, IntPtr nativeHandle)
            : base(mobileService, nativeHandle)
        {
        }

        internal void CommitEdits(Transaction transaction)
        {
            CommitEditsTransaction commitSaveTransaction = transaction as CommitEditsTransaction;
            Geometries.Envelope changedExtent = new Envelope();
            try
            {
                if (NativeHandle == IntPtr.Zero)
                    return;

                // Deletes are sent before the fid commit, and both calls run inside one
                // transaction.
                if (commitSaveTransaction.FeaturesToDelete != null && commitSaveTransaction.FeaturesToDelete.Length > 0)
                    MobileCoreApi.FeatureLayer_RemoveFeatures(NativeHandle, commitSaveTransaction.FeaturesToDelete.Length, commitSaveTransaction.FeaturesToDelete, changedExtent);

                // The OldFids and NewFids arrays are passed as pairs and must have the same
                // length. The count comes from OldFids.
                if (commitSaveTransaction.OldFids != null && commitSaveTransaction.OldFids.Length > 0)
                    MobileCoreApi.FeatureLayer_CommitFeatures(NativeHandle, commitSaveTransaction.OldFids.Length, commitSaveTransaction.OldFids, commitSaveTransaction.NewFids);
            }
            catch (Exception ex)
            {
                transaction.Result = ex;
            }
            finally
            {
                // The transaction is completed before the change event is queued, so the waiting
                // caller is released first. The event then runs on a pool thread, not on the
                // transaction thread.
                transaction.Complete();

                // The envelope only grows when the native call reports removed features, so an
                // empty envelope means there is nothing to redraw.
                if (!changedExtent.IsEmpty)
                    ThreadPool.QueueUserWorkItem(this.OnDataChangedHelper, changedExtent);
            }
        }

        internal void UpdateFeatures(Transaction transaction)
        {
            Geometries.Envelope changedExtent = null;
            try
            {
                if (NativeHandle == IntPtr.Zero)
                    return;

                DataTableUpdateTransaction dtTransaction = transaction as DataTableUpdateTransaction;
                if (dtTransaction != null)
                {
                    FeatureDataTable fdt = dtTransaction.DataTable;
                    Geometries.Envelope dataTableExtent = new Geometries.Envelope();

                    // Rows are saved in the order new, modified, deleted. Each step widens the
                    // same envelope, which then becomes the redraw area.
                    SaveNewRows(fdt, dataTableExtent);
                    SaveModifiedRows(fdt, dataTableExtent);
                    SaveDeletedRows(fdt, dataTableExtent);

                    changedExtent = dataTableExtent;
                    return;
                }

                ModifyFeatureTransaction modifyTransaction = transaction as ModifyFeatureTransaction;
                if (modifyTransaction != null)
                {
                    // The envelope is taken before the native call, so a redraw is queued even if
                    // the call returns an error code.
                    changedExtent = modifyTransaction.Envelope;
                    TransactionErrors err = MobileCoreApi.FeatureLayer_ModifyFeatureFromDataBlock(NativeHandle, modifyTransaction.Data);
                    modifyTransaction.TransactionError = GetTransactionErrorString(err);
                    return;
                }

                AddNewFeatureTransaction addTransaction = transaction as AddNewFeatureTransaction;
                if (addTransaction != null)
                {
                    changedExtent = addTransaction.Envelope;
                    TransactionErrors err = MobileCoreApi.FeatureLayer_AddNewFeatureFromDataBlock(NativeHandle, addTransaction.Data);
                    addTransaction.TransactionError = GetTransactionErrorString(err);
                    return;
                }

                DeleteFeatureTransaction deleteTransaction = transaction as DeleteFeatureTransaction;
                if (deleteTransaction != null)
                {
                    changedExtent = deleteTransaction.Envelope;
                    TransactionErrors err = MobileCoreApi.FeatureLayer_DeleteFeature(NativeHandle, deleteTransaction.Fid);
                    deleteTransaction.TransactionError = GetTransactionErrorString(err);
                    return;
                }
            }
            catch (Exception ex)
            {
                transaction.Result = ex;
            }
            finally
            {
                transaction.Complete();

                if (changedExtent != null)
                    ThreadPool.QueueUserWorkItem(this.OnDataChangedHelper, changedExtent);
            }
        }

        internal void CancelEdits(Transaction transaction)
        {
            Envelope extent = null;
            try
            {
                if (NativeHandle == IntPtr.Zero)
                    return;

                CancelEditsTransaction cancelTransaction = transaction as CancelEditsTransaction;
                if (cancelTransaction == null)
                    return;

                int[] fids = cancelTransaction.Fids;
                if (fids == null)
                    return;
                int fidCount = fids.Length;
                if (fidCount == 0)
                    return;

                // The buffer holds the fid count followed by each fid as a four-byte int. For
                // example, three fids take 4 + 3 * 4 = 16 bytes.
                MemoryStream data = new MemoryStream();
                using (BinaryWriter bw = new BinaryWriter(data, Encoding.Unicode))
                {
                    bw.Write(fidCount);
                    foreach (int fid in fids)
                        bw.Write(fid);
                }
                MobileCoreApi.FeatureLayer_CancelFeatureUpdates(NativeHandle, data.ToArray());
                // The whole layer extent is reported because the shapes of the cancelled features
                // are not read here.
                extent = GetExtent();
            }
            catch (Exception ex)
            {
                transaction.Result = ex;
            }
            finally
            {
                transaction.Complete();

                if (extent != null)
                    ThreadPool.QueueUserWorkItem(this.OnDataChangedHelper, extent);

            }
        }

        internal void CancelAllEdits(Transaction transaction)
        {
            try
            {
                if (NativeHandle == IntPtr.Zero)
                    return;
                MobileCoreApi.FeatureLayer_CancelAllUpdates(NativeHandle);
            }
            catch (Exception ex)
            {
                transaction.Result = ex;
            }
            finally
            {
                // The listener is notified even when the cancel failed, using the layer's whole
                // extent.
                transaction.Complete();
                ThreadPool.QueueUserWorkItem(this.OnDataChangedHelper, GetExtent());
            }
        }

        internal static void WriteDBValue(BinaryWriter bw, object value, Type columnType)
        {

            // Null is written as a sentinel value for each type, because the block has no separate
            // null flag. Number types use their maximum value, and dates and doubles use the
            // core's NaN pattern.
            if (value == DBNull.Value || value == null)
            {
                if (columnType == typeof(Int16))
                {
                    value = short.MaxValue; //Short represent null
                }
                else if (columnType == typeof(Int32))
                {
                    value = int.MaxValue; //Int represent null
                }
                else if (columnType == typeof(Single))
                {
                    value = float.MaxValue;
                }
                else if (columnType == typeof(DateTime))
                {
                    // Dates travel as OLE automation doubles, so a null date uses the same NaN
                    // sentinel as a double.
                    value = TheCoreNan;
                }
                else if (columnType == typeof(Double))
                {
                    value = TheCoreNan;
                }
                else if (columnType == typeof(string))
                {
                    value = string.Empty;
                }
                else if (columnType == typeof(Guid))
                {
                    // Guid and GlobalId values travel as strings, so null becomes an empty string
                    // like a string column.
                    value = string.Empty;
                }
                else if (columnType == typeof(GlobalId))
                {
                    value = string.Empty;
                }
                else if (columnType == typeof(byte[]))
                {
                    value = new byte[0];
                }
                else if (columnType == typeof(Bitmap))
                {
                    value = new byte[0];
                }
            }
            else
            {
                // Non-null values are converted to the form the block stores: dates to OLE
                // automation doubles, and Guid and GlobalId to upper-case braced strings.
                if (columnType == typeof(DateTime))
                    value = ((DateTime)value).ToOADate();
                if (columnType == typeof(Guid))
                    value = ((Guid)value).ToString("B").ToUpper(); //To format the value as {77443514-57FF-4143-A1A6-B5CF5F2AA888}
                if (columnType == typeof(GlobalId))
                    value = ((GlobalId)value).ToString("B").ToUpper(); //To format the value as {77443514-57FF-4143-A1A6-B5CF5F2AA888}
            }
            // The value's runtime type, after any substitution above, picks the encoding. A value
            // whose type is not listed here adds no bytes.
            Type valueType = value.GetType();
            if (valueType == typeof(Int16))
                bw.Write((Int16)value);
            else if (valueType == typeof(Int32))
                bw.Write((Int32)value);
            else if (valueType == typeof(Single))
                bw.Write((Single)value);
            else if (valueType == typeof(Double))
                bw.Write((Double)value);
            else if (valueType == typeof(string))
                bw.Write((string)value);
            else if (valueType == typeof(byte[]))
            {
                byte[] blob = (byte[])value;
                int blobCount = blob.Length;

                // Blobs are written as an unsigned length followed by the raw bytes. An empty blob
                // writes only a zero length.
                bw.Write((uint)blobCount);
                bw.Write(blob, 0, blobCount);
            }
            else if (valueType == typeof(Bitmap))
            {
                Bitmap bmp = (Bitmap)value;
                MemoryStream msBmp = new MemoryStream();
                // Bitmaps are re-encoded as JPEG before being stored as a blob, so the stored
                // image is the JPEG form rather than the original pixels.
                bmp.Save(msBmp, ImageFormat.Jpeg);

                byte[] blob = msBmp.ToArray();
                int blobCount = blob.Length;

                bw.Write((uint)blobCount);
                bw.Write(blob, 0, blobCount);
            }
        }

        private void WriteDataRow(BinaryWriter bw, DataRow row, int fid, Geometries.Geometry g, int geometryIndex)
        {
            // Each block starts with a four-byte size slot, then the fid, the compressed geometry
            // and one value per non-geometry column. The slot is filled in once the block has been
            // written.
            long startPosition = bw.BaseStream.Position;
            bw.Write(0); //Reserved for the size of the data block
            bw.Write(fid);
            this.PrecisionSystem.WriteCompressedBinary(bw, g);

            DataColumnCollection rowColumns = row.Table.Columns;
            // Values go in the layer's column order, not the table's order, so a table with
            // reordered columns still produces the layout the native layer expects.
            foreach (DataColumn column in Columns)
            {
                int rowColumnIndex = rowColumns.IndexOf(column.ColumnName);
                // The geometry was already written in compressed form after the fid, so its column
                // is skipped here.
                if (rowColumnIndex != geometryIndex)
                    WriteDBValue(bw, row[rowColumnIndex], column.DataType);
            }

            // The size counts the slot itself. For example, a 4-byte fid, a 20-byte geometry and
            // 10 bytes of values give 4 + 4 + 20 + 10 = 38.
            long endPosition = bw.BaseStream.Position;
            // Seek back to write the real size, then return to the end so the stream position
            // stays after the whole block.
            bw.BaseStream.Seek(startPosition, SeekOrigin.Begin);
            bw.Write((int)(endPosition - startPosition));
            bw.BaseStream.Seek(endPosition, SeekOrigin.Begin);
        }

        /// <summary>
        /// Gets the domains of the Featurelayer
        /// </summary>
        /// <returns>
        /// The CodedValueDomain that represents the subtypes on the FeatureLayer
        /// </returns>
        public CodedValueDomain GetSubtypes()
        {
            if (m_subtypes == null && SubtypeColumnIndex >= 0)
            {
                m_subtypes = new CodedValueDomain(Name + "_Subtypes");
                m_subtypes.InitializeAsSubtype(this, SubtypeColumnIndex);
            }
            return m_subtypes;
        }


        /// <summary>
        /// Gets the domain for the specified column
        /// and value (using subtype)
        /// </summary>
        /// <param name="value">
        /// The value of the feature to get it's domain (to get the subtype specific domain).
        /// </param>
        /// <param name="columnName">
        /// The column name to get the domain.
        /// </param>
        /// <returns>
        /// the IDomain found, or null if the value is DBNull.Value
        /// </returns>
        public IDomain GetDomain(object value, string columnName)
        {
            if (value == DBNull.Value)
                return null;

            // Any numeric subtype value is converted to int. A value that cannot be converted
            // throws.
            int subtypeCode = Convert.ToInt32(value);

            return GetDomain(subtypeCode, columnName);
        }


        /// <summary>
        /// Gets the domain for the specified column
        /// and subtype code.
        /// </summary>
        /// <param name="subtypeCode">
        /// The subtype code used to find domain for the column.
        /// If there is no subtype in the FeatureLayer the subtype
        /// value is ignored.
        /// </param>
        /// <param name="columnName">
        /// The column name to get the domain.
        /// </param>
        /// <returns>
        /// the IDomain found or null if the columnname is not found or no domain has been defined
        /// </returns>
        public IDomain GetDomain(int subtypeCode, string columnName)
        {
            // The Geometry column never have domains
            if (columnName.ToUpper() == this.GeometryColumnName.ToUpper())
                return null;

            int key;
            Dictionary<string, IDomain> dicDomains = null;

            IList<DataColumn> columns = Columns;

            // The first call builds a cache of domains for every subtype at once. Later calls only
            // look up values. A layer without subtypes uses key 0, and the do/while runs once.
            if (m_domains == null)
            {
                //Nothing has been accessed, create a cache of values
                m_domains = new Dictionary<int, Dictionary<string, IDomain>>();
                // GetSubtypes returns null when the layer has no subtype column, and that choice
                // decides the loop's key.
                DataTable subtypeTable = GetSubtypes();
                int subtypeRowIndex = 0;
                do
                {
                    if (subtypeTable == null)
                        key = 0;
                    else
                        key = Convert.ToInt32(subtypeTable.Rows[subtypeRowIndex][0]);

                    //New dictionary for a new subtypeCode
                    dicDomains = new Dictionary<string, IDomain>();

                    for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                    {
                        if (columnIndex == GeometryColumnIndex)
                            continue;
                        // The native layer has no domain for this column and subtype when it
                        // returns a zero handle, so the column is skipped.
                        IntPtr domainHandle = MobileCoreApi.FeatureLayer_GetDomain(NativeHandle, columnIndex, key);
                        if (domainHandle == IntPtr.Zero)
                            continue;

                        // Column names are stored in upper case so lookups ignore case.
                        string dcName = columns[columnIndex].ColumnName.ToUpper();
                        NativeFieldType fieldType = MobileCoreApi.FeatureLayer_GetFieldType(NativeHandle, columnIndex);
                        DomainType domainType = MobileCoreApi.Domain_GetType(domainHandle);
                        string nativeDomainName = MobileCoreApi.Domain_GetName(domainHandle);
                        switch (domainType)
                        {
                            case DomainType.CodedDomain:
                                CodedValueDomain cvDomain = new CodedValueDomain(nativeDomainName);
                                cvDomain.InitializeAsDomain(fieldType, domainHandle);
                                dicDomains.Add(dcName, cvDomain);
                                break;
                            case DomainType.RangeDomain:
                                RangeValueDomain rvDomain = new RangeValueDomain(nativeDomainName);
                                rvDomain.Initialize(fieldType, domainHandle);
                                dicDomains.Add(dcName, rvDomain);
                                break;
                        }
                    }

                    // Only subtypes with at least one domain get an entry, so a missing key means
                    // no domains rather than an unknown subtype.
                    if (dicDomains.Count > 0)
                        m_domains.Add(key, dicDomains);
                    if (subtypeTable == null)
                        break; //No subtypes
                } while (++subtypeRowIndex < subtypeTable.Rows.Count);

            }

            //Find the active dictionary
            key = 0;  //The dictionary for no subtype
            // Without a subtype column the given code is ignored and the shared entry under key 0
            // is used.
            if (this.SubtypeColumnIndex >= 0)
                key = subtypeCode; //This is the subtype passed in that is used

            IDomain domain;
            if (m_domains.TryGetValue(key, out dicDomains) && dicDomains.TryGetValue(columnName.ToUpper(), out domain))
                return domain;

            return null; //No domain was found
        }

        /// <summary>
        /// A null array counts as zero rows.
        /// </summary>
        private static int CountUpdatedRows(DataRow[] updatedRows)
        {
            int createCount = 0;
            if (updatedRows == null)
                return createCount;
            for (int index = 0, length = updatedRows.Length; index < length; index++)
            {
                if (updatedRows[index].HasErrors == true)
                    continue;
                createCount++;
            }
            return createCount;
        }

        /// <summary>
        /// Commits the edits of the given FeatureDataTable to the underlying MobileService. 
        /// It is recommended to use fill or load method of the FeatureDataTable to either
        /// populate it from the MobileService (using fill), or populate it with the result 
        /// set of a query using <see cref="IFeatureLayer.GetDataTable(ESRI.ArcGIS.Mobile.MobileServices.QueryFilter)">GetDataTable</see> method.
        /// </summary>
        /// <param name="featureDataTable">The FeatureDataTable that is updated.</param>
        /// <returns>Returns the number of rows updated or inserted.</returns>
        /// <remarks>
        /// New rows can only be added if the <see cref="IFeatureLayer.AllowNew">AllowNew</see> 
        /// property returns a value of <b>true</b>, and no error is trapped in the new row.
        /// If new rows have been added, but <b>AllowNew</b> property returns <b>false</b> then an 
        /// InvalidOperationException is thrown. See also the <see cref="FeatureLayerDataTable.NewRow">NewRow</see> method.
        /// Exceptions thrown by this method are trapped by the caller.
        /// </remarks>
        public int SaveEdits(FeatureDataTable featureDataTable)
        {
            if (!this.MobileService.IsOpen)
                return 0;

            if (featureDataTable == null)
                return 0;

            // 1. Verify the correctness of the FeatureLayerDataTable, against the current instance.
            if (featureDataTable.FeatureLayer != this)
                throw new ArgumentException(Resources.ArgumentException_FeatureLayerDataTableMismatch);

            //2. Extract the modified rows
            DataRow[] rows = featureDataTable.Select(null, null, DataViewRowState.Added);
            // Rows that already carry errors are not counted, because the save steps skip them as
            // well.
            int createCount = CountUpdatedRows(rows);
            int pendingCount = rows == null ? 0 : rows.Length;

            // New rows need AllowNew. Changes and deletes need AllowModify, checked below. This is
            // checked before anything is written, so a refused save changes nothing.
            if (!this.AllowNew && createCount > 0)
                throw new InvalidOperationException(Resources.InvalidOperationException_FeatureLayerNonEditable);

            rows = featureDataTable.Select(null, null, DataViewRowState.ModifiedCurrent);
            int updateCount = CountUpdatedRows(rows);
            pendingCount += rows == null ? 0 : rows.Length;

            rows = featureDataTable.Select(null, null, DataViewRowState.Deleted);
            int deleteCount = CountUpdatedRows(rows);
            pendingCount += rows == null ? 0 : rows.Length;

            if (!this.AllowModify && updateCount + deleteCount > 0)
                throw new InvalidOperationException(Resources.InvalidOperationException_FeatureLayerNonEditable);

            int actionsCount = createCount + updateCount + deleteCount;
            if (actionsCount == 0)
                return 0;


            // 3. Process the Add and Update rows 
            //    The FeatureDataTable is same as FeatureLayer, but client FeatureLayerDataTable is derived as a result of a query that constrains the columns to be less than or equal to FeatureLayer.
            if (createCount + updateCount > 0 && !ValidateFeatureDataTableSchema(featureDataTable))
                throw new InvalidOperationException(Resources.InvalidOperationException_InvalidFeatureDataTableEditStructure);


            DataTableUpdateTransaction transaction = new DataTableUpdateTransaction(featureDataTable);
            this.TransactionManager.ExecuteTransaction(this.UpdateFeatures, transaction);

            // return the number of the actual errors in the transaction 
            int updateErrors = 0;

            // After the save, any row still pending in any state either failed or was skipped. For
            // example, 5 actions with 1 row left pending returns 4.
            rows = featureDataTable.Select(null, null, DataViewRowState.Added);
            if (rows != null)
                updateErrors += rows.Length;

            rows = featureDataTable.Select(null, null, DataViewRowState.ModifiedCurrent);
            if (rows != null)
                updateErrors += rows.Length;

            rows = featureDataTable.Select(null, null, DataViewRowState.Deleted);
            if (rows != null)
                updateErrors += rows.Length;

            return pendingCount - updateErrors;
        }

        private static string GetTransactionErrorString(TransactionErrors transactionErrorCode)
        {
            TransactionErrors err = transactionErrorCode;
            switch (err)
            {
                case TransactionErrors.WrittingError:
                    return "Cannot persist the updated row";
                case TransactionErrors.NewFeatureAlreadyExists:
                    return "Feature already exists";
                case TransactionErrors.InvalidFIDForNewFeature:
                    return "Invalid Fid";
                case TransactionErrors.FeatureIsDeleted:
                    return "Feature is deleted";
                case TransactionErrors.InvalidDataStructure:
                    return "Invalid feature";
                default:
                    return string.Empty;
            }
        }

        private static bool ValidateFeatureDataTableSchema(FeatureDataTable featureDataTable)
        {
            IList<DataColumn> columns = featureDataTable.FeatureLayer.Columns;
            DataColumnCollection dataColumns = featureDataTable.Columns;
            foreach (DataColumn dataColumn in columns)
                if (!dataColumns.Contains(dataColumn.ColumnName))
                    return false;
            return true;
        }

        private void SaveNewRows(FeatureDataTable featureDataTable, Envelope changedEnvelope)
        {
            DataRow[] rows = featureDataTable.Select(null, null, DataViewRowState.Added);
            if (rows == null || rows.Length == 0)
                return;

            if (!ValidateFeatureDataTableSchema(featureDataTable))
            {
                foreach (DataRow row in rows)
                    row.RowError = "Invalid schema, for new or modified rows all the feature layer columns must exist in the FeatureLayerDataTable";
                return;
            }

            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms, Encoding.Unicode))
            {
                foreach (DataRow dataRow in rows)
                {
                    // Rows already flagged with an error are left untouched and are not sent.
                    if (dataRow.HasErrors == true)
                        continue;

                    //Reset the BinaryWriter and Stream 
                    bw.Seek(0, SeekOrigin.Begin);
                    ms.SetLength(0);

                    // The fid cast requires the column to hold a non-null int.
                    int fid = (int)dataRow[featureDataTable.FidColumnIndex];
                    // New features must carry a negative provisional fid. The layer's own
                    // generator hands these out; zero and positive values belong to stored
                    // features.
                    if (fid >= 0)
                    {
                        dataRow.RowError = "The fid value is invalid for a new feature, must be smaller than zero";
                        continue;
                    }

                    Geometries.Geometry g = dataRow[featureDataTable.GeometryColumnIndex] as Geometries.Geometry;
                    if (g == null)
                    {
                        dataRow.RowError = "The geometry is null or empty or invalid.";
                        continue;
                    }
                    if (!g.Validate())
                    {
                        dataRow.RowError = "The geometry is not valid (check number of coordinates or polygon structures).";
                        continue;
                    }
                    if (g.GeometryType != GeometryType)
                    {
                        dataRow.RowError = "The geometry is not equal to the FeatureLayer GeometryType";
                        continue;
                    }

                    // The envelope is widened before the native call, so a row that the core
                    // rejects still adds its extent to the redraw area.
                    changedEnvelope.Union(g.GetExtent());

                    WriteDataRow(bw, dataRow, fid, g, featureDataTable.GeometryColumnIndex);

                    TransactionErrors err = MobileCoreApi.FeatureLayer_AddNewFeatureFromDataBlock(NativeHandle, ms.ToArray());
                    // Only rows that succeed are accepted. A failed row keeps its pending state
                    // and its RowError, so SaveEdits counts it as a failure and later saves skip
                    // it.
                    dataRow.RowError = GetTransactionErrorString(err);
                    if (string.IsNullOrEmpty(dataRow.RowError))
                        dataRow.AcceptChanges();
                }
            }

            return;
        }

        private void SaveModifiedRows(FeatureDataTable featureDataTable, Envelope changedEnvelope)
        {
            DataRow[] rows = featureDataTable.Select(null, null, DataViewRowState.ModifiedCurrent);
            if (rows == null || rows.Length == 0)
                return;

            if (!ValidateFeatureDataTableSchema(featureDataTable))
            {
                foreach (DataRow row in rows)
                    row.RowError = "Invalid schema, for new or modified rows all the feature layer columns must exist in the FeatureLayerDataTable";
                return;
            }

            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms, Encoding.Unicode))
            {
                foreach (DataRow dataRow in rows)
                {
                    if (dataRow.HasErrors == true)
                        continue;

                    //Reset the BinaryWriter and Stream 
                    bw.Seek(0, SeekOrigin.Begin);
                    ms.SetLength(0);

                    int fid = (int)dataRow[featureDataTable.FidColumnIndex];

                    Geometries.Geometry g = dataRow[featureDataTable.GeometryColumnIndex] as Geometries.Geometry;
                    if (g == null)
                    {
                        dataRow.RowError = "The geometry is null or empty or invalid.";
                        continue;
                    }
                    if (!g.Validate())
                    {
                        dataRow.RowError = "The geometry is not valid (check number of coordinates or polygon structures).";
                        continue;
                    }
                    if (g.GeometryType != GeometryType)
                    {
                        dataRow.RowError = "The geometry is not equal to the FeatureLayer GeometryType";
                        continue;
                    }


                    changedEnvelope.Union(g.GetExtent());

                    WriteDataRow(bw, dataRow, fid, g, featureDataTable.GeometryColumnIndex);

                    TransactionErrors err = MobileCoreApi.FeatureLayer_ModifyFeatureFromDataBlock(NativeHandle, ms.ToArray());
                    dataRow.RowError = GetTransactionErrorString(err);
                    if (string.IsNullOrEmpty(dataRow.RowError))
                        dataRow.AcceptChanges();

                }
            }
        }

        private void SaveDeletedRows(FeatureDataTable featureDataTable, Envelope changedEnvelope)
        {
            DataRow[] rows = featureDataTable.Select(null, null, DataViewRowState.Deleted);
            if (rows == null || rows.Length == 0)
                return;

            foreach (DataRow dataRow in rows)
            {
                if (dataRow.HasErrors)
                    continue;

                //Need to get the original row in case that the user inserted the id value manually.
                int fid = (int)dataRow[featureDataTable.FidColumnIndex, DataRowVersion.Original];
                Geometries.Geometry originalGeometry = dataRow[featureDataTable.GeometryColumnIndex, DataRowVersion.Original] as Geometries.Geometry;
                if (originalGeometry == null || originalGeometry.GeometryType != this.GeometryType)
                {
                    dataRow.RowError = "The geometry is not equal to the FeatureLayer GeometryType";
                    continue;
                }

                changedEnvelope.Union(originalGeometry.GetExtent());
                TransactionErrors err = MobileCoreApi.FeatureLayer_DeleteFeature(NativeHandle, fid);

                dataRow.RowError = GetTransactionErrorString(err);
                // Accepting a deleted row removes it from the table.
                if (string.IsNullOrEmpty(dataRow.RowError))
                    dataRow.AcceptChanges();
            }
        }

        /// <summary>
        /// Allows the user to cancel edits to individual features. 
        /// This method is useful to cancel new, update, and delete operations before SaveEdits is called.
        /// </summary>
        /// <param name="fids">The object IDs of the features whose updates are to be discarded.</param>
        public void CancelEdits(params int[] fids)
        {
            if (!MobileService.IsOpen)
                return;

            // A null or empty list does nothing and no transaction is started.
            if (fids == null || fids.Length == 0)
                return;



            CancelEditsTransaction transaction = new CancelEditsTransaction(fids);
            TransactionManager.ExecuteTransaction(this.CancelEdits, transaction);

        }

        /// <summary>
        /// Allows the user to cancel edits to individual features. 
        /// This method is useful to cancel new, update, and delete operations before SaveEdits is called.
        /// </summary>
        /// <param name="featureDataTable">The DataTable that contains edits that need to be cancel. Only the object ID column are used in this method,
        /// the rest of the columns can be empty or contain null values.</param>
        public void CancelEdits(FeatureDataTable featureDataTable)
        {
            // A null table is ignored before the service is checked, so it never throws.
            if (featureDataTable == null) return;
            if (!MobileService.IsOpen)
                return;

            if (featureDataTable.FeatureLayer != this)
                throw new ArgumentException(Resources.ArgumentException_FeatureLayerDataTableMismatch, "featureDataTable");

            int fidCol = featureDataTable.FidColumnIndex;
            if (fidCol < 0)
                throw new ArgumentException(Resources.ArgumentException_MissingFIDColumn, "featureDataTable");

            //Extract all FIDs
            int rowCount = featureDataTable.Rows.Count;
            if (rowCount == 0)
                return;

            int[] fids = new int[rowCount];
            int rowIndex = 0;
            foreach (DataRow dataRow in featureDataTable.Rows)
            {
                // Every row's fid is sent, whatever the row's state. The cast requires a non-null
                // int in each row.
                fids[rowIndex] = (int)dataRow[fidCol, dataRow.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default];
                rowIndex++;
            }

            CancelEditsTransaction transaction = new CancelEditsTransaction(fids);
            TransactionManager.ExecuteTransaction(this.CancelEdits, transaction);
        }

        /// <summary>
        /// Allows the user to cancel all the edits to all the features. 
        /// This method is useful to cancel new, update, and delete operations before SaveEdits is called.
        /// </summary>
        /// <remarks>
        /// This method should not be used in multi editing applications because it
        /// would rollback the edits made by other users.
        /// </remarks>
        public void CancelAllEdits()
        {
            Transaction transaction = new Transaction();
            TransactionManager.ExecuteTransaction(CancelAllEdits, transaction);
        }

        /// <summary>
        /// Computes a new FID value for the feature layer.
        /// </summary>
        /// <returns>The FID value (always smaller than zero)</returns>
        internal int GetNewFID()
        {
            int fid;
            // The lock makes calls for new ids on the same layer run one at a time.
            lock (this)
            {
                fid = MobileCoreApi.FeatureLayer_GetNewFeatureID(NativeHandle);
            }
            return fid;
        }

        internal GlobalId GetNewGlobalId()
        {
            GlobalId globalId;
            lock (this)
            {
                globalId = GlobalId.NewGlobalId();
            }
            return globalId;
        }

        internal static Type FromNativeType(NativeFieldType fieldType)
        {
            switch (fieldType)
            {
                case NativeFieldType.Int16: return typeof(Int16);
                case NativeFieldType.Int32: return typeof(Int32);
                case NativeFieldType.Single: return typeof(Single);
                case NativeFieldType.Double: return typeof(Double);
                case NativeFieldType.Date: return typeof(DateTime);
                case NativeFieldType.String: return typeof(String);
                case NativeFieldType.Guid: return typeof(Guid);
                case NativeFieldType.GlobalID: return typeof(GlobalId);
                case NativeFieldType.Geometry: return typeof(Geometry);
                case NativeFieldType.Blob: return typeof(byte[]);
                case NativeFieldType.Raster: return typeof(Bitmap);
                case NativeFieldType.Oid: return typeof(Int32);
                default: return null;
            }
        }

        internal static NativeFieldType ToNativeType(Type type)
        {
            if (type == typeof(Int16)) return NativeFieldType.Int16;
            if (type == typeof(Int32)) return NativeFieldType.Int32;
            if (type == typeof(Single)) return NativeFieldType.Single;
            if (type == typeof(Double)) return NativeFieldType.Double;
            if (type == typeof(DateTime)) return NativeFieldType.Date;
            if (type == typeof(String)) return NativeFieldType.String;
            if (type == typeof(Guid)) return NativeFieldType.Guid;
            if (type == typeof(GlobalId)) return NativeFieldType.GlobalID;
            if (type == typeof(Geometry)) return NativeFieldType.Geometry;
            if (type == typeof(byte[])) return NativeFieldType.Blob;
            if (type == typeof(Bitmap)) return NativeFieldType.Raster;
            return NativeFieldType.Invalid;
        }

        internal List<DataColumn> CreateColumnList(bool includeGeometry)
        {
            int fieldCount = MobileCoreApi.FeatureLayer_GetFieldCount(NativeHandle);

            // One extra slot is reserved for the geometry column that is added after the native
            // fields.
            int columnCount = includeGeometry ? fieldCount + 1 : fieldCount;
            List<DataColumn> list = new List<DataColumn>(columnCount);

            object defaultSubtypeValue = this.DefaultSubtypeValue;

            for (int index = 0; index < fieldCount; index++)
            {
                string name = MobileCoreApi.FeatureLayer_GetFieldName(NativeHandle, index);
                NativeFieldType fieldType = MobileCoreApi.FeatureLayer_GetFieldType(NativeHandle, index);
                DataColumn column = new DataColumn(name, FromNativeType(fieldType));
                column.Caption = MobileCoreApi.FeatureLayer_GetFieldAliasName(NativeHandle, index);
                if (fieldType == NativeFieldType.String)
                    column.MaxLength = MobileCoreApi.FeatureLayer_GetFieldMaxLength(NativeHandle, index);

                column.AllowDBNull = MobileCoreApi.FeatureLayer_GetIsFieldNullable(NativeHandle, index);
                column.ReadOnly = !MobileCoreApi.FeatureLayer_GetIsFieldEditable(NativeHandle, index);
                // Without subtypes each column takes its native default for the default subtype.
                // With subtypes only the subtype column gets a default, because the other defaults
                // depend on the chosen subtype.
                if (this.SubtypeColumnIndex < 0)
                    column.DefaultValue = MobileCoreApi.FeatureLayer_GetFieldDefaultValue(NativeHandle, index, Convert.ToInt32(defaultSubtypeValue));
                else if (index == this.SubtypeColumnIndex)
                    column.DefaultValue = defaultSubtypeValue;

                list.Add(column);
            }

            if (includeGeometry)
            {
                // Geometry is always appended last. FidColumnIndex and GeometryColumnIndex rely on
                // this position.
                DataColumn column = new DataColumn(GeometryColumnName, typeof(Geometry));
                list.Add(column);
                if (!GeometryEditable)
                    column.ReadOnly = true;
            }

            return list;
        }

        /// <summary>
        /// Gets the default value for the specified column
        /// and subtypeCode.
        /// </summary>
        /// <param name="subtypeCode">
        /// The subtype code used to find domain for the column.
        /// If there is no subtype in the FeatureLayer the subtype
        /// value is ignored.
        /// </param>
        /// <param name="columnIndex">
        /// The index of a column.
        /// </param>
        /// <returns>
        /// The default value of the specified column and subtype.
        /// </returns>
        /// <remarks>
        ///	If fld does not define a default value, null is returned.
        /// If the field is NOT defined as editable in ArcMap the value is null.
        /// If the FieldName is the Geometry field (always last) the value is null.
        /// If the FieldName is the Fid (ObjectId) field the value is null.
        /// If the SubtypeValue is used an not valid value for Subtype, the column has not default value (is is null).
        /// </remarks> 
        public object GetDefaultValue(int subtypeCode, int columnIndex)
        {
            // A column name that is not found comes through as -1 and is rejected here.
            if (columnIndex < 0 || columnIndex >= this.Columns.Count)
                throw new ArgumentOutOfRangeException("columnIndex");

            if (columnIndex == GeometryColumnIndex)
                return DBNull.Value;  //The geometry does not have a default value

            if (columnIndex == FidColumnIndex)
                return DBNull.Value;  //The FID column does not have a default value

            // Without subtypes the code is ignored and the defaults for subtype 0 are returned.
            if (SubtypeColumnIndex < 0)
                return MobileCoreApi.FeatureLayer_GetFieldDefaultValue(NativeHandle, columnIndex, 0);

            // An invalid subtype has no defaults, so null is returned instead of asking the core.
            if (!string.IsNullOrEmpty(ValidateSubtype(subtypeCode)))
                return DBNull.Value; //Invalid Subtype value ==> return the null value

            return MobileCoreApi.FeatureLayer_GetFieldDefaultValue(NativeHandle, columnIndex, subtypeCode);
        }

        /// <summary>
        /// Gets the default value for the specified column
        /// and subtypeCode.
        /// </summary>
        /// <param name="subtypeCode">
        /// The subtype code used to find domain for the column.
        /// If there is no subtype in the FeatureLayer the subtype
        /// value is ignored.
        /// </param>
        /// <param name="columnName">
        /// The column name to get the domain.
        /// If there is no subtype in the FeatureLayer the subtype
        /// value is ignored.
        /// </param>
        /// <returns>
        /// The default value of the specified column and subtype.
        /// </returns>
        /// <remarks>
        ///	If fld does not define a default value, null is returned.
        /// If the field is NOT defined as editable in ArcMap the value is null.
        /// If the FieldName is the Geometry field (always last) the value is null.
        /// If the FieldName is the Fid (ObjectId) field the value is null.
        /// If the SubtypeValue is used an not valid value for Subtype, the column has not default value (is is null).
        /// </remarks> 
        public object GetDefaultValue(int subtypeCode, string columnName)
        {
            int columnIndex = -1;
            for (int index = 0, length = this.Columns.Count; index < length; index++)
            {
                if (String.Compare(Columns[index].ColumnName, columnName, true) == 0)
                {
                    columnIndex = index;
                    break;
                }
            }
            return GetDefaultValue(subtypeCode, columnIndex);
        }

        /// <summary>
        /// Gets the default subtype value when new features are created.
        /// </summary>
        public object DefaultSubtypeValue
        {
            get
            {
                if (SubtypeColumnIndex < 0)
                    return 0;

                // A subtype field with no default falls back to 0, the same as a layer without
                // subtypes.
                object value = MobileCoreApi.FeatureLayer_GetFieldDefaultValue(NativeHandle, SubtypeColumnIndex, 0);
                if (value == DBNull.Value)
                    value = 0;
                return value;
            }
        }

        /// <summary>
        /// Gets whether the labels are set to draw duplicate (only valid if <see cref="MobileService.LabelingEngine"/> is <see cref="LabelingEngine.Desktop"/>).
        /// </summary>
        public bool AllowDuplicateLabels
        {
            get { return MobileCoreApi.FeatureLayer_GetAllowDuplicateLabels(NativeHandle); }
            set { MobileCoreApi.FeatureLayer_SetAllowDuplicateLabels(NativeHandle, value); }
        }

        /// <summary>
        /// Gets the columns collection. 
        /// </summary>
        /// <value></value>
        /// <remarks>
        /// <para>
        /// The columns order is made in the same order as stored in the Geodatabase (or ArcMapDocument), plus the
        /// geometry as an additional column
        /// </para>
        /// </remarks>
        public ReadOnlyColumnCollection Columns
        {
            get
            {
                if (m_columns == null)
                    m_columns = new ReadOnlyColumnCollection(CreateColumnList(true));
                return m_columns;
            }
        }

        /// <summary>
        /// Executes a query agains the current FeatureClass.
        /// and get only the EditState.Current.
        /// </summary>
        /// <param name="filter">
        /// The filter to be used when searching for features.
        /// If the fitler is null then all features are returned.
        /// </param>
        /// <param name="columns">Which columns to show</param>
        /// <returns>
        /// FeatureDataReader If the FeatureSpace is null, the proper row is assigned to the current row
        /// of the FeatureDataReader.
        /// </returns>
        public FeatureDataReader GetDataReader(QueryFilter filter, params string[] columns)
        {
            return this.GetDataReader(filter, EditState.Current, columns);
        }

        /// <summary>
        /// Executes a query against the current FeatureClass.
        /// </summary>
        /// <param name="filter">
        /// The filter to be used when searching for features.
        /// If the filter is null then all features are returned.
        /// </param>
        /// <param name="statusFilter">Filter for EditState of the feature</param>
        /// <param name="columns">
        /// Which columns to show. If null then all columns are returned.
        /// </param>
        /// <returns>
        /// A FeatureDataReader for the specified FeatureClass.
        /// </returns>
        public FeatureDataReader GetDataReader(QueryFilter filter, EditState statusFilter, params string[] columns)
        {
            FeatureDataReader fr = null;

            // NotDefined is not a state that can be queried, so it is rejected before any reader
            // is opened.
            if (statusFilter == EditState.NotDefined)
                throw new ArgumentOutOfRangeException("statusFilter");

            try
            {
                //ensure the subset columns exist, and set the first column and column count
                List<string> workColumns;
                if (columns == null || columns.Length == 0)
                {
                    workColumns = new List<string>();
                    foreach (DataColumn dc in this.Columns)
                        workColumns.Add(dc.ColumnName);
                }
                else
                {
                    workColumns = new List<string>(columns);
                }

                // The fid is always read, even when not asked for, because edits and cancels find
                // rows by fid.
                if (!workColumns.Contains(this.FidColumnName))
                    workColumns.Add(this.FidColumnName);

                fr = new FeatureDataReader(this, filter, statusFilter, workColumns);
            }
            catch (Exception)
            {
                if (fr != null)
                    fr.Dispose();
                fr = null;
                throw;
            }
            return fr;
        }

        /// <summary>
        /// Gets the row count
        /// </summary>
        /// <param name="filter">
        /// The filter to be used when searching for features.
        /// If the fitler is null then all features are returned.
        /// </param>
        /// <returns>
        /// The count of rows in the resultset.
        /// </returns>
        /// <remarks>
        /// This method opens a reader on the current EditState, iterates it and closes it. 
        /// Using this method is equivalent to the following code:
        /// <code>
        /// int count = 0;
        /// FeatureDataReader rr = GetDataReader(filter,EditState.Current);
        /// while (rr.Read()) count++;
        /// rr.Close();
        /// </code>
        /// Note that the FeatureDataReader only iterate the primary key column
        /// </remarks>
        public int GetFeatureCount(QueryFilter filter)
        {
            int columnCount = 0;
            // Only the fid is read, to keep counting cheap. Each Read is one feature.
            using (FeatureDataReader dr = GetDataReader(filter, new string[]{ this.FidColumnName }))
            {
                while (dr.Read())
                    columnCount = columnCount + 1;
            }
            return columnCount;
        }

        /// <summary>
        /// Gets the number of deleted, modified and added features in this feature layer.
        /// </summary>
        /// <returns>the edit count.</returns>
        public int GetEditsCount()
        {
            // A layer that cannot be edited always reports zero edits, without asking the core.
            if (!Editable)
                return 0;

            int count = 0;
            count += GetFeatureCount(EditState.Deleted);
            count += GetFeatureCount(EditState.Modified);
            count += GetFeatureCount(EditState.Added);
            return count;
        }

        /// <summary>
        /// Method overridden from the <see cref="IDataset"/>
        /// </summary>
        public override bool HasEdits
        {
            get
            {
                return MobileCoreApi.FeatureLayer_HasEdits(NativeHandle);
            }
        }

        /// <summary>
        /// Gets whether the feature layer has subtypes.
        /// </summary>
        /// <returns>
        /// True if the FeatureLayer has subtypes.
        /// </returns>
        public bool HasSubtypes
        {
            get
            {
                return SubtypeColumnIndex >= 0;
            }
        }

        /// <summary>
        /// Gets the column index for the subtype column (used in HasSubtypes, returns -1 if the
        /// FeatureLayer does not have SubtypeFields).
        /// </summary>
        public int SubtypeColumnIndex
        {
            get
            {
                if (m_subtypeIndex == -2)
                    m_subtypeIndex = MobileCoreApi.FeatureLayer_GetSubtypeFieldIndex(NativeHandle);
                return m_subtypeIndex;
            }
        }

        /// <summary>
        /// Gets subtype column name (empty if there is no subtype field in the featureLayer).
        /// </summary>
        public string SubtypeColumnName
        {
            get
            {
                if (SubtypeColumnIndex < 0)
                    return string.Empty;
                return Columns[SubtypeColumnIndex].ColumnName;
            }
        }

        /// <summary>
        /// Gets the column index for the ObjectID field (always the next-to-last column).
        /// </summary>
        public int FidColumnIndex
        {
            // The fid is assumed to be the last native field, which sits just before the appended
            // geometry column.
            get { return this.Columns.Count - 2; }
        }

        /// <summary>
        /// Gets the column name for the ObjectID field (always the next-to-last column).
        /// </summary>
        public string FidColumnName
        {
            get
            {
                if (m_fidColumnName == null)
                    m_fidColumnName = MobileCoreApi.FeatureLayer_GetFidColumnName(NativeHandle);
                return m_fidColumnName;
            }
        }

        /// <summary>
        /// Gets the column index for the GlobalID field (or -1 if it does not have a GlobalId Field.
        /// </summary>
        public int GlobalIdColumnIndex
        {
            get
            {
                if (m_gidIndex == -2)
                    m_gidIndex = MobileCoreApi.FeatureLayer_GetGidFieldIndex(NativeHandle);
                return m_gidIndex;
            }
        }

        /// <summary>
        /// Gets the name of the GlobalID field (or string.Empty if there is no Gid Field).
        /// </summary>
        public string GlobalIdColumnName
        {
            get
            {
                if (GlobalIdColumnIndex < 0)
                    return string.Empty;
                return Columns[GlobalIdColumnIndex].ColumnName;
            }
        }

        /// <summary>
        /// Gets the column index for the Display column
        /// </summary>
        public int DisplayColumnIndex
        {
            get { return Columns.IndexOf(this.DisplayColumnName); }
        }

        /// <summary>
        /// Gets the name of the display string column name.
        /// The string representation of this column is designed to be used
        /// as a readable string by humans -- for example, as features names.
        /// </summary>
        public string DisplayColumnName
        {
            get
            {
                if (m_displayColumnName == null)
                    m_displayColumnName = MobileCoreApi.FeatureLayer_GetDisplayColumnName(NativeHandle);
                return m_displayColumnName;
            }
        }

        /// <summary>
        /// Gets the column index for the geometry field.
        /// This property is always the number of columns minus one,
        /// and can be the value of a DataColumn in the DataColumnCollection.
        /// </summary>
        public int GeometryColumnIndex
        {
            // Columns always includes the geometry, so the last index is the geometry column.
            get { return this.Columns.Count - 1; }
        }

        /// <summary>
        /// Gets the name of the column used to identify the geometry of a feature.
        /// </summary>
        public string GeometryColumnName
        {
            get
            {
                if (m_geometryColumnName == null)
                    m_geometryColumnName = MobileCoreApi.FeatureLayer_GetGeometryColumnName(NativeHandle);
                return m_geometryColumnName;
            }
        }

        /// <summary>
        /// Gets a table with the current information in the FeatureLayer.
        /// The EditState is set to EditState.Current (excludes all edits).
        /// </summary>
        /// <returns>The table with the data.</returns>
        public FeatureDataTable GetDataTable()
        {
            return new FeatureDataTable(this);
        }

        /// <summary>
        /// Indicates the number of rows in the result of the query.
        /// It is designed for quick access of the number of features stored in a featureLayer.
        /// The returned value includes the edited rows.
        /// For instance, a deleted feature is also counted.
        /// It is recommended to use the QueryFilter because it is applied only in the mobile features.
        /// </summary>
        /// <returns>a non negative number that indicates the number of features</returns>
        public int GetFeatureCount()
        {
            return MobileCoreApi.FeatureLayer_GetFeatureCount(NativeHandle, EditState.Current);
        }

        /// <summary>
        /// Gets the feature count on the given state.
        /// </summary>
        /// <param name="state">The state to be counted.</param>
        /// <returns>The number of rows in the FeatureLayer on the given state.</returns>
        public int GetFeatureCount(EditState state)
        {
            if (state == EditState.NotDefined)
                throw new ArgumentOutOfRangeException("state");

            return MobileCoreApi.FeatureLayer_GetFeatureCount(NativeHandle, state);
        }

        /// <summary>
        /// Executes a query against the current FeatureClass.
        /// and get only the current edit state
        /// </summary>
        /// <param name="filter">
        /// The filter to be used when searching for features.
        /// If the fitler is null then all features are returned.
        /// </param>
        /// <param name="columns">Which columns to show</param>
        /// <returns>
        /// DataTable that is filled with the proper information (using a FeatureDataReader).
        /// </returns>
        public FeatureDataTable GetDataTable(QueryFilter filter, params string[] columns)
        {
            return GetDataTable(filter, EditState.Current, columns);
        }

        /// <summary>
        /// Executes a query against the current FeatureClass.
        /// and get only on the specified state
        /// </summary>
        /// <param name="filter">
        /// The filter to be used when searching for features.
        /// If the fitler is null then all features are returned.
        /// </param>        
        /// <param name="state">The edit state to be queried.</param>
        /// <param name="columns">Which columns to show</param>
        /// <returns>
        /// DataTable that is filled with the proper information (using a FeatureDataReader).
        /// </returns>
        public FeatureDataTable GetDataTable(QueryFilter filter, EditState state, string[] columns)
        {
            if (state == EditState.NotDefined)
                throw new ArgumentOutOfRangeException("state");

            FeatureDataTable dtFeatures = null;

            using (FeatureDataReader dr = GetDataReader(filter, state, columns))
            {
                dtFeatures = new FeatureDataTable(dr);
                LoadReaderIntoDataTable(dr, dtFeatures);
            }
            return dtFeatures;
        }

        private static int LoadReaderIntoDataTable(FeatureDataReader fr, FeatureDataTable dt)
        {
            int rowCount = 0;
            int tableColumnCount = dt.Columns.Count;

            //Map each table column to the reader field that holds its value (-1 if none)
            int[] fieldIndexes = new int[tableColumnCount];
            for (int index = 0; index < tableColumnCount; index++)
                fieldIndexes[index] = -1;

            DataColumn[] readerColumns = fr.GetColumns();
            DataColumnCollection tableColumns = dt.Columns;
            int fieldCount = fr.FieldCount;
            for (int fieldIndex = 0; fieldIndex < fieldCount; fieldIndex++)
            {
                int tableIndex = tableColumns.IndexOf(readerColumns[fieldIndex].ColumnName);
                if (tableIndex >= 0)
                    fieldIndexes[tableIndex] = fieldIndex;
            }

            object[] rowValues = new object[tableColumnCount];
            object[] readerValues = new object[fieldCount];

            dt.BeginLoadData();
            while (fr.Read())
            {
                fr.GetValues(readerValues);
                for (int index = 0; index < tableColumnCount; index++)
                {
                    rowValues[index] = null;
                    if (fieldIndexes[index] >= 0)
                        rowValues[index] = readerValues[fieldIndexes[index]];
                }
                // Rows are loaded without accepting them, and all rows are accepted once at the
                // end. The table then starts with no pending edits, and SaveEdits finds none.
                dt.LoadDataRow(rowValues, false);
                rowCount++;
            }
            dt.EndLoadData();
            // The reader is closed here. The caller's using block disposes it afterwards.
            fr.Close();
            dt.AcceptChanges();
            return rowCount;
        }

        /// <summary>
        /// The current GeometryType for the current FeatureLayer
        /// </summary>
        /// <value>The geometry type property.</value>
        public GeometryType GeometryType
        {
            get { return MobileCoreApi.FeatureLayer_GetGeometryType(NativeHandle); }
        }

        /// <summary>
        /// Gets the name of the feature class on the server.
        /// </summary>
        public string ServerFeatureClassName
        {
            get { return MobileCoreApi.FeatureLayer_GetFeatureClassName(NativeHandle); }
        }

        internal Geometries.Geometry ExtractGeometry(FeatureHandle featureHandle)
        {
            using (GeometryHandle geometryHandle = MobileCoreApi.Feature_GetGeometry(featureHandle))
            {
                if (geometryHandle.IsInvalid)
                    throw new InvalidOperationException(Resources.InvalidOperationException_UnsupportedGeometryType);

                int numParts = MobileCoreApi.Geometry_GetPartCount(geometryHandle);
                if (numParts <= 0)
                    throw new InvalidOperationException(Resources.InvalidOperationException_UnsupportedGeometryType);

                int[] parts = new int[numParts];
                MobileCoreApi.Geometry_QueryParts(geometryHandle, parts);

                //Get the number of points and center coordinate array
                int numPoints = MobileCoreApi.Geometry_GetPointCount(geometryHandle);
                if (numPoints <= 0)
                    throw new InvalidOperationException(Resources.InvalidOperationException_UnsupportedGeometryType);

                // Coordinates are stored as x,y pairs, so the array holds two doubles per point.
                // For example, 3 points need 6 doubles.
                double[] coordinates = new double[numPoints << 1];
                MobileCoreApi.Geometry_QueryPoints(geometryHandle, this.MobileService.NativeHandle, coordinates);

                switch (GeometryType)
                {
                    case GeometryType.Point:
                        {
                            // A point uses only the first pair.
                            return new Geometries.Point(coordinates[0], coordinates[1]);
                        }
                    case GeometryType.Multipoint:
                        {
                            return new Multipoint(new CoordinateCollection(coordinates, 0, coordinates.Length));
                        }
                    case GeometryType.Polyline:
                        {
                            return new Polyline(parts, coordinates);
                        }
                    case GeometryType.Polygon:
                        {
                            return new Polygon(parts, coordinates);
                        }
                    default:
                        {
                            throw new InvalidOperationException(Resources.InvalidOperationException_UnsupportedGeometryType);
                        }
                }
            }
        }

        /// <summary>
        /// Changes the version name of the featuresource to the specified version.  The
        /// version must already exist, and must by a child of the version of this featuresource.
        /// To create a new version, use the CreateVersion API.
        /// </summary>
        /// <param name="targetVersionName">Name of target version to change to</param>
        public override void ChangeVersionName(string targetVersionName)
        {
            base.ChangeVersionName(targetVersionName);
        }

        internal string ValidateSubtype(object proposedValue)
        {
            if (proposedValue == DBNull.Value)
                return Resources.InvalidOperationException_InvalidNullValue;

            // Without subtypes the only accepted code is 0. A value that is not a boxed int throws
            // on the cast.
            if (!this.HasSubtypes)
                return ((int)proposedValue == 0) ? string.Empty :
                    Resources.InvalidOperationException_InvalidSubtype;

            CodedValueDomain subtypes = GetSubtypes();
            if (subtypes.Validate(proposedValue))
                return string.Empty;
            return Resources.InvalidOperationException_InvalidSubtype;
        }

        internal string ValidateGeometry(object proposedValue)
        {
            if (proposedValue == DBNull.Value)
                return Resources.InvalidOperationException_InvalidNullGeometry;
            Geometries.Geometry g = proposedValue as Geometries.Geometry;
            if (g == null)
                return Resources.InvalidOperationException_InvalidNullGeometry;
            if (g.IsEmpty)
                return Resources.InvalidOperationException_InvalidEmptyGeometry;
            if (!g.IsValid)
                return Resources.InvalidOperationException_InvalidGeometryType;
            // The geometry must also lie within the mobile service's extent, not just be non-empty
            // and valid.
            if (!g.Within(this.MobileService.GetExtent()))
                return Resources.InvalidOperationException_InvalidGeometryExtent;
            return string.Empty;
        }

        internal string ValidateFid(object proposedValue)
        {
            if (proposedValue == null || proposedValue == DBNull.Value)
                return Resources.InvalidOperationException_InvalidNullValue;
            // Only a boxed int is accepted. Other integer types fail even when the number would
            // fit.
            if (proposedValue.GetType() == typeof(int))
                return string.Empty;

            return Resources.InvalidOperationException_InvalidValueType;
        }

        internal string ValidateGlobalId(object proposedValue)
        {
            if (proposedValue == null || proposedValue == DBNull.Value)
                return Resources.InvalidOperationException_InvalidNullValue;

            if (proposedValue.GetType() == typeof(GlobalId))
                return string.Empty;

            return Resources.InvalidOperationException_InvalidValueType;
        }

        internal string ValidateValue(object subtypeCode, string columnName, object proposedValue)
        {
            int columnIndex = Columns.IndexOf(columnName);
            // An unknown column gets an empty message, meaning no error.
            if (columnIndex < 0)
                return "";
            // Special columns are checked by their own rules before any domain is looked up, so
            // domains never apply to them.
            if (columnIndex == SubtypeColumnIndex)
                return ValidateSubtype(proposedValue);
            if (columnIndex == GeometryColumnIndex)
                return ValidateGeometry(proposedValue);
            if (columnIndex == FidColumnIndex)
                return ValidateFid(proposedValue);
            if (columnIndex == GlobalIdColumnIndex)
                return ValidateGlobalId(proposedValue);

            IDomain domain = GetDomain(subtypeCode, columnName);
            if (domain == null)
                return string.Empty;

            if (domain.Validate(proposedValue))
                return string.Empty;

            return Resources.InvalidOperationException_InvalidValueDomain;
        }

        internal void SetDefaultValue(object values, int valueIndex, DataColumn column, int subtypeCode)
        {
            DataRow dataRow = values as DataRow;
            object[] dataRowValues = values as object[];

            object defaultValue = GetDefaultValue(subtypeCode, column.ColumnName);
            // A missing default leaves the existing value as it is.
            if (defaultValue != null && defaultValue != DBNull.Value)
            {
                // set default value
                if (dataRow != null)
                    dataRow[valueIndex] = defaultValue;
                else
                    dataRowValues[valueIndex] = defaultValue;
            }
        }

        /// <summary>
        /// Gets the label classes that the LabelingInfo property is represented with this MobileService
        /// </summary>
        public override IList<LabelClass> LabelClasses
        {
            get
            {
                // Label classes are built once, one for each native label group, and the same list
                // is reused afterwards.
                if (m_labelClasses == null)
                {
                    int count = MobileCoreApi.FeatureLayer_GetLabelGroupCount(NativeHandle);
                    List<LabelClass> lst = new List<LabelClass>(count);
                    for (int index = 0; index < count; index++)
                        lst.Add(new MobileServiceLabelClass(this, index));
                    m_labelClasses = new ReadOnlyCollection<LabelClass>(lst);
                }
                return m_labelClasses;
            }
        }
    }
}
