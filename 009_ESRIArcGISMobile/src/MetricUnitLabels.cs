/*
 * Metric labels for the scale bar. The kilometre, metre and centimetre strings start from the
 * library's resources and can be replaced through properties. ToString(Unit) maps a spatial unit
 * to its label, and ToString() joins all three.
 */
using System;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile
{
    public class MetricUnitLabels : ScaleBarUnitLabels
    {
        /// <summary>
        /// Initial values come from resources; the DefaultValue attributes below tell the designer
        /// which values it need not serialize.
        /// </summary>
        private string m_kilometer = Properties.Resources.MetricScaleBarUnitLabel_Kilometers;
        private string m_meter = Properties.Resources.MetricScaleBarUnitLabel_Meters;
        private string m_centimeter = Properties.Resources.MetricScaleBarUnitLabel_Centimeters;

        public MetricUnitLabels() { }

        [DefaultValue("km")]
        public string Kilometer
        {
            get { return m_kilometer; }
            set { m_kilometer = value; }
        }

        [DefaultValue("m")]
        public string Meter
        {
            get { return m_meter; }
            set { m_meter = value; }
        }

        [DefaultValue("cm")]
        public string Centimeter
        {
            get { return m_centimeter; }
            set { m_centimeter = value; }
        }

        internal override string ToString(SpatialReferences.Unit spatialUnit)
        {
            // Any unit other than these three yields an empty label.
            if (spatialUnit == SpatialReferences.Unit.Kilometers)
                return m_kilometer;
            if (spatialUnit == SpatialReferences.Unit.Meters)
                return m_meter;
            if (spatialUnit == SpatialReferences.Unit.Centimeters)
                return m_centimeter;
            return String.Empty;
        }

        public override string ToString()
        {
            // Labels km, m and cm give "km, m, cm"; a null label adds nothing between its commas.
            return Kilometer + ", " + Meter + ", " + Centimeter;
        }
    }
}
