/*
 * Internal exception type holding a message, with or without an inner exception as its cause.
 */
using System;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class ProjectOpenException : Exception
    {
        public ProjectOpenException(string message, Exception innerException)
            : base (message, innerException)
        {
        }
        public ProjectOpenException(string message)
            : base(message)
        {
        }
    }
}
