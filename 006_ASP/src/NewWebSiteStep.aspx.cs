using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.ADF.ApplicationBuilder;
using ESRI.ArcGIS.ADF.ApplicationBuilder.UI;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;
using ESRI.ArcGIS.ADF.ApplicationBuilder.WebServerManager;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class Modules_Applications_Wizard_NewWebSiteStep : ApplicationBuilderWizardStepBase
{
    protected void ValidateWebApplication(object sender, EventArgs e)
    {
        // Assumes the sender is always a CallbackButton carrying these arguments; any other sender
        // gives a null reference.
        CallbackButton button = sender as CallbackButton;
        string hostName = button.CallbackArguments["hostName"];
        string portNum = button.CallbackArguments["portNum"];
        string virtualDir = button.CallbackArguments["virtualDir"];

        string templateLanguage = button.CallbackArguments["templateLanguage"];
        // whether the template has been loaded or not
        bool templateLoaded = Convert.ToBoolean(button.CallbackArguments["templateLoaded"]);

        // The result has the form "kind::message", or "success::path::template" on success.
        string result = IsValidWebApplication(hostName, portNum, virtualDir, templateLanguage, templateLoaded);
        // Escaped so that quotes in error text cannot break the ValidationOnReturn('...') literal.
        result = Utility.MakeStringJavascriptSafe(result);
        // The result is placed inside a single-quoted JavaScript literal, which is why it is
        // escaped above.
        button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("ValidationOnReturn('{0}')", result)));
    }

    private static string GetPhysicalDirectoryForTemplate(string templateName)
    {
        // Any exception thrown here or in the lines below reaches the caller's general catch and
        // is reported as a templateError.
        Template template = TemplateConfiguration.GetTemplateByName(templateName);
        string path = template.Location;
        // A location with no backslash is taken as a virtual path and mapped against the web root;
        // one with a backslash is taken as already physical.
        if (path.IndexOf('\\') == -1)
            path = System.Web.HttpContext.Current.Server.MapPath(path);
        // The same path is used to construct the ADFWebApplication and is returned in the success
        // string.
        return path;
    }

    /// <summary>
    /// Validates a web application. If no errors occur when the web application is created and validated, 
    /// then a string containing the physical path for the web application and the location of the
    /// template are returned.
    /// </summary>
    /// <param name="hostName">a string containing the IP address or the fully qualified hostname</param>
    /// <param name="portString">a string containing the port number on which the web server is listening</param>
    /// <param name="virtualDir">a string containing the virtual directory for the web application</param>
    /// <param name="templateName">a string containing the name of the template</param>
    /// <param name="templateLoaded">a boolean value that indicates whether the template has been loaded yet</param>
    private string IsValidWebApplication(string hostName, string portString, string virtualDir, string templateName, bool templateLoaded)
    {
        // Checks run cheapest first: port parse, then empty host and site name, before any
        // impersonation or IIS query. A port such as "abc" or "" fails here; any value in int
        // range, including negative, passes this check.
        int port;
        // check whether the port number is a valid integer
        if (!int.TryParse(portString, out port))
            return "webServerError::" + Resources.ManagerResources.InvalidPort;

        // check whether the host name is empty
        if (String.IsNullOrEmpty(hostName))
            return "appNameError::" + Resources.ManagerResources.HostRequired;

        // check whether the site name or virtual dir is empty
        if (String.IsNullOrEmpty(virtualDir))
            return "appNameError::" + Resources.ManagerResources.SiteNameRequired;

        // Only a successful ValidateSiteName fills this in, so it stays empty on every error
        // return.
        string physicalPath = String.Empty;

		// Impersonation is requested only when the host differs from this machine, compared
		// case-insensitively; a local host is queried under the process identity.
		bool impersonate = String.Compare(hostName, Environment.MachineName, true) != 0;
        WindowsVistaImpersonation hostImpersonation = new WindowsVistaImpersonation(impersonate);
        try
        {
            // The rights check, the port check and the site-name lookup all run under this
            // identity until the finally block.
            hostImpersonation.Impersonate();

            // verify that the currently logged in user can query IIS for hostName
            if (!AdminPrivilegeHelper.CanUserQueryIISServerViaActiveDirectory(hostName))
                return "webServerError::" + Resources.ManagerResources.CannotQueryIIS;

            // Check whether the web server is listening on the specified port
	        IWebServerManager serverManager = ApplicationBuilderFactory.GetWebServerManager();

            if ((serverManager.ValidateWebServerOnHost(hostName, port)))
            {
                string validateSite = String.Empty;
                // On success this also sets physicalPath through the out argument and writes the
                // site onto the current WizardState model, both while the host impersonation is
                // still active. An empty string means the name passed.
                validateSite = ValidateSiteName(hostName, port, virtualDir, out physicalPath);
                if (!String.IsNullOrEmpty(validateSite))
                    return "appNameError::" + validateSite;

            }
            else
                return "webServerError::" + Resources.ManagerResources.InvalidHost;

        }
        finally
        {
            // Runs on every exit, including the early error returns inside the try, so the
            // identity is always restored before template loading starts.
            hostImpersonation.UndoImpersonation();
        }

        // get the location of the template
        string templateLocation = String.Empty;
        
        // create the web application and also load it from disk. Set impHostActive argument to false
        // since this require that you have create permissions on the filesystem which typically we will not
        // have when using impersonation
        WindowsVistaImpersonation templateImpersonation = new WindowsVistaImpersonation();
        // Impersonate is called before the try, so if it throws, UndoImpersonation is not reached.
        templateImpersonation.Impersonate();
        // The inner try/catch turns template failures into returned error text. This outer finally
        // then undoes the template impersonation on those returns as well as on normal completion.
        try
        {
            try
            {
                templateLocation = GetPhysicalDirectoryForTemplate(templateName);
                // When the browser reports the template as already loaded, the existing
                // application model in WizardState is kept, so edits made in later steps are not
                // lost when revalidating.
                if (!templateLoaded)
                {
                    // The application is constructed from the template directory that is also
                    // returned in the success string.
                    ADFWebApplication webApplication = new ADFWebApplication(templateLocation);
                    // Clears any session state left from an earlier application before this one is
                    // loaded.
                    webApplication.ClearStateFromSession();
                    // The site is built exactly as in ValidateSiteName: same host, port, and
                    // virtual directory used for both Name and Path.
                    Site site = new Site();
                    site.Host = hostName;
                    site.Port = port;
                    // Name and Path both take the virtual directory, matching how ValidateSiteName
                    // builds its Site.
                    site.Name = site.Path = virtualDir;
                    webApplication.Website = site;

                    webApplication.LoadWebApplicationFromPhysicalPath(false);

                    webApplication.WebApplicationIdentity = SiteBuilderConfiguration.LoadIdentityFromConfig();

                    // The model must be replaced here; ValidateSiteName wrote the validated site
                    // onto the previous model before this point, and this new model gets the site
                    // assigned directly above.
                    WizardState.Current.ApplicationModel = webApplication;
                }
            }
            catch (System.Security.SecurityException)
            {
                // SecurityException must be caught before the general Exception handler, because
                // C# rejects a base-type catch placed ahead of a derived one.
                return "templateDirError::" + Resources.ManagerResources.InsufficientPrivileges;
            }
            catch (Exception exc)
            {
                // This logging runs while the template impersonation is still active.
                System.Console.WriteLine(exc.Message + "\r\n" + exc.StackTrace);

                System.Diagnostics.EventLog.WriteEntry(
                    "ArcGIS Server Manager",
                    exc.Message + "\r\n" + exc.StackTrace,
                    System.Diagnostics.EventLogEntryType.Error);

                // The exception message is appended to the text sent back to the browser; it is
                // escaped for JavaScript in ValidateWebApplication.
                return "templateError::" + "The template you chose is invalid." + "[Error:-" + exc.Message + "]";
            }
        }
        finally
        {
            // This runs whether the method returns from a catch or falls through to the success
            // return.
            templateImpersonation.UndoImpersonation();
        }
        
        // The client splits on "::"; on success the second field is the IIS physical path found by
        // ValidateSiteName and the third the template directory.
        return "success::" + physicalPath + "::" + templateLocation;
    }
    
    /// <summary>
    /// Given a host name, port and virtual directory, check whether this site is available or not.
    /// This routine checks whether the intended web site already exists.
    /// 
    /// If the website is valid, then this routine will also query IIS to get the physical directory on
    /// which the web site is created at.
    /// </summary>
    /// <param name="hostName">a string containing the IP address or the fully qualified host name</param>
    /// <param name="port">an integer containing the port on which the site is intended to be created at.</param>
    /// <param name="virtualdir">a string containing the virtual directory at which the site sits at.</param>
    /// <param name="websitePhysicalPath">
    /// an out string variable that gets back the physical directory at which the web site is contained.
    /// </param>
    private static string ValidateSiteName(string hostName, int port, string virtualdir, out string websitePhysicalPath)
    {
        // The out value must be assigned before any return, so every early failure hands back an
        // empty path.
        websitePhysicalPath = string.Empty;
        // Names with invalid characters are rejected before a Site is built or IIS is asked
        // anything.
        if(!WebsiteNameValidator.IsValidSiteName(virtualdir))
            return Resources.ManagerResources.SiteNameInvalidChars;
        
        Site site = new Site();
        site.Host = hostName;
        site.Port = port;
        site.Path = virtualdir;
        site.Name = virtualdir;

        string errorString = string.Empty;
        
        // validate that this site doesn't exist
        IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
        if (!validator.ValidateSiteName(site, out errorString))
        {
            // Only these two validator codes are mapped to localized text; any other code is
            // returned unchanged.
            switch (errorString)
            {
                // The case labels must match the validator's text exactly, since string switch
                // comparison is ordinal and case-sensitive.
                case "Virtual Dir Exists":
                    errorString = Resources.ManagerResources.VDirExists;
                    break;
                case "Physical Dir Exists":
                    errorString = Resources.ManagerResources.PhysicalDirExists;
                    break;
            }
            // Codes without a localized mapping reach the browser as the validator's own text.
            return errorString;
        }
        
        
        // since this site name is valid. Get back the physical directory on which the site is created at.
        
        errorString = string.Empty;
	    IWebServerManager serverManager = ApplicationBuilderFactory.GetWebServerManager();
        // Only reached once the name is known to be unused; any error text from this lookup is
        // passed back as the site-name error.
        websitePhysicalPath = serverManager.GetPhysicalPathForSite(site, true, out errorString);
        // If the lookup reports an error, the method returns before the site is stored on the
        // model.
        if (!string.IsNullOrEmpty(errorString))
            return errorString;
        
        // set this site as the site to use for the web application
        WizardState.Current.ApplicationModel.Website = site;
        
        return string.Empty;
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Startup script is only registered on full page loads; callbacks and async postbacks
        // would otherwise register it again.
        if (!IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            // Show the advanced options if the user has templates enumeration turned on.
            using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
            {
                impersonation.Impersonate();

                // When custom templates are allowed, this stays empty and the {2}; placeholder in
                // the script below becomes an empty statement.
                string templateEnumProperty = "";
                // When custom templates are not allowed, the templates row is hidden on the
                // client.
                if (AppSettings.AllowCustomTemplates == false)
                    templateEnumProperty = "$get('templatesRow').style.display = 'none';";

                // Both handlers are reattached on every full page load because attributes set here
                // are not kept across requests.
                btnFinish.Attributes["onclick"] = FinishButtonJavascript;
                btnCancel.Attributes["onclick"] = CancelButtonJavascript;

                //Save the description on change
                txtDescription.Attributes["onchange"] = string.Format("SaveChangesToDescription(this);");

                // The doubled semicolon and the empty placeholder both leave empty statements,
                // which JavaScript accepts. The default ports are emitted as quoted strings.
                string js = string.Format(@"g_ShowAdvancedOptionsText = '{0}';;
                                            g_HideAdvancedOptionsText = '{1}';
                                            {2};
										    g_DefaultHttpPort = '{3}';
										    g_DefaultHttpsPort = '{4}';
										    ",
                                             Resources.ManagerResources.ShowAdvancedOptions,
                                             Resources.ManagerResources.HideAdvancedOptions,
                                             templateEnumProperty,
                                             ApplicationBuilderConfiguration.ApplicationBuilderSettings.DefaultPort,
                                             ApplicationBuilderConfiguration.ApplicationBuilderSettings.DefaultSSLPort

                                             );
                // The type and key pair "initial_js" registers the script once per page, and true
                // makes ASP.NET add the script tags.
                ScriptManager.RegisterStartupScript(this,GetType(), "initial_js", js,true);
            }
        }
    }

    private void LoadAvailableTemplates()
    {
        lstAvailableTemplates.DataSource = TemplateConfiguration.GetTemplates();
        lstAvailableTemplates.DataTextField = "Name";
        lstAvailableTemplates.DataValueField = "Name";
        lstAvailableTemplates.DataBind();
        lstAvailableTemplates.Attributes["onchange"] = "OnTemplateChange();";
        // The active template is preselected by its display text, which equals the value since
        // both fields are bound to Name.
        Utility.SelectDropDownListItemByText(lstAvailableTemplates, TemplateConfiguration.GetActiveTemplateName());

        // The template cannot be changed for an existing application.
        if (WizardState.Current.WizardMode == WizardMode.Edit)
            lstAvailableTemplates.Enabled = false;
    }

    public override string WizardStepID
    {
        get { return "NewWebSiteStep"; }
    }

    public override void LoadFromModel(ADFWebApplication model)
    {
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
        {
            impersonation.Impersonate();

            // Defaulting to the machine name means IsValidWebApplication later compares equal to
            // Environment.MachineName and asks for no impersonation. Lowercasing keeps this,
            // because that comparison ignores case.
            if (String.IsNullOrEmpty(model.Website.Host))
            {
                model.Website.Host = Environment.MachineName;
            }
            // The host is lowercased so later comparisons and stored values are consistent, e.g.
            // "GISSERVER" becomes "gisserver".
            model.Website.Host = model.Website.Host.ToLower();

            // A port of 0 means unset and defaults to 80; in New mode the textbox is overwritten
            // below from the scheme settings anyway.
            if(model.Website.Port == 0)
            {
                    model.Website.Port = 80;
            }

            // Both host boxes start from the model host. In New mode the internet host may be
            // replaced by the configured default.
            txtHostName.Text = model.Website.Host;
            txtInternetHostName.Text = model.Website.Host;
            txtSiteName.Text = model.Website.Path;
            txtDescription.Text = model.Website.Description;

            if (WizardState.Current.WizardMode == WizardMode.New) // New mode > Prefill + Editable
            {
                ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration.ApplicationBuilderSettings settings = ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration.ApplicationBuilderConfiguration.ApplicationBuilderSettings;

                if (!String.IsNullOrEmpty(settings.DefaultInternetHost))
                {
                    txtInternetHostName.Text = settings.DefaultInternetHost;
                }

                txtHostName.Enabled = true;
                txtSiteName.Enabled = true;

                // A new site starts with no description, even if the model carried one.
                txtDescription.Text = String.Empty;

                int port = (settings.DefaultHttpScheme == "http://") ? settings.DefaultPort : settings.DefaultSSLPort;
                txtPortNum.Text = Convert.ToString(port);
                
                // Hiding with a display style rather than Visible = false keeps the button in the
                // rendered page.
                btnFinish.Style[HtmlTextWriterStyle.Display] = "none";//Finish is not required in New mode

                Utility.SelectDropDownListItemByValue(httpScheme, settings.DefaultHttpScheme);
            }
            else // Edit mode > Prefill + Readonly
            {
                txtHostName.Enabled = false;
                txtSiteName.Enabled = false;

                // In Edit mode this is the model port, or 80 if the model held 0.
                txtPortNum.Text = Convert.ToString(model.Website.Port);
                txtPortNum.Enabled = false;

                // In Edit mode the description and internet host are taken from the stored site
                // configuration when it is found; otherwise the values set from the model above
                // remain.
                Site site = SiteConfiguration.FindExistingSiteByID(model.Website.ID);
                // A null result leaves the description and internet host taken from the model
                // above.
                if (site != null)
                {
                    txtDescription.Text = site.Description;
                    txtInternetHostName.Text = site.InternetHost;
                }

                Utility.SelectDropDownListItemByValue(httpScheme, model.Website.HttpScheme);
            }

            try
            {
                // Templates are loaded after the mode-specific setup. LoadAvailableTemplates reads
                // WizardMode to lock the list in Edit mode.
                LoadAvailableTemplates();
            }
            catch (System.UnauthorizedAccessException e3)
            {
                // Only UnauthorizedAccessException is handled here; any other exception from
                // loading templates propagates to the caller.
                string errorString = string.Format("{0}\r\n{1}", e3.Message, e3.StackTrace);
                System.Console.WriteLine(errorString);
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", errorString, System.Diagnostics.EventLogEntryType.Error);
                // Response.Redirect ends the request by default, so the remaining setup is skipped
                // when templates cannot be read.
                Response.Redirect("~/InsufficientPrivileges.aspx?msgid=CannotCreateWebApplications");
            }
        }
    }
}
