using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// The GPS settings of a mobile project's feature layer: the quality a position must have to be used
/// (fix type, maximum PDOP, whether the user may override them) and the number of positions averaged
/// for a vertex. In the project file they are the mobile application's &lt;GpsAveraging
/// minimumPositions/&gt; and &lt;GpsQualityFilter allowOverride maximumPdop fixStatus/&gt;.
/// </summary>
[Serializable]
public class GpsSettings
{
    // The fix types the services step offers (its drop-down values 1 to 8, the GPS fix quality numbers),
    // and the mobile SDK's names for the same fix qualities, which the mobile application reads.
    private static readonly string[] FixTypes = { "GpsFix", "DGpsFix", "PpsFix", "RealTimeKinematic", "FloatRealTimeKinematic", "Estimated", "Manual input mode", "Simulation mode" };
    private static readonly string[] FixStatuses = { "GpsFix", "DifferentialGpsFix", "PrecisePositioningService", "RealTimeKinematic", "FloatRealTimeKinematic", "Estimated", "StaticGPS", "Unknown" };

    public GpsSettings()
    {
        FixType = "GpsFix";
        MaximumPdop = 6;
        MinimumPositions = 5;
    }

    public string FixType { get; set; }
    public int MaximumPdop { get; set; }
    public int MinimumPositions { get; set; }
    public bool AllowUserOverrides { get; set; }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("GpsAveraging");
        writer.WriteAttributeString("minimumPositions", MinimumPositions.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
        int fix = Array.IndexOf(FixTypes, FixType);
        writer.WriteStartElement("GpsQualityFilter");
        writer.WriteAttributeString("allowOverride", AllowUserOverrides.ToString());
        writer.WriteAttributeString("maximumPdop", MaximumPdop.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("fixStatus", FixStatuses[fix < 0 ? 0 : fix]);
        writer.WriteEndElement();
    }

    /// <summary>Reads a GpsAveraging or GpsQualityFilter element and moves the reader past it.</summary>
    public void ReadXml(XmlReader reader)
    {
        if (reader.Name == "GpsAveraging")
            MinimumPositions = Convert.ToInt32(reader.GetAttribute("minimumPositions"), CultureInfo.InvariantCulture);
        else
        {
            AllowUserOverrides = Convert.ToBoolean(reader.GetAttribute("allowOverride"), CultureInfo.InvariantCulture);
            MaximumPdop = (int)Convert.ToDouble(reader.GetAttribute("maximumPdop"), CultureInfo.InvariantCulture);
            int fix = Array.IndexOf(FixStatuses, reader.GetAttribute("fixStatus"));
            if (fix >= 0)
                FixType = FixTypes[fix];
        }
        reader.Skip();
    }
}
