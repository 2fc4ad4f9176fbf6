using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Values from the field at FieldIndex are grouped using MinBreak and the Breaks list.
    /// </summary>
    public sealed class ClassBreaksRenderer : MobileServiceRenderer
    {
        public double MinBreak { get; }
        public IList<double> Breaks { get; }
        public int FieldIndex { get; }

        public ClassBreaksRenderer() { }
    }
}
