/*
 * Exception type used internally that carries a message and, optionally, the exception that caused
 * it.
 */
using System;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class ProjectInitializationException : Exception
    {
        public ProjectInitializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        public ProjectInitializationException(string message)
            : base(message)
        {
        }
    }
}
