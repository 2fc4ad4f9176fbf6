// Stand-in for the maker's MimeData: an image or other file kept in the user's session under a key and given to
// the browser by URL. The stand-in has no handler for such URLs: the URL carries the data (a data: URL).
using System;
using System.IO;
using System.Web;

namespace ESRI.ArcGIS.ADF.Web
{
    public class MimeData
    {
        private readonly byte[] bytes;
        private readonly string mimeType;

        public MimeData(string file)
        {
            bytes = File.ReadAllBytes(file);
            string extension = Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            mimeType = "image/" + (extension == "jpg" ? "jpeg" : extension);
        }

        public void StoreMimeInSession(string key)
        {
            HttpContext.Current.Session[key] = this;
        }

        /// <summary>The URL of the data kept under the key (the other arguments choose among the maker's handlers).</summary>
        public static string GetMimeUrl(string key, int version, bool secure, bool cacheable)
        {
            MimeData data = HttpContext.Current.Session[key] as MimeData;
            if (data == null)
                return string.Empty;
            return "data:" + data.mimeType + ";base64," + Convert.ToBase64String(data.bytes);
        }
    }
}
