/*
 * A sealed record holding one row of feature values. FieldCount and the name and ordinal indexers
 * read it, while SetGeometry and the typed Set methods take values by column ordinal. Updated can
 * be set only inside this assembly. Its getters return false, 0 or null, and its methods have
 * empty bodies.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a row of Mobile features.
    /// </summary>
    public sealed class FeatureDataRecord
    {
    	public bool Updated 
        { 
            get
            {
                return false;
            }
            // The internal setter keeps Updated read-only to code outside this assembly.
            internal set
            { }
        }

        public int FieldCount
        {
            get
            {
                return 0;
            }
        }

        public object this[string name]
        {
            get { return null; }
        }

        public object this[int ordinal]
        {
            get { return null; }
        }

        #region FeatureDataReader Specific
        /// <summary>
        /// This has the same signature as FeatureDataReader.SetGeometry, so a record can be filled
        /// the same way before it is handed to FeatureDataReader.Insert.
        /// </summary>
        public void SetGeometry(Geometry geometry)
        { }
        #endregion

        #region Not Implemented Methods
        public void SetBlob(int i, byte[] value)
        { }

        public void SetBoolean(int i, bool value)
        { }

        public void SetByte(int i, byte value)
        { }

        public void SetChar(int i, char value)
        { }

        public void SetDateTime(int i, DateTime value)
        { }

        public void SetDecimal(int i, decimal value)
        { }

        public void SetDouble(int i, double value)
        { }

        public void SetFloat(int i, float value)
        { }

        public void SetGuid(int i, Guid value)
        { }

        public void SetInt16(int i, short value)
        { }

        public void SetInt32(int i, int value)
        { }

        public void SetInt64(int i, long value)
        { }

        public void SetString(int i, string value)
        { }

        /// <summary>
        /// SetValue takes an untyped object; the setters above it each take one fixed type.
        /// </summary>
        public void SetValue(int i, object value)
        { }

        #endregion

        #region FeatureDataRecord Specific
        /// <summary>
        /// FeatureDataRecord
        /// </summary>
        public FeatureDataRecord()
        { }

        #endregion
    }
}
