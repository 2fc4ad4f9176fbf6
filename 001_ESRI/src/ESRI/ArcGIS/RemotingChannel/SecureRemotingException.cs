namespace ESRI.ArcGIS.RemotingChannel
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when the secure remoting channel cannot agree on a key or the other side is not allowed.
    /// </summary>
    [Serializable]
    public class SecureRemotingException : Exception
    {
        public SecureRemotingException(string message)
            : base(message)
        {
        }

        protected SecureRemotingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
