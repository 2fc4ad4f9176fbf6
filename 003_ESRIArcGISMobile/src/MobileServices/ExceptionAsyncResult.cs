using System;
using System.Threading;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The IAsyncResult of work done on another thread. The worker stores the exception it hit in
    /// Result and calls Complete; the caller waits and gets that exception back (or rethrown).
    /// </summary>
    internal class ExceptionAsyncResult : IAsyncResult, IDisposable
    {
        private readonly object m_asyncState;
        private readonly AsyncCallback m_callback;
        private readonly ManualResetEvent m_waitHandle = new ManualResetEvent(false);
        private volatile bool m_isCompleted;
        private bool m_completedSynchronously;
        private Exception m_result;

        public ExceptionAsyncResult(object asyncState, AsyncCallback callback)
        {
            m_asyncState = asyncState;
            m_callback = callback;
        }

        /// <summary>The exception the work ended with, or null.</summary>
        public Exception Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        public object AsyncState
        {
            get { return m_asyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return m_waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return m_completedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return m_isCompleted; }
        }

        /// <summary>Marks the work done, releases waiters and calls the callback.</summary>
        public void Complete()
        {
            Complete(false);
        }

        public void Complete(bool completedSynchronously)
        {
            m_completedSynchronously = completedSynchronously;
            m_isCompleted = true;
            m_waitHandle.Set();
            if (m_callback != null)
                m_callback(this);
        }

        /// <summary>Waits for the work and returns the exception it ended with, or null.</summary>
        public Exception WaitForCompletion()
        {
            m_waitHandle.WaitOne();
            return m_result;
        }

        /// <summary>Waits for the work and rethrows the exception it ended with.</summary>
        public void WaitAndValidateCompletion()
        {
            Exception exception = WaitForCompletion();
            if (exception != null)
                throw exception;
        }

        public void Dispose()
        {
            m_waitHandle.Close();
        }
    }
}
