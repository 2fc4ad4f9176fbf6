// Stand-in for the maker's GISResourceItemDefinition: what a resource item of a page refers to (its data source's
// type and definition, the identity that reaches it, the resource's definition). In markup an attribute in the form
// "DataSourceType=...;DataSourceDefinition=...;Identity=...;ResourceDefinition=..." (values URL-encoded).
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    [Serializable]
    [TypeConverter(typeof(GISResourceItemDefinitionConverter))]
    public class GISResourceItemDefinition
    {
        public string DataSourceType { get; set; }
        public string DataSourceDefinition { get; set; }
        /// <summary>The identity in its encoded string form ("" none).</summary>
        public string Identity { get; set; }
        public string ResourceDefinition { get; set; }

        public override string ToString()
        {
            return string.Format("DataSourceType={0};DataSourceDefinition={1};Identity={2};ResourceDefinition={3}", HttpUtility.UrlEncode(DataSourceType),
                HttpUtility.UrlEncode(DataSourceDefinition), HttpUtility.UrlEncode(Identity), HttpUtility.UrlEncode(ResourceDefinition));
        }

        internal static GISResourceItemDefinition Parse(string text)
        {
            GISResourceItemDefinition definition = new GISResourceItemDefinition();
            foreach (string pair in (text ?? "").Split(';'))
            {
                int equals = pair.IndexOf('=');
                string value = equals < 0 ? null : HttpUtility.UrlDecode(pair.Substring(equals + 1));
                switch (equals < 0 ? "" : pair.Substring(0, equals))
                {
                    case "DataSourceType": definition.DataSourceType = value; break;
                    case "DataSourceDefinition": definition.DataSourceDefinition = value; break;
                    case "Identity": definition.Identity = value; break;
                    case "ResourceDefinition": definition.ResourceDefinition = value; break;
                }
            }
            return definition;
        }
    }

    /// <summary>Reads and writes a definition in its attribute form.</summary>
    public class GISResourceItemDefinitionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string ? GISResourceItemDefinition.Parse((string)value) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is GISResourceItemDefinition ? value.ToString() : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
