/*
 * Runs queued Request objects on one low-priority background thread, with at most
 * NumberOfSimultaneousRequest of them in the processing list at a time. AddRequest and AddRequests
 * push onto a stack under m_pendingRequestSync, and StartProcessing then starts the thread if
 * needed and signals the auto-reset event. The worker loop moves the top request from the stack to
 * the processing list, calls Execute, and waits on the event when it can take nothing.
 * OnRequestCompleted removes a request from the processing list and signals the event again.
 * Started and finished notifications, progress and completion go to the mobile service through the
 * thread pool.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    internal class RequestManager : IDisposable
    {
        /// <summary>
        /// Each Set releases one WaitOne of the worker; it is set on every add, on every completion
        /// and by Close.
        /// </summary>
        private readonly AutoResetEvent m_startProcessingRequests
            = new AutoResetEvent(false);

        private MobileService m_mobileService;
        /// <summary>
        /// LIFO: the last pushed request is taken first.
        /// </summary>
        private Stack<Request> m_pendingRequests = new Stack<Request>();
        private object m_pendingRequestSync = new object();
        /// <summary>
        /// Caps the processing list; the setter keeps it between 1 and 5.
        /// </summary>
        private int m_numberOfSimultaneousRequests = 2;
        private List<Request> m_processingRequests = new List<Request>(5);
        private volatile bool m_stopRequestThread;
        private Thread m_requestThread;
        private bool m_disposed;
        private int m_rasterQuality = 35;

        public RequestManager(MobileService mobileService)
        {
            m_mobileService = mobileService;
        }

        #region IDisposable Members

        ~RequestManager()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Set before Close, so OnRequestCompleted calls that arrive from here on return at
            // once.
            m_disposed = true;
            Close();
            m_startProcessingRequests.Close();
            GC.SuppressFinalize(this);
        }

        #endregion

        public void Open()
        {
            // Returns early when a worker thread already exists; StartProcessing calls this on
            // every add.
            if (m_requestThread != null)
            {
                return;
            }
            m_stopRequestThread = false;
            m_requestThread = new Thread(ProcessRequests);
            m_requestThread.IsBackground = true;
            m_requestThread.Name = "MobileService Synchronization Thread";
            // Lowers the priority one step below the thread's default.
            m_requestThread.Priority--;
            m_requestThread.Start();
        }

        public void Close()
        {
            if (m_requestThread == null)
            {
                return;
            }
            // The flag is set before the event, so a worker blocked in WaitOne wakes, sees the
            // flag and leaves its loop.
            m_stopRequestThread = true;
            m_startProcessingRequests.Set();
            // On the worker thread itself a Join would wait on its own thread and never return, so
            // it is skipped.
            if (InvokeRequired)
            {
                m_requestThread.Join();
            }
            m_requestThread = null;
        }

        public bool InvokeRequired
        {
            // Also true when no worker exists, since no thread equals null.
            get { return Thread.CurrentThread != m_requestThread; }
        }

        public int NumberOfSimultaneousRequest
        {
            get { return m_numberOfSimultaneousRequests; }
            set
            {
                if (value < 1 || value > 5) { throw new ArgumentOutOfRangeException("value"); }
                m_numberOfSimultaneousRequests = value;
            }
        }

        public int RasterQuality
        {
            get { return m_rasterQuality; }
            set
            {
                if (value < 1 || value > 100) { throw new ArgumentOutOfRangeException("value"); }
                m_rasterQuality = value;
            }
        }

        private void StartProcessing()
        {
            // With nothing pending, no thread is started.
            if (m_pendingRequests.Count == 0) { return; }
            Open();
            m_startProcessingRequests.Set();
        }

        public IList<Request> GetPendingRequests()
        {
            List<Request> requests = new List<Request>();

            lock (m_pendingRequestSync)
            {
                // Processing requests come first, then pending ones in the order they will be
                // popped.
                requests.AddRange(m_processingRequests);
                requests.AddRange(m_pendingRequests);
            }

            return requests;
        }

        public void CancelAsyncRequests()
        {
            lock (m_pendingRequestSync)
            {
                Request[] processing = m_processingRequests.ToArray();
                // Enumerates a copy, so changes to m_processingRequests during the loop cannot
                // break the enumeration.
                foreach (Request request in processing)
                {
                    request.CancelAsync();
                }
                //abort the current read
                m_mobileService.ServiceConnection.Abort();

                // Every pending request is cancelled as it is popped, which leaves the stack
                // empty.
                while (m_pendingRequests.Count > 0)
                {
                    Request pendingRequest = m_pendingRequests.Pop();
                    pendingRequest.CancelAsync();
                }
            }
        }

        #region private and static

        /// <summary>
        /// returns null if there are no pending requests
        /// </summary>
        private Request NextRequestToProcess()
        {
            Request request = null;
            lock (m_pendingRequestSync)
            {
                if (m_pendingRequests.Count > 0)
                {
                    request = m_pendingRequests.Pop();
                    // The pop and the add happen under the same lock, so GetPendingRequests always
                    // sees the request in one of the two lists.
                    m_processingRequests.Add(request);
                }
            }
            return request;
        }

        #endregion

        private void ProcessRequests()
        {
            bool processingStarted = false;
            Request request = null;
            while (!m_stopRequestThread)
            {
                // At the cap, request stays null and the loop waits for a completion to signal.
                if (m_processingRequests.Count < m_numberOfSimultaneousRequests)
                {
                    request = NextRequestToProcess();
                }

                if (request == null)
                {
                    // The finished notice is queued once per batch, when nothing is pending or
                    // running.
                    if (processingStarted && m_processingRequests.Count == 0)
                    {
                        //we are done processing
                        processingStarted = false;
                        ThreadPool.QueueUserWorkItem(
                            m_mobileService.OnRequestsProcessingFinished, EventArgs.Empty);
                    }

                    // Blocks until an add, a completion or Close sets the event.
                    m_startProcessingRequests.WaitOne();
                    continue;
                }

                if (!processingStarted)
                {
                    // Queued only on the first request taken after an idle period.
                    ThreadPool.QueueUserWorkItem(
                        m_mobileService.OnRequestsProcessingStarted, EventArgs.Empty);
                    processingStarted = true;
                }

                request.Execute();
                // Cleared so that a later pass at the cap does not execute the same request again.
                request = null;
            }
        }

        #region State Updates

        internal void OnRequestProgressChanged(RequestProgressChangedEventArgs args)
        {
            ThreadPool.QueueUserWorkItem(
                m_mobileService.OnRequestProgressChanged, args);
        }

        internal void OnRequestCompleted(RequestCompletedEventArgs args)
        {
            // After Dispose, completions leave the lists alone and signal nothing.
            if (m_disposed) { return; }

            lock (m_pendingRequestSync)
            {
                m_processingRequests.Remove(args.Request);
            }
            ThreadPool.QueueUserWorkItem(
                m_mobileService.OnRequestCompleted, args);
            // Wakes the worker so it can fill the slot this completion freed.
            m_startProcessingRequests.Set();
        }

        #endregion

        public Request AddRequest(Request request)
        {
            lock (m_pendingRequestSync)
            {
                // If this same request is already queued, the new submission is disposed and null
                // is returned.
                if (m_pendingRequests.Contains(request))
                {
                    request.Dispose();
                    return null; //already queued
                }
                // Validate sees both lists; a rejected request is disposed and null is returned.
                if (request.Validate(m_processingRequests, m_pendingRequests))
                {
                    m_pendingRequests.Push(request);
                    StartProcessing();
                    return request;
                }
            }
            request.Dispose();
            return null;
        }

        public IList<Request> AddRequests(List<Request> newRequests)
        {
            // A null or empty list is returned as it was given.
            if (newRequests == null || newRequests.Count == 0) { return newRequests; }
            List<Request> duplicateRequests = new List<Request>();

            lock (m_pendingRequestSync)
            {
                // Validation runs only when something is queued or running; against an idle
                // manager every request is accepted.
                if (m_pendingRequests.Count > 0 ||
                    m_processingRequests.Count > 0)
                {
                    foreach (Request request in newRequests)
                    {
                        if (!request.Validate(m_processingRequests, m_pendingRequests))
                        {
                            duplicateRequests.Add(request);
                        }
                    }
                }

                foreach (Request dupRequest in duplicateRequests)
                {
                    newRequests.Remove(dupRequest);
                }

                if (newRequests.Count == 0) { return null; }

                //we pop them off so we want them in reverse
                newRequests.Reverse();
                // The caller's list is changed in place. For example, [A,B,C] becomes [C,B,A] and
                // is pushed in that order, which leaves A on top, so A runs first and the list
                // returned is reversed.
                foreach (Request newRequest in newRequests)
                {
                    m_pendingRequests.Push(newRequest);
                }

                StartProcessing();
                return newRequests;
            }
        }
    }
}
