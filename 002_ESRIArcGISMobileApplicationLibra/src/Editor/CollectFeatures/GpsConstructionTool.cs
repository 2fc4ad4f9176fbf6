using System;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeatures
{
    abstract class GpsConstructionTool : IDisposable
    {
        /// <summary>
        /// Gets a boolean indicating whether a construction is happening with this
        /// tool.
        /// </summary>
        public bool IsConstructing
        {
            get { return m_isConstructing; }
            protected set { m_isConstructing = value; }
        }

        /// <summary>
        /// Starts the construction of the features.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Stops the construction of the features.
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// Pauses the construction of the features to be resumed later.
        /// </summary>
        public abstract void Pause();

        /// <summary>
        /// Cancels all features that haven't been committed and are being constructed.
        /// </summary>
        public abstract void Cancel();

        #region Private Members

        bool m_isConstructing = false;

        #endregion

        ~GpsConstructionTool()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Once resources are released explicitly, the finalizer would only repeat that work,
            // so it is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overrides release resources here. When disposing is false, the call comes from the
        /// finalizer, so other managed objects must not be touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
