using System;
using System.Web;
using System.Web.Compilation;
using System.Security.Principal;

namespace ESRI.ArcGIS.TokenService
{
    /// <summary>
    /// Abstract base class for handlers.  This class handles common HTTP request tasks like authentication,
    /// serialization, and error handling.
    /// </summary>
    public abstract class BaseHttpHandler: IHttpHandler
    {
        /// <summary>
        /// Handle the processed HTTP request.
        /// </summary>
        /// <param name="context">HTTP context</param>
        public abstract void HandleRequest( HttpContext context );
        /// <summary>
        /// Validate the HTTP request parameters.
        /// </summary>
        /// <param name="context">HTTP context</param>
        /// <returns>true if parameters are valid, false otherwise</returns>
        public abstract bool ValidateParameters( HttpContext context );
        /// <summary>
        /// Specify whether the handler should perform authentication.  If set to true and the 
        /// user is not authenitcated the handler will respond with HTTP 403 Forbidden.
        /// </summary>
        /// <returns>true if authentication is required, false otherwise</returns>
        public abstract bool RequiresAuthentication
        {
            get;
        }
        /// <summary>
        /// Specify the content type for the processed response.
        /// </summary>
        public abstract string ContentMimeType
        {
            get;
        }
        /// <summary>
        /// Process the HTTP request.
        /// </summary>
        /// <param name="context">HTTP context</param>
        public void ProcessRequest( HttpContext context )
        {
            // Configure HTTP caching.
            //
            SetResponseCachePolicy( context.Response.Cache );

            // Validation runs before the authentication check, so a malformed request gets 400
            // even from an anonymous caller. An override may write its own error before returning
            // false. Because WriteError ends the response, this 400 is then not sent.
            if ( !ValidateParameters( context ) )
            {
                // Error handling:  Validation.
                //
                WriteError( context, System.Net.HttpStatusCode.BadRequest, "Invalid parameters" );
                return;
            }

            // When this is false the derived handler does its own credential checking inside
            // HandleRequest.
            if ( RequiresAuthentication )
            {
                // Error handling:  Authentication.
                //
                if ( context.User == null || !context.User.Identity.IsAuthenticated )
                {
                    WriteError( context, System.Net.HttpStatusCode.Forbidden, "Authentication Required" );
                    return;
                }
            }

            // Process request
            //
            context.Response.ContentType = ContentMimeType;
            // The content type is set only on this path; error responses above keep the default.
            HandleRequest( context );
        }
        /// <summary>
        /// Identify whether the ISAPI extension can be reused.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                // ASP.NET may reuse one instance for later requests. Derived handlers that keep
                // per-request values in fields must overwrite or reset them every request.
                return true;
            }
        }
        /// <summary>
        /// Configure HTTP response caching.  Default behavior is no caching; derived classes can override.
        /// </summary>
        /// <param name="cache">Response cache policy</param>
        public virtual void SetResponseCachePolicy( HttpCachePolicy cache )
        {
            // No-cache, no-store and an expiry in the past keep tokens and error text out of
            // browser and proxy caches.
            cache.SetCacheability( HttpCacheability.NoCache );
            cache.SetNoStore();
            cache.SetExpires( DateTime.MinValue );
        }
        /// <summary>
        /// Generate an error response
        /// </summary>
        /// <param name="context">HTTP context</param>
        /// <param name="code">Error code</param>
        /// <param name="msg">Error message</param>
        protected void WriteError( HttpContext context, System.Net.HttpStatusCode code, string msg )
        {
            context.Response.StatusCode = (int) code;
            context.Response.Output.Write( msg );
            // End stops the rest of the request, so code after a call to WriteError should not be
            // relied on to run.
            context.Response.End();
        }   
    }
}
