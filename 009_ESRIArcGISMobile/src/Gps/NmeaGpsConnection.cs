/*
 * Abstract base for GPS connections that deliver NMEA sentences. It offers a SentenceReceived
 * event with NmeaSentenceEventArgs, a protected RaiseSentenceReceived for subclasses, and a
 * protected native driver handle setter.
 */
using System;

namespace ESRI.ArcGIS.Mobile.Gps
{
    public abstract class NmeaGpsConnection : GpsConnection
    {
        public event EventHandler<NmeaSentenceEventArgs> SentenceReceived
        {
            add { }
            remove { }
        }

        protected void RaiseSentenceReceived(string sentence) { }
        
        public override void Open() { }
        public override void Close() { }
        protected IntPtr NativeDriverHandle { set { } }
    }
}
