using System;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Reports that the data of a layer changed inside an envelope. Level is the raster tile level
    /// that changed, or -1 for data that is not tiled.
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        private readonly Envelope m_envelope;
        private readonly int m_level;

        public DataChangedEventArgs(Envelope envelope)
            : this(envelope, -1)
        {
        }

        public DataChangedEventArgs(Envelope envelope, int level)
        {
            m_envelope = envelope;
            m_level = level;
        }

        public Envelope Envelope
        {
            get { return m_envelope; }
        }

        public int Level
        {
            get { return m_level; }
        }
    }
}
