/*
 * Names the stages of a secure remoting exchange, from sending a public key to sending an
 * encrypted result; Uninitialized is zero, the value of an unset field.
 */
namespace ESRI.ArcGIS.RemotingChannel
{
    internal enum SecureTransaction
    {
        Uninitialized = 0,
        SendingPublicKey = 1,
        SendingSharedKey = 2,
        SendingEncryptedMessage = 3,
        SendingEncryptedResult = 4,
        UnknownIdentifier = 5
    }
}
