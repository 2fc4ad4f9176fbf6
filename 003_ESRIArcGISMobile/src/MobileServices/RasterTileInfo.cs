/*
 * Wraps a native tile-info handle for a raster layer and frees it on Dispose or finalization. The
 * handle is created either from an extent and a pixel size, or from a level. Once the handle is
 * zero, because creation returned zero or because of disposal, the queries return -1, false or
 * null without calling native code. Extent builds the bounds of the whole tile grid from the first
 * tile's extent and the tile counts.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Deriving from EventArgs lets an instance be passed as event data.
	/// </summary>
	sealed class RasterTileInfo : EventArgs, IDisposable
	{
		IntPtr m_nativeHandle;
		RasterLayer m_rld;

		Envelope m_extent;

		bool m_disposed;

		internal RasterTileInfo(RasterLayer layer, Envelope extent, int width, int height)
		{
			m_rld = layer;
			System.Drawing.Size size = new System.Drawing.Size(width, height);
			m_nativeHandle = MobileCoreApi.RasterLayer_CreateRasterTileInfo(layer.NativeHandle, extent, ref size);
		}

		internal RasterTileInfo(RasterLayer layer, int level)
		{
			m_rld = layer;
			m_nativeHandle = MobileCoreApi.RasterLayer_CreateFullsizeUpdateInfo(layer.NativeHandle, level);
		}

		~RasterTileInfo()
		{
			Dispose();
		}

		public void Dispose()
		{
			// The native object is deleted at most once. The finalizer also calls this method, and
			// SuppressFinalize stops the collector from running it again.
			if (!m_disposed)
			{
				if (m_nativeHandle != IntPtr.Zero)
				{
					MobileCoreApi.RasterTileInfo_Delete(m_nativeHandle);
				}

				m_nativeHandle = IntPtr.Zero;

				m_disposed = true;
			}

			GC.SuppressFinalize(this);
		}

		internal bool DeleteTile()
		{
			// Removes this info's tiles from the owning layer's native cache, or returns false
			// with no native call when the handle is zero.
			if (!IsValid)
				return false;
			return MobileCoreApi.RasterLayer_RemoveRasterTiles(m_rld.NativeHandle, NativeHandle);
		}

		internal IntPtr NativeHandle
		{
			get
			{
				return m_nativeHandle;
			}
		}

		internal bool IsValid
		{
			get
			{
				return m_nativeHandle != IntPtr.Zero;
			}
		}

		internal int XCount
		{
			get
			{
				if (!IsValid)
					return -1;

				return MobileCoreApi.RasterTileInfo_GetTileXCount(m_nativeHandle);
			}
		}

		internal int YCount
		{
			get
			{
				if (!IsValid)
					return -1;

				return MobileCoreApi.RasterTileInfo_GetTileYCount(m_nativeHandle);
			}
		}

		internal int TranslateX(int x)
		{
			if (!IsValid)
				return -1;

			return MobileCoreApi.RasterTileInfo_TranslateXCoordinate(m_nativeHandle, x);
		}

		internal int TranslateY(int y)
		{
			if (!IsValid)
				return -1;

			return MobileCoreApi.RasterTileInfo_TranslateYCoordinate(m_nativeHandle, y);
		}

		internal bool QueryExtent(int x, int y, Envelope extent, ref System.Drawing.Size size)
		{
			if (!IsValid)
				return false;
			System.Drawing.Point point = new System.Drawing.Point(x, y);
			return MobileCoreApi.RasterTileInfo_QueryTileExtent(m_nativeHandle, extent, ref size, ref point);
		}

		internal Envelope Extent
		{
			get
			{
				if (m_extent == null)
				{
					m_extent = new Envelope();
					System.Drawing.Size size = System.Drawing.Size.Empty;
					// A failed query resets the cached value to null, so the next access tries
					// again.
					if (!QueryExtent(0, 0, m_extent, ref size))
					{
						m_extent = null;
						return null;
					}
					// Treats tile (0,0) as the top-left tile and stretches it by the tile counts.
					// A tile with MinX 0 and Width 256, with XCount 4, gives MaxX 1024. MinY moves
					// down from MaxY in the same way.
					m_extent.MaxX = m_extent.MinX + m_extent.Width * XCount;
					m_extent.MinY = m_extent.MaxY - m_extent.Height * YCount;
				}

				return m_extent;
			}
		}

		internal int Level
		{
			get
			{
				if (!IsValid)
					return -1;
				return MobileCoreApi.RasterTileInfo_GetLevel(m_nativeHandle);
			}
		}
	}
}
