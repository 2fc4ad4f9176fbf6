using System;
using System.Web;
using ESRI.ArcGIS.REST.Catalog;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// The abstract base class of all response writers.
    /// </summary>
    abstract class ResponseFormatter
    {
        /// <summary>
        /// Taken from the handler in the constructor, so a formatter always writes to the same
        /// response as its handler.
        /// </summary>
        HttpContext context;
        RequestHandler handler;
        CacheStream cacheStream;

        /// <summary>
        /// Writes the formatted response.
        /// </summary>
        protected abstract void WriteResponse();

        #region Constructors and Public Methods
        public ResponseFormatter(RequestHandler handler)
        {
            this.handler = handler;
            this.context = handler.Context;
        }

        /// <summary>
        /// Creates the appropriate response writer and writes the formatted response.
        /// </summary>
        public void WriteFormattedResponse()
        {
            // should we create a cache stream?
            if (handler.ResponseCacheMode == ResponseCacheMode.STATIC)
            {
                // create final cache stream which will collect the response
                this.cacheStream = new CacheStream(this.Context.Response.Filter);
                // The cache stream wraps the filter that was in place, so it sits in front of any
                // earlier filter. It must be installed before WriteResponse, because a filter only
                // sees output written after it is set.
                this.Context.Response.Filter = this.cacheStream;
            }
            
            WriteResponse();
        }

        /// <summary>
        /// Initializes this instance.  
        /// This continues on after the entire request has been validated and set up.
        /// </summary>
        public virtual void Init()
        {
            if (handler.Format == "help")
            {
                // The two parts are joined with no separator, so HelpURLBase must already end with
                // whatever separator HelpPage needs.
                handler.RedirectUrl = string.Format("{0}{1}", handler.HelpURLBase, handler.HelpPage);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the <see cref="System.Web.HttpContext"/> object.
        /// </summary>
        public HttpContext Context
        {
            get { return context; }
        }

        /// <summary>
        /// Gets the <see cref="RequestHandler"/> object.
        /// </summary>
        public RequestHandler Handler
        {
            get { return handler; }
        }
        #endregion

        #region WriteLine Wrappers
        /// <summary>
        /// This wrappers the <see cref="System.IO.TextWriter.Write(string)"/> method of the 
        /// <see cref="System.Web.HttpResponse"/> object.
        /// </summary>
        /// <param name="s">The string to write.</param>
        public void Write(string s)
        {
            context.Response.Write(s);
        }

        /// <summary>
        /// This wrappers the <see cref="System.IO.TextWriter.WriteLine(string)"/> method of the 
        /// <see cref="System.Web.HttpResponse"/> object.
        /// </summary>
        /// <param name="s">The string to write.</param>
        public void WriteLine(string s)
        {
            // Always ends with CRLF, whatever the server platform.
            context.Response.Write(s + "\r\n");
        }

        public string GetString(string name)
        {
            return RestUtils.GetString(name);
        }
        #endregion

        #region XmlEscape Methods
        /// <summary>
        /// Escapes '&amp;', '&lt;', and '&gt;' in a string for output.
        /// </summary>
        /// <param name="s">The string to escape.</param>
        /// <returns>The escaped string.</returns>
        public string XmlEscape(string s)
        {
            if (!String.IsNullOrEmpty(s))
            {
                // '&' must be replaced first. Otherwise the '&' inside "&lt;" and "&gt;" would be
                // escaped again, giving "&amp;lt;". A null or empty string is returned unchanged.
                s = System.Text.RegularExpressions.Regex.Replace(s, "&", "&amp;");
                s = System.Text.RegularExpressions.Regex.Replace(s, "<", "&lt;");
                s = System.Text.RegularExpressions.Regex.Replace(s, ">", "&gt;");
            }
            return s;
        }
        #endregion
    }
}
