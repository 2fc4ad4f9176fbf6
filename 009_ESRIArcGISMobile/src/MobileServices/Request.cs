using System;
using System.Threading;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The abstract base class for a request.
    /// </summary>
    public abstract class Request
    {
        /// <summary>
        /// Gets a user-defined object that qualifies or contains information about an asynchronous operation. 
        /// </summary>
        public object AsyncState
        {
            // Mirrors IAsyncResult.AsyncState, but Request does not declare IAsyncResult, so it
            // cannot be passed where that interface is expected.
            get 
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a WaitHandle that is used to wait for an asynchronous operation to complete.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            // Same shape as IAsyncResult.AsyncWaitHandle; it lets a thread block until the request
            // ends.
            get 
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the asynchronous operation completed synchronously. 
        /// </summary>
        public bool CompletedSynchronously
        {
            get 
            { 
                return false; 
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the asynchronous operation has completed.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the id for this request.
        /// </summary>
        public int Id
        {
            // Identifies the request among others that are running, for example in a
            // RequestCompleted handler.
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the exception for this asynchronous operation if one occurred, otherwise returns null.
        /// </summary>
        public Exception Exception
        {
            // Null means no error occurred; a cancelled request is reported through Cancelled
            // instead.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the MobileService object related to this request.
        /// </summary>
        public MobileService MobileService
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the statistics of the request once complete.
        /// </summary>
        /// <value>Returns a RequestStatistic once complete.</value>
        public RequestStatistic Statistics
        {
            // Meaningful only once the request has completed, per the summary.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets whether of not this request has been cancelled.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// protected internal: derived request types override this, and code in this assembly can
        /// also start a request through it.
        /// </summary>
        protected internal virtual void Execute()
        { }

        /// <summary>
        /// Derived requests override this to read their own results out of the server's
        /// RequestResponse.
        /// </summary>
        protected virtual void ProcessResponse(RequestResponse response)
        { }

        /// <summary>
        /// Virtual, so each request type decides how to run again; GetFeatureCountRequest calls
        /// Execute.
        /// </summary>
        public virtual void Resubmit()
        { }

        #region Protected On* methods
        /// <summary>
        /// Raise the RequestCompleted event.  Used by derived classes.
        /// </summary>
        protected void OnRequestCompleted()
        { }

        /// <summary>
        /// The overload that takes an exception is used when the request failed.
        /// </summary>
        protected void OnRequestCompleted(Exception exception)
        { }

        /// <summary>
        /// Raises the RequestProgressChanged event. Used by derived classes.
        /// </summary>
        protected void OnRequestProgressChanged(RequestProgressStep requestProgressStep, RequestProgressState requestProgressState)
        { }
        #endregion

        /// <summary>
        /// Called to cancel the request.
        /// </summary>
        public void Cancel()
        { }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            // Removes this object from the finalization queue, so all cleanup has to happen in
            // Dispose rather than in a finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Follows the dispose pattern: disposing is true when called from Dispose, where managed
        /// objects may still be touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        { }
    }
}
