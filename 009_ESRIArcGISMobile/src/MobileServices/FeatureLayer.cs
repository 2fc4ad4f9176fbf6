using System.Data;
using System.Collections.Generic;

using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Provides a mobile caches methods and attributes.
    /// </summary>
    public abstract class FeatureLayerBase: MobileServiceLayer
    {
        #region Constructors

        /// <summary>
        /// Shared base class for FeatureLayer and AnnotationLayer.
        /// </summary>
        public FeatureLayerBase() 
        { }
        #endregion
    }

    /// <summary>
    /// Represents a feature dataset in a cache.
    /// </summary>
    public sealed class FeatureLayer : FeatureLayerBase
    {
        #region Public Properties

        /// <summary>
        /// Gets the default subtype value, if this feature layer has a subtype table.
        /// </summary>
        /// <returns>The default subtype value, or null if this feature layer does not have a subtype table.</returns>
        public object DefaultSubtypeValue
        {
            // Null when the layer has no subtype table, so check HasSubtypes before using this
            // value.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set whether label features are drawn if they share the same label text as another feature's 
        /// label.
        /// </summary>
        /// <returns>Returns true if features with duplicate label text are allowed to have labels 
        /// rendered in the current map.</returns>
        public bool AllowDuplicateLabels
        {
            // When false, a feature is not labelled if its label text repeats another feature's
            // label.
            set
            { }
        }

        /// <summary>
        /// Lists the layer's columns; the *ColumnIndex properties below give positions in this
        /// collection.
        /// </summary>
        public ReadOnlyColumnCollection Columns
        {
            get
            {
                return null;
            }
        }

        #region IStateEditing Members

        /// <summary>
        /// Gets a value indicating if a feature layer contains edits that have not been committed.
        /// </summary>
        public override bool HasEdits
        {
            // Check this before ChangeVersionName: edits that are still pending should be posted
            // first.
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating if the dataset has subtypes.
        /// </summary>
        /// <returns>Returns true if the dataset has subtypes, false otherwise.</returns>
        /// <remarks>Subtypes are alternate schema types that apply to and work within a single
        /// dataset."Industry Code" might be one subtype for a dataset and "Employees" might be another.
        /// The field values and valid field ranges will change when different subtypes are selected.
        /// </remarks>
        public bool HasSubtypes
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Meaningful only when HasSubtypes is true.
        /// </summary>
        public int SubtypeColumnIndex
        {
            get
            {
                return 0;
            }
        }

        public string SubtypeColumnName
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Position of the feature id column; CancelEdits(int[]) takes ids from this column.
        /// </summary>
        public int FidColumnIndex
        {
            get
            {
                return 0;
            }
        }

        public string FidColumnName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the column ordinal of the Global ID collumn inside of the FeatureLayer. If the FeatureLayer
        /// does not have a Global ID column, -1 will be returned.
        /// </summary>
        public int GlobalIdColumnIndex
        {
            // The summary gives -1 for a layer without a Global ID column, so test for it before
            // indexing Columns.
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Gets the column name of the Global ID column inside of the FeatureLayer. Returns null if
        /// the column does not exist.
        /// </summary>
        public string GlobalIdColumnName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Position of the column used for labels.
        /// </summary>
        public int DisplayColumnIndex
        {
            get
            {
                return 0;   
            }
        }

        public string DisplayColumnName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Position of the column holding each feature's geometry; GeometryType below describes its
        /// kind.
        /// </summary>
        public int GeometryColumnIndex
        {
            get
            {
                return 0;
            }
        }

        public string GeometryColumnName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Unknown is the GeometryType value this getter yields.
        /// </summary>
        public GeometryType GeometryType
        {
            get
            {
                return GeometryType.Unknown;
            }
        }

        /// <summary>
        /// The name of the feature class on the server, which is not necessarily the same as the
        /// local layer's name.
        /// </summary>
        public string ServerFeatureClassName
        {
            get
            {
                return null;
            }
        }

        public override IList<LabelClass> LabelClasses
        {
            get
            {
                return null;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Discards pending edits only for the listed feature ids.
        /// </summary>
        public void CancelEdits(int[] fids)
        { }

        /// <summary>
        /// Discards the pending edits of the features held in this table.
        /// </summary>
        public void CancelEdits(FeatureDataTable table)
        {
        }

        /// <summary>
        /// Discards every pending edit in the layer, after which HasEdits should be false.
        /// </summary>
        public void CancelAllEdits()
        { }

        /// <summary>
        /// Changes the version name that this feature layer's queries are based on. This method
        /// is not intended to be called while the feature layer has pending edits. If pending 
        /// edits exist in the feature layer, they should be posted (if desired) prior to calling
        /// ChangeVersion.
        /// </summary>
        /// <param name="versionName">The new version name that this feature layer's queries 
        /// should be based on.</param>
        public override void ChangeVersionName(string versionName)
        { }

        #endregion

        #region Public Constructors

        public FeatureLayer()
        { }

        #endregion
    }

    /// <summary>
    /// Contains column information for the layer.
    /// </summary>
    public sealed class ReadOnlyColumnCollection
    {
        /// <summary>
        /// Gets the DataColumn with the given name.
        /// </summary>
        /// <param name="dataColumnName">The name of the DataColumn.</param>
        /// <returns>The DataColumn with the given name.</returns>
        public DataColumn this[string dataColumnName]
        {
            // Looks a column up by name; use the int indexer when the position is known.
            get
            {
                return null;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the DataColumn at the specified index.
        /// </summary>
        public DataColumn this[int index]
        {
            // Set-only by position; read columns through the string indexer.
            set
            { }
        }

        public int Count
        {
            get { return 0; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return null; }
        }

        /// <summary>
        /// array needs room for Count columns starting at index.
        /// </summary>
        public void CopyTo(DataColumn[] array, int index)
        { }
    }
}
