using System;
using System.Data;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Represents a single row of data in the FeatureSource FeatureLayer.Layer schema, with
	/// columns information about the attributes and geometry of a feature.
	/// Row data can be accessed and updated through the indexer columns defined in the schema, in addition
	/// to industry type dependent Subtype support.
	/// </summary>
	public class FeatureDataRow : DataRow
	{
		internal FeatureDataRow(DataRowBuilder rowBuilder)
			: base(rowBuilder)
		{
		}


		#region Public properties


		/// <summary>
		/// Gets the <see cref="FeatureDataTable"/> which holds information about the <see cref="FeatureDataRow"/> items
		/// </summary>
		public new FeatureDataTable Table
		{
			get { return base.Table as FeatureDataTable; }
		}

		/// <summary>
		/// Shortcut property to get the FeatureLayer which this instance belongs to
		/// </summary>
		public FeatureLayer FeatureLayer
		{
			get { return Table.FeatureLayer; }
		}

		/// <summary>
		/// Gets the current edit state of this feature (feature edits are only cached locally, and not yet applied to the Feature Source).
		/// </summary>
		public EditState CachedEditSate
		{
			get { return MobileCoreApi.FeatureLayer_GetFeatureEditState(this.FeatureLayer.NativeHandle, this.Fid); }
		}

		/// <summary>
		/// Gets or sets the OID/FID of this feature in the FeatureSource.  The Fid value of a non-deleted feature is immutable.
		/// </summary>
		public int Fid
		{
			// This throws when the table has no FID column (index -1) or the value is DBNull. The
			// setter, by contrast, silently ignores a missing column.
			get { return (int)this[Table.FidColumnIndex]; }
			internal set
			{
				if (Table.FidColumnIndex >= 0)
				{
					this[Table.FidColumnIndex] = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the MobileService-level unique identifier for this feature, if present.
		/// </summary>
		public GlobalId GlobalId
		{
			// With no GlobalId column this returns GlobalId.Empty instead of throwing.
			get { return Table.GlobalIdColumnIndex >= 0 ? (GlobalId)this[Table.GlobalIdColumnIndex] : GlobalId.Empty; }
			internal set
			{
				if (Table.GlobalIdColumnIndex >= 0)
				{
					this[Table.GlobalIdColumnIndex] = value;
				}
			}
		}

		/// <summary>
		/// Returns the geometry of this feature from the underlying FeatureSource
		/// </summary>
		public Geometry Geometry
		{
			get
			{
				if (Table.GeometryColumnIndex < 0)
					throw new InvalidOperationException(Properties.Resources.InvalidOperationException_MissingGeometryColumn);

				return this[Table.GeometryColumnIndex] as Geometry;
			}
			set
			{
				if (Table.GeometryColumnIndex < 0)
					throw new InvalidOperationException(Properties.Resources.InvalidOperationException_MissingGeometryColumn);

				this[Table.GeometryColumnIndex] = value;
			}
		}

		/// <summary>
		/// Gets or sets depending upon industry type, tbe subtype code value of this feature from the underlying FeatureSource.
		/// </summary>
		public object SubtypeCode
		{
			get
			{
				// A layer without subtypes reports subtype code 0 on read and ignores writes.
				if (this.FeatureLayer.SubtypeColumnIndex < 0)
					return 0;

				// Installed but not enabled SubtypeColumnIndex of DBNull
				if (Table.SubtypeColumnIndex < 0)
					return DBNull.Value;

				return this[Table.SubtypeColumnIndex];
			}
			set
			{
				if (this.FeatureLayer.SubtypeColumnIndex < 0)
					return;

				if (Table.SubtypeColumnIndex < 0)
					throw new InvalidOperationException(Properties.Resources.InvalidOperationException_MissingSubtypColumn);

				this[Table.SubtypeColumnIndex] = value;
			}
		}

		#endregion

		/// <summary>
		/// Return specific domain object. Industry type agnostic.
		/// </summary>
		/// <param name="columnIndex">columnIndex</param>
		/// <returns>null or ValueRange, CodedValueRange, an int, double, or a string</returns>
		public object GetDomain(int columnIndex) {
			if (columnIndex < 0 || columnIndex >= this.Table.Columns.Count) {
				throw new ArgumentOutOfRangeException("columnIndex");
			}
			return GetDomain(this.Table.Columns[columnIndex].ColumnName);
		}

		/// <summary>
		/// Gets the Domain for this field object using this instances Subtype code if it is non-zero.
		/// </summary>
		/// <param name="columnName">columnName</param>
		/// <returns>null or ValueRange, CodedValueRange, an int, double, or a string</returns>
		public object GetDomain(String columnName) {
			// The subtype code may be 0 or DBNull as produced above. How those values select a
			// domain is decided by FeatureLayer.GetDomain.
			return this.FeatureLayer.GetDomain(this.SubtypeCode, columnName);
		}
	}
}
