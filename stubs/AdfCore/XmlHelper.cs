// Stand-in for the maker's XmlHelper: encodes text for XML markup (and decodes it back).
using System.Security;

namespace ESRI.ArcGIS.ADF
{
    public class XmlHelper
    {
        public string Encode(string text)
        {
            return text == null ? null : SecurityElement.Escape(text);
        }

        public string Decode(string text)
        {
            return text == null ? null : text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
