/*
 * Makes two secure server channel sinks, one set to TripleDES and one left at its default. It then
 * sends the first sink a request that carries a fresh RSA public key, and checks that the reply
 * holds a 24-byte shared key encrypted under that key.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using ESRI.ArcGIS.RemotingChannel;
using Xunit;

namespace App_Code.Tests
{
    /// <summary>The secure remoting channel's server side, as a host's remoting configuration makes it.</summary>
    public class RemotingChannelTests
    {
        [Fact]
        public void EachChannelSendsTheKeyOfItsOwnAlgorithm()
        {
            // Two channels of one host: the first names TripleDES, the second names no algorithm.
            IServerChannelSink tripleDes = new SecureServerChannelSinkProvider(new Hashtable { { "algorithm", "TripleDES" } }, null).CreateSink(null);
            // Made after the TripleDES sink and then dropped; if the providers shared one
            // algorithm setting, this default sink would change the key that the first sink sends.
            new SecureServerChannelSinkProvider(new Hashtable(), null).CreateSink(null);
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                TransportHeaders headers = new TransportHeaders();
                headers["sc_TransactionType"] = "1";
                headers["sc_Message"] = "ESRI.Manager";
                headers["sc_PublicKey"] = rsa.ToXmlString(false);
                IMessage message;
                ITransportHeaders reply;
                Stream stream;
                tripleDes.ProcessMessage(null, null, headers, null, out message, out reply, out stream);
                // Decrypt with false uses PKCS#1 v1.5 padding; 24 bytes is the size of a three-key
                // TripleDES key, so a key of another size fails here.
                Assert.Equal(24, rsa.Decrypt(Convert.FromBase64String((string)reply["sc_SharedKey"]), false).Length);
            }
        }
    }
}
