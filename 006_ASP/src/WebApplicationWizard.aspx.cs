/*
 * Drives a web application wizard page that either creates a new ArcGIS web application from a
 * template or edits an existing site. Page_Init loads the wizard state, either from a site found
 * by the "siteID" query value or from the active template, and sends the site details and step
 * captions to the browser script. Later callbacks work on that same state: FinishWizard creates
 * the site and copies its files if needed, saves the application, registers the site and makes a
 * preview image, while CancelWizard only clears state. ClearSession runs at first load and at the
 * end of each finish or cancel, so each wizard run starts from an empty state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.ApplicationBuilder;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;

/// <summary>
/// Code-behind for the wizard page; implementing IRequiresSessionState gives its handlers the
/// Session that ClearSession and DisposeResources read and prune.
/// </summary>
public class Applications_WebApplicationWizard : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage, System.Web.SessionState.IRequiresSessionState
{
    #region Page_controls
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnFinishWizardCallbackButton;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnCancelWizardCallbackButton;
    protected System.Web.UI.WebControls.Label lblNewWebSiteHeader;
    protected AjaxControlToolkit.TabPanel NewWebSiteTabPanel;
    protected System.Web.UI.WebControls.Label lblLayersHeader;
    protected AjaxControlToolkit.TabPanel LayersTabPanel;
    protected System.Web.UI.WebControls.Label lblTasksHeader;
    protected AjaxControlToolkit.TabPanel TasksTabPanel;
    protected System.Web.UI.WebControls.Label lblMapElementsHeader;
    protected AjaxControlToolkit.TabPanel MapElementsTabPanel;
    protected System.Web.UI.WebControls.Label lblPagePropertiesHeader;
    protected AjaxControlToolkit.TabPanel PagePropertiesTabPanel;
    protected System.Web.UI.WebControls.Label lblLocalServersHeader;
    protected AjaxControlToolkit.TabPanel LocalServersTabPanel;
    protected System.Web.UI.WebControls.Label lblSummaryHeader;
    protected AjaxControlToolkit.TabPanel SummaryTabPanel;
    protected AjaxControlToolkit.TabContainer TabContainer;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    #endregion

    #region Protected_variables
    /// <summary>
    /// Typed view of the request's profile object.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile { get { return ((System.Web.Profile.DefaultProfile)Context.Profile); } }
    /// <summary>
    /// Typed view of the running application instance.
    /// </summary>
    protected ASP.global_asax ApplicationInstance { get { return ((ASP.global_asax)Context.ApplicationInstance); } }
    #endregion

    #region Page_load_event
    /// <summary>
    /// Builds the wizard state once per full page load; the callback buttons and async postbacks
    /// reuse what this stored.
    /// </summary>
    protected void Page_Init(object sender, System.EventArgs e)
    {
        // A fresh, non-postback request discards any state left from an earlier wizard run before
        // new state is loaded.
        if (!IsPostBack) { ClearSession(); }

        // Callbacks and partial postbacks must not reload the model, or the user's edits held in
        // the wizard state would be replaced.
        if (Page.IsCallback || ScriptManager1.IsInAsyncPostBack)
        {
            return;
        }
        try
        {
            #region Initialize_webpage

            // get siteID from query string
            string siteID = Request["siteID"];
            // Kept as text because it is written straight into the client script as a JavaScript
            // boolean literal.
            string editMode = "false";

            string physicalPath = string.Empty;

            // A non-empty siteID selects edit mode; without it the wizard creates a new
            // application from the template.
            if (!String.IsNullOrEmpty(siteID))  // in edit mode
            {
                editMode = "true";
                TabContainer.Visible = true;
                Site site = SiteConfiguration.FindExistingSiteByID(siteID);
                if (site == null)
                {
                    // An unknown ID stops initialization here; only UnauthorizedAccessException is
                    // caught below, so this error is not turned into a redirect.
                    throw new ApplicationException("Unable to find siteID = " + siteID + " in Sites.xml");
                }
                string sitePhysicalPath = site.PhysicalPath;

                WizardState.Current.WizardMode = WizardMode.Edit;
                // The flag is true when the site's host differs from this machine's name, compared
                // without regard to case, and it is passed to the impersonation context.
                bool localMachine = (String.Compare(site.Host, Environment.MachineName, true) == 0) ? false : true;
                using (WindowsVistaImpersonation impersonationContext = new WindowsVistaImpersonation(localMachine))
                {
                    impersonationContext.Impersonate();
                    // Loads the saved application model from the site's folder while
                    // impersonating, so the file reads run under the impersonated identity.
                    WizardState.Current.LoadFromPhysicalPath(sitePhysicalPath, site);

                    // store site info
                    physicalPath = sitePhysicalPath;
                    // The host shown to the browser prefers InternetHost and falls back to Host
                    // when InternetHost is empty.
                    string host = string.IsNullOrEmpty(site.InternetHost) ? site.Host : site.InternetHost;
                    string lastEdited;

                    // The lastEdited value returned by GetIdentity is not used here.
                    WebApplicationModel.WebApplicationIdentity = GetIdentity(site, out lastEdited);
                    WebApplicationModel.Website = site;
                    // Drops one trailing backslash, so "C:\sites\app\" is stored as
                    // "C:\sites\app".
                    if (sitePhysicalPath.EndsWith(@"\"))
                    {
                        int i = sitePhysicalPath.Length;
                        sitePhysicalPath = sitePhysicalPath.Remove(i - 1, 1);
                    }
                    WebApplicationModel.Website.PhysicalPath = sitePhysicalPath;
                    WebApplicationModel.Website.InternetHost = host;
                }

                // In edit mode the title comes from this startup script, which is why PageTitle
                // returns an empty string when siteID is present.
                string s = Resources.ManagerResources.Editing + " " + site.Name;
                // Doubled braces produce literal braces after String.Format, so only {0} is
                // replaced.
                string fmtStr = "Sys.Application.add_init(function(){{top.ManagerApplication.SetPageTitle('{0}');}});";
                string jsString = String.Format(fmtStr, Utility.MakeStringJavascriptSafe(s));
                ScriptManager.RegisterStartupScript(this, GetType(), "AppBuilderpageTitle", jsString, true);
            }
            else 
            {
                editMode = "false";
                // The tab container is hidden in create mode.
                TabContainer.Visible = false;

                WizardState.Current.WizardMode = WizardMode.Create;
                using (WindowsVistaImpersonation impersonationContext = new WindowsVistaImpersonation())
                {
                    impersonationContext.Impersonate();
                    string templatePath = TemplateConfiguration.GetActiveTemplatePath();
                    // A template path that starts with "~" is virtual and is mapped to a disk path
                    // before the model is built from it.
                    if (templatePath.StartsWith(@"~"))
                        templatePath = Server.MapPath(templatePath);
                    WizardState.Current.ApplicationModel = new ADFWebApplication(templatePath);
                    // The new model is built from the template's files, and the identity in the
                    // configuration is added after it loads.
                    WizardState.Current.ApplicationModel.LoadWebApplicationFromPhysicalPath(false);

                    WizardState.Current.ApplicationModel.WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();

                    // New sites start with the host, port, scheme and internet host from the
                    // application builder settings, and the user can change them in the browser.
                    ApplicationBuilderSettings abSettings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;
                    WebApplicationModel.Website.Host = abSettings.DefaultHost;
                    WebApplicationModel.Website.Port = abSettings.DefaultPort;
                    WebApplicationModel.Website.HttpScheme = abSettings.DefaultHttpScheme;
                    WebApplicationModel.Website.InternetHost = abSettings.DefaultInternetHost;
                }
            }
            #endregion
             
            #region Initialize_client_model

            // Client-side setup script; placeholders {0} to {11} are filled in order by the Format
            // call below, and the values in quotes become JavaScript string literals.
            string script = @"                                              
                                ApplicationBuilderWizard.IsEditMode = {0};                                                                  
                                ApplicationBuilderWizard.WebSite = {1}; 
                                ApplicationBuilderWizard.TemplateDirectoryPath = '{2}'; 
                                ApplicationBuilderWizard.BaseURL = '{3}/Modules/Applications';                                                                      
                                ApplicationBuilderWizard.NewWebApplication = '{4}';
                                ApplicationBuilderWizard.WizardStepApplicationCaption = '{5}';
                                ApplicationBuilderWizard.WizardStepLayersCaption = '{6}';
                                ApplicationBuilderWizard.WizardStepTasksCaption = '{7}';
                                ApplicationBuilderWizard.WizardStepLocalServersCaption = '{8}';
                                ApplicationBuilderWizard.WizardStepPagePropertiesCaption = '{9}';
                                ApplicationBuilderWizard.WizardStepMapElementsCaption = '{10}';
                                ApplicationBuilderWizard.WizardStepSummaryCaption = '{11}';                                                                   
                                ";
            // The backslashes in the path are doubled for the JavaScript string, so C:\a\b is
            // emitted as 'C:\\a\\b'.
            script = string.Format(script,
                            editMode,
                            WebApplicationModel.Website.GetAsJSON(),
                            physicalPath.Replace(@"\", @"\\"),
                            Request.ApplicationPath,
                            Resources.ManagerResources.NewWebApplication,
                            Resources.ManagerResources.WizardStepApplicationCaption,
                            Resources.ManagerResources.WizardStepLayersCaption,
                            Resources.ManagerResources.WizardStepTasksCaption,
                            Resources.ManagerResources.WizardStepLocalServersCaption,
                            Resources.ManagerResources.WizardStepPagePropertiesCaption,
                            Resources.ManagerResources.WizardStepMapElementsCaption,
                            Resources.ManagerResources.WizardStepSummaryCaption
                            );

            // Registered as a startup script so the client wizard object is set up when the page
            // loads.
            ClientScript.RegisterStartupScript(GetType(), "SiteDetails_init", script, true);

            #endregion
        }
        catch (UnauthorizedAccessException)
        {
            // Lack of rights on any impersonated step sends the user to the
            // insufficient-privileges page.
            Response.Redirect("~/InsufficientPrivileges.aspx?resource=ManagerResources&msgid=CannotCreateWebApplications");
        }
    }
    #endregion

    #region Modal Control Events
    /// <summary>
    /// Publishes the wizard's work: it creates the IIS site and copies content in create mode,
    /// saves the application, adds or updates the site record and makes a preview image. The result
    /// always goes back to the browser as one JavaScript call, either success or failure.
    /// </summary>
    protected void FinishWizard(object sender, System.EventArgs e)
    {
        // The button's CallbackArguments supply the site JSON ("website"), the template folder
        // ("templateDir") and the open flag ("opensite").
        CallbackButton button = sender as CallbackButton;
        // save the web application to the physical path
        ADFWebApplication WebApplicationModel = WizardState.Current.ApplicationModel;
        // get the latest Site from JavaScript since it could have been updated
        // by the user

        string siteJson = button.CallbackArguments["website"];
        // Updates the stored site from the JSON sent by the browser, so host, port, path and other
        // values edited on the client take effect.
        WebApplicationModel.Website.GetFromJSON(siteJson);
        Site site = WebApplicationModel.Website;

        string sErrors = string.Empty;
        string script = string.Empty;

        string name = site.Host;
        int port = site.Port;
        string virtualPath = site.Path;
        string physicalPath = site.PhysicalPath;

        // Makes sure the folder path ends in a backslash before it is used.
        if (!physicalPath.EndsWith("\\"))
            physicalPath += "\\";

        IApplicationBuilder appBuilder = ApplicationBuilderFactory.GetApplicationBuilder();
        IWebServerManager webServerManager = ApplicationBuilderFactory.GetWebServerManager();

        // The author is the signed-in membership user if there is one, otherwise the current
        // Windows identity name.
        MembershipUser user = Membership.GetUser();
        if (user != null)
            WebApplicationModel.Website.Author = user.UserName;
        else
            WebApplicationModel.Website.Author = WindowsIdentity.GetCurrent().Name;

        // As in Page_Init, the flag is true when the target host differs from this machine's name,
        // ignoring case.
        bool localhost = (String.Compare(name, Environment.MachineName, true) == 0) ? false : true;
        try
        {
            string SiteURL = string.Empty;
            if (!physicalPath.EndsWith("\\"))
                physicalPath += @"\";

            // Only create mode makes a new IIS site and copies files; edit mode writes into the
            // site's existing folder.
            if (WizardState.Current.WizardMode == WizardMode.Create)
            {

                site.Path = virtualPath;

                // First add the Site to the iis web sites collection using impersonation.
                using (WindowsVistaImpersonation impersonationContext = new WindowsVistaImpersonation(localhost))
                {
                    impersonationContext.Impersonate();
                    // If creation fails, the partly made site is deleted before the error is
                    // thrown; the catch block below then also calls DeleteSite in create mode.
                    bool success = webServerManager.CreateNewSite(site, out sErrors);
                    if (!success)
                    {
                        string sName;
                        webServerManager.DeleteSite(site, out sName);
                        throw new ApplicationException(sErrors);
                    }
                    // The physical path is replaced by the folder the web server manager reports
                    // for the new site, and later steps copy and save into that folder.
                    physicalPath = webServerManager.GetPhysicalPathForSite(site, true, out sErrors);
                }
                site.PhysicalPath = physicalPath;

                // Now copy the content files to the web site.
                using (WindowsVistaImpersonation impersonationContext = new WindowsVistaImpersonation(localhost))
                {
                    impersonationContext.Impersonate();
                    sErrors = string.Empty;
                    string templateDir = button.CallbackArguments["templateDir"];
                    // Copies the template's content files into the new folder; on failure the site
                    // is removed and the copy errors become the exception message.
                    bool success = appBuilder.CopyWebsiteContentFiles(physicalPath, templateDir, out sErrors);
                    if (!success)
                    {
                        string sName;
                        webServerManager.DeleteSite(site, out sName);
                        throw new ApplicationException(sErrors);
                    }
                }
            }
            else
            {
                // Edit mode saves into the folder recorded on the site.
                physicalPath = site.PhysicalPath;
            }

            // save web app to disk
            using (WindowsVistaImpersonation impersonationContext = new WindowsVistaImpersonation(localhost))
            {
                impersonationContext.Impersonate();
                // Writes the application model into the site's folder under impersonation, after
                // any new site and copied content exist.
                WizardState.Current.SaveToPhysicalPath(physicalPath);
            }

            // The web site is now created
            // now add the site information to the organization or in the case of edit, update the site information,

            using (WindowsVistaImpersonation impersonationContext = new WindowsVistaImpersonation())
            {
                impersonationContext.Impersonate();
                if (WizardState.Current.WizardMode == WizardMode.Create)
                {
                    // New sites get a GUID ID with its hyphens removed, which leaves 32
                    // hexadecimal characters.
                    site.ID = Guid.NewGuid().ToString().Replace("-", "");
                    site.ADFVersion = Utility.GetADFVersion();
                    SiteConfiguration.AddSite(site);
                }
                else
                {
                    SiteConfiguration.UpdateSiteInfo(site);
                }
            }

            // create preview image
            CreateImage(site);
            script = @"ApplicationBuilderWizard.OnSuccessfulPublish();";
            // "true" or "false" is read without regard to case, and a missing value reads as
            // false; any other text throws, and the catch block reports it as a failure.
            bool openSite = Convert.ToBoolean(button.CallbackArguments["opensite"]);
            if (openSite)
            {
                // build site url
                string defaultPath = string.Empty;
                int defaultPort = (site.HttpScheme == @"https://") ? 443 : 80;
                defaultPath = (port != defaultPort) ? string.Format(":{0}/", port) : @"/"; 

                SiteURL = String.Format(@"{0}{1}{2}{3}/default.aspx", site.HttpScheme, site.InternetHost, defaultPath, virtualPath);
                script += String.Format("window.open('{0}');", SiteURL);
            }

        }
        catch (Exception ex)
        {
            // Writing to the event log is wrapped in its own try so that a logging error does not
            // hide the publish error.
            try
            {
                string source = "ArcGIS Server Manager";
                System.Diagnostics.EventLog.WriteEntry(source, ex.Message + "\r\n" + ex.StackTrace + "\r\n" + sErrors);
            }
            catch {}

            // cleanup
            if (WizardState.Current.WizardMode == WizardMode.Create)
            {
                string sName;
                webServerManager.DeleteSite(site, out sName);
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", "Unable to delete site " + sName);
            }

            // When no error text came from the helpers, "Unknown error " is added after the
            // exception message.
            sErrors = (!string.IsNullOrEmpty(sErrors)) ? sErrors : "Unknown error ";
            string message = ex.Message + " " + sErrors;
            // The message is made safe for JavaScript before it goes inside the single-quoted
            // argument of the failure call.
            message = Utility.MakeStringJavascriptSafe(message);
            
            script =
            String.Format("ApplicationBuilderWizard.OnPublishFail('{0}');",
                            message);
        }
        finally
        {
            // Clean up resources
            ClearSession();
            
            // The finally block runs on success and failure alike, so the session is always
            // cleared and the browser always gets a script back.
            button.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
        }
    }

    /// <summary>
    /// Clears the wizard state and tells the browser that cancelling is finished; errors from the
    /// cleanup are ignored, so the reply is still sent.
    /// </summary>
    protected void CancelWizard(object sender, System.EventArgs e)
    {
        CallbackButton button = null;
        string script = @"ApplicationBuilderWizard.CancelWizard_OnReturn();";
        button = sender as CallbackButton;
        try
        {
            ClearSession();
        }
        catch { }
        if ((button == null) || String.IsNullOrEmpty(script))
            return;
        button.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Releases GIS resources held by the wizard's page model and the session. Each stage swallows
    /// its own errors, so cleanup goes on after a failure.
    /// </summary>
    private void DisposeResources()
    {
        try
        {
            if (WizardState.Current != null &&
                WizardState.Current.ApplicationModel != null &&
                WizardState.Current.ApplicationModel.WebPage != null)
            {
                // Each resource item on the model's page disposes its resource before the
                // non-pooled contexts in the session are released.
                IEnumerable<GISResourceItem> items = WizardState.Current.ApplicationModel.WebPage.GetResourceItemsEnumerator();
                if (items != null)
                {
                    foreach (GISResourceItem resourceItem in items)
                    {
                        resourceItem.DisposeResource();
                    }
                }                
            }
            GISDataSourceLocal.ReleaseNonPooledContexts(Session);
        }
        catch { }

        int count = Session.Keys.Count;
        //the Wizard makes sure the session is clean
        //because the iframe child window that does ReleaseNonPooledContexts
        //session clean up happens too late to disposeresource
        try
        {
            // The index moves on only when nothing is removed, because removing a key moves the
            // next key into the same position. For example, with keys [A, wizard key, B], A is
            // checked, then the wizard key is removed and B moves into its slot and is checked
            // next.
            for (int iposition = 0; iposition < Session.Keys.Count; )
            {
                string key = Session.Keys[iposition];
                object value = Session[iposition];
                // Disposable values are disposed but left in the session; keys whose name contains
                // "Modules/Applications/Wizard/" and whose value is not disposable are removed.
                if ( value is IDisposable )
                {
                    ((IDisposable)value).Dispose();
                    iposition++;
                }
                else if (key != null && key.IndexOf("Modules/Applications/Wizard/") > -1 )
                {
                    Session.Remove(key);
                }
                else
                    iposition++;
            }
        }
        catch { }
    }
    /// <summary>
    /// Disposes resources first, then drops the "edTaskInst" entry and the wizard state;
    /// FinishWizard, CancelWizard and the first page load all rely on this reset.
    /// </summary>
    private void ClearSession()
    {
        DisposeResources();
        Session.Remove("edTaskInst");
        WizardState.Clear();
    }

    /// <summary>
    /// Reads the model from the current wizard state on each access, so it reflects whatever model
    /// Page_Init or later code stored.
    /// </summary>
    private ADFWebApplication WebApplicationModel { get { return WizardState.Current.ApplicationModel; } }

    /// <summary>
    /// Reads the identity from the site's web configuration. An empty Identity is returned when the
    /// call throws, reports failure, or gives an empty d3Uri.
    /// </summary>
    private ESRI.ArcGIS.ADF.Identity GetIdentity(ISite site, out string status)
    {
        status = string.Empty;
        string d3Uri = string.Empty;
        string d2Uri = string.Empty;
        bool iisAnon = false;
        string anonymousUserName = string.Empty;
        
        IWebConfigManager webConfigManager = ApplicationBuilderFactory.GetWebConfigManager();
        Identity securityIdentity = new Identity();
        
        bool success = false;
        try
        {
            // Exceptions are swallowed here, so a missing or unreadable configuration gives the
            // same result as a reported failure.
            success = webConfigManager.GetIdentity(site, out iisAnon, out d3Uri, out d2Uri, out status);
        }
        catch (Exception)
        {}

        // If success is false == exception or config does not exist, 
        // so return an anonymous identity
        if (success)
        {
            // Only pass along a non empty identity
            if (!String.IsNullOrEmpty(d3Uri))
            {
                string machineDomain = null;
                // A value of the form "HOST\name" is split into machineDomain "HOST" and d3Uri
                // "name"; without a backslash, machineDomain stays null and d3Uri is used
                // unchanged.
                int indexOfSlash = d3Uri.IndexOf('\\');
                if (indexOfSlash > -1)
                {
                    machineDomain = d3Uri.Substring(0, indexOfSlash);
                    d3Uri = d3Uri.Substring(indexOfSlash + 1);
                }

                securityIdentity = new Identity( d3Uri, d2Uri, machineDomain );
            }
        }
        return securityIdentity;
    }

    #region Methods for creating web application image preview
    /// <summary>
    /// Makes the site's preview image from one map resource and the page's initial extent; any
    /// error is only written to the event log.
    /// </summary>
    private void CreateImage(ISite site)
    {
        try
        {
            List<string> fileList = new List<string>();
     
            //get the first resource on the page
            MapResourceItem mapResourceItem = null;
            Envelope mo = null;

            string resourceName = string.Empty;

            // The resource name comes from the primary map resource, or else from the overview
            // map's resource; if neither is set it stays empty.
            if (!string.IsNullOrEmpty(WizardState.Current.ApplicationModel.WebPage.PrimaryMapResource))
                resourceName = WizardState.Current.ApplicationModel.WebPage.PrimaryMapResource;
            else if (WizardState.Current.ApplicationModel.WebPage.OverviewMap != null &&
                    !string.IsNullOrEmpty(WizardState.Current.ApplicationModel.WebPage.OverviewMap.OverviewMapResource))
                resourceName = WizardState.Current.ApplicationModel.WebPage.OverviewMap.OverviewMapResource;

            // A clone of the initial extent is passed to the helper, so the model's own extent
            // object is not given to it.
            if (WizardState.Current.ApplicationModel.WebPage.MapInitialExtent != null)
                mo = (Envelope)WizardState.Current.ApplicationModel.WebPage.MapInitialExtent.Clone();

            if (WizardState.Current.ApplicationModel.WebPage.MapResourceManagers != null &&
                WizardState.Current.ApplicationModel.WebPage.MapResourceManagers.Count > 0)
            {
                MapResourceManager manager = WizardState.Current.ApplicationModel.WebPage.MapResourceManagers[0];
                try
                {
                    if (manager != null && manager.ResourceItems != null)
                    {
                        // Only the first resource manager is searched, by exact, case-sensitive
                        // name; if no item matches, its first item is used.
                        foreach (MapResourceItem rmi in manager.ResourceItems)
                        {
                            if (String.Compare(rmi.Name, resourceName) == 0)
                            {
                                mapResourceItem = rmi;
                                break;
                            }
                        }
                        //if still null
                        if (mapResourceItem == null)
                            mapResourceItem = manager.ResourceItems[0];
                    }
                    //create the image
                    if (mapResourceItem != null)
                    {
                        PreviewImageHelper.CreatePreviewImageForNewSite(mapResourceItem, site, mo);
                    }
                }
                finally
                {
                    // The manager is disposed in finally, whether or not the image was made.
                    if (manager != null)
                        manager.Dispose();
                }
            }
        }
        catch
        {
            System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", "Failed to create overview image");
        }
    }
    #endregion Methods for creating web application image preview

    #endregion

    #region Manager page members
    /// <summary>
    /// Fixed menu item ID for this page, shared with the other application management pages.
    /// </summary>
    protected override string MenuItemId
    {
        get
        {
            return "ManageWebApplications";
        }
    }

    /// <summary>
    /// The title is "new application - first step caption" in create mode and empty in edit mode,
    /// where Page_Init sets it through script.
    /// </summary>
    protected override string PageTitle
    {
        get
        {
            string retValue = string.Empty;
            NameValueCollection qs = Request.QueryString;
            string siteID = qs["siteID"];

            if (string.IsNullOrEmpty(siteID))//new
            {
                retValue = Resources.ManagerResources.NewWebApplication + " - " + Resources.ManagerResources.WizardStepApplicationCaption;
            }
            else//edit
            {
                retValue = string.Empty;
            }
            return retValue;
        }
    }
    #endregion

    /// <summary>
    /// Page method the browser script calls to check the wizard state before publishing. It returns
    /// "valid", "invalidmapresources", or "invalidtaskconfiguration:::" followed by the reason.
    /// </summary>
    [WebMethod]
    public static string IsWebApplicationInValidState( string randomNumber)
    {
        //Assert this page session variables
        //valid
        //invalidmapresources
        //invalidtaskconfiguration:::{error_reason}
        string retValue = "valid";

        string err_reason = "";

        //check if the application has at least one resource
        if (WizardState.Current.ApplicationModel.WebPage.MapResourceManagers[0].ResourceItems.Count < 1)
        {
            retValue = "invalidmapresources";
        }
        else if (!WizardState.Current.ApplicationModel.AreTaskConfigurationsValid(out err_reason))
        {
            retValue = string.Format("invalidtaskconfiguration:::{0}", err_reason);
        }
        return retValue;
    }
}  // End class --Applications_WebApplicationWizard
