/*
 * ProcessMessage first calls EnsureSharedKey. Once per sink, that method runs the handshake
 * through the next sink with an empty body and then caches the shared provider in _Provider. Every
 * request reuses that provider: the request is marked as encrypted, its body is encrypted, and it
 * is passed down the chain. The reply is decrypted into memory and the encrypted reply stream is
 * closed. Only the synchronous path is supported: the async methods throw, and GetRequestStream
 * returns null, so the request body reaches ProcessMessage in a stream made elsewhere.
 */
namespace ESRI.ArcGIS.RemotingChannel
{
    using System;
    using System.IO;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Messaging;
    using System.Security.Cryptography;

    /// <summary>
    /// The client side of the secure remoting channel: before the first message it sends its public
    /// RSA key with the agreed message and receives the shared key and IV encrypted with it; then it
    /// sends every request encrypted with the shared key and decrypts the replies.
    /// </summary>
    class SecureClientChannelSink : BaseChannelSinkWithProperties, IClientChannelSink
    {
        private readonly IClientChannelSink _next;
        /// <summary>
        /// _algorithm names the symmetric algorithm created for the shared key. _msg is sent as the
        /// handshake's sc_Message header.
        /// </summary>
        private readonly string _algorithm;
        private readonly string _msg;
        private readonly object _lock = new object();
        /// <summary>
        /// This stays null until a handshake succeeds. Once set, it is used for the sink's
        /// lifetime.
        /// </summary>
        private SymmetricAlgorithm _Provider = null;

        public SecureClientChannelSink(IClientChannelSink nextSink, string algorithm, string msg)
        {
            _next = nextSink;
            _algorithm = algorithm;
            _msg = msg;
        }

        public IClientChannelSink NextChannelSink
        {
            get { return _next; }
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            // The first call runs the handshake, and concurrent callers wait on _lock until it
            // ends.
            SymmetricAlgorithm provider = EnsureSharedKey(msg);
            // This header tells the receiving side that the body is encrypted with the shared key.
            requestHeaders["sc_TransactionType"] = ((int)SecureTransaction.SendingEncryptedMessage).ToString();
            Stream encrypted = CryptoHelper.GetEncryptedStream(requestStream, provider);
            Stream encryptedResponse;
            _next.ProcessMessage(msg, requestHeaders, encrypted, out responseHeaders, out encryptedResponse);
            responseStream = CryptoHelper.GetDecryptedStream(encryptedResponse, provider);
            // Decryption has already copied the whole reply into memory, so the encrypted stream
            // can be closed.
            encryptedResponse.Close();
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException("The secure channel sends its messages synchronously.");
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException("The secure channel sends its messages synchronously.");
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            // Returning null means this sink supplies no stream of its own for the serialized
            // request.
            return null;
        }

        private SymmetricAlgorithm EnsureSharedKey(IMessage msg)
        {
            // The lock makes concurrent first calls run a single handshake. Later calls take it
            // only long enough to read the cached provider.
            lock (_lock)
            {
                if (_Provider != null)
                    return _Provider;
                // A new RSA key pair is made for each handshake. Its private key stays here and is
                // disposed once the key and IV are decrypted.
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    TransportHeaders headers = new TransportHeaders();
                    headers["sc_TransactionType"] = ((int)SecureTransaction.SendingPublicKey).ToString();
                    headers["sc_Message"] = _msg;
                    // Passing false exports only the public key parameters.
                    headers["sc_PublicKey"] = rsa.ToXmlString(false);
                    ITransportHeaders responseHeaders;
                    Stream responseStream;
                    // The handshake sends an empty body. The incoming message is passed only
                    // because the next sink's call requires one.
                    _next.ProcessMessage(msg, headers, new MemoryStream(), out responseHeaders, out responseStream);
                    // Any other reply aborts the handshake. _Provider stays null, so the next call
                    // tries again.
                    if ((string)responseHeaders["sc_TransactionType"] != ((int)SecureTransaction.SendingSharedKey).ToString())
                        throw new SecureRemotingException("The server did not send a shared key.");
                    SymmetricAlgorithm provider = SymmetricAlgorithm.Create(_algorithm);
                    // Passing false selects PKCS#1 v1.5 padding, so the server must encrypt the
                    // key and IV with the same padding.
                    provider.Key = rsa.Decrypt(Convert.FromBase64String((string)responseHeaders["sc_SharedKey"]), false);
                    provider.IV = rsa.Decrypt(Convert.FromBase64String((string)responseHeaders["sc_SharedIV"]), false);
                    // The provider is cached only after both decryptions succeed. An exception
                    // before this line leaves no provider behind.
                    _Provider = provider;
                    return provider;
                }
            }
        }
    }
}
