using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// An image manipulation class.
    /// </summary>
    public class MapImage: IDisposable
    {
        /// <summary>
        /// Reference-counted native image. Each instance owns exactly one reference, taken in
        /// Initialize and dropped in Dispose.
        /// </summary>
        private IntPtr m_imageHandle;
        private int m_width;
        private int m_height;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ESRI.ArcGIS.Mobile.MapImage"/> class.
        /// </summary>
        /// <param name="size">The image size.</param>
        public MapImage(Size size)
        {
            // If creation fails, the handle stays zero and Width and Height stay 0.
            IntPtr imageHandle = MobileCoreApi.RGBImage_Create(ref size);
            if (imageHandle != IntPtr.Zero)
            {
                Initialize(imageHandle);
                // Initialize added this instance's own reference, so the reference returned by the
                // create call is released here.
                MobileCoreApi.Image_Release(imageHandle);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ESRI.ArcGIS.Mobile.MapImage"/> class copied from another image.
        /// </summary>
        /// <param name="image">The image to be copied from.</param>
        public MapImage(MapImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            IntPtr imageHandle = MobileCoreApi.RGBImage_Clone(image.CoreImage);
            if (imageHandle != IntPtr.Zero)
            {
                Initialize(imageHandle);
                MobileCoreApi.Image_Release(imageHandle);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ESRI.ArcGIS.Mobile.MapImage"/> class from a Bitmap.
        /// </summary>
        public MapImage(Bitmap bitmap)
        {
            // The GDI bitmap produced by GetHbitmap is passed to the native call and deleted afterwards.
            IntPtr hBitmap = bitmap.GetHbitmap();
            IntPtr imageHandle;
            try
            {
                imageHandle = MobileCoreApi.RGBImage_CreateFromHBitmap(hBitmap);
            }
            finally
            {
                DeleteObject(hBitmap);
            }
            if (imageHandle != IntPtr.Zero)
            {
                Initialize(imageHandle);
                MobileCoreApi.Image_Release(imageHandle);
            }
        }

        /// <summary>
        /// The caller keeps its own reference to the handle and must release it, as Scale does.
        /// </summary>
        internal MapImage(IntPtr image)
        {
            Initialize(image);
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// MapImage finalizer.
        /// </summary>
        ~MapImage()
        {
            Dispose(false);
        }

        private void Initialize(IntPtr imageHandle)
        {
            // A zero handle leaves the instance empty, so Handle returns zero and the size stays 0
            // by 0.
            if (imageHandle == IntPtr.Zero)
            {
                return;
            }
            m_imageHandle = imageHandle;
            // This AddRef is balanced only by the Release in Dispose.
            MobileCoreApi.Image_AddRef(m_imageHandle);
            m_width = MobileCoreApi.Image_GetWidth(m_imageHandle);
            m_height = MobileCoreApi.Image_GetHeight(m_imageHandle);
        }

        #region Public Properties
        
        /// <summary>
        /// The native image handle.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Zero after Dispose or after a failed create.
                if (m_imageHandle != IntPtr.Zero)
                {
                    return MobileCoreApi.Image_GetGDIHandle(m_imageHandle);
                }
                return IntPtr.Zero;
            }
        }

        internal IntPtr CoreImage
        {
            get { return m_imageHandle; }
        }

        /// <summary>
        /// Gets the width of the image (in pixels).
        /// </summary>
        public int Width
        {
            get { return m_width; }
        }

        /// <summary>
        /// Gets the height of the image (in pixels).
        /// </summary>
        public int Height
        {
            get { return m_height; }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Fills the image with a single color.
        /// </summary>
        /// <param name="color">The color.</param>
        public void FillColor(Color color)
        {
            MobileCoreApi.RGBImage_FillColor(m_imageHandle, new MobileCoreApi.CoreColor(color), null);
        }

        /// <summary>
        /// Scales the portion of the image within a rectangle into a new image with the specified width
        /// and height.
        /// </summary>
        /// <param name="rect">The rectangle defining bounds of the portion of the image to scale.</param>
        /// <param name="width">The width of the new image.</param>
        /// <param name="height">The height of the new image.</param>
        /// <returns>The scaled image if successful; null otherwise.</returns>
        public MapImage Scale(Rectangle rect, int width, int height)
        {
            Size size = new Size(width, height);
            IntPtr imageHandle = MobileCoreApi.RGBImage_Scale(
                m_imageHandle,
                new CoreEnvelope(rect),
                ref size);
            if (imageHandle == IntPtr.Zero)
            {
                return null;
            }

            // The new instance adds its own reference, so the one returned by the scale call is
            // released.
            MapImage image = new MapImage(imageHandle);
            MobileCoreApi.Image_Release(imageHandle);
            return image;
        }

        /// <summary>
        /// Scales the image into a new image with the specified width and height.
        /// </summary>
        /// <param name="width">The width of the new image.</param>
        /// <param name="height">The height of the new image.</param>
        /// <returns>The scaled image if successful; null otherwise.</returns>
        public MapImage Scale(int width, int height)
        {
            // Scales the whole image, so the aspect ratio changes if width and height are not
            // proportional to the source.
            return Scale(new Rectangle(0, 0, m_width, m_height), width, height);
        }

        /// <summary>
        /// Overlays a source image onto the current image.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <param name="alpha">The alpha value (in the range from 0 to 255).</param>
        /// <param name="rect">The rectangle defining bounds of the source image portion to overlay.</param>
        /// <param name="offset">The x- and y-offset relative to the upper-left corner of the current image.</param>
        /// <returns>True when the overlay action succeeds or there is nothing to overlay; false otherwise.</returns>
        public bool Overlay(MapImage source, Rectangle rect, int alpha, Point offset)
        {
            CoreEnvelope env = new CoreEnvelope(rect);
            // Alpha 255 or more takes the opaque path. Alpha of 0 or less returns true without
            // touching the image. Only 1 to 254 reaches the cast, so it never wraps.
            if (alpha >= 255)
            {
                return MobileCoreApi.RGBImage_OpaqueOverlay(m_imageHandle, source.m_imageHandle, env, ref offset);
            }

            return alpha <= 0 || MobileCoreApi.RGBImage_TransparentOverlay(m_imageHandle, source.m_imageHandle,
                env, new MobileCoreApi.CoreColor(0, 0, 0, (byte)alpha, false), ref offset);
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposes of the MapImage and releases underlying resources when all
        /// applications are finished with it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose, or the finalizer after Dispose, a no-op, so the
            // native reference is released only once.
            if (!m_disposed)
            {
                if (m_imageHandle != IntPtr.Zero)
                {
                    MobileCoreApi.Image_Release(m_imageHandle);
                    m_imageHandle = IntPtr.Zero;
                }
                m_disposed = true;

                // The finalizer path also releases the native reference. The size is cleared and
                // finalization suppressed only on an explicit Dispose.
                if (disposing)
                {
                    m_width = 0;
                    m_height = 0;
                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// Releases the underlying MapImage object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
