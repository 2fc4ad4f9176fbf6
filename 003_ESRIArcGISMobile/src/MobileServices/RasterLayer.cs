using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A raster layer whose cached tiles are indexed by pyramid level and by tile position within
    /// that level.
    /// </summary>
    public class RasterLayer : MobileServiceLayer
	{
		// Events / Delegates
        internal event EventHandler<RasterTileInfo> DeletedTile;

        // Constructors
        internal RasterLayer(MobileService mobileService, IntPtr nativeHandle)
            : base(mobileService, nativeHandle)
        {
        }

		// Internal methods

        /// <summary>
        /// Determines if the specified tile is cached.
        /// </summary>
        /// <param name="tileInfo">The specified tile</param>
        /// <param name="x">The position of the tile compared to pyramid level</param>
        /// <param name="y">The position of the tile compared to pyramid level</param>
        internal bool IsTileCached(RasterTileInfo tileInfo, int x, int y)
        {
            // A closed service reports every tile as not cached and never reaches the native call.
            if (!MobileService.IsOpen)
                return false;

            Point p = new Point(x, y);
            // The position goes by reference because the native call takes a pointer to a Point.
            return MobileCoreApi.RasterLayer_IsTileCached(NativeHandle, tileInfo.NativeHandle, ref p);
        }

        /// <summary>
        /// Compute the minimum size in pixel for the layer
        /// </summary>
        /// <returns>An array containing the minimum width and height for the layer</returns>
        internal int[] ComputeRasterMinSize(Envelope layerExtent, Envelope requestExtent, double lowerScale)
        {
            // Index 0 holds the width in pixels and index 1 the height.
            int[] minSize = new int[2];

            // Get the scale at which we switch to the next pyramid level. Will be 0 on coldstart.
            double currMinScale = Renderers[0].MinScale;

            // A request scale of 0 falls back to the renderer's current minimum scale, or on cold
            // start to a single tile.
            if (lowerScale == 0)
            {
                if (currMinScale == 0) // cold start
                {
                    //return what we have no matter how big is
                    int tilePixel = MobileCoreApi.RasterTileInfo_GetTilePixelSize();
                    double layerWidth;
                    double layerHeight;

                    // The longer side of the layer extent is fitted to one tile edge and the
                    // shorter side is scaled to keep the aspect ratio. For example, with 256-pixel
                    // tiles, a layer 2000 wide and 1000 high gives 256 by 128.
                    if (layerExtent.Width > layerExtent.Height)
                    {
                        layerWidth = tilePixel;
                        layerHeight = Math.Floor(layerExtent.Height * tilePixel / layerExtent.Width);
                    }
                    else
                    {
                        layerWidth = Math.Floor(layerExtent.Width * tilePixel / layerExtent.Height);
                        layerHeight = tilePixel;
                    }
                    // Ceiling keeps a request that covers only part of a pixel from shrinking to
                    // zero. A request half the layer's width gives 128 pixels in the example
                    // above.
                    minSize [0] = Convert.ToInt32 (Math.Ceiling(requestExtent.Width * layerWidth /  layerExtent.Width));
				    minSize [1] = Convert.ToInt32 (Math.Ceiling(requestExtent.Height * layerHeight / layerExtent.Height));

                    return minSize;
                }
                else // scale the min size by the difference in scale
                    lowerScale = currMinScale;
            }

            // Convert the display units into inches, so we can compute the scale
            Unit map_du_unit = MobileService.SpatialReference.Unit;
            // This assumes the spatial reference unit can be converted to inches. Scale is then
            // real-world inches per screen inch.
            double dWidthInches = Unit.FromUnitToUnit(requestExtent.MaxX - requestExtent.MinX, map_du_unit, Unit.Inches);
            double dHeightInches = Unit.FromUnitToUnit(requestExtent.MaxY - requestExtent.MinY, map_du_unit, Unit.Inches);

            // Scale down the inches to the new scale
            double dNewWidthInches = dWidthInches / lowerScale;
            // A scale of 1:24000 turns 24000 inches of ground into 1 inch on screen.
            double dNewHeightInches = dHeightInches / lowerScale;

            // Convert back to the map's display units
            int iDPI = MobileCoreApi.GetDPI();
            // Adding 0.5 before Convert.ToInt32 rounds to the nearest pixel. At 96 DPI, 2.5 inches
            // gives 240 pixels.
            minSize[0] = Convert.ToInt32(dNewWidthInches * iDPI + 0.5);
            minSize[1] = Convert.ToInt32(dNewHeightInches * iDPI + 0.5);

            return minSize;
        }

        /// <summary>
        /// Compute the maximum size in pixel for the layer
        /// </summary>
        /// <returns>An array containing the maximum width and height for the layer</returns>
        internal int[] ComputeRasterMaxSize(Envelope requestExtent, double upperScale)
        {
            // Same layout as the minimum size: width first, then height.
            int[] maxSize = new int[2];

            // Get the scale at which we switch off to the next pyramid level. Will be 0 on coldstart.
            double currMaxScale = Renderers[0].MaxScale;
            if (upperScale == 0)
            {
                if (currMaxScale == 0) // cold start
                {
                    // return the maximum size of the layer
                    Size nativeSize = Size.Empty;
                    // On cold start the maximum is the layer's full native resolution, taken in
                    // proportion to how much of the layer extent the request covers.
                    MobileCoreApi.RasterLayer_QueryNativeSize(NativeHandle, ref nativeSize);
                    Envelope layerExtent = GetExtent();
                    // For example, a native width of 4096 and a request covering a quarter of the
                    // layer width gives 1024 pixels.
                    maxSize[0] = Convert.ToInt32(Math.Ceiling(requestExtent.Width * nativeSize.Width / layerExtent.Width));
                    maxSize[1] = Convert.ToInt32(Math.Ceiling(requestExtent.Height * nativeSize.Height / layerExtent.Height));

                    return maxSize;
                }
                else // scale the max size by the difference in scale
                    upperScale = currMaxScale;
            }

		    // Convert the display units into inches, so we can compute the scale
		    Unit map_du_unit = MobileService.SpatialReference.Unit;
		    double dWidthInches = Unit.FromUnitToUnit(requestExtent.MaxX - requestExtent.MinX, map_du_unit, Unit.Inches);
		    double dHeightInches = Unit.FromUnitToUnit(requestExtent.MaxY - requestExtent.MinY, map_du_unit, Unit.Inches);

		    // Scale down the inches to the new scale
		    double dNewWidthInches = dWidthInches / upperScale;
		    double dNewHeightInches = dHeightInches / upperScale;

		    // Convert back to the map's display units
            int iDPI = MobileCoreApi.GetDPI();
		    // Rounds the same way as ComputeRasterMinSize, so the two sizes are comparable at the
		    // same scale.
		    maxSize[0] = Convert.ToInt32(dNewWidthInches * iDPI + 0.5);
		    maxSize[1] = Convert.ToInt32(dNewHeightInches * iDPI + 0.5);

		    return maxSize;
	    }

        /// <summary>
        /// Stores one downloaded tile in the native cache, then completes the transaction whether
        /// or not the store succeeded.
        /// </summary>
        internal override void AddServerData(Transaction transaction)
        {
            // Stays null unless the tile was stored, so a failed or skipped add raises no
            // data-changed event.
            Envelope envelope = null;
            int level = 0;

            try
            {
                AddRasterDataTransaction addData = transaction as AddRasterDataTransaction;
			    // An early return still passes through finally, so the transaction is always
			    // completed.
			    if (NativeHandle == IntPtr.Zero || addData == null || addData.RequestResponse == null)
				    return;

                using (RasterTileInfo tileInfo = new RasterTileInfo(this, addData.Level))
                {
                    Point pos = new Point(addData.X, addData.Y);
                    byte[] buffer = addData.RequestResponse.Data;
                    // The tile bytes are only a slice of the response buffer, from CurrentPosition
                    // for CurrentLength bytes.
                    int offset = addData.RequestResponse.CurrentPosition;
                    int size = addData.RequestResponse.CurrentLength;

                    bool result = MobileCoreApi.RasterLayer_AddRasterTile(
                        NativeHandle, tileInfo.NativeHandle, buffer, offset, size, ref pos, addData.RefreshData);
				
                    if (result)
                    {
                        envelope = addData.Envelope;
                        level = addData.Level;
                    }
			    }
            }
			catch (Exception ex)
			{
                // The exception is handed back through the transaction rather than thrown on this
                // thread.
                transaction.Result = ex;
            }
            finally
            {
                // The transaction is completed before the event is queued, so a waiter is released
                // before listeners redraw.
                transaction.Complete();

                if (envelope != null)
                    ThreadPool.QueueUserWorkItem(OnDataChangedHelper,
                        new DataChangedEventArgs(envelope, level));
            }
        }

        /// <summary>
        /// Deletes the tiles covering the request envelope at each pyramid level between the
        /// minimum and maximum pixel sizes, then reports every deleted area.
        /// </summary>
        internal override void RemoveCacheData(Transaction transaction)
        {
            // The list is queued in finally even when it is empty or the work failed part way.
            List<DataChangedEventArgs> eventArgs = new List<DataChangedEventArgs>();
            try
            {
                RemoveCacheDataTransaction removeData  = transaction as RemoveCacheDataTransaction;
                if (NativeHandle == IntPtr.Zero || removeData == null)
                    return;

                Envelope requestExtent = removeData.Envelope;
                Envelope layerExtent = GetExtent();

                // If we are in cold start mode, the minimum scale might be to 0
                int[] minSize = ComputeRasterMinSize(layerExtent, requestExtent, removeData.MinScale);

                // Same issue also exist when we use the request scale to figure out the
                // maximum number of pyramid levels go through 
                int[] maxSize = ComputeRasterMaxSize(requestExtent, removeData.MaxScale);

                // Each pass deletes one level and doubles the pixel size, which moves one pyramid
                // level finer. For example, 100 to 800 visits 100, 200, 400 and 800.
                for (;;)
                {
                    using (RasterTileInfo tileInfo = new RasterTileInfo(this, requestExtent, minSize[0], minSize[1]))
                    {
                        tileInfo.DeleteTile();

                        if (DeletedTile != null)
                            DeletedTile(this, tileInfo);

                        eventArgs.Add(new DataChangedEventArgs(tileInfo.Extent, tileInfo.Level));
                    }
                    // The loop ends only after the maximum level itself has been processed.
                    if (minSize [0] >= maxSize [0] && minSize [1] >= maxSize [1])
                        break;

                    minSize[0] <<= 1;
                    minSize[1] <<= 1;

                    // do we exceed maximum?
                    if (minSize [0] >= maxSize [0] || minSize [1] >= maxSize [1])
                    {
                        // An overshoot is clamped to the maximum, so the last pass deletes exactly
                        // the maximum level rather than skipping it.
                        minSize [0] = maxSize [0];
                        minSize [1] = maxSize [1];
                    }
                }
            }
			catch (Exception ex)
			{
                transaction.Result = ex;
            }
            finally
            {
                transaction.Complete();
                // Listeners get one batch for all levels, on a pool thread.
                ThreadPool.QueueUserWorkItem(OnDataChangedHelper, eventArgs);
            }
        }
    }
}
