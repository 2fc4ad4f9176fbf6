using System;
using System.Drawing;


namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// LabelTracker object manages a collection of label barriers in a graphic window, to prevent overlapping of labels.
    /// Developers can add barriers to the LabelTracker so labels won’t fall under symbols or other labels.
    /// </summary>
    public class LabelTracker : IDisposable
    {
        #region private variables
        /// <summary>
        /// Native label engine owned by this instance and released exactly once in Dispose.
        /// </summary>
        private IntPtr m_labelEngineHandle;
        #endregion

        #region constructor/destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelTracker()
        {
            m_labelEngineHandle = MobileCoreApi.LabelEngine_Create();
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~LabelTracker()
        {
            // Runs only if Dispose was never called.
            Dispose(false);
        }


        /// <summary>
        /// Returns IntPtr.Zero once the object has been disposed.
        /// </summary>
        internal IntPtr LabelEngine
        { 
            get { return m_labelEngineHandle; } 

        }

        /// <summary>
        /// Add barrier to set the area that labels will not be able to render into.
        /// </summary>
        /// <param name="rectangle">Rectangle object describing the barrier to the LabelTracker. This method expects that
        ///							the Rectangle values are in Device coordinates.</param>
        /// <param name="buffer">The integer value indicating how much the barrier will extend in pixels.</param>
        /// <returns>Return value of TRUE indicates the barrier was successfully added, FALSE indicates failure.</returns>
        public bool AddBarrier(Rectangle rectangle, int buffer) 
        {
            return MobileCoreApi.LabelEngine_AddBarrier(m_labelEngineHandle, new CoreEnvelope(rectangle), buffer);
        }

        /// <summary>
        /// Add rotated barrier to set the area that labels will not be able to render into.
        /// </summary>
        /// <param name="rectangle">Rectangle object describing the barrier to the LabelTracker. This method expects that
        ///							the Rectangle values are in Device coordinates and rotated to the 0 degree axis.</param>
        /// <param name="angle">The angle in degrees of the rotation of the Rectangle object.</param>
        /// <param name="buffer">The integer value indicating how much the barrier will extend in pixels.</param>
        /// <returns>Return value of TRUE indicates the barrier was successfully added, FALSE indicates failure.</returns>
        public bool AddRotatedBarrier(Rectangle rectangle, double angle, int buffer) 
        {
            // Angle goes by reference, but it is this method's own copy, so the caller's value
            // never changes.
            return MobileCoreApi.LabelEngine_AddRotatedBarrier(m_labelEngineHandle, new CoreEnvelope(rectangle), ref angle, buffer);
        }

        /// <summary>
        /// Add cell barrier to set the area that labels will not be able to render into.
        /// </summary>
        /// <param name="rectangles">Rectangle objects describing the barrier to the LabelTracker. This method expects that
        ///							the Rectangle values are in Device coordinates.</param>
        /// <param name="buffer">The integer value indicating how much the barrier will extend in pixels.</param>
        /// <returns>Return value of TRUE indicates the barrier was successfully added, FALSE indicates failure.</returns>
        public bool AddCellBarrier(Rectangle[] rectangles, int buffer)
        {
            // A null array throws at Length before any native call; an empty array passes a count
            // of 0.
            CoreEnvelope[] coreEnvelopes = new CoreEnvelope[rectangles.Length];
            for (int i = 0; i < rectangles.Length; i++)
            {
                coreEnvelopes[i] = new CoreEnvelope(rectangles[i]);
            }
            // The count travels separately because the native side receives the envelopes without
            // their array length.
            return MobileCoreApi.LabelEngine_AddCellBarrier(this.m_labelEngineHandle, coreEnvelopes, coreEnvelopes.Length, buffer);
        }
        
        private void Dispose(bool disposing)
        {
            if (m_labelEngineHandle != IntPtr.Zero)
            {
                MobileCoreApi.LabelEngine_Release(m_labelEngineHandle);
                // Zeroing the handle makes disposal idempotent, so a second Dispose call or a
                // later finalizer skips the release.
                m_labelEngineHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Destroys the instance and releases native resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The handle is already released here, so the finalizer would have nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
