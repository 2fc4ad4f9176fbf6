using System;
using System.Runtime.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// Thrown when the GIS server cannot be reached; the message tells why.
    /// </summary>
    [Serializable]
    public class NoSOMConnectionException : Exception
    {
        public NoSOMConnectionException(string message)
            : base(message)
        {
        }

        public NoSOMConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected NoSOMConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
