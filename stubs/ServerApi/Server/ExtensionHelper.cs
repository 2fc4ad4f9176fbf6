// Stand-in for the GIS server's ExtensionHelper: sets an extension property from a posted value; a text value is
// kept as it was typed (HTML-decoded), other values as they are.
using System.Collections.Specialized;
using System.Net;

namespace ESRI.ArcGIS.Server
{
    public static class ExtensionHelper
    {
        public static void SetExtensionProperty(NameValueCollection properties, string key, string value, bool isText)
        {
            if (value == null)
                value = string.Empty;
            properties[key] = isText ? WebUtility.HtmlDecode(value) : value.Trim();
        }
    }
}
