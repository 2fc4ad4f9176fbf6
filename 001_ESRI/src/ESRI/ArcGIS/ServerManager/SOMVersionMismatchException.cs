using System;
using System.Runtime.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// Thrown when the GIS server's version is not the one the manager works with; the message names
    /// the server's version.
    /// </summary>
    [Serializable]
    public class SOMVersionMismatchException : Exception
    {
        public SOMVersionMismatchException(string message)
            : base(message)
        {
        }

        protected SOMVersionMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
