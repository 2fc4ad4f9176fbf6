/*
 * A sealed reader over the features of a FeatureLayer. It reports the ordinals of the geometry,
 * display, FID and global id columns, reads values by column name or ordinal, and offers Insert,
 * Update, Delete, SetGeometry and typed Set methods for writing. Each getter returns a fixed
 * value: 0 for the ordinals and counts; null for the layer, the service and both indexers; and
 * false for IsClosed, AllowNew and AllowModify. Every method here has an empty body.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a datareader of features.
    /// </summary>
    public sealed class FeatureDataReader
    {
       

        #region Public Properties

		/// <summary>
		/// This reports 0, where FeatureDataTable's property of the same name returns -1 to mean
		/// that the column is absent.
		/// </summary>
		public int GeometryColumnIndex
		{
			get
			{
				return 0;
			}
		}

		public int DisplayColumnIndex
		{
			get
			{
				return 0;
			}
		}

		public int FidColumnIndex
		{
			get
			{
				return 0;
			}
		}

        /// <summary>
        /// Gets the column ordinal of the GlobalIdColumn within this datareader
        /// </summary>
        public int GlobalIdColumnIndex
        {
            get
            {
                return 0;
            }
        }

		public FeatureLayer FeatureLayer
		{
			get
			{
				return null;
			}
		}

        public MobileService MobileService
        {
            get
            {
                return null;
            }
        }

        public int RecordsAffected
        {
            get
            {
                return 0;
            }
        }

        public bool IsClosed
        {
            get { return false; }
        }

        public bool AllowNew
        {
            get
            {
                return false;
            }
        }


        public bool AllowModify
        {
            get
            {
                return false;
            }
        }

        public int Depth
        {
            get { return 0; }
        }

        /// <summary>
        /// Both indexers return null for any key, whether it is a column name or an ordinal.
        /// </summary>
        public object this[string name]
        {
            get { return null; }
        }

        public object this[int ordinal]
        {
            get { return null; }
        }

        public int FieldCount
        {
            get { return 0; }
        }

        #endregion


        #region Public Methods

        #region FeatureDataReader Specific
        /// <summary>
        /// SetGeometry is the shape counterpart of the typed setters below. It takes a Geometry
        /// instead of an ordinal and a value.
        /// </summary>
        public void SetGeometry(Geometry geometry) 
        { }
        #endregion

        public void Close() 
        { }

        public void Delete() 
        { }

        /// <summary>
        /// Insert takes a separately filled FeatureDataRecord, while Update and Delete take no
        /// arguments.
        /// </summary>
        public void Insert(FeatureDataRecord record) 
        { }

        public void Update() 
        { }

        #endregion

        #region Not Implemented Methods
        public void Dispose() 
        { }

        /// <summary>
        /// Each typed setter takes a column ordinal and a value. SetValue accepts any object; the
        /// others take one fixed CLR type each, from byte through Guid and DateTime.
        /// </summary>
        public void SetValue(int i, object value) 
        { }

        public void SetInt32(int i, int value) 
        { }

        public void SetByte(int i, byte value) 
        { }

        public void SetDecimal(int i, decimal value) 
        { }

        public void SetBlob(int i, byte[] value) 
        { }

        public void SetInt64(int i, long value) 
        { }

        public void SetDouble(int i, double value) 
        { }

        public void SetBoolean(int i, bool value) 
        { }

        public void SetGuid(int i, System.Guid value) 
        { }

        public void SetDateTime(int i, System.DateTime value) 
        { }

        public void SetFloat(int i, float value) 
        { }

        public void SetString(int i, string value) 
        { }

        public void SetChar(int i, char value) 
        { }

        public void SetInt16(int i, short value) 
        { }

        #endregion
    }
}
