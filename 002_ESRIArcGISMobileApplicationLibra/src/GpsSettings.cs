/*
 * Two GPS settings objects that read and write themselves as XML attributes and can be cloned and
 * compared. GpsAveragingSettings holds a minimum position count that defaults to 5.
 * GpsQualityFilter holds an override flag (default false), a maximum PDOP (default 6.0) and a
 * required fix status. Both format numbers with the NumberFormat of
 * ApplicationManager.EnglishUSCulture on read and on write, so files written on one device parse
 * the same way on another whatever the device culture. Because every field is a value type,
 * MemberwiseClone yields a fully independent copy.
 */
using System;

using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.Gps;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[XmlRoot("GpsAveraging")]
	public class GpsAveragingSettings: IXmlSerializable, ICloneable
	{
		int m_minimumPositions = 5;

		internal GpsAveragingSettings()
		{
		}

		#region Properties

		public int MinimumPositions
		{
			get
			{
				return m_minimumPositions;
			}
			set
			{
				m_minimumPositions = value;
			}
		}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			//only called by XmlSchemaProvider - not supported on PocketPC 2003 or Windows Mobile
			return null;
		}

        public void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Convert.ToInt32 returns 0 for a null string, so a missing "minimumPositions"
            // attribute sets the count to 0 instead of keeping the default 5.
            m_minimumPositions = Convert.ToInt32(reader.GetAttribute("minimumPositions"), ApplicationManager.EnglishUSCulture.NumberFormat);

            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Writing with the same number format as ReadXml keeps the value readable on any
            // device culture.
            writer.WriteAttributeString("minimumPositions", m_minimumPositions.ToString(ApplicationManager.EnglishUSCulture.NumberFormat));
        }
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			GpsAveragingSettings gpsAveragingSettings = (GpsAveragingSettings)MemberwiseClone();

			return gpsAveragingSettings;
		}

		#endregion

		/// <summary>
		/// The only thing compared is MinimumPositions. Any other object type, or null, gives
		/// false.
		/// </summary>
		public override bool Equals(object obj)
		{
			GpsAveragingSettings gpsAveragingSettings = obj as GpsAveragingSettings;
			if (gpsAveragingSettings == null)
			{
				return false;
			}

			if (m_minimumPositions != gpsAveragingSettings.m_minimumPositions)
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	[XmlRoot("GpsQualityFilter")]
	public class GpsQualityFilter : IXmlSerializable, ICloneable
	{
		/// <summary>
		/// Only ReadXml can change this flag, since the property has no setter.
		/// </summary>
		bool m_allowOverride = false;
		double m_maximumPdop = 6.0;
		GpsFixStatus m_fixStatus = GpsFixStatus.GpsFix2DAndNoDgpsOrGpsFix3DAndNoDgps;

		internal GpsQualityFilter()
		{
		}

		#region Properties

		public bool AllowOverride
		{
			get
			{
				return m_allowOverride;
			}
		}

		public double MaximumPdop
		{
			get
			{
				return m_maximumPdop;
			}
			set
			{
				m_maximumPdop = value;
			}
		}

		public GpsFixStatus FixStatus
		{
			get
			{
				return m_fixStatus;
			}
			set
			{
				m_fixStatus = value;
			}
		}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			//only called by XmlSchemaProvider - not supported on PocketPC 2003 or Windows Mobile
			return null;
		}

        public void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            m_allowOverride = Convert.ToBoolean(reader.GetAttribute("allowOverride"), ApplicationManager.EnglishUSCulture.NumberFormat);
            m_maximumPdop = Convert.ToDouble(reader.GetAttribute("maximumPdop"), ApplicationManager.EnglishUSCulture.NumberFormat);
            m_fixStatus = (GpsFixStatus)Enum.Parse(typeof(GpsFixStatus), reader.GetAttribute("fixStatus"), false);

            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteAttributeString("allowOverride", m_allowOverride.ToString(ApplicationManager.EnglishUSCulture.NumberFormat));
            // For example, 6.5 is written as "6.5" rather than in a culture that uses a comma
            // separator, and ReadXml parses it back with the same format.
            writer.WriteAttributeString("maximumPdop", m_maximumPdop.ToString(ApplicationManager.EnglishUSCulture.NumberFormat));
            writer.WriteAttributeString("fixStatus", m_fixStatus.ToString());
        }

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			GpsQualityFilter gpsStatusFilter = (GpsQualityFilter)MemberwiseClone();

			return gpsStatusFilter;
		}

		#endregion
		/// <summary>
		/// Only MaximumPdop and FixStatus are compared. AllowOverride does not take part, so two
		/// filters that differ only in that flag are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			GpsQualityFilter gpsStatusFilter = obj as GpsQualityFilter;
			if (gpsStatusFilter == null)
			{
				return false;
			}

			// The comparison is exact floating-point equality, so 6.0 and a computed 5.9999999 are
			// not equal.
			if (m_maximumPdop != gpsStatusFilter.m_maximumPdop)
			{
				return false;
			}

			if (m_fixStatus != gpsStatusFilter.m_fixStatus)
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}}
