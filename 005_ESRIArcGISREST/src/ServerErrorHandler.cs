/*
 * Turns an exception into an HTTP error response. A plain exception is wrapped in a RestException
 * with status 500 and a localized server-error message, while a RestException is kept with its own
 * code. ProcessRequest reads the query string first so that Format is known. It then writes a JSON
 * error body for f=json, or otherwise only sets the status code, and ends the request.
 */
using System;
using System.Net;
using System.Web;

namespace ESRI.ArcGIS.REST
{
    internal class ServerErrorHandler : RequestHandler
    {
        private RestException exception;

        public ServerErrorHandler(HttpContext context, Exception exception)
            : base(context)
        {
            this.exception = new RestException(
                string.Format(GetString("Rest_ServerError"), exception.Message), 
                exception, HttpStatusCode.InternalServerError);
        }

        public ServerErrorHandler(HttpContext context, RestException exception)
            : base(context)
        {
            this.exception = exception;
        }

        public RestException RestException
        {
            get { return exception; }
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            {
                return ResponseCacheMode.NONE;
            }
        }

        public override void ProcessRequest()
        {
            ProcessQueryParameters();

            if (Format == "json")
            {
                ServerErrorJsonFormatter formatter = new ServerErrorJsonFormatter(this);
                formatter.WriteFormattedResponse();
            }
            else
            {
                Context.Response.StatusCode = (int)exception.Code;
            }

            // CompleteRequest skips the remaining ASP.NET pipeline events for this request.
            Context.ApplicationInstance.CompleteRequest();
        }

        protected override ResponseFormatter GetFormatter()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
