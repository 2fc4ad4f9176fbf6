// Stand-in for the maker's CallbackUtility: reads a callback argument "name=value&name=value" (values URL-encoded).
using System.Collections.Specialized;
using System.Web;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public static class CallbackUtility
    {
        public static NameValueCollection ParseStringIntoNameValueCollection(string argument)
        {
            NameValueCollection values = new NameValueCollection();
            if (string.IsNullOrEmpty(argument))
                return values;
            foreach (string pair in argument.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int equals = pair.IndexOf('=');
                if (equals < 0)
                    values.Add(HttpUtility.UrlDecode(pair), string.Empty);
                else
                    values.Add(HttpUtility.UrlDecode(pair.Substring(0, equals)), HttpUtility.UrlDecode(pair.Substring(equals + 1)));
            }
            return values;
        }
    }
}
