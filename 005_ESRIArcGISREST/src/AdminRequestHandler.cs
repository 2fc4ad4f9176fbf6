/*
 * Handles admin-page requests and renders them through the admin HTML formatter. When
 * configuration requires SSL for login and admin but the request arrived over plain HTTP, it also
 * computes an HTTPS URL to redirect to.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Configuration;
using System.Web.Services;
using System.Web.SessionState;


namespace ESRI.ArcGIS.REST
{
    internal class AdminRequestHandler : RequestHandler
    {
        public AdminRequestHandler(HttpContext context)
            : base(context, null)
        {
            if (RestConfig.UseSslForLoginAndAdmin && context.Request.Url.Scheme != "https")
            {
                string host = RestUtils.GetHost(context);
                int p = host.IndexOf(':');
                if (p > 0)
                    host = host.Substring(0, p);
                if (RestConfig.SslPort != 443)
                    host = string.Format("{0}:{1}", host, RestConfig.SslPort);
                RedirectUrl = string.Format("https://{0}{1}", host, context.Request.Url.PathAndQuery);
            }
        }
        
        #region Implementation of abstract class RequestHandler
        
        protected override ResponseFormatter GetFormatter()
        {
            if (Format == "html")
                return new AdminHtmlFormatter(this);
            else
                return new AdminHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
        }
        #endregion
    }
}
