/*
 * Logs a user out during construction, before any output is formatted. It overwrites cookies with
 * empty copies that have already expired. An admin logout replaces the "a" cookie, and any other
 * logout replaces "agstoken" and "agstoken2". The response always renders through
 * LogoutHtmlFormatter.
 */
using System;
using System.Web;

namespace ESRI.ArcGIS.REST.Security
{
    class LogoutRequestHandler : RequestHandler
    {
        private bool isAdminLogout;

        public LogoutRequestHandler(HttpContext context, bool isAdminLogout)
            : base(context, null)
        {
            this.isAdminLogout = isAdminLogout;

            if (IsAdminLogout)
            {
                DeleteAdminCookie();
            }
            else
            {
                DeleteServicesDirectoryCookies();
            }
        }

        public bool IsAdminLogout
        {
            get { return isAdminLogout; }
        }

        protected override ResponseFormatter GetFormatter()
        {
            return new LogoutHtmlFormatter(this);
        }

        private void DeleteAdminCookie()
        {
            HttpCookie cookie = new HttpCookie("a", string.Empty);
            // An expiry 30 years in the past makes the browser discard the cookie; the empty value
            // replaces any stored content.
            cookie.Expires = DateTime.Now.AddYears(-30);
            Context.Response.Cookies.Add(cookie);
        }

        private void DeleteServicesDirectoryCookies()
        {
            HttpCookie cookie = new HttpCookie("agstoken", string.Empty);
            cookie.Expires = DateTime.Now.AddYears(-30);
            Context.Response.Cookies.Add(cookie);

            // The second token cookie is cleared the same way, so both are gone after one logout.
            cookie = new HttpCookie("agstoken2", string.Empty);
            cookie.Expires = DateTime.Now.AddYears(-30);
            Context.Response.Cookies.Add(cookie);
        }
    }
}
