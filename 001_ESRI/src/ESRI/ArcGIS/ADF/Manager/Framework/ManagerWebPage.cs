using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace ESRI.ArcGIS.ADF.Manager.Framework
{
    /// <summary>
    /// Base for manager module pages. It derives module and menu ids from the page path, checks
    /// license level, and registers the frame, navigation and browser-fix scripts once per full
    /// request.
    /// </summary>
    public abstract class ManagerWebPage : Page
    {
        protected ClientSideMessageDisplay ClientSideMessageDisplay = null;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Scripts and the license check run only on full requests; callbacks and partial
            // postbacks skip them so scripts are not registered again on each update.
            if (IsAsyncPostback == false)
            {
                // For menu items that are dependent on the Server edition and level, check to make sure the required 
                // resources are there.
                IManagerMenuItem item = ManagerApplication.FindMenuItem(ModuleId, MenuItemId);
                if( item != null && item.SOMDependent )
                {
                    ServerEdition ServerEdition = SOMStatusProviderFactory.GetSOMServerEdition();
                    ServerLevel ServerLevel = SOMStatusProviderFactory.GetSOMServerLevel();
                    // Throws InsufficientLicenseLevelException before any script is registered, so
                    // a page the server cannot support never renders.
                    AssertServerLevelAndEditionForMenuItem(item, ServerLevel, ServerEdition);
                }
                //  Check if Manager Framework is intact and not loaded inside other site as an inline frame.           
                string _embedChecker = string.Format(@"
                                        if(top.location == self.location) //if current page ended up as the main window page
                                        {{
                                            // Redirect them to Home page
                                            var homePageUrl = '{0}';                                            
                                            top.location.href = homePageUrl;
                                        }}
                                        ", this.Page.ResolveClientUrl("~/Default.aspx"));

                // When the page is opened alone rather than inside the manager frame set, the
                // browser is sent to the home page.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "ensureFramework", _embedChecker, true);

                string _scriptToRun = string.Format("if(top.ManagerApplication){{ top.ManagerApplication.StopModalPopUp();top.ManagerApplication.HighlightMenuItem('{0}','{1}');}}", ModuleId,MenuItemId);
                if (this.PageTitle != null)
                {
                    // PageTitle is escaped before it is inserted into a quoted script literal.
                    _scriptToRun = _scriptToRun + string.Format("if(top.ManagerApplication) top.ManagerApplication.SetPageTitle('{0}');", EscapeForScriptLiteral(this.PageTitle));
                }

                ClientScript.RegisterStartupScript(this.GetType(), "NavPanelSynch", _scriptToRun, true);


                // Register a script to prevent back space key from working while not typing, because
                // this instead causes the browser back button to be clicked in IE.
                string _scriptToPreventBackSpace = @"
                                        function _disableBackSpace(event)
                                        {                                              
                                            var e = event ? event : window.event;
                                            var target = e.target ? e.target : e.srcElement;                                                      
                                            if(e.keyCode == Sys.UI.Key.backspace) {                                                                                                   
                                                if(!(target.type == 'text' || target.type == 'textarea' || target.type == 'password')) {
                                                    e.preventDefault();return false;
                                                }
                                            }                                            
                                        }                 
                                        var elem = (Sys.Browser.agent == Sys.Browser.Firefox) ? document.documentElement : document.body;                          
                                        $addHandler(elem,'keydown',_disableBackSpace);                                        
                                        ";

                ScriptManager.RegisterStartupScript(this, this.GetType(), "disableBackPress", _scriptToPreventBackSpace, true);

                // Haven't we all wanted to understand the photoshop formula of transparent PNGs?  Well,
                // here's some javascript that implements it (not entirely) for IE 6
                ClientScript.RegisterClientScriptInclude("pngfix", this.Page.ResolveUrl("~/Framework/javascript/pngfix.js"));
                ClientScript.RegisterStartupScript(this.GetType(), "CallPngFix", 
                    string.Format("pngFix(\"{0}\");", this.Page.ResolveUrl("~/Framework/images/blank.gif")), true);  
                
                ClientScript.RegisterStartupScript(this.GetType(), "cssFix", 
                    string.Format("<script type='text/javascript'  src='{0}'></script>", this.Page.ResolveUrl("~/Framework/javascript/ie6CssFix.js")), false);
                ClientScript.RegisterStartupScript(this.GetType(), "CallCssFix",
                    "cssFix();", true);  

                 // Stores "module:menuItem" in session, e.g. "Settings:Settings" for
                 // ~/Modules/Settings/Settings.aspx.
                 TrackCurrentPageBeingViewed();

            }            
        }

        private static string EscapeForScriptLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
                .Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/");
        }

        private void AssertServerLevelAndEditionForMenuItem(IManagerMenuItem menuItem, ServerLevel somLevel, ServerEdition somEdition)
        {
            // Enum comparison by underlying value: the menu item is blocked when it needs a higher
            // level or edition than the server reports.
            if (menuItem.ServerLevel > somLevel || menuItem.ServerEdition > somEdition)
            {
                string messageFormat = HttpContext.GetGlobalResourceObject("ManagerResources", "InsufficientLicenseLevelMsg") as string;
                string msg = string.Format(messageFormat, Enum.GetName(typeof(ServerEdition), somEdition), Enum.GetName(typeof(ServerLevel), somLevel));
                throw new InsufficientLicenseLevelException(msg);
            }
        }

        /// <summary>
        /// This method determines if the current postback is an async postback.
        /// Generally, we need to ignore calling some methods for async postbacks. like registering scripts.
        /// </summary>
        private bool IsAsyncPostback
        {
            get
            {
                // If regular postback then icallback is false.
                if (this.Page.IsCallback)
                    return true;
                // if async postback than also check async header
                ScriptManager _manager = ScriptManager.GetCurrent(this);
                // True for client callbacks and for partial postbacks reported by the
                // ScriptManager; false when the page has no ScriptManager.
                return (_manager != null && _manager.IsInAsyncPostBack);            
            }
        }

        protected override void CreateChildControls()
        {
 	         base.CreateChildControls();

             ClientSideMessageDisplay = new ClientSideMessageDisplay();
             Controls.Add(ClientSideMessageDisplay);
        }
                                
        #region properties
        /// <summary>
        /// The module id is equal to the folder name of the module that this page is located in.
        /// ex. ~/Modules/Settings/Settings.aspx - the module id is 'Settings'
        /// </summary>
        protected virtual string ModuleId
        {
            get
            {
                string appRelativePath = this.Page.AppRelativeVirtualPath;
                string remainingRelativePath = appRelativePath.Replace("~/Modules/", "");
                int nextSlash = remainingRelativePath.IndexOf('/');
                // Throws when the path does not have a folder after "~/Modules/", since IndexOf
                // returns -1 and Substring then gets a negative length.
                return remainingRelativePath.Substring(0, nextSlash);
            }
        }

        /// <summary>
        /// MenuItemid is the file name without the .aspx extension
        /// </summary>
        protected virtual string MenuItemId
        {
            get
            {
                // By convention, the menu item id is the filename without the .aspx extension.  It's important to be consistent everywhere there is a
                // reference to the menu item id, so use this function.
                int lastSlash = this.Page.AppRelativeVirtualPath.LastIndexOf('/');
                // Only the file name is kept, e.g. "~/Modules/Settings/Settings.aspx" gives
                // "Settings". Every ".aspx" in the name is removed, not only the extension.
                return this.Page.AppRelativeVirtualPath.Substring(lastSlash + 1).Replace(".aspx", "");
            }
        }

        protected virtual string PageTitle { get { return null; } }
        #endregion

        #region Tracking
        private void TrackCurrentPageBeingViewed()
        {
            this.Session["CurrentPageBeingViewed"] = string.Format("{0}:{1}", ModuleId, MenuItemId);
        }
        #endregion

        /// <summary>
        /// Specifies the name of the theme to apply to the page during the Page initialization stage of the page life cycle.
        /// </summary>
        public override string StyleSheetTheme
        {
            get { return ThemeLocalizer.GetTheme(); }           
        }

    }
}
