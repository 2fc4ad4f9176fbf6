using System;
using System.Collections.Generic;
using System.Web;

using ESRI.ArcGIS.TokenService;
using ESRI.ArcGIS.REST.Catalog;

namespace ESRI.ArcGIS.REST
{
    /// <summary>
    /// Base class for processing incoming web requests.
    /// </summary>
    abstract class RequestHandler
    {
        private HttpContext context;
        private string rawRestUri;
        private string rawRestUriEncoded;
        private Folder folder;
        private string folderName;
        private string format = "html";
        private string callback = null;
        private int indent = 2;
        private bool pretty = false;
        private List<string> errors = new List<string>();
        private string errorSummary = null;  // summary and details of the error to be displayed in the html
        private string redirectUrl = null;
        private string url;
        private RestAppConfig restAppConfig;
        private bool isUsingSSL;
        private string currentServicesPath;
        private string servicesApplicationPath;
        private string applicationPath;
        private string sslApplicationPath;
        private string servicesFullPath;
        private string sslServicesFullPath;
        private string host;

        public bool SuppressETag = false;
        private string etag;

        protected abstract ResponseFormatter GetFormatter();

        public RequestHandler(HttpContext context, string folderName)
        {
            // The scheme test ignores case. The result is fixed at construction and drives every
            // SSL path choice for this request.
            isUsingSSL = String.Compare(context.Request.Url.Scheme, "https", true) ==0;

            this.context = context;
            // A null or empty folder name means the root folder "/".
            this.folderName = String.IsNullOrEmpty(folderName) ? "/" : folderName;
            
            // Inserts a timestamp in RFC1123 format only the first time, so it keeps the moment
            // this cache key first appeared until the entry is evicted.
            if (context.Cache["restCacheKey"] == null)
            {
                context.Cache.Insert("restCacheKey", DateTime.Now.ToString("r"));
            }

            // check for cached items that need to expire
            RestConfig config = RestConfig.GetCurrentConfig(context);
            // Expiry is checked on every handler built with a folder name, so a periodic or
            // scheduled clear happens before this request reads cached data.
            config.Cache.CheckExpiration(this);
        }

        /// <summary>
        /// This constructor skips folder setup, the cache timestamp and the expiry check.
        /// Folder-dependent members then see a null folder name.
        /// </summary>
        public RequestHandler(HttpContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Parse incoming query parameters and set the corresponding properties.
        /// This handles common parameters; subclasses can subclass this method to read additional parameters.
        /// </summary>
        protected void ProcessQueryParameters()
        {
            // regardless of get/post try to parse parameters from post first
            // then get
            System.Collections.Specialized.NameValueCollection parms = this.Context.Request.Form;
            // Form values are processed first and query string values second. For a name present
            // in both, the query string value is applied last and wins.
            foreach (string key in parms.Keys)
            {
                // Empty keys are skipped. Names are lowercased before dispatch, so subclasses can
                // compare them exactly.
                if (!String.IsNullOrEmpty(key))
                    ProcessQueryParameter(key.ToLower(), parms[key]);
            }

            parms = this.Context.Request.QueryString;
            foreach (string key in parms.Keys)
            {
                if (!String.IsNullOrEmpty(key))
                   ProcessQueryParameter(key.ToLower(), parms[key]);
            }
        }

        protected virtual void ProcessQueryParameter(string name, string value)
        {
            // check for special cases
            if (String.Compare(name, "f", true) == 0)
            {
                // "pjson" is turned into "json" with pretty output. For example, f=pjson gives
                // format "json" and Pretty true.
                if (String.Compare(value, "pjson", true) == 0)
                {
                    value = "json";
                    pretty = true;
                }
                // ToLower throws if f is present with no value, because the value is then null.
                format = value.ToLower();
                return;
            }

            if (String.Compare(name, "callback", true) == 0)
            {
                callback = value;
                return;
            }

            if (String.Compare(name, "pretty", true) == 0)
            {
                // On an unparsable value TryParse sets pretty to false, which overrides an earlier
                // f=pjson.
                bool.TryParse(value, out pretty);
                return;
            }

            if (String.Compare(name, "indent", true) == 0)
            {
                // On an unparsable value TryParse sets indent to 0. Values above 12 are capped, so
                // indent=40 becomes 12. Negative values are not clamped.
                int.TryParse(value, out indent);
                if (indent > 12)
                    indent = 12;
            }
        }

        /// <summary>
        /// Determine if the current request has been made using HTTPS.
        /// </summary>
        public bool IsUsingSSL
        {
            get { return isUsingSSL; }
        }

        public HttpContext Context { get { return context; } }

        /// <summary>
        /// Calls the formatter to write out a response and catches any rest exceptions
        /// that occur in the process.
        /// </summary>
        public virtual void ProcessRequest()
        {
            // return immediately if we need to redirect elsewhere
            if (RedirectUrl != null)
            {
                return;
            }

            // Reading Folder triggers a folder lookup, which can return null when the folder is
            // missing or not accessible.
            if (Folder != null && Folder.RequireSSL)
            {
                if (String.Compare(context.Request.Url.Scheme, "https", true) != 0)
                {
                    RestRequest request = RestRequest.GetRestRequest(context);
                    if (request.RequestType != RequestType.admin)
                    {
                        string path = Context.Request.RawUrl;
                        // A single trailing slash is removed, so ".../services/" and
                        // ".../services" are treated alike.
                        if (path.EndsWith("/"))
                        {
                            path = path.Substring(0, path.Length - 1);
                        }
                        // Over plain HTTP, only the HTML view of the services root stays
                        // reachable. Any other path, or any non-HTML format of the root, gets a
                        // 403 error response instead.
                        bool isRequestForServicesRoot = String.IsNullOrEmpty(path) || path.EndsWith("/services", StringComparison.InvariantCultureIgnoreCase);
                        if (!isRequestForServicesRoot || request.Format!="html")
                        {
                            // if we are requesting data, let's go to ssl
                            ServerErrorHandler handler = new ServerErrorHandler(context, 
                                new RestException(GetString("Rest_SSLRequired"), null, System.Net.HttpStatusCode.Forbidden));
                            handler.ProcessRequest();
                            return;
                        }
                    }
                }
            }

            // Parameters must be parsed before GetFormatter, because the formatter choice depends
            // on Format.
            ProcessQueryParameters();
            ResponseFormatter formatter = GetFormatter();

            try
            {
                // A RestException during Init falls back to the catalog formatter. The HTML
                // catalog shows the exception; any other format records only its message in
                // Errors.
                formatter.Init();
            }
            catch (RestException e)
            {
                // show error on catalog page
                CatalogRequestHandler cat = new CatalogRequestHandler(context, "");
                formatter = cat.GetFormatter();
                if(formatter is HtmlFormatter)
                    ((HtmlFormatter)formatter).RestException = e;
                else
                    Errors.Add(e.Message);
            }            
            // Init may set RedirectUrl, so it is checked again here. A redirect suppresses both
            // the body and the ETag.
            if (RedirectUrl == null)
            {
                formatter.WriteFormattedResponse();
                // The ETag is set after the body is written, because a 304 response clears what
                // was written.
                SetETag();
            }
        }

        #region Properties

        public virtual string HelpPage
        {
            get { return ""; }
        }

        public string RawUrl
        {
            get { return Context.Request.RawUrl; }
        }

        public string RawRestUri
        {
            get
            {
                // Computed once per handler and then reused.
                if (rawRestUri == null)
                {
                    string path = Context.Request.Url.AbsolutePath;
                    string servicesPath = new Uri(ServicesFullPath).AbsolutePath;
                    // Returns the part of the path after the services root. For example,
                    // "/arcgis/rest/services/Maps/MapServer" under "/arcgis/rest/services" gives
                    // "Maps/MapServer". The root itself gives "".
                    if (String.Compare(servicesPath, path, true) != 0)
                    {
                        rawRestUri = path.Substring(servicesPath.Length + 1);
                    }
                    else
                    {
                        rawRestUri = path.Substring(servicesPath.Length);
                    }
                }
                return rawRestUri;
            }
        }

        // This can be used in cases where the URL is put in an onclick event. In the onclick
        // event, the URL is decoded.  Including the properly encoded URL means that any characters
        // that were originally encoded are double encoded and will decode to the proper value.
        public string RawRestUriEncoded
        {
            get
            {
                if (rawRestUriEncoded == null)
                {
                    // Encoded once on top of the raw path, so existing escapes are encoded again.
                    rawRestUriEncoded = RestUtils.UrlEncode(RawRestUri);
                }
                return rawRestUriEncoded;
            }
        }

        public string ServicesPath
        {
            get 
            {
                // Cached per handler for the handler's own folder. Other folders are computed
                // through GetServicesPath(string) each time.
                if (currentServicesPath == null)
                {
                    currentServicesPath = GetServicesPath(FolderName);
                }
                return currentServicesPath; 
            }
        }

        /// <summary>
        /// Returns the path to the services for the current request.  Uses the current folder name.
        /// </summary>
        /// <returns>Path for the current folder.</returns>
        public string GetServicesPath()
        {
            return GetServicesPath(FolderName);
        }

        /// <summary>
        /// Returns the path to the services for a specific folder.
        /// </summary>
        /// <param name="folder">The folder name for which to return the path.</param>
        /// <returns>Path for a specific folder.</returns>
        public string GetServicesPath(string folder)
        {
            // A folder listed in SSLFolders gets an absolute https path even when the request is
            // plain HTTP. Otherwise the path stays relative to the application.
            bool forceSSL = Folder.SSLFolders.Contains(folder);
            if ( forceSSL || IsUsingSSL )
            {
                // if server is using ssl or if folder has ssl, always use ssl path
                return string.Format("{0}/{1}", SSLApplicationFullPath, "services");
            }
            return string.Format("{0}/{1}", Context.Request.ApplicationPath, "services");
        }

        public string SSLApplicationFullPath
        {
            get 
            {
                // The cache key includes the host, so requests made under different host names do
                // not share a path.
                string cacheKey = "sslApplicationPath_" + Host;
                if (!ReadFromCache(cacheKey, ref sslApplicationPath))
                {
                    if (SSLPort == 443)
                    {
                        sslApplicationPath = string.Format("https://{0}{1}", Host, Context.Request.ApplicationPath);
                    }
                    else
                    {
                        sslApplicationPath = string.Format("https://{0}:{1}{2}", Host, SSLPort, Context.Request.ApplicationPath);
                    }
                    AddToCache<string>(cacheKey, sslApplicationPath);
                } 
                return sslApplicationPath;
            }
        }

        public string ApplicationFullPath
        {
            get 
            {
                string cacheKey = "applicationPath_" + Host;
                // Same host-keyed caching as the SSL path. Port 80 is omitted, any other port is
                // written explicitly.
                if (!ReadFromCache(cacheKey, ref applicationPath))
                {
                    if (Port == 80)
                    {
                        applicationPath = string.Format("http://{0}{1}", Host, Context.Request.ApplicationPath);
                    }
                    else
                    {
                        applicationPath = string.Format("http://{0}:{1}{2}", Host, Port, Context.Request.ApplicationPath);
                    }
                    AddToCache<string>(cacheKey, applicationPath);
                } 
                return applicationPath; 
            }
        }

        private string ServicesFullPath
        {
            get { 
                if (servicesFullPath == null)
                {
                    // Always built from the http application path, regardless of the request
                    // scheme.
                    servicesFullPath = string.Format("{0}/{1}", ApplicationFullPath, "services");
                }
                return servicesFullPath;
            }
        }

        private string SSLServicesFullPath
        {
            get
            {
                if (sslServicesFullPath == null)
                {
                    sslServicesFullPath = string.Format("{0}/{1}", SSLApplicationFullPath, "services");
                }
                return sslServicesFullPath;
            }
        }

        /// <summary>
        /// Returns the host without the port if it exists.
        /// If using the proper ports, this should return the same result as Request.Url.Host.
        /// </summary>
        private string Host
        {
            get {
                if (host == null)
                {
                    host = RestUtils.GetHost(context);
                }
                // Any ":port" suffix is removed, so "myhost:8080" becomes "myhost". The configured
                // Port or SSLPort is added later instead.
                int i = host.IndexOf(':');
                if (i == -1)
                    return host;
                return host.Substring(0, i);
            }
        }

        public int Port
        {
            // Ports come from configuration rather than the request, so the URLs built here follow
            // the configured ports.
            get { return RestConfig.Port; }
        }

        public int SSLPort
        {
            get { return RestConfig.SslPort; }
        }

        public string AdminPath
        {
            get { return string.Format("{0}/{1}", Context.Request.ApplicationPath, "admin"); }
        }

        public string AdminFullPath
        {
            get { 
                // Admin URLs use https when the request already does or when the configuration
                // requires it for login and admin.
                if (IsUsingSSL || RestConfig.UseSslForLoginAndAdmin)
                    return string.Format("{0}/{1}", SSLApplicationFullPath, "admin");
                return string.Format("{0}/{1}", ApplicationFullPath, "admin");
            }
        }

        public string LoginPath
        {
            get 
            {
                // The login path stays relative whenever the request scheme already matches the
                // required scheme. It becomes absolute only when a switch between http and https
                // is needed.
                if (RestConfig.UseSslForLoginAndAdmin)
                {
                    if (IsUsingSSL)
                    {
                        return string.Format("{0}/{1}", Context.Request.ApplicationPath, "login");
                    }
                    return string.Format("{0}/{1}", SSLApplicationFullPath, "login");
                }
                else
                {
                    if (!IsUsingSSL)
                    {
                        return string.Format("{0}/{1}", Context.Request.ApplicationPath, "login");
                    }
                    return string.Format("{0}/{1}", ApplicationFullPath, "login");
                }
            }
        }

        public string AdminLoginPath
        {
            get { return string.Format("{0}/{1}/{2}", Context.Request.ApplicationPath, "admin", "login"); }
        }

        public string LogoutPath
        {
            get { return string.Format("{0}/{1}", Context.Request.ApplicationPath, "logout"); }
        }

        public string AdminLogoutPath
        {
            get { return string.Format("{0}/{1}/{2}", Context.Request.ApplicationPath, "admin", "logout"); }
        }

        public string ServicesApplicationPath
        {
            get 
            { 
                if (servicesApplicationPath == null)
                {
                    servicesApplicationPath = GetServicesApplicationPath(FolderName);
                }
                return servicesApplicationPath;
            }
        }

        public string GetServicesApplicationPath(string folder)
        {
            // Unlike GetServicesPath, this ignores the request scheme and picks https only for
            // folders listed in SSLFolders.
            bool forceSSL = Folder.SSLFolders.Contains(folder);
            if (forceSSL)
            {
                return SSLServicesFullPath;
            }
            return ServicesFullPath;
        }

        /// <summary>
        /// Adds ssl to the url if the request is using ssl.
        /// </summary>
        /// <param name="url">A url to process.</param>
        /// <returns>A url with ssl if the original request is an ssl request.</returns>
        public string AddSSL(string url)
        {
            if (IsUsingSSL)
            {
                return url.Replace("http://", "https://");
            }
            return url;
        }
        
        public string RedirectUrl
        {
            get { return redirectUrl; }
            set { redirectUrl = value;  }
        }

        public string FolderName
        {
            get { return folderName; }
        }

        /// <summary>
        /// Get the current format.
        /// </summary>
        public string Format
        {
            get { return format; }
        }

        /// <summary>
        /// Get the value of the callback parameter, if one is present.
        /// </summary>
        public string Callback
        {
            get { return callback; }
        }

        public bool Pretty
        {
            get { return pretty; }
        }

        /// <summary>
        /// Approximately how many blank spaces to use per indent.  A rough estimate is made
        /// of the width of these space characters.
        /// </summary>
        public int Indent
        {
            get { return indent; }
        }

        /// <summary>
        /// Any accumulated errors that can later be formatted.  To add an error,
        /// simply write to this list.
        /// </summary>
        public List<string> Errors
        {
            get { return errors; }
        }

        public string ErrorSummary
        {
            get { return errorSummary; }
            set { errorSummary = value; }
        }

        public string SoapUrl
        {
            get 
            {
                // Chosen once per handler from the handler's own folder. SSL folders use the
                // secure SOAP endpoint.
                if (String.IsNullOrEmpty(url))
                {
                    if (Folder.SSLFolders.Contains(FolderName))
                        url = RestConfig.GISServer.SoapSslUrl;
                    else
                        url = RestConfig.GISServer.SoapUrl;
                }
                return url;
            }
        }

        /// <summary>
        /// Gets the restConfig.  Note this uses the current rest config for the folder rather than the rest config
        /// associated with a specific folder.
        /// </summary>
        public RestConfig RestConfig
        {
            get 
            { 
                return RestAppConfig.RestConfig; 
            }
        }

        public RestAppConfig RestAppConfig
        {
            get 
            {
                if (restAppConfig == null)
                {
                    restAppConfig = RestUtils.GetRestAppConfig(context);
                }

                return restAppConfig; 
            }
        }

        public string HelpURLBase
        {
            get 
            {
                if (RestConfig.Help == null)
                {
                    return null;
                }
                return RestConfig.Help.BaseUrl;
            }
        }

        /// <summary>
        /// Returns the current folder. Can be null if the folder does not exist or if the identity does not have access.
        /// </summary>
        public Folder Folder
        {
            get
            {
                if (folder == null)
                    folder = GetFolder(folderName);
                return folder;
            }
        }

        internal Folder GetFolder(string name)
        {
            Folder folder = null;
            try
            {
                // Non-root folders are first checked against the root folder's child list. Without
                // security this saves a server call for unknown names, but a folder created
                // elsewhere since the root was cached is reported as missing.
                if (name != "/")
                {
                    // save a service call by verifying folder name here
                    // It's a risk doing this if new folders added outside of rest
                    // but worth the risk
                    Folder rootFolder = GetFolder("/");
                    // This reads the backing field restAppConfig rather than the RestAppConfig
                    // property, so it depends on the field having been loaded earlier.
                    if (!restAppConfig.SecurityEnabled && !rootFolder.Folders.Contains(name))
                    {
                        return null;
                    }
                }

                // for authentication
                // If security is enabled, the folder object caching is disabled
                // because it shows folders user doesn't have access to
                if (RestAppConfig.SecurityEnabled)
                {
                    // With security on, folders are never cached, because the contents depend on
                    // the user. Only the catalog handler loads real contents with the user's info.
                    if (this is ESRI.ArcGIS.REST.Catalog.CatalogRequestHandler)
                    {
                        // the user token can be authenticated here if security is enabled
                        string userInfo = GetUserInfo();
                        folder = Folder.CreateFolder(
                            name,
                            RestConfig.GISServer.ServerName,
                            RestConfig.GISServer.Identity.EncodedString,
                            userInfo);
                    }
                    else
                    {
                        // either the user is logging in/out 
                        // or the user is going to a secure folder but doesn't have access so let's redirect them
                        folder = new Folder(name);
                        folder.RequireSSL = (Context.Request.Url.Scheme == "https");
                        return folder;
                    }
                }
                else
                {
                    // Without security, folders are cached per name, so later requests reuse the
                    // folder without another server call.
                    string cacheKey = GetFolderKey (name);
                    if (!ReadFromCache(cacheKey, ref folder))
                    {
                        folder = AddToCache(cacheKey,
                            Folder.CreateFolder(
                            name,
                            RestConfig.GISServer.ServerName,
                            RestConfig.GISServer.Identity.EncodedString));
                    }
                }       
            }
            catch
            {
                // Folder does not exist
                return null;
            }

            if (folder == null)
                return null;

            return folder;
        }

        private string GetFolderKey(string name)
        {
            return String.Format("{0}.folderKey", name);
        }

        private string GetUserInfo()
        {
            // A token placed in Items earlier in the request takes precedence over user info read
            // from the context.
            if (Token != null)
                return Utility.GetUserInfo(Token.UserName);
            return ESRI.ArcGIS.TokenService.Utility.GetUserInfo(context);
        }

        /// <summary>
        /// Retrieves the token from the current request.  If security is not enabled, this may be null.
        /// </summary>
        public Token Token
        {
            get { return context.Items["token"] as Token; }
        }

        /// <summary>
        /// Clears the configuration file cache
        /// </summary>
        public void ClearCache()
        {
            RestUtils.ClearCache(Context);
        }

        /// <summary>
        /// Generic check if key in context.Cache.
        /// if it is, the value can be returned
        /// </summary>
        public bool ReadFromCache<T>(string key, ref T value)
        {
            return RestUtils.ReadFromCache(key, ref value);
        }

        /// <summary>
        /// Generic method for adding an item to cache.
        /// </summary>
        public T AddToCache<T>(string key, T value)
        {
            return RestUtils.AddToCache(context, key, value);
        }

        public virtual ResponseCacheMode ResponseCacheMode
        {
            get { return ResponseCacheMode.STATIC; }
        }

        public virtual Object ETagObject
        {
            get { return null; }
        }

        private void SetETag()
        {
            // With security on, no ETag is sent and no static caching is registered, because
            // responses can differ per user.
            if (RestAppConfig.SecurityEnabled)
            {
                return;
            }

            if (ResponseCacheMode == ResponseCacheMode.DYNAMIC)
            {
                if (ETag != null)
                {
                    string eTag = context.Request.Headers["if-none-match"];
                    // A matching If-None-Match header clears the written body and answers 304. The
                    // comparison is an exact string match.
                    if (eTag != null && eTag == ETag)
                    {
                        context.Response.Clear();
                        context.Response.StatusCode = (int)System.Net.HttpStatusCode.NotModified;  // not modified
                    }
                    else
                    {
                        Context.Response.AddHeader("ETag", ETag);
                    }
                }
            }
            else if (ResponseCacheMode == ResponseCacheMode.STATIC)
            {
                // Static responses are handed on through context.Items["staticHandler"] for
                // processing at end of request. This happens only when there are no errors and
                // ETags are not suppressed.
                if (!SuppressETag && Errors.Count == 0)
                {
                    // could be cached
                    // set httphandler to a member on context
                    // so it can be called when end_request is triggered
                    context.Items["staticHandler"] = this;
                }
            }
        }

        internal string ETag
        {
            get
            {
                if (!SuppressETag && Errors.Count == 0)
                {
                    // NOTE the etag should change if newer versions of the rest classes 
                    // are released. This could happen at the beginning if any static responses
                    // change or if the structure of the REST hierarchy changes.
                    if (ResponseCacheMode == ResponseCacheMode.STATIC)
                    {
                        // get etag from cache 
                        ReadFromCache(Context.Request.Url.OriginalString, ref etag);
                    }
                    else
                    {
                        if (ResponseCacheMode == ResponseCacheMode.DYNAMIC)
                        {
                            try
                            {
                                // A dynamic ETag is hashed once per handler from ETagObject. If
                                // hashing throws, the ETag stays null and no ETag header is sent.
                                if (etag == null)
                                {
                                    // calculate etag from the raw data
                                    etag = RestUtils.GetHash(ETagObject);
                                } 
                            }
                            catch
                            {
                                // don't use etags
                                etag = null;
                            }
                        }
                    }
                }
                // Returns null whenever ETags are suppressed or errors exist, whatever the cache
                // mode.
                return etag;
            }
        }

        public string GetString(string name)
        {
            return RestUtils.GetString(name);
        }

        private ESRI.ArcGIS.ADF.ArcGISServer.Catalog GetProxy()
        {
            return ESRI.ArcGIS.ADF.ArcGISServer.Catalog.Create(RestConfig.GISServer.ServerName, Identity);
        }

        /// <summary>
        /// Get the ArcGIS Server identity using the config file and the credentials from the HttpContext.
        /// If security is not enabled in the config file, the current arcgis server identity is returned.
        /// If security is enabled in the config file and the token service user info is not present, an exception is thrown.
        /// </summary>
        public ESRI.ArcGIS.ADF.Identity Identity
        {
            get { return RestUtils.GetIdentity(); }
        }

        #endregion
    }
}
