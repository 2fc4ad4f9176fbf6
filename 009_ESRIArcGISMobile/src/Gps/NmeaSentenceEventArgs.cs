using System;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Carries one received NMEA sentence, as text, to SentenceReceived handlers.
    /// </summary>
    public class NmeaSentenceEventArgs : EventArgs
    {
        public string Sentence { get; }
    }
}
