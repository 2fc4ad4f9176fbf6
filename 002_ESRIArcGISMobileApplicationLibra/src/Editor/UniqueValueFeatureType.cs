/*
 * Describes a feature type tied to one unique value. It keeps the value given at construction and
 * exposes the unique value renderer read from the feature layer's first renderer.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Drawing;
using System.Windows;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    class UniqueValueFeatureType : FeatureType
    {
        private UniqueValue m_uniqueValue;

        internal UniqueValueFeatureType(string name, Bitmap swatch, int symbolIndex, FeatureLayer featureLayer, UniqueValue uniqueValue)
                : base(name, swatch, symbolIndex, featureLayer)
        {
            m_uniqueValue = uniqueValue;
        }

        public UniqueValue UniqueValue
        {
            get
            {
                return m_uniqueValue;
            }
        }

        public UniqueValueRenderer UniqueValueRenderer
        {
            get
            {
                // The "as" cast returns null when the first renderer is another renderer type, so
                // callers must allow for null.
                return this.FeatureLayer.Renderers[0] as UniqueValueRenderer;
            }
        }
    }
}
