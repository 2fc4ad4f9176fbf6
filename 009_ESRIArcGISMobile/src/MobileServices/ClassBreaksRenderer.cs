/*
 * Class-breaks renderer whose break values, minimum break and field index are read from a native
 * renderer handle once, in the constructor. They are then exposed without any way to change them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public sealed class ClassBreaksRenderer : MobileServiceRenderer
    {
        private readonly double m_minBreak;
        private readonly IList<double> m_breaks;
        private readonly int m_fieldIndex;

        internal ClassBreaksRenderer(MobileServiceLayer layer, double minScale, double maxScale, RendererHandle rendererHandle)
            : base(layer, minScale, maxScale)
        {
            // The break count sizes the array before QueryBreaks fills it, so a count of zero
            // gives an empty Breaks list.
            double[] breaks = new double[MobileCoreApi.ClassBreaksRenderer_GetBreakCount(rendererHandle)];
            MobileCoreApi.ClassBreaksRenderer_QueryBreaks(rendererHandle, breaks);
            // Wrapped in a ReadOnlyCollection, so callers cannot change the breaks.
            m_breaks = new ReadOnlyCollection<double>(breaks);
            MobileCoreApi.ClassBreaksRenderer_GetMinBreak(rendererHandle, ref m_minBreak);
            m_fieldIndex = MobileCoreApi.ClassBreaksRenderer_GetFieldIndex(rendererHandle);
        }

        public double MinBreak
        {
            get { return m_minBreak; }
        }

        public IList<double> Breaks
        {
            get { return m_breaks; }
        }

        public int FieldIndex
        {
            get { return m_fieldIndex; }
        }
    }
}
