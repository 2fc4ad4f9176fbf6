/*
 * Lists and manages the web applications ("sites") recorded by SiteConfiguration, answering client
 * callbacks with JavaScript snippets aimed at a client object named SiteManager. Page_Load runs
 * once per full page view: it binds the template drop-down and registers a startup script that
 * seeds SiteManager with messages, flags and a JSON array of site IDs and names. Each callback
 * handler reads its arguments from the CallbackButton that raised it, looks the site up by ID,
 * acts on the web server through IWebServerManager, then updates the configuration store and
 * preview images. Every step runs inside a WindowsVistaImpersonation block; the remote flag is set
 * when the site's host differs from the local machine name. Handlers that change the listing end
 * by re-rendering one page of sites through RefreshSitesList, sliced by pageSize.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Server;

public partial class Applications_ManageWebApplications : ManagerWebPage
{
    /// <summary>
    /// Sites shown per listing page; RefreshSitesList uses it both to slice the site array and to
    /// count pages, so with 23 sites there are pages 0, 1 and 2, and the last holds 3 sites.
    /// </summary>
    private const int pageSize = 10;
    
    /// <summary>
    /// Puts the permissions user control into its placeholder unless the ArcIMS manager setting is
    /// on. The placeholder is cleared first, so recreating child controls never leaves two copies.
    /// A failure while loading the control is swallowed by the empty catch, so the page still
    /// renders, only without that dialog.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        // In ArcIMS mode the control is never loaded; Page_Load also hides the edit-permissions
        // row in that mode, so no path to the dialog is offered.
        if (AppSettings.IsArcIMSWebManager) return;
            this.permissionDialogPlaceHolder.Controls.Clear();
        string virtDir = "~/Framework/UserControls/Permissions/Permissions.ascx";
        
        try
        {
                // The path is application-relative; LoadControl resolves it against the current
                // request.
                Control ctrlPermissions = Page.LoadControl(virtDir);
            if (ctrlPermissions != null)
            {
                this.permissionDialogPlaceHolder.Controls.Add(ctrlPermissions);
            }
        }
        catch {}
    }

    /// <summary>
    /// Skips everything on callbacks and partial postbacks, so the template list is bound and the
    /// SiteManager init script registered only on a full request, not again with each callback
    /// handler below.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsCallback && !(ScriptManager1.IsInAsyncPostBack))
        {
            // Take advantage of this backwards compatible code to work with our
            // new security update.
            WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation();
            // Impersonation starts before any template or site configuration is read; the finally
            // block undoes it on every path, including the redirect, which ends the response by
            // throwing.
            impersonator.Impersonate();
            
            try
            {
                // Text and value both come from the template's Name, so the selected value is the
                // same string the user sees.
                lstAvailableTemplates.DataSource = TemplateConfiguration.GetTemplates();
                lstAvailableTemplates.DataTextField = "Name";
                lstAvailableTemplates.DataValueField = "Name";
                lstAvailableTemplates.DataBind();

                // Preselects the active template by matching its name against the item texts bound
                // just above.
                Utility.SelectDropDownListItemByText(lstAvailableTemplates, TemplateConfiguration.GetActiveTemplateName());

                // Left empty outside ArcIMS mode, so placeholder {3} in the init script turns into
                // a bare ";" statement.
                string hideEditPermissionsForArcIMS = String.Empty;
                if (AppSettings.IsArcIMSWebManager)
                {
                    hideEditPermissionsForArcIMS = @"$get('editPermissionsRow').style.display = 'none';";
                }

                // Same pattern as above: empty unless custom templates are disallowed, in which
                // case it hides the language row.
                string removeLanguageChoiceIfNoCustomTemplates = String.Empty;
                if (!AppSettings.AllowCustomTemplates)
                {
                    removeLanguageChoiceIfNoCustomTemplates = @"$get('templateLanguageRow').style.display = 'none';";
                }

                // Computed once here; MigrateAllSites repeats the same "9.2" test when the client
                // later asks for migration.
                bool hasUnmigratedApps = HasUnmigratedSites();
                // Lower-cased because Boolean.ToString gives "True"/"False", while the script
                // needs the JavaScript literals true/false.
                string hasUnmigratedSitesString = hasUnmigratedApps.ToString().ToLower();

                // Placeholders {0}, {1}, {2} and {7} sit inside single quotes and become string
                // literals; {3} and {4} are whole statements; {5} is a boolean literal and {6} is
                // the JSON array. CurrentPageNumber starts at 0, matching the zero-based paging in
                // GetPagedListOfSites.
                string initScriptStr = @"
                                                    SiteManager.CurrentPageNumber = 0;
                                                    SiteManager.ConfirmDeleteMessage = '{0}';
                                                    SiteManager.RefreshingSitesListMessage = '{1}';
                                                    SiteManager.BaseURL = '{2}';
                                                    {3};
                                                    {4};
                                                    SiteManager.HasUnMigratedSites = {5};
                                                    SiteManager.Sites = {6};
                                                    SiteManager.ConfirmRestartMessage = '{7}';
                                                    ";
                string initScript = string.Format(
                        initScriptStr,
                        Resources.ManagerResources.ConfirmDeleteMsg,
                        Resources.ManagerResources.RefreshingSitesListMessage,
                        Request.ApplicationPath,
                        hideEditPermissionsForArcIMS,
                        removeLanguageChoiceIfNoCustomTemplates,
                        hasUnmigratedSitesString,
                        GetSiteMappingAsJSONObject(),
                        Resources.ManagerResources.ConfirmRestartMsg);

                // Registered with the key "SiteManagerInit" and the addScriptTags flag true, so
                // ScriptManager wraps the text in its own script element.
                ScriptManager.RegisterStartupScript(this, GetType(), "SiteManagerInit", initScript, true);
            }
            catch (System.UnauthorizedAccessException)
            {
                // Access denied while reading templates or sites sends the user to the privileges
                // page with a message id.
                Response.Redirect("~/InsufficientPrivileges.aspx?msgid=UnableToCreateWebApplications");
            }
            finally
            {
                impersonator.UndoImpersonation();
            }
        }
    }

    #region Callback Methods
    
    /// <summary>
    /// Migrates every site whose ADFVersion contains "9.2", each under its own impersonation,
    /// collecting a log in buf where ":::" marks section breaks. One failing site clears
    /// migrateSucceeded but the loop goes on to the rest. Afterwards all sites get the current ADF
    /// version recorded, and the client receives SiteManager.MigrateApps_OnReturn with the success
    /// flag, a matching message and the whole log.
    /// </summary>
    protected void MigrateAllSites(object sender, EventArgs e)
    {
        CallbackButton btnMigrateSite = sender as CallbackButton;
        StringBuilder buf = new StringBuilder();
        bool migrateSucceeded = true;

        Site[] sites = SiteConfiguration.GetSites();
        IWebServerManager mgr = ApplicationBuilderFactory.GetWebServerManager();
        foreach (Site site in sites)
        {
            // Sites with a null version or without "9.2" are skipped, the same test
            // HasUnmigratedSites uses to set the client's flag.
            if (site.ADFVersion == null || !site.ADFVersion.Contains("9.2")) continue;

            // Each site's section opens with a banner naming the site and its recorded physical
            // path.
            buf.AppendFormat("====== Updating Site {0} at {1} =====:::", site.Name, site.PhysicalPath);
            string migErrorMsg = string.Empty;

            // Case-insensitive comparison, so a host "WEB01" on a machine named "web01" counts as
            // local and gets plain impersonation.
            bool remote = (String.Compare(site.Host, Environment.MachineName, true) != 0);
            using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
            {
                impersonator.Impersonate();

                // A non-empty message from the path lookup means migration is not attempted for
                // this site; the else branch logs it and marks the run failed.
                string physPath = mgr.GetPhysicalPathForSite(site, true, out migErrorMsg);

                if (String.IsNullOrEmpty(migErrorMsg))
                {
                    try
                    {
                        // Cleared before the call so only text produced by MigrateApplication ends
                        // up appended to the log.
                        migErrorMsg = String.Empty;
                        ApplicationMigration.MigrateApplication(site, physPath, out migErrorMsg);
                        buf.Append(migErrorMsg);
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        migrateSucceeded = false;
                        buf.Append(Resources.ManagerResources.InsufficientPrivilegesToMigrate + " " + site.Name + " " + site.PhysicalPath);
                    }
                    catch (Exception ex)
                    {
                        migrateSucceeded = false;
                        // The exception text is passed through MakeStringJavascriptSafe here and
                        // the complete buffer passes through it again when the final script is
                        // built.
                        string sanitizedMessage = Utility.MakeStringJavascriptSafe(ex.Message);
                        buf.Append(sanitizedMessage);
                    }
                }
                else
                {
                    migrateSucceeded = false;
                    buf.Append(string.Format("Unable to find physical path for site {0}[{1}]", site.Name, site.ID));
                }
            }
            // The closing banner is appended whatever the outcome for this site.
            buf.Append("================================:::");
        }

        // Now that all the sites are migrated, reconfigure all
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            try
            {
                impersonator.Impersonate();
                // Runs once after the loop, whatever the per-site outcomes were, with the version
                // reported by Utility.GetADFVersion.
                SiteConfiguration.UpdateVersionForAllSites(Utility.GetADFVersion());
            }
            catch (System.UnauthorizedAccessException)
            {
                migrateSucceeded = false;
                buf.Append(Resources.ManagerResources.InsufficientPrivilegeToAccess);
            }
        }

        // The flag picks both the boolean literal and the message, e.g. one failed site yields
        // MigrateApps_OnReturn(false,'<MigrationFailed text>','<log>').
        string migrateAppStr = string.Format("SiteManager.MigrateApps_OnReturn({0},'{1}','{2}');",
            migrateSucceeded ? "true" : "false",
            migrateSucceeded ? Resources.ManagerResources.MigrationSucceeded : Resources.ManagerResources.MigrationFailed,
            Utility.MakeStringJavascriptSafe(buf.ToString()));

        // Results are attached to the button that raised the callback, which is how the script
        // reaches the client.
        btnMigrateSite.CallbackResults.Add(CallbackResult.CreateJavaScript(migrateAppStr));
    }

    /// <summary>
    /// Builds a JSON array of objects holding ID and Name by string formatting; two sites give
    /// [{"ID":"a","Name":"x"},{"ID":"b","Name":"y"}] and no sites give [].
    /// </summary>
    private string GetSiteMappingAsJSONObject()
    {
        StringBuilder result = new StringBuilder();
        result.Append("[");

        Site[] sites = SiteConfiguration.GetSites();
        // numOfSites is compared with the running count so a comma follows every item except the
        // last.
        int count = 0, numOfSites = sites.Length;
        if (sites != null)
            foreach (Site s in sites)
            {
                // Doubled braces in the format string come out as literal braces around each
                // object.
                result.AppendFormat("{{\"ID\":\"{0}\",\"Name\":\"{1}\"}}", s.ID, s.Name);
                // do not procuce an extra comma.
                // the enumerator does not give an index,
                // soo use count instead
                if (++count != numOfSites) 
                    result.Append(",");
            }

        result.Append("]");
        return result.ToString();
    }

    /// <summary>
    /// Returns the directory of the template for a given language. A location without any backslash
    /// is taken as a virtual path and mapped through Server.MapPath of the current request, so this
    /// only works while a request is being served; a location that contains a backslash is returned
    /// unchanged.
    /// </summary>
    private static string GetPhysicalDirectoryForTemplate(string templateLanguage)
    {
        // Given a language, map it to a template,
        // Get the location of the template.
        Template template = TemplateConfiguration.GetTemplate(templateLanguage);
        // The template's Location is read directly from what TemplateConfiguration returns for the
        // language.
        string locationOfTemplate = template.Location;

        // Ensure that the template points to an existing directory by:
        // 1) The template path may actually point to a virtual directory.
        if (locationOfTemplate.IndexOf('\\') == -1)
        {
            // In this case, the string is a virtual path.
            locationOfTemplate = System.Web.HttpContext.Current.Server.MapPath(locationOfTemplate);
        }

        return locationOfTemplate;
    }

    /// <summary>
    /// Slices one zero-based page from the array: start is pageNum * pageSize and the end is
    /// clipped at the array length. With 23 sites, size 10 and page 2, indices 20 to 22 are
    /// returned; a page past the end gives an empty list.
    /// </summary>
    private List<Site> GetPagedListOfSites(Site[] sites, int pageSize, int pageNum)
    {
        List<Site> pagedList = new List<Site>();

        int startingIndex = pageNum * pageSize;
        int endingIndex = startingIndex + pageSize;

        int sitesLength = sites.Length;
        for (int i = startingIndex; i < endingIndex && i < sitesLength; i++)
        {
            pagedList.Add(sites[i]);
        }

        return pagedList;
    }

    /// <summary>
    /// Asks the web site validator whether the site can be edited and returns its physical path
    /// through the out argument. On refusal, three known English status texts are swapped for
    /// localized resources; any other status passes through unchanged, and false is returned.
    /// </summary>
    private bool ValidateSiteBeforeEditing(string siteId, out string status, out string websitePhysPath)
    {
        status = string.Empty;
        websitePhysPath = string.Empty;

        // The site is looked up again by ID here, so callers pass the ID rather than the site they
        // already hold.
        Site site = SiteConfiguration.FindExistingSiteByID(siteId);
        IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
        if (!validator.CanSiteBeEdited(site, out status, out websitePhysPath))
        {
            // Matching is on exact text, so a validator message worded differently is shown as the
            // validator produced it.
            switch (status)
            {
                case "Virtual Dir has been deleted":
                    status = Resources.ManagerResources.VDirDeleted;
                    break;

                case "Unable to retrieve physical path for site":
                    status = Resources.ManagerResources.CannotEditSite;
                    break;
                case "Physical Directory has been deleted":
                    status = Resources.ManagerResources.PhysDirDeleted;
                    break;
            }
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Validates a proposed site name in two steps: characters first via WebsiteNameValidator, then
    /// a check by the web site validator against a temporary Site. Two known statuses are
    /// localized, a SecurityException maps to InsufficientPrivileges and any other exception to
    /// CannotEditSite. True is returned only when both checks pass.
    /// </summary>
    private bool ValidateSiteName(string hostName, int port, string newSiteName, out string status)
    {
        status = string.Empty;

        try
        {
            // Aggressively verify that the new site name is valid.
            // No need to try to verify if it is already taken.
            if (!WebsiteNameValidator.IsValidSiteName(newSiteName))
            {
                status = Resources.ManagerResources.SiteNameInvalidChars;
                return false;
            }

            // This Site is never stored; it only carries host, scheme, port and name into the
            // validator call.
            Site site = new Site();
            site.Host = hostName;
            // The scheme comes from the current request, not from the site being copied or
            // renamed.
            site.HttpScheme = FindHttpScheme();
            site.Port = port;
            site.Name = newSiteName;
            // Path is set equal to the name, the same convention CopySite and RenameSite follow
            // when they set Name and Path together.
            site.Path = newSiteName;
            
            IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
            if (!validator.ValidateSiteName(site, out status))
            {
                // Unlisted status texts are passed through as the validator wrote them, and false
                // is still returned.
                switch (status)
                {
                    case "Virtual Dir Exists":
                        status = Resources.ManagerResources.VDirExists;
                        break;

                    case "Physical Dir Exists":
                        status = Resources.ManagerResources.PhysicalDirExists;
                        break;
                }
                return false;
            }
        }
        catch (System.Security.SecurityException)
        {
            status = Resources.ManagerResources.InsufficientPrivileges;
            return false;
        }
        catch (Exception)
        {
            status = Resources.ManagerResources.CannotEditSite;
            return false;
        }
        
        return true;
    }

    private string FindHttpScheme()
    {
        Uri uri = Request.Url;
        string currentscheme = uri.Scheme;

        string httpScheme = "http://";
        if (currentscheme.ToLower() != "http")
        {
            httpScheme = "https://";
        }

        return httpScheme;
    }

    /// <summary>
    /// Stops at the first site whose version contains "9.2"; an empty list gives false.
    /// </summary>
    private bool HasUnmigratedSites()
    {
        bool hasUnmigratedSites = false;
        Site[] sites = SiteConfiguration.GetSites();
        foreach (Site s in sites)
        {
            // A web application that is still based on
            // the 9.2 ADF should be migrated.
            if ((s.ADFVersion != null) && (s.ADFVersion.Contains("9.2")))
            {
                hasUnmigratedSites = true;
                break;
            }
        }

        return hasUnmigratedSites;
    }

    /// <summary>
    /// Renders one page of the site listing as HTML and returns it as a callback result that
    /// replaces the inner content of SitesListingPanel. The page number is first passed through
    /// Utility.EnsureCorrectPagination, then the slice is bound to a Repeater with header and
    /// footer templates and rendered into a table with id SiteManagerItemsHolder. A
    /// SecurityException is rethrown as an ApplicationException naming Sites.xml.
    /// </summary>
    private CallbackResultCollection RefreshSitesList(int pageNumber)
    {
        CallbackResultCollection results = new CallbackResultCollection();

        try
        {
            Site[] sites = SiteConfiguration.GetSites();
            // The adjusted number replaces the requested one before slicing, so the header and
            // footer receive the same page that was sliced.
            pageNumber = Utility.EnsureCorrectPagination(sites.Length, pageSize, pageNumber);
            List<Site> sitesToDisplay = GetPagedListOfSites(sites, pageSize, pageNumber);

            // The Repeater is never added to the page's control tree; it exists only to produce
            // markup through RenderControl.
            Repeater dataList = new Repeater();

            bool areThereAnySites = sites.Length > 0;
            int numOfSites = sites.Length;
            // Integer division rounds down; the next line adds a page for any remainder, so 23
            // sites give 3 pages, 20 give 2 and 0 give 0.
            int numOfPages = numOfSites / pageSize;
            // Must round up
            numOfPages = ((numOfSites % pageSize) == 0 ? numOfPages : numOfPages + 1);

            // The item template gets the sliced list directly as well as through DataSource.
            dataList.ItemTemplate = new SiteManagerItemTemplate(sitesToDisplay);
            dataList.HeaderTemplate = new SiteManagerHeaderFooterTemplate(areThereAnySites, pageNumber, numOfPages, pageSize, numOfSites, true);
            dataList.FooterTemplate = new SiteManagerHeaderFooterTemplate(areThereAnySites, pageNumber, numOfPages, pageSize, numOfSites, false);
            dataList.DataSource = sitesToDisplay;
            dataList.DataBind();

            // It's time to render stuff to a stream.
            StringWriter t = new StringWriter();
            HtmlTextWriter test = new HtmlTextWriter(t);
            dataList.RenderControl(test);
            string str = string.Format("<table id=\"SiteManagerItemsHolder\" cellpadding=\"0\" cellspacing=\"0\" width=\"95%\">{0}</table>", t.ToString());
            t.Close();
            
            // "innercontent" tells the client to replace the panel's content with the supplied
            // table.
            results.Add(new CallbackResult(SitesListingPanel, "innercontent", str));

        }
        catch (System.Security.SecurityException)
        {
            string details = string.Format(Resources.ManagerResources.NoAccessToConfigurationFile, "Sites.xml");
            throw new ApplicationException(details);
        }

        return results;
    }
    
    /// <summary>
    /// Sends SiteManager.ShowOperationError with the site ID and message, both passed through
    /// MakeStringJavascriptSafe before being placed in single-quoted arguments.
    /// </summary>
    private CallbackResult DisplayOperationFailure(string message, string siteID)
    {
        string sanitizedMessage = Utility.MakeStringJavascriptSafe(message);
        CallbackResult result = CallbackResult.CreateJavaScript(string.Format("SiteManager.ShowOperationError('{0}','{1}');",
            Utility.MakeStringJavascriptSafe(siteID), sanitizedMessage));
        return result;
    }

    /// <summary>
    /// Same shape as DisplayOperationFailure, calling SiteManager.ShowOperationInfo instead.
    /// </summary>
    private CallbackResult DisplayOperationInfo(string message, string siteID)
    {
        string sanitizedMessage = Utility.MakeStringJavascriptSafe(message);
        CallbackResult result = CallbackResult.CreateJavaScript(string.Format("SiteManager.ShowOperationInfo('{0}','{1}');",
            Utility.MakeStringJavascriptSafe(siteID), sanitizedMessage));
        return result;
    }

    /// <summary>
    /// Copies a site in stages: find it locally, validate the new name, copy it on the web server,
    /// record the copy in the configuration, then copy its preview image. Each stage runs only if
    /// the previous one succeeded; the first failure is reported through
    /// DisplayCopyOperationFailure. Success sends CopyWebApplication_OnSuccess and the refreshed
    /// listing for the client's page. If the ID is unknown or the new name is empty, no result is
    /// added at all.
    /// </summary>
    protected void CopySite(object sender, EventArgs e)
    {
        CallbackButton btnCopySite = sender as CallbackButton;

        string siteID = btnCopySite.CallbackArguments["siteID"];
        Site siteToCopy = null;
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            // Configuration is read under local impersonation; the remote flag is only used for
            // work against the site's host.
            siteToCopy = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (siteToCopy != null)
        {
            string newName = btnCopySite.CallbackArguments["newname"];
            string hostName = siteToCopy.Host;
            int port = siteToCopy.Port;
            bool remote = (String.Compare(hostName, Environment.MachineName, true) != 0);

            if (!String.IsNullOrEmpty(newName))
            {
                string errorMessage = string.Empty;
                bool success = false;
                using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
                {
                    impersonator.Impersonate();
                    // Name validation runs under the remote-aware impersonation because the
                    // validator checks directories on the site's host.
                    success = ValidateSiteName(hostName, port, newName, out errorMessage);
                }
    
                if (success)
                {
                    Site copiedSite = new Site();
                    // The copy takes its settings from the source, while Name, Path and
                    // PhysicalPath are overwritten only after the web server copy succeeds.
                    copiedSite.CopyFromSite(siteToCopy);
    
                    string physicalPathOfCopiedSite = string.Empty;

                    IWebServerManager wmgr = ApplicationBuilderFactory.GetWebServerManager();
                    bool copySiteSuccess = false;
                    using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
                    {
                        impersonator.Impersonate();
                        // Returns the new physical path through the out argument; errorMessage
                        // carries the reason on failure.
                        copySiteSuccess = wmgr.CopySite(siteToCopy, newName, out physicalPathOfCopiedSite, out errorMessage);
                    }
                    
                    if (copySiteSuccess)
                    {
                        // Name and Path both become the new name, the same convention
                        // ValidateSiteName checked against.
                        copiedSite.Name = copiedSite.Path = newName;
                        copiedSite.PhysicalPath = physicalPathOfCopiedSite;

                        // Cleared because the stages below treat any non-empty text as a failure.
                        errorMessage = string.Empty;
                        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
                        {
                            impersonator.Impersonate();

                            // Add new item to sites.xml
                            try
                            {
                                SiteConfiguration.AddSite(copiedSite);
                            }
                            catch (System.UnauthorizedAccessException)
                            {
                                errorMessage = Resources.ManagerResources.InsufficientPrivilegeToRenameSite;
                            }
                            catch (Exception ex)
                            {
                                errorMessage = ex.Message;
                            }
    
                            // The preview image is copied only when the configuration entry was
                            // added.
                            if (String.IsNullOrEmpty(errorMessage))
                            {
                                try
                                {
                                    PreviewImageHelper.UpdatePreviewImageForCopiedSite(siteToCopy, newName);
                                }
                                catch (System.UnauthorizedAccessException)
                                {
                                    errorMessage = Resources.ManagerResources.InsufficientPrivilegeToGeneratePreviewImages;
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = ex.Message;
                                }
                            }

                            if (String.IsNullOrEmpty(errorMessage))
                            {
                                // Confirms the copy to the client with its new ID and name before
                                // the listing refresh is appended.
                                btnCopySite.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("SiteManager.CopyWebApplication_OnSuccess('{0}','{1}');",
                                                    copiedSite.ID, copiedSite.Name)));

                                // A missing pagenumber argument converts to 0; text that is not a
                                // number throws FormatException.
                                int pageNumber = Convert.ToInt32(btnCopySite.CallbackArguments["pagenumber"]);
                                btnCopySite.CallbackResults.CopyFrom(RefreshSitesList(pageNumber));
                            }
                            else
                            {
                                btnCopySite.CallbackResults.Add(DisplayCopyOperationFailure(errorMessage));
                            }
                        }
                    }
                    else
                    {
                        btnCopySite.CallbackResults.Add(DisplayCopyOperationFailure(errorMessage));
                    }
                }
                else
                {
                    btnCopySite.CallbackResults.Add(DisplayCopyOperationFailure(errorMessage));
                }
            } // end if null or empty check.
        } // end if
    } // end func

    /// <summary>
    /// Single-argument failure report used only by CopySite, calling CopyWebApplication_OnError
    /// with the message after MakeStringJavascriptSafe.
    /// </summary>
    private CallbackResult DisplayCopyOperationFailure(string errorMessage)
    {
        CallbackResult result = CallbackResult.CreateJavaScript(string.Format("SiteManager.CopyWebApplication_OnError('{0}');",
                         Utility.MakeStringJavascriptSafe(errorMessage)));
        return result;
    }

    /// <summary>
    /// Re-renders the requested page under local impersonation; an out-of-range number is handled
    /// by the pagination check inside RefreshSitesList.
    /// </summary>
    protected void SwitchPageNumber(object sender, EventArgs e)
    {
        CallbackButton btnSwitchPg = sender as CallbackButton;
        int siteDescriptionPageTurn = Convert.ToInt32(btnSwitchPg.CallbackArguments["pagenumber"]);
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            btnSwitchPg.CallbackResults.CopyFrom(RefreshSitesList(siteDescriptionPageTurn));
        }
    }

    /// <summary>
    /// Renames a site: validates the new name, renames it on the web server, which reports the new
    /// physical path, updates name and path in the configuration, then renames the preview image.
    /// On success the client gets SiteManager.UpdateSiteDetails with the ID, new name, escaped path
    /// and new URL; any stage's failure is shown with DisplayOperationFailure. Unknown IDs or an
    /// empty name produce no result.
    /// </summary>
    protected void RenameSite(object sender, EventArgs e)
    {
        CallbackButton btnRenameSite = sender as CallbackButton;
        string siteID = btnRenameSite.CallbackArguments["siteID"];

        ISite site = null;
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (site != null)
        {
            string newName = btnRenameSite.CallbackArguments["newname"];
            string hostName = site.Host; // We must hang on to the host name because RenameSite on the UrlRewriting side needs it even for loopback operations.
            int port = site.Port;
            // The old name and scheme are captured up front because siteInfo below is rebuilt from
            // plain values rather than the stored site.
            string oldSiteName = site.Name;
            string httpScheme = site.HttpScheme;

            if (!string.IsNullOrEmpty(newName))
            {
                string errorMessage = string.Empty;

                bool remote = (String.Compare(hostName, Environment.MachineName, true) != 0);
                bool success = false;
                using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
                {
                    impersonator.Impersonate();
                    success = ValidateSiteName(hostName, port, newName, out errorMessage);
                }

                if (success)
                {
                    Site siteInfo = new Site();
                    siteInfo.Host = hostName;
                    siteInfo.Port = port;
                    // The web server call receives the site under its old name; the new name is a
                    // separate argument.
                    siteInfo.Path = siteInfo.Name = oldSiteName;

                    string newPath = string.Empty;
                    IWebServerManager wmgr = ApplicationBuilderFactory.GetWebServerManager();
                    bool renameSuccess = false;
                    using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
                    {
                        impersonator.Impersonate();
                        renameSuccess = wmgr.RenameSite(siteInfo, oldSiteName, newName, out newPath, out errorMessage);
                    }
                    
                    if (renameSuccess)
                    {
                        // Modify the entry in the sites.xml to reflect the new name
                        // and new physical path
                        errorMessage = string.Empty;
                        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
                        {
                            impersonator.Impersonate();
                            try
                            {
                                // Name and path are updated in that order inside one try, so a
                                // failure in either is reported through the same message.
                                SiteConfiguration.RenameSite(siteID, newName);
                                SiteConfiguration.ChangeSitePhysicalPath(siteID, newPath);
                            }
                            catch (System.Security.SecurityException)
                            {
                                // Only a SecurityException gets the privilege message; other
                                // exceptions surface their own text.
                                errorMessage = Resources.ManagerResources.InsufficientPrivilegeToRenameSite;
                            }
                            catch (Exception ex)
                            {
                                errorMessage = ex.Message;
                            }

                            if (String.IsNullOrEmpty(errorMessage))
                            {
                                try
                                {
                                    PreviewImageHelper.UpdatePreviewImageForRenamedSite(siteInfo, newName);
                                }
                                catch (System.UnauthorizedAccessException)
                                {
                                    errorMessage = Resources.ManagerResources.InsufficientPrivilegeToGeneratePreviewImages;
                                }
                                catch (Exception ex)
                                {
                                    errorMessage = ex.Message;
                                }
                            }
                        }
                        
                        if (String.IsNullOrEmpty(errorMessage))
                        {
                            string portStr = (port != 80 ? ":" + port : string.Empty);
                            string siteURL = string.Format("{0}{1}{2}/{3}/Default.aspx", httpScheme, hostName, portStr, newName);
                            // Backslashes are doubled so the path keeps them inside the
                            // single-quoted JavaScript argument; C:\a\b becomes C:\\a\\b.
                            newPath = newPath.Replace(@"\", @"\\");
                            string script = string.Format("SiteManager.UpdateSiteDetails('{0}','{1}','{2}','{3}');",
                                    Utility.MakeStringJavascriptSafe(siteID), newName, newPath, siteURL);
                            btnRenameSite.CallbackResults.Add(new CallbackResult(null, null, "javascript", script));
                        }
                        else
                        {
                            btnRenameSite.CallbackResults.Add(DisplayOperationFailure(errorMessage, siteID));
                        }
                    }
                    else
                    {
                        // One known web server message is localized; any other is shown as
                        // returned.
                        switch (errorMessage)
                        {
                            case "Trying to nest folders":
                                errorMessage = Resources.ManagerResources.CannotNestWebApplication;
                                break;
                        }
                        btnRenameSite.CallbackResults.Add(DisplayOperationFailure(errorMessage, siteID));
                    }
                }
                else
                {
                    btnRenameSite.CallbackResults.Add(DisplayOperationFailure(errorMessage, siteID));
                }
            }
        }
    }

    /// <summary>
    /// Decides what the client shows before editing permissions. HideProgressBar is queued first,
    /// so it is sent even when the site is missing or validation fails, in which case nothing else
    /// is added. A site that is not an editable ADF version opens the incompatible-version dialog
    /// with its language; otherwise the permissions dialog opens, with 1 or 0 from
    /// AGSInstanceUtil.IsSecurityEnabled.
    /// </summary>
    protected void ValidateSiteBeforeSecuring(object sender, EventArgs args)
    {
        CallbackButton btnCheckSite = sender as CallbackButton;
        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));

        string siteID = btnCheckSite.CallbackArguments["siteID"];

        ISite site = null;
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (site != null)
        {
            string hostName = site.Host;
            int port = site.Port;
            string siteName = site.Name;
            string httpScheme = site.HttpScheme;

            string errorMessage = string.Empty;
            string websitePhysPath = string.Empty;
            bool remote = (String.Compare(hostName, Environment.MachineName, true) != 0);

            using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
            {
                impersonator.Impersonate();
                // The editability check and the version check both run under the remote-aware
                // impersonation, since they read the site's files.
                if (ValidateSiteBeforeEditing(siteID, out errorMessage, out websitePhysPath))
                {
                    // Is it okay to display the permissions?
                    IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
                    string aspxFileName = string.Empty;
                    bool editableVersionOfADF = IsEditableVersionOfADF(websitePhysPath, out aspxFileName);

                    if (!editableVersionOfADF)
                    {
                        string language = Utility.GetLanguageUsedInWebApplication(websitePhysPath, aspxFileName);
                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                                string.Format("SiteManager.ShowIncompatibleVersionDialog('{0}', '{1}');",
                                Utility.MakeStringJavascriptSafe(siteID),
                                language)));
                    }
                    else
                    {
                        bool allowWebGISOptions = AGSInstanceUtil.IsSecurityEnabled(site);

                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                                                            string.Format("showPermissionsModalDialog('{0}', '{1}', 'false', '{2}');",
                                                            site.Name, Utility.MakeStringJavascriptSafe(siteID), allowWebGISOptions ? 1 : 0)
                                                        ));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same lookup and checks as ValidateSiteBeforeSecuring, leading to one of four results:
    /// incompatible-version dialog, a warning that the page was modified outside the manager,
    /// permission to edit, or the validation failure message.
    /// </summary>
    protected void ValidateSiteBeforeEdit(object sender, EventArgs args)
    {
        CallbackButton btnCheckSite = sender as CallbackButton;
        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));

        string siteID = btnCheckSite.CallbackArguments["siteID"];

        ISite site = null;
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }

        if (site != null)
        {
            string hostName = site.Host;
            int port = site.Port;
            string siteName = site.Name;
            string httpScheme = site.HttpScheme;

            string errorMessage = string.Empty;
            string websitePhysPath = string.Empty;
            bool remote = (String.Compare(hostName, Environment.MachineName, true) != 0);

            using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
            {
                impersonator.Impersonate();
                if (ValidateSiteBeforeEditing(siteID, out errorMessage, out websitePhysPath))
                {
                    // Check for siteModified
                    IWebSiteValidator validator = ApplicationBuilderFactory.GetWebSiteValidator();
                    string aspxFileName = string.Empty;     
                    bool editableVersionOfADF = IsEditableVersionOfADF(websitePhysPath, out aspxFileName);

                    // If the aspxFileName is null, we can't be sure if we can write to it. In that case
                    // default to checking the default.aspx page.
                    if (string.IsNullOrEmpty(aspxFileName))
                    {
                        aspxFileName = "default.aspx";
                    }

                    string aspxFilePath = string.Format(@"{0}\{1}", websitePhysPath, aspxFileName);
                    if (!editableVersionOfADF)
                    {
                        string language = Utility.GetLanguageUsedInWebApplication(websitePhysPath, aspxFileName);
                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                                string.Format("SiteManager.ShowIncompatibleVersionDialog('{0}', '{1}');",
                                Utility.MakeStringJavascriptSafe(siteID),
                                language)));

                    }
                    else if (validator.HasSiteBeenModifiedExternally(aspxFilePath, string.Empty, websitePhysPath))
                    {
                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                                string.Format("SiteManager.WarnUserAboutEdit('{0}');", Utility.MakeStringJavascriptSafe(siteID))));
                    }
                    else
                    {
                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.EditModifiedWebSiteOnSuccess();"));
                    }
                }
                else
                {
                    btnCheckSite.CallbackResults.Add(DisplayOperationFailure(errorMessage, siteID));
                }
            }
        }
    }

    /// <summary>
    /// Loads the application's page from its physical path and returns its AspxFileName through the
    /// out argument. Returns false for ADF version "9.2", for an IncompatibleADFVersionException,
    /// and for any other exception, which is also written to the console and to the Windows event
    /// log; true otherwise. If loading throws before the name is read, aspxFileName stays empty,
    /// which ValidateSiteBeforeEdit replaces with default.aspx.
    /// </summary>
    private static bool IsEditableVersionOfADF(string websitePhysicalPath, out string aspxFileName)
    {
        aspxFileName = string.Empty;
        try
        {
            ADFWebApplication adfWebApp = new ADFWebApplication(websitePhysicalPath);
            adfWebApp.LoadWebPageFromPhysicalPath();
            aspxFileName = adfWebApp.AspxFileName;

            // The version is compared as an exact string, unlike the Contains test used by
            // HasUnmigratedSites.
            if (adfWebApp.ADFVersion == "9.2")
            {
                return false;
            }
        }
        catch (IncompatibleADFVersionException)
        {
            return false;
        }
        catch (Exception ex)
        {
            // It is risky to assume that a web application is completely incompatible.
            // For instance it can be just a victim of a sharing violation (when
            // SASERVER has a lock on the file, but doesn't release upon a HttpWebRequest call
            System.Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" + ex.StackTrace);
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Upgrades one site using the template chosen by language. Site and template directory are
    /// resolved under local impersonation, then the physical path and upgrade run under the
    /// remote-aware one. When security is being applied, the upgrade dialog is cleared and the
    /// permissions dialog opened; otherwise SiteManager.UpgradeOnSuccess is sent. Path lookup
    /// failures and exceptions are sent to SiteManager.UpgradeOnError.
    /// </summary>
    protected void UpgradeSite(object sender, EventArgs args)
    {
        CallbackButton btnCheckSite = sender as CallbackButton;
        string siteID = btnCheckSite.CallbackArguments["siteID"];
        string templateLanguage = btnCheckSite.CallbackArguments["templateLanguage"];

        string locationOfTemplate = string.Empty;
        // A missing argument converts to false; "true" or "True" give true and any other text
        // throws FormatException.
        bool siteSecured = Convert.ToBoolean(btnCheckSite.CallbackArguments["isApplyingSecurity"]);

        ISite site = null;
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
            // Resolved in the same local block as the site lookup, since it may call
            // Server.MapPath for a virtual template location.
            locationOfTemplate = GetPhysicalDirectoryForTemplate(templateLanguage);
        }

        if (site != null)
        {
            string errorMessage = string.Empty;
            bool remote = (String.Compare(site.Host, Environment.MachineName, true) != 0);

            using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
            {
                impersonator.Impersonate();
                IWebServerManager mgr = ApplicationBuilderFactory.GetWebServerManager();
                string physPath = mgr.GetPhysicalPathForSite(site, true, out errorMessage);

                if (String.IsNullOrEmpty(errorMessage))
                {
                    try
                    {
                        // Cleared before the call; the value UpgradeApplication returns through it
                        // is not read afterwards.
                        errorMessage = string.Empty;
                        ApplicationMigration.UpgradeApplication(site, physPath, locationOfTemplate, out errorMessage);
                        if (siteSecured)
                        {
                            bool allowWebGISOptions = AGSInstanceUtil.IsSecurityEnabled(site);
                            btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                                    string.Format("SiteManager._onUpgradeClearDialog();showPermissionsModalDialog('{0}', '{1}', 'false', '{2}');",
                                                site.Name, Utility.MakeStringJavascriptSafe(siteID), allowWebGISOptions ? 1 : 0)
                                ));
                        }
                        else
                        {
                            btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.UpgradeOnSuccess('{0}');"));
                        }
                        
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                            string.Format("SiteManager.UpgradeOnError('{0}');", Resources.ManagerResources.InsufficientPrivilegesToMigrate)));
                    }
                    catch (Exception ex)
                    {
                        string sanitizedMessage = Utility.MakeStringJavascriptSafe(ex.Message);
                        btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                            string.Format("SiteManager.UpgradeOnError('{0}');", sanitizedMessage)));
                    }
                }
                else
                {
                    btnCheckSite.CallbackResults.Add(CallbackResult.CreateJavaScript(
                            string.Format("SiteManager.UpgradeOnError('{0}');", errorMessage)));
                }
            }

        }
    }
    
    /// <summary>
    /// Deletes a site on the web server first, then removes it from the configuration, then deletes
    /// its preview image, each stage only after the previous succeeded. HideProgressBar is queued
    /// first so the client always hides it. Success re-renders the listing at the client's page
    /// number; the first failure is shown with DisplayOperationFailure.
    /// </summary>
    protected void DeleteSite(object sender, EventArgs args)
    {
        CallbackButton btnDeleteSite = sender as CallbackButton;
        btnDeleteSite.CallbackResults.Add(CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));


        string siteID = btnDeleteSite.CallbackArguments["siteID"];

        ISite site = null;
        using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
        {
            impersonator.Impersonate();
            site = SiteConfiguration.FindExistingSiteByID(siteID);
        }
        string pageNumberStr = btnDeleteSite.CallbackArguments["pageNumber"];
        // A missing or empty pageNumber becomes 0, the first page.
        int pageNumber = (!string.IsNullOrEmpty(pageNumberStr) ? Convert.ToInt32(pageNumberStr) : 0);

        if (site != null)
        {
            bool remote = (String.Compare(site.Host, Environment.MachineName, true) != 0);

            IWebServerManager wmgr = ApplicationBuilderFactory.GetWebServerManager();
            bool success = false;
            string errorMessage;
            using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
            {
                impersonator.Impersonate();
                // The out argument gives errorMessage its value for the failure branch further
                // down.
                success = wmgr.DeleteSite(site, out errorMessage);
            }
            
            if (success)
            {
                // Reset so that only failures in the configuration and preview steps below count.
                errorMessage = string.Empty;
                using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
                {
                    impersonator.Impersonate();
                    try
                    {
                        //- Remove the site from the XML
                        SiteConfiguration.DeleteSite(siteID);
                    }
                    catch (System.Security.SecurityException)
                    {
                        errorMessage = string.Format(Resources.ManagerResources.NoAccessToConfigurationFile, "Sites.xml");
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
                    
                    if (String.IsNullOrEmpty(errorMessage))
                    {
                        try
                        {
                            PreviewImageHelper.DeletePreviewImageForDeletedSite(site);
                        }
                        catch (System.Security.SecurityException)
                        {
                            errorMessage = Resources.ManagerResources.InsufficientPrivilegeToGeneratePreviewImages;
                        }
                        catch (Exception ex)
                        {
                            errorMessage = ex.Message;
                        }
                    }
                    
                    if (String.IsNullOrEmpty(errorMessage))
                    {
                        // RefreshSitesList adjusts the page number, which matters when the deleted
                        // site was the only one on the last page.
                        btnDeleteSite.CallbackResults.CopyFrom(RefreshSitesList(pageNumber));
                    }
                    else
                    {
                        btnDeleteSite.CallbackResults.Add(DisplayOperationFailure(errorMessage, siteID));
                    }
                }
            }
            else
            {
                btnDeleteSite.CallbackResults.Add(DisplayOperationFailure(errorMessage, siteID));
            }
        }

    }
    
    /// <summary>
    /// Restarts a site on its web server and reports a fixed success or failure message. The whole
    /// flow sits in a try, so any exception, including from the lookup, becomes RestartFailed with
    /// the exception text appended. The finally block adds HideProgressBar on every path, always
    /// after the info or failure result.
    /// </summary>
    protected void RestartSite(object sender, EventArgs args)
    {
        CallbackButton btnRestartSite = sender as CallbackButton;

        string siteID = btnRestartSite.CallbackArguments["siteID"];

        ISite site = null;
        try
        {
            using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation())
            {
                impersonator.Impersonate();
                site = SiteConfiguration.FindExistingSiteByID(siteID);
            }

            if (site != null)
            {
                bool remote = (String.Compare(site.Host, Environment.MachineName, true) != 0);

                IWebServerManager wmgr = ApplicationBuilderFactory.GetWebServerManager();
                bool success = false;
                using (WindowsVistaImpersonation impersonator = new WindowsVistaImpersonation(remote))
                {
                    impersonator.Impersonate();
                    string errorMessage;
                    // The message returned here stays inside the block and is not shown; the
                    // client only sees the fixed resource texts.
                    success = wmgr.RestartSite(site, out errorMessage);
                }
                
                if (success)
                {
                    btnRestartSite.CallbackResults.Add(
                        DisplayOperationInfo(Resources.ManagerResources.RestartSuccess,
                                                siteID));
                }
                else
                {
                    btnRestartSite.CallbackResults.Add(
                        DisplayOperationFailure(Resources.ManagerResources.RestartFailed, siteID));
                }
            }
        }
        catch (Exception ex)
        {
            btnRestartSite.CallbackResults.Add(
                        DisplayOperationFailure(Resources.ManagerResources.RestartFailed + ": " + ex.Message, siteID));
        }
        finally
        {
            btnRestartSite.CallbackResults.Add( CallbackResult.CreateJavaScript("SiteManager.HideProgressBar();"));
        }
        
    }
    #endregion
}
