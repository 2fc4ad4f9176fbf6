using System;
using System.Collections.Generic;

using System.Text;
using System.Threading;
using System.IO;

using ESRI.ArcGIS.Mobile.Geometries;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The base abstract class of mobile service requests.
    /// </summary>
    public abstract class Request : IAsyncResult, IEquatable<Request>, IDisposable
    {
        private MobileService m_mobileService;
        private static int ms_idNext;
        private int m_id;
        private object m_userState;
        private int m_intCancelled;
        private int m_intCompleted;
        private List<Envelope> m_envelopes = new List<Envelope>();
        private bool m_refreshData;
        private bool m_markAsCached;

        private IAsyncResult m_executeAsyncResult;
        private Exception m_exception;
        private RequestStatistic m_stats;
        private ManualResetEvent m_waiter;

        internal Request(MobileService mobileService, object userState)
        {
            this.m_id = GetNextId();
            this.m_mobileService = mobileService;
            this.m_userState = userState;
            this.m_stats = new RequestStatistic();
            this.m_waiter = new ManualResetEvent(false);
        }
        ~Request()
        {
            Dispose(false);
        }
        #region Private Members
        /// <summary>
        /// Ids start at 1 and skip 0 on wrap-around, so a request never has Id 0. The first call
        /// turns 0 into 1 and returns 1, and the next returns 2.
        /// </summary>
        private static int GetNextId()
        {
            if (ms_idNext == 0)
                ms_idNext++;
            return ms_idNext++;
        }

        #endregion

        #region Public Members

        #region IAsyncResult Members

        /// <summary>
        /// IAsyncResult interface implementation
        /// </summary>
        public object AsyncState
        {
            get { return this.m_userState; }
        }

        /// <summary>
        /// IAsyncResult interface implementation
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            get { return this.m_waiter; }
        }

        /// <summary>
        /// IAsyncResult interface implementation
        /// </summary>
        public bool CompletedSynchronously
        {
            get { return false; }

        }

        /// <summary>
        /// IAsyncResult interface implementation
        /// </summary>
        public bool IsCompleted
        {
            // Compare-exchanging 1 with 1 never changes the flag, so this is an atomic read of the
            // completed state.
            get { return Interlocked.CompareExchange(ref this.m_intCompleted, 1, 1) == 1; }
        }

        #endregion

        #endregion
        /// <summary>
        /// Gets the unique identifier of the request
        /// </summary>
        public int Id
        {
            get { return this.m_id; }
        }

        internal List<Envelope> Envelopes
        {
            get { return m_envelopes; }
            set { m_envelopes = value; }
        }

        internal MobileServiceConnection ServerConnection
        {
            get { return this.MobileService.ServiceConnection; }
        }


        internal abstract byte RequestCode
        {
            get;
        }
        private void BeginExecute()
        {
            if (this.Cancelled)
                return;

            byte[] requestData = GetRequestData();
            // When a subclass declines to build request data, the request completes at once
            // without contacting the server.
            if (requestData == null)
            {
                OnRequestCompleted();
                return;
            }
            this.Statistics.AddRequestData(requestData);
            // Passing this as the async state lets the static callback recover the request.
            this.m_executeAsyncResult = this.ServerConnection.BeginExecuteRequest(requestData, new AsyncCallback(ExecuteRequestCallback), this);
        }

        /// <summary>Sends the request data and waits for the server's response.</summary>
        protected RequestResponse Execute(byte[] requestData)
        {
            this.Statistics.AddRequestData(requestData);
            return this.ServerConnection.ExecuteRequest(requestData);
        }

        private void EndExecute(IAsyncResult result)
        {
            RequestResponse responseData = this.ServerConnection.EndExecuteRequest(result);
            ProcessResponse(responseData);
        }

        /// <summary>
        /// Executes this request. Request execution is done asynchronously.
        /// </summary>
        protected internal virtual void Execute()
        {
            // If the request is already cancelled, CancelAsync has raised completion, so returning
            // here raises no second completion.
            this.Statistics.StartTimer();
            if (this.Cancelled)
                return;
            OnRequestProgressChanged(RequestProgressStep.StartProcessing, null);
            try
            {
                this.BeginExecute();
            }
            catch (Exception ex)
            {
                // A failure while starting is reported as a failed completion rather than thrown
                // to the caller.
                OnRequestCompleted(ex);
            }
        }

        /// <summary>
        /// Composes the request data that will be sent to the server. Sub classes can use this method to add custom request data to the stream.
        /// </summary>
        /// <param name="bw">The <see cref="System.IO.BinaryWriter"/> object on top of the stream that will contain the request data.</param>
        protected virtual bool GetRequestData(BinaryWriter bw)
        {
            // Header order is request code byte, then checksum as uint. Overrides call the base
            // first so their fields follow the header.
            bw.Write(this.RequestCode);
            bw.Write((uint)this.MobileService.Checksum);
            return true;
        }
        private byte[] GetRequestData()
        {
            MemoryStream ms = new MemoryStream();
            // Disposing the writer closes the stream, but ToArray still works on a closed
            // MemoryStream. Strings are length-prefixed UTF-16.
            using (BinaryWriter bw = new BinaryWriter(ms, Encoding.Unicode))
            {
                if (!GetRequestData(bw))
                    return null;
            }
            return ms.ToArray();
        }

        private static void ExecuteRequestCallback(IAsyncResult result)
        {
            Request request = result.AsyncState as Request;
            // A cancelled request was already completed by CancelAsync, and the aborted call still
            // lands here, so it is ignored.
            if (request.Cancelled)
                return;
            try
            {
                request.EndExecute(result);
            }
            catch (Exception ex)
            {
                request.OnRequestCompleted(ex);
                return;
            }
            // Completion is raised outside the try so that a throw from completion handling is not
            // reported as a request failure.
            request.OnRequestCompleted();
        }

        /// <summary>
        /// Processes the response received from the server for this request. Response packet is validated by default.
        /// </summary>
        /// <param name="responseData">The response sent from the server.</param>
        protected virtual void ProcessResponse(RequestResponse responseData)
        {
            this.Statistics.AddResponseData(responseData);
            // Response bytes are counted before validation, so invalid responses still appear in
            // the statistics.
            responseData.Validate();
        }
        /// <summary>
        /// Gets the <see cref="System.Exception"/> that caused the failure of this operation.
        /// </summary>
        public Exception Exception
        {
            get { return this.m_exception; }
        }

        /// <summary>
        /// Gets the <see cref="ESRI.ArcGIS.Mobile.MobileServices.MobileService"/> Context in which this request is executed.
        /// </summary>
        public MobileService MobileService
        {
            get { return this.m_mobileService; }
        }
        internal TransactionManager TransactionManager
        {
            get { return this.m_mobileService.TransactionManager; }
        }
        internal RequestManager RequestManager
        {
            get { return this.m_mobileService.RequestManager; }
        }
        /// <summary>
        /// Gets the Request Statistics. You may use this property to access amount of data sent or recieved, locked items received, 
        /// time spent in various step or transactions comitted or rolled back by this current Request.
        /// </summary>
        public RequestStatistic Statistics
        {
            get { return this.m_stats; }
        }

        /// <summary>
        /// Resubmits this request.
        /// </summary>
        public virtual void Resubmit()
        {
            // Cancel waits until any in-flight run has completed. Only then are the handle and
            // flags reset and the same Id queued again.
            this.Cancel();
            this.m_waiter.Reset();
            Interlocked.Exchange(ref this.m_intCancelled, 0);
            Interlocked.Exchange(ref this.m_intCompleted, 0);
            this.MobileService.RequestManager.AddRequest(this);
        }
        /// <summary>
        /// Raises the RequestCompleted event.
        /// </summary>
        protected void OnRequestCompleted()
        {
            OnRequestCompleted(null);
        }
        /// <summary>
        /// By default a request is accepted, whatever is already processing or pending.
        /// </summary>
        internal virtual bool Validate(List<Request> processingRequests, Stack<Request> pendingRequests)
        {
            return true;
        }
        /// <summary>
        /// Raises the RequestCompleted event.
        /// </summary>
        /// <param name="ex">The Exception that caused the failure of this operation.</param>
        protected void OnRequestCompleted(Exception ex)
        {
            // Only the first completion counts, so a cancel racing with the server callback raises
            // the event once.
            if (Interlocked.CompareExchange(ref this.m_intCompleted, 1, 0) == 1)
                return;
            this.m_executeAsyncResult = null;
            this.m_exception = ex;
            this.Statistics.StopTimer();
            // The handle is signalled before the manager is notified, so threads blocked in Cancel
            // are released first.
            this.m_waiter.Set();

            // Cancelled is true here only when the request was cancelled before it completed.
            RequestCompletedEventArgs e = new RequestCompletedEventArgs(ex, this.Cancelled, this);
            this.RequestManager.OnRequestCompleted(e);
        }

        /// <summary>
        /// Raises the RequrestProgressChanged event.
        /// </summary>
        protected void OnRequestProgressChanged(RequestProgressStep step, RequestProgressState state)
        {
            RequestProgressChangedEventArgs e = new RequestProgressChangedEventArgs(this, step, state, this.AsyncState);

            this.RequestManager.OnRequestProgressChanged(e);
        }
        /// <summary>
        /// Checks if the request was cancelled by the end user.
        /// </summary>
        public bool Cancelled
        {
            get { return Interlocked.CompareExchange(ref this.m_intCancelled, 1, 1) == 1; }
        }
        /// <summary>
        /// Sends the request for cancellation and returns immediately.
        /// </summary>
        internal void CancelAsync()
        {
            // A completed request cannot be cancelled, so its Cancelled stays false.
            if (this.IsCompleted)
                return;
            if (Interlocked.CompareExchange(ref this.m_intCancelled, 1, 0) == 1)
                return;
            if (this.m_executeAsyncResult != null)
            {
                // Aborting the connection's web call makes its callback run, and the callback
                // returns early because the cancel flag is set.
                this.ServerConnection.Abort();
            }
            OnRequestCompleted();
        }
        /// <summary>
        /// Cancels the Request by aborting the underlying connection, if any, and waits until the request is completed.
        /// </summary>
        public void Cancel()
        {
            CancelAsync();
            // CancelAsync always sets completion unless the request had already completed, and
            // then the handle is already set.
            this.m_waiter.WaitOne();
        }


        internal bool RefreshData
        {
            get { return this.m_refreshData; }
            set { this.m_refreshData = value; }
        }
        internal bool MarkAsCached
        {
            get { return this.m_markAsCached; }
            set { this.m_markAsCached = value; }
        }
        #region Equals, IDisposable

        /// <summary>
        /// IEquatable implementation.
        /// </summary>
        /// <param name="other">The other Request object to compare</param>
        /// <returns>True of False depending on if requests are referencing same Request</returns>
        public bool Equals(Request other)
        {
            if (other == null)
                return false;
            // Two requests are equal when their Ids match, whatever their other state.
            return Id == other.Id;
        }
        /// <summary>
        /// Release all resource consumed by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources allocated by this class and optionally releases the managed resources.
        /// </summary>
        /// <param name="diposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool diposing)
        {
            // On the finalizer path the wait handle is left alone, since it may already have been
            // finalized.
            if (diposing)
            {
                if (this.m_waiter != null)
                    this.m_waiter.Close();
                // After disposal AsyncWaitHandle returns null.
                this.m_waiter = null;
            }
        }
        #endregion
    }
}
