using System;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Passes exception information about a GPS error that caused a GpsError event to fire.  
    /// This class is typically used by the GpsHandler.
    /// </summary>
    public class GpsErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The exception that made GpsError fire.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return null;
            }
        }
    }
}
