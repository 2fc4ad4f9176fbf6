// Stand-in for the maker's map elements that a web application's page holds beside its map (navigation, scale bar,
// toolbar, zoom level, overview map): the settings the manager's application builder gives them, nothing drawn.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public enum ScaleBarStyle
    {
        Alternating,
        SingleDivision,
        DoubleAlternating
    }

    public enum ScaleBarUnitConversionGroup
    {
        Imperial,
        Metric
    }

    /// <summary>A character of a font that stands for the north arrow of a navigation control.</summary>
    [Serializable]
    [TypeConverter(typeof(DisplayCharacterConverter))]
    public class DisplayCharacter
    {
        public DisplayCharacter()
        {
            FontName = "ESRI North";
            Character = 'A';
        }

        public string FontName { get; set; }
        public char Character { get; set; }

        public override string ToString()
        {
            return FontName + ";" + (int)Character;
        }
    }

    /// <summary>Reads and writes a display character as "font;character code".</summary>
    public class DisplayCharacterConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            int semicolon = text.LastIndexOf(';');
            return new DisplayCharacter { FontName = text.Substring(0, Math.Max(0, semicolon)), Character = (char)int.Parse(text.Substring(semicolon + 1), CultureInfo.InvariantCulture) };
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is DisplayCharacter ? value.ToString() : base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class Navigation : WebControl
    {
        public Navigation() : base(HtmlTextWriterTag.Div) { }

        public string Map { get; set; }
        public string DisplayImageUrl { get; set; }
        public DisplayCharacter DisplayCharacter { get; set; }
        public int Size { get; set; }
    }

    public class ScaleBar : WebControl
    {
        public ScaleBar() : base(HtmlTextWriterTag.Div) { }

        public string Map { get; set; }
        public int BarHeight { get; set; }
        public System.Drawing.Color BarColor { get; set; }
        public ScaleBarStyle ScaleBarStyle { get; set; }
        public ScaleBarUnitConversionGroup ScaleBarUnitConversionGroup { get; set; }
        /// <summary>The labels of the large and small units, ";"-separated.</summary>
        public string LabelText { get; set; }
        public int SignificantDigits { get; set; }
    }

    public class Toolbar : WebControl
    {
        public Toolbar() : base(HtmlTextWriterTag.Div) { }
    }

    public class ZoomLevel : WebControl
    {
        public ZoomLevel() : base(HtmlTextWriterTag.Div) { }

        public string Map { get; set; }
    }

    public class OverviewMap : WebControl
    {
        public OverviewMap() : base(HtmlTextWriterTag.Div) { }

        public string Map { get; set; }
        public string MapResourceManager { get; set; }
        public string OverviewMapResource { get; set; }
        /// <summary>Whether the overview map keeps its extent when the map moves.</summary>
        public bool StaticMode { get; set; }
    }
}
