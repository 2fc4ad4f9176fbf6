using System;
using System.Net;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Web;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// The abstract base class of all JSON response writers.
    /// </summary>
    abstract class JsonFormatter : ResponseFormatter
    {
        /// <summary>
        /// Writes the Json response.
        /// </summary>
        protected abstract void WriteJsonResponse();

        #region Public Methods
        /// <summary>
        /// Set in the constructor, so a derived formatter can still override the content type
        /// afterwards.
        /// </summary>
        public JsonFormatter(RequestHandler handler)
            : base(handler)
        {
            // JSON really is of content-type text/plain
            handler.Context.Response.ContentType = "text/plain";
        }
        #endregion
        #region Overridden Methods

        /// <summary>
        /// This handles all Json output to the browser.  
        /// It checks to see if an IO or application exception has been set and
        /// write the error.  It merges the exception state with the JSONP-ish state.
        /// </summary>
        protected override void WriteResponse()
        {
            // The gzip stream wraps the current filter, which may be the cache stream. Writes are
            // compressed first, so any cache collects gzipped bytes. The header and filter must be
            // set before any output.
            if (this.IsGZipSupported())
            {
                // send gZipped content
                this.Context.Response.AppendHeader("Content-Encoding", "gzip");
                this.Context.Response.Filter = new GZipStream(this.Context.Response.Filter, CompressionMode.Compress);
            }

            string callback = GetCallback();

            try
            {
                // write callback function name if any
                if (callback != null)
                {
                    this.Context.Response.Write("/**/" + callback + "(");
                }

                // should we process the request or report errors?
                if (Handler.Errors.Count > 0)
                {
                    this.WriteErrors();
                }
                else
                {
                    WriteJsonResponse();
                }
            }
            catch (RestException re)
            {
                // A RestException supplies its own status code; any other exception is reported as
                // 500.
                this.WriteException(re, re.Code);
            }
            catch (Exception ex)
            {
                this.WriteException(ex, HttpStatusCode.InternalServerError);
            }

            // close callback functionm if any
            if (callback != null)
                this.Context.Response.Write(");");
        }

        /// <summary>
        /// Gets the callback function name if it is a valid script identifier path; otherwise null.
        /// </summary>
        private string GetCallback()
        {
            string callback = Handler.Callback;
            // Only identifiers, dotted paths and brackets pass. "app.cb[0]" is accepted, but
            // "alert(1)" yields null, and the JSON is then written unwrapped.
            if (callback != null && !Regex.IsMatch(callback, @"^[A-Za-z_$][\w$.\[\]]*$"))
                return null;
            return callback;
        }

        /// <summary>
        /// Checks to see if gzip is supported by the user's browser
        /// </summary>
        public bool IsGZipSupported()
        {
            if (RestUtils.GetRestAppConfig(Context).RestConfig.Compression.Enabled)
            {
                string AcceptEncoding = HttpContext.Current.Request.Headers["Accept-Encoding"];
                // This is a plain substring test: any header value containing "gzip" enables
                // compression, and quality values are not examined.
                if (!string.IsNullOrEmpty(AcceptEncoding) &&
                    AcceptEncoding.Contains("gzip"))
                    return true;
            }
            return false;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes all <see cref="RestException"/> errors.
        /// </summary>
        private void WriteErrors()
        {
            // clear any output
            this.Context.Response.Clear();

            // write callback function name if any
            string callback = GetCallback();
            // The Clear above also discarded the callback prefix written by WriteResponse, so it
            // has to be written again here.
            if (callback != null)
            {
                this.Context.Response.Write("/**/" + callback + "(");
            }

            // determine the appropriate error code
            int code = 400;
            // An "invalidToken" item in the request context overrides both the default 400 and the
            // summary message.
            if (this.Context.Items.Contains("invalidToken"))
            {
                Handler.ErrorSummary = RestUtils.GetString("Rest_InvalidToken");
                code = 498;  // invalid token
            }

            // The writer targets Response.Output, so this JSON passes through whatever filters
            // WriteResponse installed.
            using (JsonWriter jsonWriter = GetJsonWriter()) 
            {
		        jsonWriter.StartObjectIndented();

		        // write error node
                jsonWriter.StartPropertyIndented("error");
                jsonWriter.StartObjectIndented();
                jsonWriter.WritePropertyIndented("code", code);
                jsonWriter.AppendPropertyIndented("message", Handler.ErrorSummary);

                // write list of errors
                jsonWriter.AppendArrayProperty("details", Handler.Errors);
                jsonWriter.EndObjectIndented();

                jsonWriter.EndObjectIndented();
	        }
        }

        private void WriteException(Exception e, HttpStatusCode code)
        {
            // clear any output
            Context.Response.Clear();

            // write callback function name if any
            string callback = GetCallback();
            if (callback != null)
            {
                Context.Response.Write("/**/" + callback + "(");
            }

            using (JsonWriter jsonWriter = GetJsonWriter())
            {
                jsonWriter.StartObjectIndented();

                // write error node
                jsonWriter.StartPropertyIndented("error");
                jsonWriter.StartObjectIndented();
                // The enum is cast to its numeric value, so HttpStatusCode.NotFound is written as
                // 404.
                jsonWriter.WritePropertyIndented("code", (int)code);
                jsonWriter.AppendPropertyIndented("message", e.Message);

                // write list of errors
                jsonWriter.AppendArrayProperty("details", Handler.Errors);
                jsonWriter.EndObjectIndented();

                jsonWriter.EndObjectIndented();
            }
        }

        protected JsonWriter GetJsonWriter()
        {
            return new JsonWriter(Handler.Context.Response.Output, Handler.Pretty, Handler.Indent);
        }
        #endregion
    }
}
