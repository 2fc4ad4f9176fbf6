// Stand-in for the maker's DisplaySettings and ImageDescriptor: how a map resource is drawn (visible, transparency,
// image format and transparent background, seamless panning). In markup an attribute "Name=value;..." (its type
// converter reads and writes that form).
using System;
using System.ComponentModel;
using System.Globalization;

namespace ESRI.ArcGIS.ADF.Web
{
    [Serializable]
    public class ImageDescriptor
    {
        public ImageDescriptor()
        {
            ImageFormat = ImageFormat.PNG24;
            TransparentColor = System.Drawing.Color.Empty;
        }

        /// <summary>An image of the format and size (in pixels).</summary>
        public ImageDescriptor(ImageFormat imageFormat, int width, int height)
            : this()
        {
            ImageFormat = imageFormat;
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public ImageFormat ImageFormat { get; set; }
        public bool TransparentBackground { get; set; }
        public System.Drawing.Color TransparentColor { get; set; }
    }

    [Serializable]
    [TypeConverter(typeof(DisplaySettingsConverter))]
    public class DisplaySettings
    {
        public DisplaySettings()
        {
            Visible = true;
            ImageDescriptor = new ImageDescriptor();
        }

        public bool Visible { get; set; }
        public float Transparency { get; set; }
        public bool? EnableDynamicTiling { get; set; }
        public ImageDescriptor ImageDescriptor { get; set; }

        public DisplaySettings Clone()
        {
            return Parse(ToString());
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Visible={0};Transparency={1};ImageFormat={2};TransparentBackground={3};TransparentColor={4};EnableDynamicTiling={5}",
                Visible, Transparency, ImageDescriptor.ImageFormat, ImageDescriptor.TransparentBackground,
                ImageDescriptor.TransparentColor.IsEmpty ? "" : System.Drawing.ColorTranslator.ToHtml(ImageDescriptor.TransparentColor), EnableDynamicTiling);
        }

        internal static DisplaySettings Parse(string text)
        {
            DisplaySettings settings = new DisplaySettings();
            foreach (string pair in (text ?? "").Split(';'))
            {
                int equals = pair.IndexOf('=');
                if (equals < 0)
                    continue;
                string name = pair.Substring(0, equals).Trim(), value = pair.Substring(equals + 1).Trim();
                switch (name)
                {
                    case "Visible": settings.Visible = bool.Parse(value); break;
                    case "Transparency": settings.Transparency = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "ImageFormat": settings.ImageDescriptor.ImageFormat = (ImageFormat)Enum.Parse(typeof(ImageFormat), value); break;
                    case "TransparentBackground": settings.ImageDescriptor.TransparentBackground = bool.Parse(value); break;
                    case "TransparentColor": settings.ImageDescriptor.TransparentColor = value.Length == 0 ? System.Drawing.Color.Empty : System.Drawing.ColorTranslator.FromHtml(value); break;
                    case "EnableDynamicTiling": settings.EnableDynamicTiling = value.Length == 0 ? (bool?)null : bool.Parse(value); break;
                }
            }
            return settings;
        }
    }

    /// <summary>Reads and writes DisplaySettings in their attribute form.</summary>
    public class DisplaySettingsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string ? DisplaySettings.Parse((string)value) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is DisplaySettings ? value.ToString() : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
