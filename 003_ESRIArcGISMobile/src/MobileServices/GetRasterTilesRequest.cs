/*
 * Downloads raster tiles for an extent from the mobile service. Execute hands the work to the
 * thread pool. The callback walks tile grids from coarse to fine, starting at the minimum tile
 * count and doubling it each pass until the maximum is reached. Within a grid, tiles are visited
 * in rings growing outward from the centre. Each tile that is not cached, or every tile when
 * RefreshData is set, is requested, and its response becomes an AddRasterDataTransaction that
 * begins executing against the layer and is kept. After the passes, unless cancelled, each
 * transaction is ended and completion is raised.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Threading;

using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Defines the raster tiles request.
	/// </summary>
	public sealed class GetRasterTilesRequest : SingleLayerRequest
	{
		#region Private variables

		private Envelope m_requestedExtent;
		private Envelope m_layerExtent;
		private double m_maxScale;
		private double m_minScale;
		private List<Transaction> m_transactions;

		#endregion

		internal GetRasterTilesRequest(RasterLayer rasterLayer,
												 Envelope extent, 
												 double minScale, 
												 double maxScale, 
												 bool refreshExtent,
												 Object userState)
												 : base(rasterLayer, userState)
		{
			m_requestedExtent = extent;
			// Captured once, so tiles outside the layer can be skipped without asking the store
			// again.
			m_layerExtent = Layer.GetExtent(); // In order to avoid a query to store
			m_minScale = minScale;
			m_maxScale = maxScale;
			RefreshData = refreshExtent;
			m_transactions = new List<Transaction>();
		}

		/// <summary>
		/// Gets the target layer.
		/// </summary>
		public new RasterLayer Layer
		{
			get
			{
				return base.Layer as RasterLayer;
			}
		}

		/// <summary>
		/// The maximum scale for the request.
		/// </summary>
		public double MaxScale
		{
			get
			{
				return m_maxScale;
			}
		}

		/// <summary>
		/// The minimum scale for the request.
		/// </summary>
		public double MinScale
		{
			get
			{
				return m_minScale;
			}
		}

		internal override byte RequestCode
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Executes the request.
		/// </summary>
		protected internal override void Execute()
		{
			Statistics.StartTimer();
			if (Cancelled)
				return;

      // Returns at once; the callback checks Cancelled throughout.
      System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ExecuteCallback));
      		}

      		private void ExecuteCallback(object state)
      		{
			if (Cancelled)
				return;

			m_transactions.Clear();
			OnRequestProgressChanged(RequestProgressStep.StartProcessing, null);

			// Index 0 holds the X count and index 1 the Y count.
			int[] minTileCount = Layer.ComputeRasterMinSize(m_layerExtent, m_requestedExtent, m_minScale);
			int[] maxTileCount = Layer.ComputeRasterMaxSize(m_requestedExtent, m_maxScale);

			while (!Cancelled)
			{
				using (RasterTileInfo tileInfo = new RasterTileInfo(
								Layer,
								m_requestedExtent,
								minTileCount[0],
								minTileCount[1]))
				{
					GetRasterTilesProgressState progressState = new GetRasterTilesProgressState(tileInfo);

					int xCount = tileInfo.XCount;
					int yCount = tileInfo.YCount;

					Rectangle totalTileInfoRect = new Rectangle(0, 0, xCount, yCount);
					Rectangle scanRegion = new Rectangle(0, 0, xCount, yCount);

					// Shrinks to the central one or two columns. With xCount 7 the width goes 7,
					// 5, 3, 1 and Left moves to 3; with xCount 6 the width goes 6, 4, 2 and Left
					// moves to 2.
					while (scanRegion.Width > 2)
						scanRegion.Inflate(-1, 0);

					while (scanRegion.Height > 2)
						scanRegion.Inflate(0, -1);

					// scanRegion is always 2 units smaller than the remainder of the rectangle,
					// that's what requestRect is for
					Rectangle requestRect = new Rectangle(
									scanRegion.Left,
									scanRegion.Top,
									scanRegion.Width,
									scanRegion.Height);
					// requestRect always equals the previous ring. It starts with zero or negative
					// size, so the first pass visits all of scanRegion, and later passes visit
					// only the newly added border cells.
					requestRect.Inflate(-1, -1);

					// Continues until scanRegion exceeds the grid in both directions; cells
					// outside the grid fail the totalTileInfoRect check.
					while (scanRegion.Width <= xCount || scanRegion.Height <= yCount)
					{
						if (Cancelled)
							break;

						// top edge
						for (int y = scanRegion.Top; y < scanRegion.Bottom && !Cancelled; y++)
						for (int x = scanRegion.Left; x < scanRegion.Right && !Cancelled; x++)
						if (totalTileInfoRect.Contains(x, y) && !requestRect.Contains(x, y))
						{
							if (RefreshData || !Layer.IsTileCached(tileInfo, x, y))
							{
								try
								{
									progressState.SetXY(x, y);
									OnRequestProgressChanged(RequestProgressStep.Processing, progressState);
									Execute(tileInfo, x, y);
								}
								catch (Exception ex)
								{
									// The first failing tile completes the request with that error
									// and abandons the remaining tiles.
									OnRequestCompleted(ex);
									return;
								}
							}
						}

						scanRegion.Inflate(1, 1);
						requestRect.Inflate(1, 1);
					}
				}

				// Stops after the pass made at the maximum count in both axes.
				if (Cancelled || (minTileCount[0] >= maxTileCount[0] && minTileCount[1] >= maxTileCount[1]))
					break;

				// Now let's try with 2 times the tile count until we reached maxCount
				minTileCount[0] <<= 1;
				minTileCount[1] <<= 1;
				// Once either axis reaches its maximum, both snap to the maximum. For example, min
				// (3,2) and max (8,4) double to (6,4), which becomes (8,4).
				if (minTileCount[0] >= maxTileCount[0] || minTileCount[1] >= maxTileCount[1])
				{
					minTileCount[0] = maxTileCount[0];
					minTileCount[1] = maxTileCount[1];
				}
			}

			try
			{
				if (!Cancelled)
				{
					// Ends the transactions in the order the tiles were processed.
					foreach (Transaction transaction in m_transactions)
						ESRI.ArcGIS.Mobile.MobileServices.TransactionManager.EndExecuteTransaction(transaction);
				}
			}
			catch (Exception ex)
			{
				OnRequestCompleted(ex);
				return;
			}
			finally
			{
				m_transactions.Clear();
			}

			OnRequestCompleted();
		}

		private void ProcessResponse(
								RequestResponse responseData,
								RasterTileInfo rasterTileInfo,
								Envelope tileExtent,
								int x, int y)
		{
			base.ProcessResponse(responseData);

			AddRasterDataTransaction transaction = new AddRasterDataTransaction(
																				tileExtent, 
																				responseData, 
																				RefreshData,
																				rasterTileInfo.TranslateX(x),
																				rasterTileInfo.TranslateY(y),
																				rasterTileInfo.Level);
			// Kept so the callback can end it after all tiles are done.
			m_transactions.Add(transaction);

			// Add the raster to the layer.
			// Since we can't have two transactions executing at the same time, this 
			// transaction need to be executed before the map session request.
			TransactionManager.BeginExecuteTransaction(
													new TransactionHandler(Layer.AddServerData),
													transaction);
		}

		private void Execute(RasterTileInfo tileInfo, int x, int y)
		{
			// Query the raster tile info
			Envelope tileExtent = new Envelope();
			Size tileSize = Size.Empty;

			// Fills tileExtent and tileSize for this cell; a false result skips the tile.
			if (!tileInfo.QueryExtent(
								x,
								y,
								tileExtent,
								ref tileSize))
				return;

			if (!tileExtent.Intersects(m_layerExtent))
				return;

			MemoryStream stream = new MemoryStream();
			using (BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode))
			{
				// The base header comes first, then layer id, extent, pixel size, quality and a
				// zero flag; this field order forms the request body.
				GetRequestData(binaryWriter);

				// sub layer id
				binaryWriter.Write((Int16)Layer.Id);

				// Envelope
				binaryWriter.Write(tileExtent.MinX);
				binaryWriter.Write(tileExtent.MinY);
				binaryWriter.Write(tileExtent.MaxX);
				binaryWriter.Write(tileExtent.MaxY);

				// Raster size
				binaryWriter.Write(tileSize.Width);
				binaryWriter.Write(tileSize.Height);

				// Raster quality.
				binaryWriter.Write((byte)RequestManager.RasterQuality);

				// Draw shared raster
				binaryWriter.Write((byte)0);
			}
			{
				// Each tile is a separate synchronous service call on the worker thread.
				RequestResponse responseData = Execute(stream.ToArray());
				ProcessResponse(responseData, tileInfo, tileExtent, x, y);
			}
		}
	}
}
