/*
 * Describes a feature type tied to one class-break range. It keeps the minimum and maximum values
 * passed in at construction. It reads the class breaks renderer from the feature layer's first
 * renderer.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Drawing;
using System.Windows;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    class ClassBreakFeatureType : FeatureType
    {
        private double m_minValue;
        private double m_maxValue;

        internal ClassBreakFeatureType(string name, Bitmap swatch, int symbolIndex, FeatureLayer featureLayer, double minValue, double maxValue)
                : base(name, swatch, symbolIndex, featureLayer)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        public double MinValue
        {
            get
            {
                return m_minValue;
            }
        }

        public double MaxValue
        {
            get
            {
                return m_maxValue;
            }
        }

        public ClassBreaksRenderer ClassBreaksRenderer
        {
            get
            {
                // The "as" cast yields null when the layer's first renderer is not a
                // ClassBreaksRenderer, so callers must check before use.
                return this.FeatureLayer.Renderers[0] as ClassBreaksRenderer;
            }
        }
    }
}
