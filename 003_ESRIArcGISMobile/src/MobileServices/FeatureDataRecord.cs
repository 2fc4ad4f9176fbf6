using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Globalization;
using System.Text;

using ESRI.ArcGIS.Mobile.Geometries;
using Res = ESRI.ArcGIS.Mobile.Properties.Resources;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Represents a single data record of a feature.
	/// </summary>
	/// <remarks>
	/// A FeatureDataRecord is comparable to a <see cref="DataRecord"/>. The records in a <see cref="FeatureDataReader"/>
	/// are a collection of FeatureDataRecords.
	/// The individual fields of the data record correspond to the columns, or items returned from an attribute query.
	/// Each field is referenced by name.
	/// The following example shows how to walk through all the records in a feature cursor collecting the field names and types
	/// for each feature in the feature data reader.
	/// <code>
	/// using (FeatureDataReader fdr = featureLayer.GetDataReader())
	/// {
	/// 	while (fdr.Read())
	/// 	{
	/// 		Console.WriteLine("--------------- new feature ---------------");
	/// 		for (int i = 0; i &lt; fdr.FieldCount; i++)
	/// 		{
	/// 			Console.WriteLine("Name : '{0}'  Type : '{1}'", fdr.GetName(i), fdr.GetFieldType(i));
	/// 		}
	/// 	}
	/// }
	/// </code>
	/// </remarks>
	public sealed class FeatureDataRecord : IDataRecord
	{
		/// <summary>
		/// The reader supplies the feature layer and the AllowModify and AllowNew flags that
		/// SetValue checks on every write.
		/// </summary>
		private FeatureDataReader m_featureDataReader;
		/// <summary>
		/// The slot positions here follow the record's own column order, not the layer's.
		/// m_featureLayerColumnIndexes maps each slot back to the layer column.
		/// </summary>
		private object[] m_values; // i-th column data
		private int[] m_featureLayerColumnIndexes;	// i-th column index specified in the feature layer
		private NativeFieldType[] m_types;
		private DataColumn[] m_columns;
		private bool m_updated; // flag to indicate upon the update
		/// <summary>
		/// The special column indexes stay -1 when that column is absent from the record. Code that
		/// reads them must test for a negative value before indexing m_values.
		/// </summary>
		private int m_fidColumnIndex = -1;
		private int m_globalIdColumnIndex = -1;
		private int m_geometryColumnIndex = -1;
		private int m_displayColumnIndex = -1;
		private int m_subtypeColumnIndex = -1;

		internal FeatureDataRecord(FeatureDataReader featureDataReader, List<string> columns)
		{
			m_featureDataReader = featureDataReader;

			IList<DataColumn> allColumns = this.FeatureLayer.CreateColumnList(true);
			int mallColumns = allColumns.Count;

			// A null or empty column list takes every layer column in layer order, so record index
			// j always equals layer index i.
			if (columns == null || columns.Count <= 0)
			{	// all columns
				m_featureLayerColumnIndexes = new int[mallColumns];
				m_columns = new DataColumn[mallColumns];

				for (int i = 0, j = 0; i < mallColumns; i++)
				{
					if (i == this.FeatureLayer.GeometryColumnIndex)
					{
						m_geometryColumnIndex = j;
					}

					if (i == this.FeatureLayer.DisplayColumnIndex)
					{
						m_displayColumnIndex = j;
					}

					if (i == this.FeatureLayer.FidColumnIndex)
					{
						m_fidColumnIndex = j;
					}

					if (i == this.FeatureLayer.SubtypeColumnIndex)
					{
						m_subtypeColumnIndex = j;
					}

					if (i == this.FeatureLayer.GlobalIdColumnIndex)
					{
						m_globalIdColumnIndex = j;
					}

					m_featureLayerColumnIndexes[j] = i;
					m_columns[j] = allColumns[i];
					j++;
				}
			}
			else
			{	// selected columns
				m_featureLayerColumnIndexes = new int[columns.Count];
				m_columns = new DataColumn[columns.Count];

				// Names are matched without regard to case, and the first match wins. Asking for
				// the same name twice gives two slots that point at one layer column, and the
				// special indexes then point at the later slot.
				for (int i = 0, j = columns.Count; i < j; i++)
				{
					m_featureLayerColumnIndexes[i] = -1;
					for (int k = 0; k < mallColumns; k++)
					{
						if (String.Compare(columns[i], allColumns[k].ColumnName, true) == 0)
						{
							if (k == this.FeatureLayer.GeometryColumnIndex)
							{
								m_geometryColumnIndex = i;
							}

							if (k == this.FeatureLayer.DisplayColumnIndex)
							{
								m_displayColumnIndex = i;
							}

							if (k == this.FeatureLayer.FidColumnIndex)
							{
								m_fidColumnIndex = i;
							}

							if (k == this.FeatureLayer.SubtypeColumnIndex)
							{
								m_subtypeColumnIndex = i;
							}

							if (k == this.FeatureLayer.GlobalIdColumnIndex)
							{
								m_globalIdColumnIndex = i;
							}

							m_featureLayerColumnIndexes[i] = k;
							m_columns[i] = allColumns[k];
							break;
						}
					}

					// Any requested name that matches no layer column fails the whole
					// construction. It is not skipped.
					if (m_featureLayerColumnIndexes[i] < 0)
					{
						throw new ArgumentException(Res.ArgumentException_InvalidColumn);
					}
				}
			}

			int j0 = m_featureLayerColumnIndexes.Length;
			m_values = new object[j0];
			m_types = new NativeFieldType[j0];			
			for (int j = 0; j < j0; j++)
			{
				// Each slot starts at its column's DefaultValue until InitializeInternalValues
				// fills it from the native feature.
				m_types[j] = FeatureLayer.ToNativeType(allColumns[m_featureLayerColumnIndexes[j]].DataType);
				m_values[j] = m_columns[j].DefaultValue;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the record has ever got updated.
		/// </summary>
		public bool Updated
		{
			get { return m_updated; }
			internal set { m_updated = value; }
		}

		private FeatureLayer FeatureLayer
		{
			get { return m_featureDataReader.FeatureLayer; }
		}

		internal int GeometryColumnIndex
		{
			get { return m_geometryColumnIndex; }
		}

		internal int DisplayColumnIndex
		{
			get { return m_displayColumnIndex; }
		}
		
		internal int FidColumnIndex
		{
			get { return m_fidColumnIndex; }
		}

		internal int SubtypeColumnIndex
		{
			get { return m_subtypeColumnIndex; }
		}

		internal int GlobalIdColumnIndex
		{
			get { return m_globalIdColumnIndex; }
		}

		internal DataColumn[] GetColumns()
		{
			return m_columns;
		}

		internal void InitializeInternalValues(IntPtr featureHandle, Geometry geometry)
		{
			QueryValues(featureHandle, geometry, m_values);
			// Loading values from the native feature does not count as an edit, so the flag is
			// cleared after the query.
			m_updated = false;
		}

		internal void QueryValues(IntPtr featureHandle, Geometry geometry, object[] values)
		{
			// Geometry is passed in by the caller and is never fetched through Feature_GetValue.
			// The loop below skips that slot so it is not overwritten.
			if (GeometryColumnIndex >= 0)
			{
				values[GeometryColumnIndex] = geometry;
			}

			for (int i = 0, j = values.Length; i < j; i++)
			{
				if (i != GeometryColumnIndex)
				{
					values[i] = MobileCoreApi.Feature_GetValue(featureHandle, m_featureLayerColumnIndexes[i]);
				}
			}
		}

		internal void Write(BinaryWriter binaryWriter)
		{
			// The record is written length-prefixed. A four-byte placeholder is written first and
			// patched once the body size is known. The size counts the prefix itself, so a body of
			// 20 bytes is stored as 24.
			long position = binaryWriter.BaseStream.Position;

			// leave a space to write size
			binaryWriter.Write((int)0);

			// oid and geometry
			binaryWriter.Write(GetFid());
			// FID and geometry always come first, whatever the column order. Readers of this
			// format depend on that order.
			FeatureLayer.PrecisionSystem.WriteCompressedBinary(binaryWriter, GetGeometry());

			// other columns
			IList<DataColumn> columns = FeatureLayer.Columns;
			// Every layer column is written, in layer order. This only works when the record holds
			// all columns. With a column subset, GetOrdinal returns -1 for a missing column.
			foreach (DataColumn dataColumn in columns)
			{
				int ordinal = GetOrdinal(dataColumn.ColumnName);
				if (ordinal != GeometryColumnIndex)
				{
					FeatureLayer.WriteDBValue(binaryWriter, m_values[ordinal], dataColumn.DataType);
				}
			}

			// Write record size
			long end = binaryWriter.BaseStream.Position;
			// The stream must support seeking. The writer returns to the end afterwards so the
			// next record follows this one.
			binaryWriter.BaseStream.Seek(position, SeekOrigin.Begin);
			binaryWriter.Write(Convert.ToInt32(end - position));
			binaryWriter.BaseStream.Seek(end, SeekOrigin.Begin);
		}

		/// <summary>
		/// Query the edit state of the feature.
		/// </summary>
		/// <returns>Returns one of the values from the <see cref="EditState"/> enumeration.</returns>
		public EditState GetCachedEditSate()
		{
			// The edit state is looked up by FID in the native layer, not held in this record.
			return MobileCoreApi.FeatureLayer_GetFeatureEditState(this.FeatureLayer.NativeHandle, GetFid());
		}

		#region IDataRecord implementation

		/// <summary>
		/// Gets the number of fields in the data feature.
		/// </summary>
		public int FieldCount
		{
			get { return m_featureLayerColumnIndexes.Length; }
		}


		/// <summary>
		/// Gets the geometry of the featureindividually.
		/// </summary>
		/// <returns>Returns a geometry of the feature.</returns>
		public Geometry GetGeometry()
		{
			if (GeometryColumnIndex < 0)
			{
				return null;
			}
			return m_values[GeometryColumnIndex] as Geometry;
		}
		
		/// <summary>
		/// Sets the geometry of the feature. The geometry of the opened record has to be valid.
		/// Before the call to the GetDataReader, the geometries of the records are null.
		/// The following example shows how to move the feature points of a polygon shape.
		/// <code>
		/// using (FeatureDataReader fdr = featureLayer.GetDataReader())
		/// {
		/// 	while (fdr.Read())
		/// 	{
		/// 		// creates a translator object
		/// 		Translator translator = new Translator();
		/// 		translator.X = Width / 4;
		///
		/// 		IGeometryCollection geomColl;
		/// 		if ((geomColl = fdr.GetGeometry() as IGeometryCollection) != null) // must be polygon or multipoint
		/// 		{
		/// 			// apply the translation matrix
		/// 			geomColl.ApplyAffineTransform(translator);
		/// 			fdr.SetGeometry(geomColl as Geometry);
		/// 		}
		/// 	}
		/// }
		/// </code>
		/// Setting geometry to a FeatureDataReader update a cursor.
		/// </summary>
		/// <param name="value">Instance of <see cref="Geometry"/>.</param>
		public void SetGeometry(Geometry value)
		{
			if (GeometryColumnIndex < 0)
			{
				return;
			}
			SetValue(GeometryColumnIndex, value);
		}


        /// <summary>
        /// Returns the FID value of the record.
        /// </summary>
        /// <returns>The FID value</returns>
		public int GetFid()
		{
			// This cast fails when the FID column is absent from the record, because GetValue
			// rejects index -1.
			return (int)GetValue(FidColumnIndex);
		}

		internal void SetFid(int fid)
		{
			m_values[FidColumnIndex] = fid;
		}

        /// <summary>
        /// Returns the global Id value of the record.
        /// </summary>
        /// <returns>The global id value</returns>
		public GlobalId GetGlobalId()
		{
			return (GlobalId)GetValue(GlobalIdColumnIndex);
		}

		internal void SetGlobalId(GlobalId globalId)
		{
			m_values[GlobalIdColumnIndex] = globalId;
		}


		/// <summary>
		/// Gets an array containing blob data.
		/// </summary>
		/// <param name="i">An interger to the column index</param>
		/// <returns>Blob data</returns>
		public byte[] GetBlob(int i)
		{
			return (byte[])GetValue(i);
		}

		/// <summary>
		/// Sets an array containing blob data.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="blob">Binary data.</param>
		public void SetBlob(int i, byte[] blob)
		{
			SetValue(i, blob);
		}

		/// <summary>
		/// Gets the boolean value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Returns a boolean value.</returns>
		public bool GetBoolean(int i)
		{
			return (bool)GetValue(i);
		}

		/// <summary>
		/// Sets the boolean value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A boolean value.</param>
		public void SetBoolean(int i, bool value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the 8-bit unsigned integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Returns a 8-bit unsigned integer.</returns>
		public byte GetByte(int i)
		{
			return (byte)GetValue(i);
		}

		/// <summary>
		/// Sets an 8-bit unsigned integer value.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A 8-bit unsigned integer.</param>
		public void SetByte(int i, byte value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="fieldOffset">An interger to the field offset of the object.</param>
		/// <param name="buffer">A buffer object into which to write the stream of bytes.</param>
		/// <param name="bufferoffset">An interger to the index for buffer.</param>
		/// <param name="length">Maximum length to copy into the buffer.</param>
		/// <returns>Always throws <see cref="NotSupportedException"/>.</returns>
		long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
		    throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the 16-bit character value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Returns a 16-bit character.</returns>
		public char GetChar(int i)
		{
			return (char)GetValue(i);
		}

		/// <summary>
		/// Sets the 16-bit character value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A 16-bit character.</param>
		public void SetChar(int i, char value)
		{
			SetValue(i, value);
		}
		
		/// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="fieldoffset">An interger to the field offset of the object.</param>
		/// <param name="buffer">A buffer object into which to write the stream of characters.</param>
		/// <param name="bufferoffset">An interger to the index for buffer.</param>
		/// <param name="length">Maximum length to copy into the buffer.</param>
		/// <returns>Always throws <see cref="NotSupportedException"/>.</returns>
		long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
		    throw new NotSupportedException();
		}

        ///<summary>
        ///Gets a nested data reader for the specified field.
        ///</summary>
        ///<param name="i">An interger to the column index.</param>
        ///<remarks>Return type always null</remarks>
		public IDataReader GetData(int i)
		{
			return null;
		}

		/// <summary>
		/// Returns the data type name of the specified field.
		/// </summary>
		/// <param name="i">An interger to the field index of the feature.</param>
		/// <returns>Data type name of the specified field.</returns>
		public string GetDataTypeName(int i)
		{
			return GetFieldType(i).Name;
		}

		/// <summary>
		/// Gets the date and time data value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Date and Time value containing the value of the specified field.</returns>
		public DateTime GetDateTime(int i)
		{
			return (DateTime)GetValue(i);
		}

		/// <summary>
		/// Sets the date and time data value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">Date and Time value containing the value of the specified field.</param>
		public void SetDateTime(int i, DateTime value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the fixed-position numeric value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Fixed-position numeric value of the specified field.</returns>
		public decimal GetDecimal(int i)
		{
			return (decimal)GetValue(i);
		}

		/// <summary>
		/// Sets the fixed-position numeric value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">Fixed-position numeric value of the specified field.</param>
		public void SetDecimal(int i, decimal value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the double-preceision floating point number of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Double-preceision floating point number of the specified field.</returns>
		public double GetDouble(int i)
		{
			return (double)GetValue(i);
		}

		/// <summary>
		/// Sets the double-preceision floating point number of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">Double-preceision floating point number of the specified field.</param>
		public void SetDouble(int i, double value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the <see cref="System.Type"/> information corresponding to the type of Object that would be returned
		/// from GetValue(Int32).
		/// </summary>
		/// <param name="i">An interger to the field index of the feature.</param>
		/// <returns>The type of object associated with the specified column.</returns>
		/// <remarks>
		/// The type names for the columns may be determined using the <see cref="FeatureDataRecord.GetName"/> method.
		/// The following example shows how to walk through all the records in a FeatureDataReader
		/// collecting all the field names and types for each record.
		/// <code>
		/// using (FeatureDataReader fdr = featureLayer.GetDataReader())
		/// {
		/// 	while (fdr.Read())
		/// 	{
		/// 		Console.WriteLine("--------------- new feature ---------------");
		/// 		for (int i = 0; i &lt; fdr.FieldCount; i++)
		/// 		{
		/// 			Console.WriteLine("Name : '{0}'  Type : '{1}'", fdr.GetName(i), fdr.GetFieldType(i));
		/// 		}
		/// 	}
		/// }
		/// </code>
		/// </remarks>
		public Type GetFieldType(int i)
		{
			// The type comes from the layer's column definition, not from the value stored in the
			// slot.
			return FeatureLayer.Columns[m_featureLayerColumnIndexes[i]].DataType;
		}

		/// <summary>
		/// Gets the single-preceision floating point number of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>Single-preceision floating point number of the specified field.</returns>
		public float GetFloat(int i)
		{
			return (float)GetValue(i);
		}

		/// <summary>
		/// Sets the single-preceision floating point number of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">Single-preceision floating point number of the specified field.</param>
		public void SetFloat(int i, float value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the guid value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>A guid object.</returns>
		public Guid GetGuid(int i)
		{
			return (Guid)GetValue(i);
		}

		/// <summary>
		/// Sets the guid value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A guid object.</param>
		public void SetGuid(int i, Guid value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the 16-bit signed integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>A 16-bit signed integer object.</returns>
		public Int16 GetInt16(int i)
		{
			return (Int16)GetValue(i);
		}

		/// <summary>
		/// Sets the 16-bit signed integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A 16-bit signed integer object.</param>
		public void SetInt16(int i, Int16 value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the 32-bit signed integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>A 32-bit signed integer object.</returns>
		public Int32 GetInt32(int i)
		{
			return (Int32)GetValue(i);
		}

		/// <summary>
		/// Sets the 32-bit signed integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A 32-bit signed integer object.</param>
		public void SetInt32(int i, Int32 value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the 64-bit signed integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>A 64-bit signed integer object.</returns>
		public Int64 GetInt64(int i)
		{
			return (Int64)GetValue(i);
		}
		
		/// <summary>
		/// Sets the 64-bit signed integer value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">A 64-bit signed integer object.</param>
		public void SetInt64(int i, Int64 value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the name for the field to find.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>The name of the field.</returns>
		public string GetName(int i)
		{
			return FeatureLayer.Columns[m_featureLayerColumnIndexes[i]].ColumnName;
		}


        /// <summary>
        /// Returns the index of the given field name.
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <returns>The index of the passed-in field name.</returns>
		public int GetOrdinal(string name)
		{
			IList<DataColumn> columns = FeatureLayer.Columns;
			for (int i = 0; i < this.FieldCount; i++)
			{
				// The search is case-insensitive under the invariant culture. It returns the first
				// matching slot, or -1, which GetValue then turns into
				// ArgumentOutOfRangeException.
				if (String.Compare(columns[m_featureLayerColumnIndexes[i]].ColumnName, name, true, CultureInfo.InvariantCulture) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the string value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <returns>The string value of the specified field.</returns>
		public string GetString(int i)
		{
			return (string)GetValue(i);
		}

		/// <summary>
		/// Sets the string value of the specified field.
		/// </summary>
		/// <param name="i">An interger to the column index.</param>
		/// <param name="value">The string value of the specified field.</param>
		public void SetString(int i, string value)
		{
			SetValue(i, value);
		}

		/// <summary>
		/// Gets the value of the specified field.
		/// </summary>
		/// <param name="index">An interger to the column index.</param>
		/// <returns>The Object which will contain the field value upon return.</returns>
		public object GetValue(int index)
		{
			if (index < 0 || index >= FieldCount)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return m_values[index];
		}

		/// <summary>
		/// Updates the value of the specified field of the record.
		/// </summary>
		public void SetValue(int index, object value)
		{
			if (index < 0 || index >= FieldCount)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			// Writes to the FID and GlobalId are silently dropped, even when the reader is
			// read-only. They can only be set through SetFid and SetGlobalId.
			if (index == FidColumnIndex || index == GlobalIdColumnIndex)
			{   // ignore any attempt to the oid, globalid
				return;
			}
			if (!m_featureDataReader.AllowModify)
			{
				throw new InvalidOperationException(Res.InvalidOperationException_FeatureLayerNonEditable);
			}
			// Changing geometry also requires AllowNew, not just AllowModify.
			if (index == GeometryColumnIndex && !m_featureDataReader.AllowNew)
			{
				throw new InvalidOperationException(Res.InvalidOperationException_GeometryNotEditable);
			}

			DataColumn[] columns = GetColumns();
			if (columns[index].ReadOnly)
			{   // just ignore readonly columns
				return;
			}
			// A new subtype resets every other editable attribute to that subtype's defaults
			// before the subtype itself is stored. Setting the subtype after other fields
			// therefore discards those fields' values. The value must convert to Int32.
			if (index == SubtypeColumnIndex)
			{
				// change default values of other columns
				string message = FeatureLayer.ValidateSubtype(value);
				if (!String.IsNullOrEmpty(message))
				{
					throw new InvalidOperationException(message);
				}

				for (int i = 0; i < columns.Length; i++)
				{
					if (!columns[i].ReadOnly && i != SubtypeColumnIndex && i != FidColumnIndex && i != GeometryColumnIndex && i != GlobalIdColumnIndex)
					{
						FeatureLayer.SetDefaultValue(m_values, i, columns[i], Convert.ToInt32(value));
					}
				}
				m_values[index] = value;
				m_updated = true;
				return;
			}
			// Geometry skips the null and uniqueness checks. Only the layer's geometry validation
			// applies.
			if (index == GeometryColumnIndex)
			{
				string message = FeatureLayer.ValidateGeometry(value);
				if (!String.IsNullOrEmpty(message))
				{
					throw new ArgumentException(message, "value");
				}
				m_values[index] = value;
				m_updated = true;
				return;
			}
			if (value == null || value == DBNull.Value)
			{   // check not null
				if (!columns[index].AllowDBNull)
				{
					throw new ArgumentException(Res.InvalidOperationException_InvalidNullValue, "value");
				}
			}
			// DBNull passes this null test and is then turned into a query text. A plain null
			// skips the uniqueness check.
			if (columns[index].Unique && value != null)
			{   // check any other one has the same value in the columns
				NativeFieldType type = FeatureLayer.ToNativeType(columns[index].DataType);
				// Uniqueness is checked by querying the layer for any row with the same value.
				// Quotes are doubled so that a value such as O'Brien becomes 'O''Brien'. Types not
				// listed here, such as Int64 or blob, throw on unique columns.
				StringBuilder builder = new StringBuilder(columns[index].ColumnName, 100);
				switch (type)
				{
					case NativeFieldType.Int16:
					case NativeFieldType.Int32:
					case NativeFieldType.Single:
					case NativeFieldType.Double:
						builder.Append(" = ");
						builder.Append(value.ToString());
						break;
					case NativeFieldType.String:
					case NativeFieldType.Guid:
					case NativeFieldType.GlobalID:
						builder.Append(" = '");
						builder.Append(value.ToString().Replace("'", "''"));
						builder.Append("'");
						break;
					case NativeFieldType.Date:
						builder.Append(" = DATE'");
						builder.Append(value.ToString().Replace("'", "''"));
						builder.Append("'");
						break;
					default:
						throw new InvalidOperationException();
				}
				using (FeatureDataReader dataReader = FeatureLayer.GetDataReader(new QueryFilter(builder.ToString(), true), new String[]{ columns[index].ColumnName }))
				{
					// Any match at all is rejected, which includes this feature's own stored row.
					// Rewriting an unchanged unique value therefore fails.
					if (dataReader.Read())
					{
						throw new ArgumentException(Res.ArgumentException_FeatureRecordValueNonUnique, "value");
					}
				}
			}
			m_values[index] = value;
			m_updated = true;
		}

		/// <summary>
		/// Gets all the attribute fields in the collection for the feature.
		/// </summary>
		/// <param name="values">IList of values that need to be updated.</param>
		/// <returns>The number of instances of Object in the array.</returns>
		public int GetValues(object[] values)
		{
			// The target array must hold at least FieldCount elements, or CopyTo throws.
			m_values.CopyTo(values, 0);
			return FieldCount;
		}

		/// <summary>
		/// Sets all the attribute fields in the collection for the feature.
		/// </summary>
		/// <param name="values">IList of values that need to be updated.</param>
		/// <returns>An integer representing the length of array.</returns>
		public int SetValues(object[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			// The subtype is applied first because it resets the defaults of other columns.
			// Applying it last would overwrite the values copied in the loop.
			if (SubtypeColumnIndex >= 0)
			{
				SetValue(SubtypeColumnIndex, values[SubtypeColumnIndex]);
			}

			int length = values.Length;
			// Values are taken by record position, so the array must follow this record's column
			// order. A longer array makes SetValue throw once it passes FieldCount.
			for (int i = 0; i < length; i++)
			{   // here copy the rest of columns ignoring Fid, GlobalId, Subtype
				if (i != FidColumnIndex && i != GlobalIdColumnIndex && i != SubtypeColumnIndex)
				{
					SetValue(i, values[i]);
				}
			}
			return length;
		}

		/// <summary>
		/// Verifies if the column value is set to dbNull.
		/// </summary>
		/// <param name="i">An integer representing the column index.</param>
		/// <returns>A boolean value.</returns>
		public bool IsDBNull(int i)
		{
			// Only DBNull counts as null here. A slot holding a plain null returns false.
			return GetValue(i) == DBNull.Value;
		}

		/// <summary>
		/// Gets column data by column name.
		/// </summary>
		/// <param name="name">A string object representing the column name.</param>
		/// <returns>An object representing the Field Value.</returns>
		public object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		/// <summary>
		/// Gets column data by column index.
		/// </summary>
		/// <param name="i">An integer representing the column index.</param>
		/// <returns>An object representing the Field Value.</returns>
		public object this[int i]
		{
			get { return GetValue(i); }
		}
		#endregion IDataRecord implementation
	}
}
