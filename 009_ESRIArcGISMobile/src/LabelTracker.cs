/*
 * Label-tracking class with a public constructor and a public Dispose method.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    public class LabelTracker
    {
        public LabelTracker() { }
        public void Dispose() { }
    }
}
