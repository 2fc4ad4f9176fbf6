/*
 * Pairs a TransactionHandler delegate with one Transaction so the call can be kept and run later:
 * Execute invokes the handler with that transaction, and does nothing when the handler is null.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    internal class TransactionCallback
    {
        private TransactionHandler m_transactionHandler;
        private Transaction m_transactionData;

        public TransactionCallback(TransactionHandler handler, Transaction data)
        {
            m_transactionHandler = handler;
            m_transactionData = data;
        }

        public TransactionHandler TransactionHandler
        {
            get { return m_transactionHandler; }
        }

        public Transaction TransactionData
        {
            get { return m_transactionData; }
        }

        public void Execute()
        {
            if (TransactionHandler == null)
            {
                return;
            }

            TransactionHandler(TransactionData);
        }
    }
}
