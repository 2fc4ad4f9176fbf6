/*
 * Defines small data carriers that describe operations on feature data, cached server data, raster
 * data and edits. Each derives from Transaction, which passes null for both arguments of the
 * ExceptionAsyncResult base. The classes hold only what their constructors receive, in private
 * fields behind getters or in public fields that any holder may change afterwards. They run no
 * logic of their own apart from defaulting string fields to empty.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    internal class Transaction : ExceptionAsyncResult
    {
        public Transaction()
            : base(null,null)
        {

        }
    }

    internal class DataTableUpdateTransaction : Transaction
    {
        private FeatureDataTable m_dataTable;

        internal DataTableUpdateTransaction(FeatureDataTable dataTable)
        {
            m_dataTable = dataTable;
        }

        internal FeatureDataTable DataTable
        {
            get { return m_dataTable; }
        }
    }

    internal class CancelEditsTransaction : Transaction
    {
        /// <summary>
        /// The array is stored as given, not copied, so later changes to it by the caller are
        /// visible through Fids.
        /// </summary>
        private int[] m_fids;

        internal CancelEditsTransaction(int[] fids)
        {
            m_fids = fids;
        }

        internal int[] Fids
        {
            get { return m_fids; }
        }
    }

    internal class AddServerDataTransaction : Transaction
    {
        public RequestResponse RequestResponse;
        public bool RefreshData;

        #region Internal Constructors
        internal AddServerDataTransaction(RequestResponse data, bool refreshData)
        {
            RequestResponse = data;
            RefreshData = refreshData;
        }
        #endregion
    }

    internal class AddServerFeaturesTransaction : AddServerDataTransaction
    {
        public Envelope Extent;
        public bool MarkAsCached;

        #region Internal Constructors
        /// <summary>
        /// Passes the data and the refresh flag to the base, then keeps the extent and the cache
        /// flag itself.
        /// </summary>
        internal AddServerFeaturesTransaction(Envelope extent, RequestResponse data, bool refreshData, bool markAsCached)
            : base(data, refreshData)
        {
            MarkAsCached = markAsCached;
            Extent = extent;
        }
        #endregion
    }

    internal class AddRasterDataTransaction : AddServerDataTransaction
    {
        public Envelope Envelope;

        public int X;
        public int Y;
        public int Level;

        #region Internal Constructors
        internal AddRasterDataTransaction(Envelope envelope, RequestResponse data, bool refreshData, int x, int y, int level)
            : base(data, refreshData)
        {
            Envelope = envelope;
            X = x;
            Y = y;
            Level = level;
        }
        #endregion
    }

    internal class RemoveCacheDataTransaction : Transaction
    {
        public Envelope Envelope;
        /// <summary>
        /// Starts empty, and stays empty when the second constructor gets null or an empty string,
        /// so this field is never null unless it is assigned directly.
        /// </summary>
        public string Expression = string.Empty;
        public double MinScale;
        public double MaxScale;

        #region Internal Constructors
        internal RemoveCacheDataTransaction(Envelope envelope)
        {
            this.Envelope = envelope;
        }

        internal RemoveCacheDataTransaction(Envelope envelope, string expression)
            : this(envelope)
        {
            if (expression != null && expression != string.Empty)
            {
                this.Expression = expression;
            }
        }

        /// <summary>
        /// Only this constructor sets the scales; with the other two, MinScale and MaxScale keep
        /// their default of 0.
        /// </summary>
        internal RemoveCacheDataTransaction(Envelope envelope, double minScale, double maxScale)
            : this(envelope)
        {
            MinScale = minScale;
            MaxScale = maxScale;
        }
        #endregion
    }

    internal class EditFeatureTransaction : Transaction
    {
        public Envelope Envelope;
        /// <summary>
        /// Starts empty, not null, until something assigns an error text.
        /// </summary>
        public string TransactionError = string.Empty;

        internal EditFeatureTransaction(Envelope envelope)
        {
            this.Envelope = envelope;
        }
    }

    internal class AddNewFeatureTransaction : EditFeatureTransaction
    {
        public byte[] Data;
        internal AddNewFeatureTransaction(byte[] data, Envelope envelope)
            : base(envelope)
        {
            this.Data = data;
        }
    }

    /// <summary>
    /// Inherits Data and Envelope from AddNewFeatureTransaction, so a type test such as "is
    /// AddNewFeatureTransaction" is also true for a modify; code that tells them apart must test
    /// ModifyFeatureTransaction first.
    /// </summary>
    internal class ModifyFeatureTransaction : AddNewFeatureTransaction
    {
        internal ModifyFeatureTransaction(byte[] data, Envelope envelope)
            : base(data, envelope)
        {
        }
    }

    internal class DeleteFeatureTransaction : EditFeatureTransaction
    {
        public int Fid;
        internal DeleteFeatureTransaction(int fid, Envelope envelope)
            : base(envelope)
        {
            this.Fid = fid;
        }
    }

    internal class CommitEditsTransaction : Transaction
    {
        public int[] FeaturesToDelete;
        public int[] OldFids;
        public int[] NewFids;
        /// <summary>
        /// Stores the three arrays as given, without copying them or checking their lengths.
        /// </summary>
        internal CommitEditsTransaction(int[] featuresToDelete, int[] oldFids, int[] newFids)
        {
            FeaturesToDelete = featuresToDelete;
            OldFids = oldFids;
            NewFids = newFids;
        }
    }
}
