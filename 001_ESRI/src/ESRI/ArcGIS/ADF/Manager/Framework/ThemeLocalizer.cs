using System.Globalization;
using System.IO;
using System.Web;

namespace ESRI.ArcGIS.ADF.Manager.Framework
{
    /// <summary>
    /// The theme of the manager's pages: "SiteBuilder", or its copy for the user's language
    /// ("SiteBuilder_de") when App_Themes holds one.
    /// </summary>
    public static class ThemeLocalizer
    {
        private const string DefaultTheme = "SiteBuilder";

        public static string GetTheme()
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            string localized = DefaultTheme + "_" + language;
            HttpContext context = HttpContext.Current;
            if (context != null && Directory.Exists(context.Server.MapPath("~/App_Themes/" + localized)))
                return localized;
            return DefaultTheme;
        }
    }
}
