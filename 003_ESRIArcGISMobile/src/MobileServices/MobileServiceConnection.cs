/*
 * Wraps a SOAP or binary web client protocol that is built lazily from the URL and protocol type,
 * and sends request bytes through it either synchronously or on a thread-pool worker. Changing the
 * URL or the protocol type aborts and discards the current protocol, so the next access builds a
 * fresh one. When a TokenCredential is set, a token is obtained through the catalog service before
 * each request and put into the protocol's URL. A 498 or 499 response clears that token and
 * retries. Begin/End pairs hand results and exceptions across threads through a private
 * async-result type.
 */
using System;
using System.Threading;
using System.Net;
using System.Web.Services.Protocols;
using ESRI.ArcGIS.Mobile.CatalogServices;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Represents a connection to a mobile service.
    /// </summary>
    public sealed class MobileServiceConnection : IDisposable
    {
        /// <summary>
        /// Kept as an empty string rather than null, so the protocol getter's IsNullOrEmpty check
        /// is what decides whether a protocol can be built.
        /// </summary>
        private string m_url = "";
        private ISynchronizationProtocol m_protocol;
        private WebClientProtocolType m_protocolType;
        private TokenCredential m_tokenCredential;
        /// <summary>
        /// Has three states: null means the catalog has not been asked yet, empty means the service
        /// needs no token, and any other value is the token service address.
        /// </summary>
        private string m_tokenUrl;
        private string m_token;
        /// <summary>
        /// Guards m_token and m_tokenUrl, which the Url setter and the token methods may touch from
        /// different threads.
        /// </summary>
        private object m_tokenLock       = new object();
        private bool   m_disposed;

        internal MobileServiceConnection()
        {
            // default to soap web service
            WebClientProtocolType = WebClientProtocolType.SoapWebService;
        }

        /// <summary>
        /// Finalizes the <see cref="MobileServiceConnection"/>, releasing 
        /// resources held by the connection.
        /// </summary>
        ~MobileServiceConnection()
        {
            Dispose();
        }

        internal bool IsConnected
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="WebClientProtocolType"/> to use when 
        /// connecting to the web service server.
        /// </summary>
        public WebClientProtocolType WebClientProtocolType
        {
            get
            {
                return m_protocolType;
            }
            set
            {
                if (m_protocolType == value)
                {
                    return;
                }
                if (m_protocol != null)
                {
                    m_protocol.Abort();
                    m_protocol = null;                    
                }
                m_protocolType = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the connection is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (WebClientProtocol != null);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="TokenCredential"/> to use when 
        /// generating security tokens.
        /// </summary>
        public TokenCredential TokenCredential
        {
            get
            {
                return m_tokenCredential;
            }
            set
            {
                m_tokenCredential = value;
            }
        }

        /// <summary>
        /// Gets the underlying <see cref="WebClientProtocol"/> of the 
        /// mobile service connection.
        /// </summary>
        public WebClientProtocol WebClientProtocol
        {
            get
            {
                // Built only on first access after a reset. With an empty URL this stays null,
                // which is what makes IsValid false.
                if (m_protocol == null && !string.IsNullOrEmpty(m_url))
                {
                    switch (m_protocolType)
                    {
                        case WebClientProtocolType.SoapWebService:
                            m_protocol = new SoapWebService(m_url);
                            ((WebClientProtocol)m_protocol).Timeout = 600000;  // 10 minutes
                            break;
                        case WebClientProtocolType.BinaryWebService:
                            m_protocol = new BinaryWebService(m_url);
                            ((WebClientProtocol)m_protocol).Timeout = 600000;  // 10 minutes
                            break;
                    }
                }
                return m_protocol as WebClientProtocol;
            }
        }


        /// <summary>
        /// Gets or sets the URL to the mobile service to connect to.
        /// </summary>
        public string Url
        {
            get
            {
                return m_url;
            }
            set
            {
                if (m_url == value)
                {
                    return;
                }
                // Reading the WebClientProtocol property here may build a protocol for the old URL
                // only to abort it straight away.
                if (WebClientProtocol != null)
                {
                    m_protocol.Abort();
                    m_protocol = null;                    
                }
                // Clearing both the token and the token URL makes the next request ask the catalog
                // at the new address whether tokens are needed.
                lock (m_tokenLock)
                {
                    m_token = "";
                    m_tokenUrl = null;
                }
                if (string.IsNullOrEmpty(value))
                {
                    // Null is stored as an empty string, which leaves the connection invalid until
                    // a real URL is assigned.
                    m_url = "";
                    return;
                }
                m_url = value;
            }
        }

        #region Private Methods
        private void RefreshToken()
        {
            lock (m_tokenLock)
            {
                // An empty token makes GenerateToken skip its early return and ask for a new one.
                // Monitor locks are reentrant, so the nested lock in GenerateToken does not
                // deadlock.
                m_token = ""; // force to regenerate per CSCNT00047792
                GenerateToken();
            }
        }
        private void GenerateToken()
        {
            if (m_tokenCredential == null)
            {
                return;
            }
            //just in case the credentials have been removed - then do nothing
            lock (m_tokenLock)
            {
                // A cached token is reused, so the token service is only called again after
                // RefreshToken or a URL change clears it.
                if (!string.IsNullOrEmpty(m_token))
                {
                    return;
                }
                if (m_tokenUrl == null)
                {
                    CatalogService catalogService = new CatalogService(m_url);
                    if (!catalogService.RequiresTokens())
                    {
                        // Caching the empty string stops the catalog from being queried again for
                        // every request to this URL.
                        m_tokenUrl = "";
                    }
                    else
                    {
                        m_tokenUrl = catalogService.GetTokenServiceURL();
                    }
                }
                if (string.IsNullOrEmpty(m_tokenUrl))
                {
                    return;
                }
                m_token = TokenGenerator.GenerateToken(m_tokenUrl, m_tokenCredential);
                // The token is always applied to the plain m_url, so an older token on the
                // protocol's URL is replaced rather than added to.
                WebClientProtocol.Url = TokenGenerator.ApplyToken(m_url, m_token);
            }
        }
        #endregion

        #region Request & Response
        internal IAsyncResult BeginExecuteRequest(byte[] requestData, AsyncCallback callback, object asyncState)
        {
            // Validity is checked on the caller's thread, so a missing URL throws here instead of
            // inside the worker.
            if (!IsValid)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            LocalAsyncResult result = new LocalAsyncResult(requestData, asyncState, callback);
            //execute the server protocol method asynchronously using a thread.
            ThreadPool.QueueUserWorkItem(ExecuteRequestAsync, result);
            return result;
        }

        private void ExecuteRequestAsync(object state)
        {
            LocalAsyncResult asyncResult = state as LocalAsyncResult;
            try
            {
                // Every exception is stored on the result, and Complete runs in finally, so a
                // waiter in EndExecuteRequest is always released.
                asyncResult.ResponseData = ExecuteRequest(asyncResult.RequestData);
            }
            catch (Exception ex)
            {
                asyncResult.Result = ex;
            }
            finally
            {
                asyncResult.Complete();
            }
        }

        internal RequestResponse ExecuteRequest(byte[] requestData)
        {
            if (!IsValid)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidServerProtocolState);
            }
            // Runs before the loop, so the first attempt already carries a token when one is
            // needed.
            GenerateToken();
            byte[] responseData;
            
            int numTries = 0;
            while (true)
            {
                try
                {
                    responseData = m_protocol.ExecuteRequest(requestData);
                    return new RequestResponse(responseData);
                }
                catch (WebException webEx)
                {
                    //check for a "protocol error"
                    if (webEx.Status != WebExceptionStatus.ProtocolError)
                    {
                        // Only HTTP protocol errors can be token problems. Timeouts, connection
                        // failures and the like are rethrown at once with their stack intact.
                        throw;
                    }
                    //check for token expired or invalid (498 or 499) 
                    HttpWebResponse r = webEx.Response as HttpWebResponse;
                    int httpStatus = (int)r.StatusCode;
                    if (httpStatus != 498 && httpStatus != 499)
                    {
                        throw;
                    }
                    //make this an internal error - so we don't go into an endless loop if the
                    //server is returning this error code and the token is actually legit
                    if (numTries > 1)
                    {
                        throw;
                    }
                    numTries++;
                    //at this location try to refresh the token and retry
                    RefreshToken();
                }
            }
        }

        internal RequestResponse EndExecuteRequest(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new ArgumentNullException("asyncResult");
            }
            // The using block disposes the async result once its response or exception has been
            // taken, so each result can be ended only once.
            using (LocalAsyncResult localResult = asyncResult as LocalAsyncResult)
            {
                if (localResult == null)
                {
                    // Thrown when the IAsyncResult did not come from BeginExecuteRequest on this
                    // class.
                    throw new ArgumentException();
                }
                Exception ex = localResult.WaitForCompletion();
                if (ex != null)
                {
                    // Rethrowing here moves the worker thread's failure onto the thread that calls
                    // EndExecuteRequest.
                    throw ex;
                }
                return localResult.ResponseData;
            }
        }

        internal void Abort()
        {
            // IsValid goes through the lazy getter, so when a URL is set this may build a protocol
            // before aborting it.
            if (IsValid)
            {
                m_protocol.Abort();
            }
        }

        private class LocalAsyncResult : ExceptionAsyncResult
        {
            private int m_numberAttempts;
            private byte[] m_requestData;
            private RequestResponse m_responseData;

            public LocalAsyncResult(byte[] requestData, object userState, AsyncCallback callBack)
                : base(userState, callBack)
            {
                m_numberAttempts = 1;
                m_requestData = requestData;
            }

            public int NumberAttempts
            {
                get { return m_numberAttempts; }
                set { m_numberAttempts = value; }
            }

            public byte[] RequestData
            {
                get { return m_requestData; }
            }

            public RequestResponse ResponseData
            {
                get { return m_responseData; }
                set { m_responseData = value; }
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the resources held by the connection.
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated calls harmless, including the call from the finalizer after
            // an explicit Dispose.
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            if (m_protocol != null)
            {
                m_protocol.Dispose();
            }
            m_protocol = null;

            // After an explicit Dispose, the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
