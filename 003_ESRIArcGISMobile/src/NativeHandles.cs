/*
 * A native-engine object pointer is wrapped so that each wrapper releases it at most once. Dispose
 * or the finalizer hands the pointer to Release, which each sealed subclass maps to its own
 * MobileCoreApi release call. An explicit conversion from IntPtr builds a typed handle. The
 * implicit conversion back to IntPtr lets any handle be passed where the engine expects a pointer.
 */
using System;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// A handle to an object of the native engine, released once when disposed. The typed handles
    /// below convert from the IntPtr the engine returns and to the IntPtr its calls take.
    /// </summary>
    internal abstract class NativeHandle : IDisposable
    {
        private IntPtr m_handle;

        protected NativeHandle(IntPtr handle)
        {
            m_handle = handle;
        }

        /// <summary>
        /// Runs only when Dispose was never called (Dispose suppresses finalization), so an
        /// undisposed handle still reaches Release.
        /// </summary>
        ~NativeHandle()
        {
            Dispose(false);
        }

        public bool IsInvalid
        {
            get { return m_handle == IntPtr.Zero; }
        }

        protected IntPtr Handle
        {
            get { return m_handle; }
        }

        protected abstract void Release(IntPtr handle);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The field is cleared before Release, so a second Dispose finds zero and does
            // nothing. A zero pointer from the engine is never passed to Release.
            IntPtr handle = m_handle;
            m_handle = IntPtr.Zero;
            if (handle != IntPtr.Zero)
                Release(handle);
        }

        /// <summary>
        /// A null wrapper gives IntPtr.Zero, and so does a disposed one, since its field was
        /// cleared.
        /// </summary>
        public static implicit operator IntPtr(NativeHandle handle)
        {
            return handle == null ? IntPtr.Zero : handle.m_handle;
        }
    }

    internal sealed class FeatureHandle : NativeHandle
    {
        private FeatureHandle(IntPtr handle) : base(handle) { }
        protected override void Release(IntPtr handle) { MobileCoreApi.Feature_Release(handle); }
        /// <summary>
        /// IntPtr.Zero is wrapped as well; the result reports IsInvalid and its Dispose releases
        /// nothing.
        /// </summary>
        public static explicit operator FeatureHandle(IntPtr handle) { return new FeatureHandle(handle); }
    }

    internal sealed class AttributeHandle : NativeHandle
    {
        private AttributeHandle(IntPtr handle) : base(handle) { }
        protected override void Release(IntPtr handle) { MobileCoreApi.Attribute_Release(handle); }
        public static explicit operator AttributeHandle(IntPtr handle) { return new AttributeHandle(handle); }
    }

    internal sealed class GeometryHandle : NativeHandle
    {
        private GeometryHandle(IntPtr handle) : base(handle) { }
        protected override void Release(IntPtr handle) { MobileCoreApi.Geometry_Release(handle); }
        public static explicit operator GeometryHandle(IntPtr handle) { return new GeometryHandle(handle); }
    }

    internal sealed class RendererHandle : NativeHandle
    {
        private RendererHandle(IntPtr handle) : base(handle) { }
        protected override void Release(IntPtr handle) { MobileCoreApi.Renderer_Release(handle); }
        public static explicit operator RendererHandle(IntPtr handle) { return new RendererHandle(handle); }
    }

    internal sealed class ScreenConverterHandle : NativeHandle
    {
        private ScreenConverterHandle(IntPtr handle) : base(handle) { }
        protected override void Release(IntPtr handle) { MobileCoreApi.ScreenConverter_Release(handle); }
        public static explicit operator ScreenConverterHandle(IntPtr handle) { return new ScreenConverterHandle(handle); }
    }
}
