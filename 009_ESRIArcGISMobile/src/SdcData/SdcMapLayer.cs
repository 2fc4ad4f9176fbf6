/*
 * Map layer over a native street-data set. The constructor opens the set by file path and builds a
 * SpatialReference from its projection string. GetExtent asks the engine for the full extent, and
 * Draw passes the display's size, centre, rotation and scale to the engine. Dispose closes the set
 * and zeroes the handle, after which GetExtent returns an empty Envelope and Draw does nothing.
 */
using System;
using System.Drawing;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.SdcData
{
    /// <summary>
    /// Map layer read from the file path given at construction. It overrides Dispose(bool), so
    /// dispose it when done.
    /// The street data set is opened, measured and drawn by the street-data engine.
    /// </summary>
    public class SdcMapLayer : MapLayer
    {
        private IntPtr m_handle;
        private SpatialReference m_spatialReference;

        public SdcMapLayer(string filePath)
        {
            // A failed open becomes an InvalidOperationException, so a constructed layer starts
            // with a non-zero handle.
            m_handle = SdcCoreApi.OpenDataset(filePath, Guid.Empty);
            if (m_handle == IntPtr.Zero)
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidSdcDataset);
            m_spatialReference = SpatialReference.Create(SdcCoreApi.GetProjectionString(m_handle));
        }

        public override SpatialReference SpatialReference
        {
            get { return m_spatialReference; }
        }

        public override Envelope GetExtent()
        {
            SdcCoreApi.SdcRect rect = new SdcCoreApi.SdcRect();
            if (m_handle == IntPtr.Zero || !SdcCoreApi.GetFullExtent(m_handle, ref rect))
                return new Envelope();
            // The engine rectangle's Left and Bottom form the first coordinate and its Right and
            // Top the second.
            return new Envelope(new Coordinate(rect.Left, rect.Bottom), new Coordinate(rect.Right, rect.Top));
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (m_handle != IntPtr.Zero)
                {
                    SdcCoreApi.CloseDataset(m_handle);
                    // Zeroing the handle makes a second Dispose skip the close.
                    m_handle = IntPtr.Zero;
                }
            }
            finally
            {
                // base.Dispose runs even if closing the data set throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>Draws the street map for the current center, scale and rotation of the map.</summary>
        protected override void Draw(Display display)
        {
            if (m_handle == IntPtr.Zero)
                return;
            Rectangle client = display.ClientRectangle;
            SdcCoreApi.SdcScreenRect screen = new SdcCoreApi.SdcScreenRect();
            // Only Right and Bottom are set, to the client width and height; the other fields stay
            // at their defaults.
            screen.Right = client.Width;
            screen.Bottom = client.Height;
            Envelope extent = display.Extent;
            SdcCoreApi.SdcPoint center = new SdcCoreApi.SdcPoint();
            center.X = extent.XCenter;
            center.Y = extent.YCenter;
            // The last argument is the drawing-canceled reference read from the map's native
            // handle.
            SdcCoreApi.DrawMap(m_handle, display.Handle, ref screen, ref center, display.Map.RotationAngle, display.Map.Scale,
                MobileCoreApi.Map_GetDrawingCanceledRef(display.Map.NativeHandle));
        }
    }
}
