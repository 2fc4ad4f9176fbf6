using System.Drawing;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// An integer rectangle (screen pixels or cache integer coordinates), passed to the native engine
    /// as four ints in the order MinX, MinY, MaxX, MaxY.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class CoreEnvelope
    {
        private int m_minX;
        private int m_minY;
        private int m_maxX;
        private int m_maxY;

        public CoreEnvelope()
        {
        }

        public CoreEnvelope(int minX, int minY, int maxX, int maxY)
        {
            m_minX = minX;
            m_minY = minY;
            m_maxX = maxX;
            m_maxY = maxY;
        }

        public CoreEnvelope(Rectangle rectangle)
            : this(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom)
        {
        }

        public int MinX
        {
            get { return m_minX; }
        }

        public int MinY
        {
            get { return m_minY; }
        }

        public int MaxX
        {
            get { return m_maxX; }
        }

        public int MaxY
        {
            get { return m_maxY; }
        }

        public int Width
        {
            get { return m_maxX - m_minX; }
        }

        public int Height
        {
            get { return m_maxY - m_minY; }
        }

        /// <summary>True when the size fits in 16 bits, so offsets from MinX/MinY can be written as ushort.</summary>
        public bool CanCompress
        {
            get { return Width >= 0 && Height >= 0 && Width <= ushort.MaxValue && Height <= ushort.MaxValue; }
        }
    }
}
