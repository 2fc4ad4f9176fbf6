namespace ESRI.ArcGIS.RemotingChannel
{
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Runtime.Remoting.Activation;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Messaging;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Security.Cryptography.X509Certificates;

    class SecureServerChannelSink : BaseChannelSinkWithProperties, IServerChannelSink
    {
        readonly IServerChannelSink _next = null;
        string _algorithm = "DES";

        SymmetricAlgorithm _Provider = null;

        public SecureServerChannelSink(IServerChannelSink nextSink, string algorithm)
        {
            this._next = nextSink;
            _algorithm = algorithm;
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
            IMessage requestMsg, ITransportHeaders requestHeaders,
            Stream requestStream, out IMessage responseMsg,
            out ITransportHeaders responseHeaders,
            out Stream responseStream)
        {
            ServerProcessing processing;

            SecureTransaction transType = (SecureTransaction)Convert.ToInt32((string)requestHeaders["sc_TransactionType"]);
            switch (transType)
            {
                case SecureTransaction.SendingPublicKey:
                    processing = MakeSharedKey(requestHeaders, out responseMsg, out responseHeaders,
                        out responseStream);
                    break;
                case SecureTransaction.SendingEncryptedMessage:
                    processing = ProcessEncryptedMessage(sinkStack, requestMsg, requestHeaders,
                        requestStream, out responseMsg, out responseHeaders,
                        out responseStream);
                    break;
                //If the client app using this as a secure sink can share a connection per user session
                //we won't need that shared key to be communicated to the other party ...one less round trip....
                case SecureTransaction.SendingSharedKey:          
                default:
                    throw new ApplicationException("Unknown message type/UnAuthorized Message");
            }
            return processing;
        }

        private ServerProcessing ProcessEncryptedMessage(IServerChannelSinkStack sinkStack, 
                                                         IMessage requestMsg,
                                                         ITransportHeaders requestHeaders, 
                                                         Stream requestStream, 
                                                         out IMessage responseMsg, 
                                                         out ITransportHeaders responseHeaders, 
                                                         out Stream responseStream)
        {
            //get a decrypted version of the requestStream
            Stream decryptedRequestStream = CryptoHelper.GetDecryptedStream(requestStream, _Provider);
            //shutdown the requestStream, its no longer needed.
            requestStream.Close();
            ServerProcessing servProc = _next.ProcessMessage(sinkStack, requestMsg, requestHeaders, decryptedRequestStream, out responseMsg, 
                                                     out responseHeaders, out responseStream);

            //process the response for sending it back
            //Change the transaction type
            responseHeaders[@"sc_TransactionType"] = ((int)SecureTransaction.SendingEncryptedMessage).ToString();
            //encrypt the message
            Stream encResponseStream = CryptoHelper.GetEncryptedStream(responseStream, _Provider);
            //shutdown the original stream, its no longer needed.
            responseStream.Close();
            //Special processing for the encryptionprovider sink goes here
            responseStream = encResponseStream;

            return servProc;
        }

        private ServerProcessing MakeSharedKey(ITransportHeaders requestHeaders, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider ();
            //Our security is backed by verification from the identity of the clients
            //Verify that the IIS offers us a valid identity at this point.
            //We just need to see if the Server.Activator object from IIS sent us a valid message.
            string sc_Message = (string)requestHeaders["sc_Message"];
            string sc_PublicKey = (string)requestHeaders["sc_PublicKey"];

            if (sc_PublicKey == null || sc_PublicKey == string.Empty)
                throw new SecureRemotingException("No public key found with which to encrypt the shared key.");
            if (string.Compare(sc_Message, "ESRI.Manager") != 0)
            {
                throw new SecureRemotingException("Unauthorized !!!");
            }
            //We will allow the provider to be plugged in by the host at any time ...even in the MakeSharedKey method
            //so Provider==null doesn't mean that there hasn't been a transaction that has taken place before....
            if (_Provider == null)
            {
                _Provider = CryptoHelper.GetNewSymmetricProvider(_algorithm);
            }            
            //Read the public key from the transport header
            //Create an RSA provider and load pk

            rsa.FromXmlString(sc_PublicKey);
            //encrypt and send the encrypted sharedkey and shared initialization vector
            byte[] encryptedKey = rsa.Encrypt(_Provider.Key, false);
            byte[] encryptedIV = rsa.Encrypt(_Provider.IV, false);

            //next send a message using the responseHeaders of the message asking the client to 
            //send encrypted messages using the shared key
            responseHeaders = new TransportHeaders();
            responseHeaders["sc_TransactionType"] = ((int)SecureTransaction.SendingSharedKey).ToString();
            responseHeaders["sc_SharedKey"] = Convert.ToBase64String(encryptedKey);
            responseHeaders["sc_SharedIV"] = Convert.ToBase64String(encryptedIV);

            responseMsg = null;
            responseStream = new MemoryStream();

            return ServerProcessing.Complete;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, 
                object state, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
        {
            return null;
        }

        public IServerChannelSink NextChannelSink
        {
            get
            {
                return this._next;
            }
        }
    }
}
