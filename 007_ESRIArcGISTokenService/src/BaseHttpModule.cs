/*
 * Watches each incoming request and, when its request parameter is getToken, rewrites the path to
 * a default.agsx resource under the requested path while keeping the query string, so the handler
 * mapped to that extension serves the token. Parameters come from the form for a POST that carries
 * fields, and otherwise from the query string.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.IO;
using System.Web.Configuration;

namespace ESRI.ArcGIS.TokenService
{
    public class BaseHttpModule : IHttpModule
    {
        virtual public void Init( HttpApplication app )
        {
            app.BeginRequest += new EventHandler( BaseHttpModule_BeginRequest );
        }

        virtual public void Dispose()
        {
        }

        protected virtual void BaseHttpModule_BeginRequest( object sender, EventArgs e )
        {
            HttpApplication app = (HttpApplication)sender;
            NameValueCollection keys = null;
            if ( app.Context.Request.HttpMethod == Constants.Post && app.Context.Request.Form.Count > 0 )
            {
                keys = app.Context.Request.Form;
            }
            else
            {
                keys = app.Context.Request.QueryString;
            }
            string request = keys[ Constants.Request ];

            // Any other request value, or none, leaves the request untouched.
            if ( request == null || String.Compare( request.ToLower(), Constants.GetToken, true ) != 0 )
            {
                return;
            }
            // For example, the path "/tokens" becomes "/tokens/default.agsx".
            RewriteUrl( app.Context, Path.ChangeExtension( app.Context.Request.Path + "/default", "agsx" ) ); 
        }

        internal static void RewriteUrl( HttpContext context, string sendToUrl )
        {
            // Re-attaching the query string keeps its parameters on the rewritten request; the
            // split below separates them again.
            if ( context.Request.QueryString.Count > 0 )
            {
                sendToUrl = sendToUrl + "?" + context.Request.QueryString.ToString();
            }
            string queryString = string.Empty;
            string filePath = sendToUrl;

            if ( sendToUrl.IndexOf( '?' ) > 0 )
            {
                filePath = sendToUrl.Substring( 0, sendToUrl.IndexOf( '?' ) );
                queryString = sendToUrl.Substring( sendToUrl.IndexOf( '?' ) + 1 );
            }

            string internalFilePath = string.Empty;

            // Map the virtual path to the internal physical path
            internalFilePath = context.Server.MapPath( filePath );

            // Rewrites with empty path info, using the file path and query string produced by the
            // split.
            context.RewritePath( filePath, string.Empty, queryString );
        }
    }
}
