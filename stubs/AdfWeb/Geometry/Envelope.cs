// Stand-in for the maker's web geometry Envelope: a rectangle in map units (called members only).
using System;

namespace ESRI.ArcGIS.ADF.Web.Geometry
{
    [Serializable]
    public class Envelope : ICloneable
    {
        public Envelope() { }

        public Envelope(double xmin, double ymin, double xmax, double ymax)
        {
            XMin = xmin; YMin = ymin; XMax = xmax; YMax = ymax;
        }

        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
