/*
 * Runs transaction callbacks in FIFO order on a background thread that starts in the constructor.
 * BeginExecuteTransaction enqueues a callback and wakes the worker. ExecuteTransaction does the
 * same and then blocks in EndExecuteTransaction until the transaction completes. An AutoResetEvent
 * serves as the lock on the queue, and a second event wakes the worker. When it finds the queue
 * empty, the worker flushes the native service cache and sleeps. Close stops the thread and then
 * runs any callbacks still queued on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    internal class TransactionManager : IDisposable
    {
        private readonly AutoResetEvent m_startProcessingTransactions = new AutoResetEvent(false);
        private MobileService m_mobileService;
        private Queue<TransactionCallback> m_pendingTransactions = new Queue<TransactionCallback>();
        /// <summary>
        /// Used as a mutex: it starts signalled (unlocked), WaitOne takes it and Set gives it back.
        /// Every WaitOne is paired with a Set in a finally block; a missing Set would block both
        /// producers and the worker.
        /// </summary>
        private AutoResetEvent m_pendingTransactionsSync = new AutoResetEvent(true);
        private volatile bool m_stopTransactionsThread;
        private Thread m_transactionsThread;

        public TransactionManager(MobileService mobileService)
        {
            m_mobileService = mobileService;
            m_stopTransactionsThread = false;
            // The thread is created only here and there is no Open, so after Close this instance
            // queues nothing more.
            m_transactionsThread = new Thread(ProcessTransactions);
            m_transactionsThread.IsBackground = true;
            m_transactionsThread.Name = "MobileService Transactions Thread";
            m_transactionsThread.Start();
        }

        #region IDisposable Members

        ~TransactionManager()
        {
            Dispose();
        }

        public void Dispose()
        {
            Close();
            m_startProcessingTransactions.Close();
            m_pendingTransactionsSync.Close();
            GC.SuppressFinalize(this);
        }

        #endregion

        public void Close()
        {
            if (m_transactionsThread == null)
            {
                return;
            }
            m_stopTransactionsThread = true;
            m_startProcessingTransactions.Set();
            if (InvokeRequired)
            {
                // Skipped on the worker thread itself, where a Join could never return.
                m_transactionsThread.Join();
            }
            m_transactionsThread = null;

            //flush any pending requests
            m_pendingTransactionsSync.WaitOne();
            try
            {
                // Runs each leftover callback on the caller's thread in queue order while holding
                // the sync event. Because the thread field is already null, a concurrent
                // BeginExecuteTransaction completes its transaction with false instead of queueing
                // it.
                TransactionCallback pendingTransaction = NextTransactionToProcess();
                while (pendingTransaction != null)
                {
                    pendingTransaction.Execute();
                    pendingTransaction = NextTransactionToProcess();
                }
            }
            finally
            {
                m_pendingTransactionsSync.Set();
            }
        }

        internal void BeginExecuteTransaction(
            TransactionHandler transactionHandler, Transaction transaction)
        {
            if (transactionHandler == null)
            {
                throw new ArgumentNullException("transactionHandler");
            }

            if (m_transactionsThread == null)
            {
                // With no worker, the transaction is completed with false and nothing is queued.
                transaction.Complete(false);
                return;
            }

            bool closed = false;
            m_pendingTransactionsSync.WaitOne();
            try
            {
                // Checked again under the sync event, since Close may have run after the check above.
                closed = m_transactionsThread == null;
                if (!closed)
                {
                    //queue the request
                    m_pendingTransactions.Enqueue(new TransactionCallback(transactionHandler, transaction));
                    m_startProcessingTransactions.Set();
                }
            }
            finally
            {
                m_pendingTransactionsSync.Set();
            }
            if (closed)
            {
                // Completed as false only after the sync event has been released.
                transaction.Complete(false);
            }
        }

        internal void ExecuteTransaction(
            TransactionHandler transactionHandler, Transaction transaction)
        {
            if (transactionHandler == null)
            {
                throw new ArgumentNullException("transactionHandler");
            }

            BeginExecuteTransaction(transactionHandler, transaction);
            // Blocks the caller until the worker has run the callback, or until Close has flushed
            // it.
            EndExecuteTransaction(transaction);
        }

        internal static void EndExecuteTransaction(Transaction transaction)
        {
            // The transaction is disposed after the wait, even if validation throws.
            using (transaction)
            {
                transaction.WaitAndValidateCompletion();
            }
        }

        #region private and static

        private TransactionCallback NextTransactionToProcess()
        {
            // Does no locking itself; every caller holds m_pendingTransactionsSync first.
            if (m_pendingTransactions.Count > 0)
            {
                return m_pendingTransactions.Dequeue();
            }
            return null;
        }

        #endregion

        private void ProcessTransactions()
        {
            while (!m_stopTransactionsThread)
            {
                m_pendingTransactionsSync.WaitOne();
                TransactionCallback tc;
                try
                {
                    // Only the dequeue is under the sync event; Execute runs after it is released,
                    // so producers can enqueue while a callback runs.
                    tc = NextTransactionToProcess();
                }
                finally
                {
                    m_pendingTransactionsSync.Set();
                }
                if (tc == null)
                {
                    // Runs each time the worker finds the queue empty, before it blocks.
                    FlushCacheData();
                    m_startProcessingTransactions.WaitOne();
                    continue;
                }
                tc.Execute();
            }
        }

        private void FlushCacheData()
        {
            int start = Environment.TickCount;
            // Flushes the native cache through the service's native handle.
            MobileCoreApi.MobileServiceCache_Flush(m_mobileService.NativeHandle);
            int time = Environment.TickCount;
        }

        public bool InvokeRequired
        {
            // Also true after Close has set the thread field to null.
            get { return Thread.CurrentThread != m_transactionsThread; }
        }
    }
}
