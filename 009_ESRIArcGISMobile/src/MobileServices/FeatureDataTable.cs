using System.Data;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A DataTable bound to one FeatureLayer; its column ordinals follow the same -1 rule for
    /// columns that are missing.
    /// </summary>
    public class FeatureDataTable : System.Data.DataTable
    {

		#region Constructors       
		/// <summary>
		/// Built from either an open reader or a layer; both constructors call DataTable's
		/// parameterless constructor first.
		/// </summary>
		public FeatureDataTable(FeatureDataReader dataReader)
            : base()
        { }

		public FeatureDataTable(FeatureLayer featureLayer)
            : base()
        { }
		#endregion
         
        #region Public Properties

		public FeatureLayer FeatureLayer
		{
            get
            {
                return null;
            }
            // Only code in this assembly can rebind the table to a different layer.
            internal set
            { }
		}

		public int SubtypeColumnIndex
		{
			get
			{ 
				return 0;
			}
		}
 
		/// <summary>
		/// Gets the column ordinal of the Display column within this datatable. If the 
		/// datatable does not have a Display (label) column, -1 will be returned.
		/// </summary>
		public int DisplayColumnIndex
		{
			get
			{ 
				return -1;
			}
		}
		
		/// <summary>
		/// Gets the column ordinal of the Geometry column within this datatable. If the 
		/// datatable does not have a Geometry column, -1 will be returned.
		/// </summary>
		public int GeometryColumnIndex
		{
			get
			{ 
				return -1;
			}
		}
		
		/// <summary>
		/// Gets the column ordinal of the FID column within this datatable. If the 
		/// datatable does not have a FID column, -1 will be returned.
		/// </summary>
		public int FidColumnIndex
		{
			get
			{ 
				return -1;
			}
		}

        /// <summary>
        /// Gets the column ordinal of the Global ID column within this datatable. If the 
        /// datatable does not have a Global ID column, -1 will be returned.
        /// </summary>
        public int GlobalIdColumnIndex
        {
            get
            {
                return -1;
            }
        }

		/// <summary>
		/// The extent covered by the table's features.
		/// </summary>
		public Envelope Envelope
		{
			get
			{ 
				return null;
			}
		}

        #endregion

        #region Public Methods

        public override void Load(System.Data.IDataReader reader, System.Data.LoadOption loadOption, System.Data.FillErrorEventHandler errorHandler)
        {
        }

        #endregion

        /// <summary>
        /// These overrides do not call base, so ColumnChanging, ColumnChanged, RowChanged and
        /// RowDeleted are not raised to subscribers.
        /// </summary>
        protected override void OnColumnChanging(System.Data.DataColumnChangeEventArgs e)
        {
        }
        protected override void OnColumnChanged(System.Data.DataColumnChangeEventArgs e)
        {
        }


        protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e)
        {
        }


        protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e)
        {
        }
    }
}
