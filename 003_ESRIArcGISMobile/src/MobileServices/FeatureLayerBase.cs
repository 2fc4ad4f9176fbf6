using System;
using ESRI.ArcGIS.Mobile.MobileServices;
using System.Threading;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents the abstract base <see cref="Layer"/> on any remote machine that provides access to a particular map service layer.
    /// </summary>
    public abstract class FeatureLayerBase : MobileServiceLayer
    {
        #region Constructor...
        /// <summary>
        /// Creates a new instance of <see cref="FeatureLayerBase"/>.
        /// </summary>
        /// <param name="mobileService">The <see cref="MobileService"/> object that the layer belongs to.</param>
        /// <param name="nativeHandle">The native layer handle.</param>
        internal FeatureLayerBase(MobileService mobileService, IntPtr nativeHandle)
            : base(mobileService, nativeHandle)
        {
        }
        #endregion

        /// <summary>
        /// Determines whether the cached data of this layer completely covers the extent.
        /// </summary>
        /// <param name="extent">The extent to test for coverage.</param>
        /// <remarks>
        /// <para>If the layer is selectively synchronized according to whether or not a unique column value is in a list, it usually returns true.</para>
        /// </remarks>
        /// <returns>True if the cached data completely covers the extent; otherwise, returns false.</returns>
        /// <seealso cref="FeatureLayerInfo"/>
        /// <seealso cref="MobileService.AddLayers(System.IO.Stream, bool)">MobileService.AddLayers</seealso>
        public bool IsDataCached(Envelope extent)
        {
            if (extent == null) { throw new ArgumentNullException("extent"); }
            // This does not check for a closed layer, so a zero handle is passed straight to the
            // core library.
            return MobileCoreApi.FeatureLayer_IsDataCached(NativeHandle, extent);
        }

        #region Abstract Methods...
        internal override void AddServerData(Transaction transaction)
        {
            AddServerFeaturesTransaction addFeaturesTransaction = transaction as AddServerFeaturesTransaction;
            // Read before the try block, so a transaction that is not an
            // AddServerFeaturesTransaction throws here and never reaches Complete.
            Envelope refreshEnvelope = addFeaturesTransaction.Extent;
            try
            {
                if (NativeHandle == IntPtr.Zero || addFeaturesTransaction.RequestResponse == null)
                {
                    return;
                }
                if (addFeaturesTransaction.RefreshData)
                {
                    // When refreshing, the cached original features in the extent are cleared
                    // first so the downloaded data replaces them instead of being added to them.
                    MobileCoreApi.FeatureLayer_RemoveOriginalFeatures(NativeHandle, refreshEnvelope, null, true);
                }
                byte[] bits = addFeaturesTransaction.RequestResponse.Data;
                // Parsing starts at the response's current position, not at the start of the
                // buffer.
                int position = addFeaturesTransaction.RequestResponse.CurrentPosition;
                if (bits != null)
                {
                    //Add the data
                    MobileCoreApi.FeatureLayer_AddFeatures(NativeHandle, null, bits, position);
                }
                // The extent is recorded as cached even if the response held no data, so an empty
                // area is not requested again.
                if (addFeaturesTransaction.MarkAsCached)
                {
                    MobileCoreApi.FeatureLayer_MarkAsCached(NativeHandle, refreshEnvelope);
                }
            }
            catch (Exception exception)
            {
                // Failures are passed to the transaction's waiter as its result rather than thrown
                // on this thread.
                transaction.Result = exception;
            }
            finally
            {
                // Complete always runs, even on an early return or a failure. The change notice
                // always goes out for the extent too, on a pool thread so that handlers do not
                // hold up the transaction.
                transaction.Complete();
                ThreadPool.QueueUserWorkItem(new WaitCallback(OnDataChangedHelper), refreshEnvelope);
            }
        }

        internal override void RemoveCacheData(Transaction transaction)
        {
            Envelope refreshEnvelope = null;
            try
            {
                RemoveCacheDataTransaction rcdTransaction = transaction as RemoveCacheDataTransaction;
                if (NativeHandle == IntPtr.Zero || rcdTransaction == null)
                {
                    return;
                }
                int deletedCount = MobileCoreApi.FeatureLayer_RemoveOriginalFeatures(NativeHandle, rcdTransaction.Envelope, rcdTransaction.Expression, false);
                // A negative count signals an error: -1 is a core failure, and any other negative
                // value is reported as an invalid where clause.
                if (deletedCount < 0)
                {
                    if (deletedCount == -1)
                    {
                        throw new InvalidOperationException("Fatal error in the core library");
                    }
                    throw new InvalidOperationException(Mobile.Properties.Resources.InvalidOperationException_InvalidWhereClause);
                }
                // This is set only after a successful delete, so failed or skipped removals raise
                // no change notice.
                refreshEnvelope = rcdTransaction.Envelope;
            }
            catch (Exception exception)
            {
                transaction.Result = exception;
            }
            finally
            {
                transaction.Complete();
                if (refreshEnvelope != null)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(OnDataChangedHelper), refreshEnvelope);
                }
            }
        }
        #endregion

        #region Internal Methods...
        internal Envelope[] CalculateMissingDataArea(Envelope extent)
        {
            if (extent == null) { throw new ArgumentNullException("extent"); }
            IntPtr missingDataArray = IntPtr.Zero;
            try
            {
                int num = MobileCoreApi.FeatureLayer_QueryMissingDataAreas(NativeHandle, ref missingDataArray, extent);
                // Zero means the extent is fully cached, and the caller gets null, not an empty
                // array.
                if (num == 0) { return null; }
                Envelope[] missingDataArea = new Envelope[num];
                IntPtr NativeMissingDataAreas = (IntPtr)missingDataArray;
                for (int i = 0; i < num; i++)
                {
                    missingDataArea[i] = new Envelope();
                    Marshal.PtrToStructure(NativeMissingDataAreas, missingDataArea[i]);
                    // The native result is a packed array of envelope structs, so the pointer
                    // advances by one marshalled envelope each time.
                    NativeMissingDataAreas = (IntPtr)((long)NativeMissingDataAreas + Marshal.SizeOf(missingDataArea[i]));
                }
                return missingDataArea;
            }
            finally
            {
                // The native buffer is freed even if marshalling throws. This can run after an
                // early return, when the core library has still written the pointer.
                if (missingDataArray != IntPtr.Zero)
                {
                    MobileCoreApi.FeatureLayer_FreeMissingDataAreas(missingDataArray);
                }
            }
        }
        #endregion
    }
}
