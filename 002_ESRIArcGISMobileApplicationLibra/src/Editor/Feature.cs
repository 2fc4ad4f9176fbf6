/*
 * Holds a snapshot of one feature from a feature layer: display name, edit state, geometry, object
 * ID and feature type, filled by SetProperties when built and again on Refresh. Refresh without a
 * row re-queries the layer by object ID, looking first at ordinary rows and then at deleted ones.
 * Static helpers turn a column value into text, swapping a coded domain value for its description
 * when the domain has exactly one matching entry, with twin versions for readers and rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using EditState = ESRI.ArcGIS.Mobile.MobileServices.EditState;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    public sealed class Feature : ILocation
    {
        #region Private variables

        private string m_displayName;
        private EditState m_editState;
        private string m_displayEditState;
        private ReadOnlyCollection<string> m_helpStrings;
        private Geometry m_geometry;
        /// <summary>
        /// Key used by Refresh and GetDataReader to query this feature again from its layer.
        /// </summary>
        private int m_objectId;

        private FeatureType m_featureType;
        /// <summary>
        /// Set only in the constructor; Refresh never changes it.
        /// </summary>
        private FeatureLayer m_featureLayer;

        #endregion

        public Feature(FeatureDataRow featureDataRow)
        {
            if (featureDataRow == null)
                throw new ArgumentNullException("featureDataRow");

            m_featureLayer = featureDataRow.FeatureLayer;
            SetProperties(this, featureDataRow);
        }

        /// <summary>
        /// A row passed in is used as given; with null, the layer is queried by object ID, first
        /// with the default edit state and then with EditState.Deleted. If neither query finds a
        /// row, all fields keep their old values.
        /// </summary>
        public void Refresh(FeatureDataRow fdr)
        {
            if (fdr == null)
            {
                FeatureDataTable dt = m_featureLayer.GetDataTable(new QueryFilter(new int[] { m_objectId }), null);
                if (dt.Rows.Count > 0)
                    fdr = dt.Rows[0] as FeatureDataRow;
                else
                {
                    dt = m_featureLayer.GetDataTable(new QueryFilter(new int[] { m_objectId }), EditState.Deleted, null);
                    if (dt.Rows.Count > 0)
                        fdr = dt.Rows[0] as FeatureDataRow;
                }
            }

            if (fdr != null)
                SetProperties(this, fdr);
        }

        /// <summary>
        /// Changes only the cached edit state and its display text; name and geometry stay, and the
        /// next Refresh that finds a row overwrites both fields.
        /// </summary>
        public void SetAsDeleted()
        {
            m_editState = EditState.Deleted;
            m_displayEditState = Properties.Resources.Status + ": " + m_editState.ToString();
        }

        /// <summary>
        /// Static and given the target feature; the feature type is set first because the single
        /// help string is built from it at the end.
        /// </summary>
        private static void SetProperties(Feature feature, FeatureDataRow fdr)
        {
            FeatureDataTable dataTable = fdr.Table;

            feature.m_featureType = ProjectManager.Project.FeatureTypeHelper.GetFeatureType(fdr);
            feature.m_displayName = GetDisplayName(fdr);
            feature.m_editState = fdr.CachedEditSate;
            feature.m_displayEditState = Properties.Resources.Status + ": " + feature.m_editState.ToString();
            feature.m_geometry = fdr[dataTable.GeometryColumnIndex] as Geometry;
            // The ID column value is unboxed straight to int, so a non-int value throws
            // InvalidCastException.
            feature.m_objectId = (int)fdr[dataTable.FidColumnIndex];

            feature.m_helpStrings = new ReadOnlyCollection<string>(new string[] { feature.m_featureType.ToString() });
        }

        public static string GetDisplayName(FeatureDataRow fdr)
        {
            FeatureDataTable dataTable = fdr.Table;
            // Math.Max maps a negative display column index, such as -1, to column 0, so a name is
            // always read from some column.
            string displayName = GetValueConsiderDomain(fdr, Math.Max(0, dataTable.DisplayColumnIndex));

            if (string.IsNullOrEmpty(displayName))
                return Properties.Resources.Nothing;
            // Whitespace-only names, e.g. "   ", trim to empty and also return the Nothing
            // resource.
            if (string.IsNullOrEmpty(displayName.Trim()))
                return Properties.Resources.Nothing;

            return displayName;
        }

        #region Public Properties

        /// <summary>
        /// The FeatureLayer of the Feature
        /// </summary>
        public FeatureLayer FeatureLayer
        {
            get { return m_featureLayer; }
        }

        /// <summary>
        /// The FeatureType of the Feature
        /// </summary>
        public FeatureType FeatureType
        {
            get { return m_featureType; }
        }

        /// <summary>
        /// EditState of the Feature
        /// </summary>
        public EditState EditState
        {
            get { return m_editState; }
        }

        /// <summary>
        /// Recomputed on each read from the current map extent's center and the center of the
        /// geometry's extent, so it changes as the map pans.
        /// </summary>
        public double DistanceFromMapCenter
        {
            get
            {
                Coordinate mapCenter = ProjectManager.Project.MapPage.Map.GetExtent().GetCenter();
                Coordinate geometryCenter = this.Geometry.GetExtent().GetCenter();

                double distance = geometryCenter.Distance(mapCenter);
                return distance;
            }
        }

        /// <summary>
        /// The swatch Bitmap of the Feature
        /// </summary>
        public Bitmap Swatch
        {
            // Delegates to the feature type, so it matches the swatch of every feature of that
            // type.
            get { return this.FeatureType.Swatch; }
        }

        /// <summary>
        /// The Display Name of the Feature
        /// </summary>
        public string DisplayName
        {
            get { return m_displayName; }
        }

        public string DisplayEditState
        {
            get { return m_displayEditState; }
        }

        /// <summary>
        /// The Geometry of the Feature
        /// </summary>
        public Geometry Geometry
        {
            get { return m_geometry; }
        }

        #endregion


        #region ILocation Members

        /// <summary>
        /// Explicit ILocation member that exposes the display name as the location name.
        /// </summary>
        string ILocation.Name
        {
            get { return DisplayName; }
        }

        public int ObjectId
        {
            get { return m_objectId; }
        }

        public ReadOnlyCollection<string> HelpStrings
        {
            get { return m_helpStrings; }
        }
        #endregion

        public FeatureDataReader GetDataReader()
        {
            FeatureDataReader feaureReader = null;

            // The cached edit state is passed with the ID, so after SetAsDeleted the query looks
            // among deleted rows.
            feaureReader = FeatureLayer.GetDataReader(new QueryFilter(new int[] { ObjectId }), EditState, null);
          
            return feaureReader;
        }

        public static object GetSubtypeCode(FeatureDataReader fdr)
        {
            // A layer without a subtype column reports a negative index; a boxed 0 is then used as
            // the subtype code.
            if (fdr.FeatureLayer.SubtypeColumnIndex < 0)
                return 0;
            return fdr[fdr.FeatureLayer.SubtypeColumnIndex];
        }

        private static object PrivateGetValueConsiderDomain(FeatureDataReader reader, int ordinal)
        {
            CodedValueDomain domain = null;
            // The subtype column uses the layer's subtypes table as its domain; any other column's
            // domain is looked up by subtype code and field name.
            if (reader.FeatureLayer.SubtypeColumnIndex == ordinal)
                domain = reader.FeatureLayer.GetSubtypes();
            else
                domain = reader.FeatureLayer.GetDomain(GetSubtypeCode(reader), reader.GetName(ordinal)) as CodedValueDomain;

            if (domain != null && !(reader[ordinal] is DBNull))
            {
                string code = reader[ordinal].ToString();
                // The filter compares the domain's first column with the code as a quoted string,
                // doubling single quotes: code A'B becomes 'A''B'. Exactly one match returns the
                // second column, the description; otherwise the raw value is returned.
                DataRow[] rows = domain.Select(domain.Columns[0].ColumnName + " = '" + code.Replace("'", "''") + "'");
                if (rows.Length == 1)
                    return rows[0][1];
            }
            return reader[ordinal];
        }

        public static string GetValueConsiderDomain(FeatureDataReader reader, int ordinal)
        {
            object value = PrivateGetValueConsiderDomain(reader, ordinal);
            // Null becomes an empty string; DBNull values pass through and their ToString also
            // yields an empty string.
            if (value == null)
                return string.Empty;
            return value.ToString();
        }

        /// <summary>
        /// Same lookup as the reader version, except that non-subtype columns take their domain
        /// from the row's GetDomain.
        /// </summary>
        private static object PrivateGetValueConsiderDomain(FeatureDataRow featureDataRow, int ordinal)
        {
            FeatureDataTable dataTable = featureDataRow.Table;
            CodedValueDomain domain = null;
            if (dataTable.FeatureLayer.SubtypeColumnIndex == ordinal)
                domain = dataTable.FeatureLayer.GetSubtypes();
            else
                domain = featureDataRow.GetDomain(ordinal) as CodedValueDomain;

            if (domain != null && !(featureDataRow[ordinal] is DBNull))
            {
                string code = featureDataRow[ordinal].ToString();
                DataRow[] rows = domain.Select(domain.Columns[0].ColumnName + " = '" + code.Replace("'", "''") + "'");
                if (rows.Length == 1)
                    return rows[0][1];
            }
            return featureDataRow[ordinal];
        }

        public static string GetValueConsiderDomain(FeatureDataRow featureDataRow, int ordinal)
        {
            object value = PrivateGetValueConsiderDomain(featureDataRow, ordinal);
            if (value == null)
                return string.Empty;
            return value.ToString();
        }
    }
}
