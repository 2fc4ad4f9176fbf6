/*
 * A DataRow subclass for feature rows. It exposes its table, layer, cached edit state, FID and
 * global id, and it has write-only Geometry and SubtypeCode properties.
 */
using System.Data;

using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class FeatureDataRow : System.Data.DataRow
    {
        #region Public Properties

        /// <summary>
        /// This property hides DataRow.Table with a FeatureDataTable-typed one that returns null.
        /// Code holding the row as a plain DataRow still reaches the base Table.
        /// </summary>
        public FeatureDataTable Table
        {
            get
            {
                return null;
            }
        }

        public FeatureLayer FeatureLayer
        {
            get
            {
                return null;
            }
        }

        public EditState CachedEditSate
        {
            get
            {
                return EditState.Add;
            }
        }

        public int Fid
        {
            get { return 0; }
            internal set { }
        }

        public GlobalId GlobalId
        {
            // This returns the GlobalId struct's default value.
            get { return new GlobalId(); }
            internal set { }
        }

        public Geometry Geometry
        {
            set
            { }
        }

        public object SubtypeCode
        {
            set
            { }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// DataRowBuilder cannot be created outside System.Data, so instances come from a
        /// DataTable's NewRowFromBuilder.
        /// </summary>
        public FeatureDataRow(DataRowBuilder rowBuilder)
            : base(rowBuilder)
        { }

        #endregion
    }
}
