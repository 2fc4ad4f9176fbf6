/*
 * Changes how the REST response cache is refreshed: manual, scheduled at a time, or periodic at an
 * interval. The constructor seeds mode, time and period from the current configuration's cache
 * settings. ProcessQueryParameter then overrides them from the query string, and UpdatePolicy
 * applies them. UpdatePolicy picks a setter by Mode; each setter writes into the shared RestCache
 * object and reports whether it changed anything, and only then is the configuration saved. The
 * returned message and any Errors are shown through AdminCacheHtmlFormatter.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    class AdminCacheRequestHandler : RequestHandler
    {
        private string operation;
        private string mode;
        private string time;
        private string period;
        /// <summary>
        /// The cache settings object of the current configuration; the setters write into it
        /// directly, and UpdatePolicy later saves it with that configuration.
        /// </summary>
        private RestCache cache; 

        public string Period
        {
            get { return this.period; }
            set { this.period = value; }
        }

        public string Time
        {
            get { return this.time; }
            set { this.time = value; }
        }

        public string Mode
        {
            get { return mode != null ? this.mode : RestConfig.Cache.Mode; }
            set { this.mode = value; }
        }

        public AdminCacheRequestHandler(System.Web.HttpContext context, string operation) : base(context, null)
        {
            this.operation = operation;
            // The defaults come from the cache section, so a request without mode, time or delay
            // parameters re-applies the policy already in effect.
            this.cache = RestConfig.GetCurrentConfig(context).Cache;
            this.mode = this.cache.Mode;
            this.period = this.cache.Period.ToString();
            this.time = this.cache.Time;
        }

        public string Operation
        {
            get { return this.operation;  }
        }

        protected override ResponseFormatter GetFormatter()
        {
            // Only HTML is produced; for any other format the same formatter is returned with an
            // invalid-format exception attached.
            if (Format == "html")
                return new AdminCacheHtmlFormatter(this);
            else
                // cause invalid format error to be displayed
                return new AdminCacheHtmlFormatter(this)
                {
                    RestException = RestUtils.GetInvalidFormatException()
                };
        }

        public override ResponseCacheMode ResponseCacheMode
        {
            get
            { // cache policy could change by the moment, so no caching
                return ResponseCacheMode.NONE;
            }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            switch (name)
            {
                case "mode":
                    this.mode = value;
                    break;
                case "time":
                    this.time = value;
                    break;
                // The delay parameter supplies the interval used by periodic mode.
                case "delay":
                    this.period = value;
                    break;
                default:
                    base.ProcessQueryParameter(name, value);
                    break;
            }
        }

        public string UpdatePolicy()
        {
            string msg = "";
            bool configHaveChanged;

            switch (this.Mode)
            {
                case "manual":
                    configHaveChanged = SetCacheToManualMode(ref msg);
                    break;
                case "scheduled":
                    configHaveChanged = SetCacheToScheduledMode(ref msg);
                    break;
                case "periodic":
                    configHaveChanged = SetCacheToPeriodic(ref msg);
                    break;
                default:
                    // The unknown mode is HTML-encoded because it comes from the request and is
                    // placed in the returned message.
                    msg = string.Format(GetString("Rest_InvalidCacheMode"), System.Web.HttpUtility.HtmlEncode(this.Mode));;
                    configHaveChanged = false;
                    break;
            }

            // Nothing is saved when a setter rejected its input or the mode was unknown.
            if (configHaveChanged)
            {
                Impersonation imp = null;
                try
                {
                    // The configuration is written while impersonating the identity stored for the
                    // GIS server. A failure only adds an error, and the finally block reverts the
                    // impersonation whenever it was created.
                    Identity id = Identity.FromString(RestConfig.GISServer.Identity.EncodedString);
                    imp = new Impersonation();
                    imp.Impersonate(id.UserName, id.Password, id.Domain);
                    RestConfig.SaveCurrentConfig(Context);
                }
                catch
                {
                    Errors.Add(GetString("Rest_CouldNotPersistChanges"));
                }
                finally
                {
                    if (imp != null)
                        imp.UndoImpersonation();
                }
            }

            return msg;
        }

        private bool SetCacheToPeriodic(ref string msg)
        {
            int interval;

            // Worked case: delay=15 gives interval 15, which is stored; delay=0, -5 or abc fails
            // and leaves the cache untouched.
            if ((int.TryParse(this.period, out interval)) && interval > 0)
            {
                this.cache.Period = int.Parse(this.Period);
                this.cache.Mode = "periodic";
                msg = string.Format(GetString("Rest_CacheSetToPeriodic"), this.Period);
            }
            else
            {
                // The handler's fields are restored from the cache so the page shows the policy
                // still in effect.
                this.Mode = this.cache.Mode;
                this.period = this.cache.Period.ToString();
                msg = GetString("Rest_CheckIntervalParameter");

                return false;
            }
            return true;
        }

        private bool SetCacheToScheduledMode(ref string msg)
        {
            try
            {
                // Time is assigned before Mode, so if assigning the time throws, cache.Mode keeps
                // its old value and the fields are reset from the cache.
                this.cache.Time = this.Time;
                this.cache.Mode = "scheduled";
                msg = string.Format(GetString("Rest_CacheSetToScheduled"), System.Web.HttpUtility.HtmlEncode(this.Time));
            }
            catch
            {
                this.Mode = this.cache.Mode;
                this.Time = this.cache.Time;
                msg = GetString("Rest_CheckTimeParameter");
                return false;
            }
            return true;
        }

        private bool SetCacheToManualMode(ref string msg)
        {
            // Manual mode needs no parameters, so it always reports a change and triggers a save.
            this.cache.Mode = "manual";
            msg = GetString("Rest_CacheSetToManual");
            return true;
        }
    }
}
