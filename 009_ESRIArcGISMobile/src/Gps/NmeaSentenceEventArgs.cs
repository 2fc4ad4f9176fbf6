/*
 * Event data carrying one NMEA sentence string, stored at construction as given and only readable
 * afterwards.
 */
using System;

namespace ESRI.ArcGIS.Mobile.Gps
{
    public class NmeaSentenceEventArgs : EventArgs
    {
        private readonly string m_sentence;

        public NmeaSentenceEventArgs(string sentence)
        {
            m_sentence = sentence;
        }

        public string Sentence
        {
            get { return m_sentence; }
        }
    }
}
