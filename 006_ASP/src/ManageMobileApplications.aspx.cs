/*
 * Shows the mobile application catalog, a table of sites kept in application state and saved as
 * XML under App_Data, and handles rename, delete and edit commands on each entry. Page_Load loads
 * the catalog from its file when application state has none, then binds the repeater.
 * catalog_ItemDataBound gives each row's buttons the site id and client scripts.
 * catalog_ItemCommand finds the row by that id and calls the delete and load helpers, which act on
 * the site's IIS folder, MobileProjects.xml, the catalog file and the session's project settings.
 * One static lock guards both XML writes.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using ESRI.ArcGIS.ADF.Manager.Framework;

public class Applications_ManageMobileApplications : ManagerWebPage, System.Web.SessionState.IRequiresSessionState
{
    #region Controls
    protected HtmlHead head1;
    protected ScriptManager ManagerMobileApps;
    protected Image imageCreateMobileApp;
    protected HyperLink hyperlinkCreateMobileApp;
    protected Image imageViewMobileProjects;
    protected HyperLink hyperlinkViewMobileProjects;
    protected Label labelErrorMessage;
    protected Repeater repeaterMobileCatalog;
    protected HtmlForm formManageMobileApplications;
    #endregion

    #region Member Variables 
    /// <summary>
    /// Static, so every request in the application domain shares it; it guards both the catalog
    /// file write and the MobileProjects.xml load and save.
    /// </summary>
    private static object m_fileLock = new object();
    /// <summary>
    /// Created in Page_Init and undone in Page_UnLoad or Page_Error, so file and IIS work in this
    /// request runs under the impersonated identity.
    /// </summary>
    private WindowsVistaImpersonation vistaImpersonation = null;

    #endregion


    #region Properties
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }
    #endregion

    /// <summary>
    /// Loaded from Application["MobileSites"] on first use by each method; page instances are per
    /// request, but the table itself is shared through application state.
    /// </summary>
    private MobileSites m_mobileSites = null;
    /// <summary>
    /// Set by HydrateExistingMobileProject and also stored in Session["ApplicationSettings"]; the
    /// Update command reads it back from session to rename the project.
    /// </summary>
    private ApplicationSettings m_appSettings = null;
    private ApplicationSettings m_appSettingsOrig = null;
    
    #region Event Handlers

    protected void Page_Load(System.Object sender, EventArgs e)
    {
        try
        {
            this.hyperlinkViewMobileProjects.NavigateUrl = AGSInstanceUtil.GetMobileRoot() + "Default.aspx";

            // The default path is app-relative and is mapped to a physical path with
            // Server.MapPath before each read and write.
            if(Application["MobileSitesFilePath"] == null)
            {
                this.Application["MobileSitesFilePath"] = "~/App_Data/MobileSites.xml";
            }
            // Application["MobileSites"] is set to null after every command that runs to its end,
            // so the next load rereads the file here; a missing file leaves an empty table cached,
            // which shows the no-apps message below.
            if(Application["MobileSites"] == null)
            {
                MobileSites sites = new MobileSites();
                sites.TableName = "MobileSites";

                if(File.Exists(HttpContext.Current.Server.MapPath((string)Application["MobileSitesFilePath"])))
                {
                    sites.ReadXml(HttpContext.Current.Server.MapPath((string)Application["MobileSitesFilePath"]));
                    sites.AcceptChanges();
                }
                Application["MobileSites"] = sites;
            }
            if(m_mobileSites == null)
            {
                m_mobileSites = Application["MobileSites"] as MobileSites;
            }
            else
            {
                return;
            }

            if(m_mobileSites.Rows.Count != 0)
            {
                this.labelErrorMessage.Text = System.String.Empty;
                this.repeaterMobileCatalog.DataSource = m_mobileSites;
                if(repeaterMobileCatalog.DataSource == null)
                {
                    return;
                }
                else if(!IsPostBack)
                {
                    repeaterMobileCatalog.DataBind();
                }
            }
            else
            {
                this.labelErrorMessage.Text = Resources.MobileModuleResources.NoAppsInCatalog;
            }

			ClientScript.RegisterClientScriptBlock(GetType(), "StopAnyPopup", MobileHelper.StopPagePopup(), true);
        }
        catch (UnauthorizedAccessException)
        {
            Response.Redirect("~/InsufficientPrivileges.aspx?msgid=UnableToCreateMobileProjects");
        }
    }
    /// <summary>
    /// Impersonation starts here, before Page_Load, so catalog reads and IIS lookups in every later
    /// handler run under that identity.
    /// </summary>
    protected void Page_Init(System.Object sender, EventArgs e)
    {
        vistaImpersonation = new WindowsVistaImpersonation();
        vistaImpersonation.Impersonate();
    }
    protected void Page_UnLoad(System.Object sender, EventArgs e)
    {
        if (vistaImpersonation != null)
        {
            vistaImpersonation.UndoImpersonation();
        }
    }
    protected void Page_Error(System.Object sender, EventArgs e)
    {
        if (vistaImpersonation != null)
        {
            vistaImpersonation.UndoImpersonation();
        }
    }
    /// <summary>
    /// Runs for any button in a catalog row; the command argument is the row's SiteId, set in
    /// catalog_ItemDataBound.
    /// </summary>
    protected void catalog_ItemCommand(System.Object sender, RepeaterCommandEventArgs e)
    {
        string errorMessage = string.Empty;
        string commandArg = e.CommandArgument.ToString();
        if(string.IsNullOrEmpty(commandArg))
        {
            return;
        }
        
        if(m_mobileSites == null)
        {
            m_mobileSites = Application["MobileSites"] as MobileSites;
        }

        // Leaves deleteRow null when no SiteId matches, because it is reset at the end of every
        // non-matching pass; for argument "7" the loop breaks on the row whose SiteId is 7 and
        // keeps it.
        DataRow deleteRow = null;
        for(int dataIndex = 0; dataIndex < m_mobileSites.Rows.Count; dataIndex++)
        {
            deleteRow = m_mobileSites.Rows[dataIndex];
            if(deleteRow == null)
            {
                continue;
            }
            if(commandArg == deleteRow["SiteId"].ToString())
            {
                break;
            }
            deleteRow = null;
        }        

        switch (e.CommandName)
        {
            case "Update":
            {
                if(deleteRow != null)
                {
                    // A rename first deletes the old site with bUpdate true, which loads the
                    // project into session before its folder is removed; the project is then
                    // rebuilt below under the new name.
                    DeleteProjectEntry(true, deleteRow, out errorMessage);   
                    if(!string.IsNullOrEmpty(errorMessage))
                    {
                        this.labelErrorMessage.Text = errorMessage;
                        // Returning here skips the session and application-state clearing at the
                        // end of the method.
                        return;
                    }

                    // get rename textbox from Repeater
                    TextBox renameTextBox = e.Item.FindControl("textboxMobileAppRename") as TextBox;
                    if(renameTextBox == null)
                    {
                        errorMessage = Resources.MobileModuleResources.CatalogRenameError;
                        return;
                    }
                    // With empty rename text the old site and catalog row stay deleted and no
                    // project is rebuilt.
                    if(!string.IsNullOrEmpty(renameTextBox.Text))
                    {
                        // Filled by HydrateExistingMobileProject during the delete above; it is
                        // null if the site folder was not found, because loading happens only when
                        // the folder exists.
                        m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
                        if(m_appSettings == null)
                        {
                            this.labelErrorMessage.Text = Resources.MobileModuleResources.CatalogMissingProject;
                            return;
                        }
                        m_appSettings.Name = renameTextBox.Text;
                        // Each rename raises the version by one, for example 3 becomes 4.
                        m_appSettings.ProjectVersion = m_appSettings.ProjectVersion + 1;
                        try
                        {
                            m_appSettings.InitializeProject(false);
                        }
                        catch(ArgumentNullException argEx)
                        {
                            errorMessage = argEx.Message;
                            this.labelErrorMessage.Text = errorMessage;
                            return;
                        }
                        // DeleteProjectEntry sets the data source to null when the catalog becomes
                        // empty, so it is pointed back at the table before rebinding.
                        if (repeaterMobileCatalog.DataSource == null)
                        {
                            if(m_mobileSites == null)
                            {
                                m_mobileSites = Application["MobileSites"] as MobileSites;
                            }
                            repeaterMobileCatalog.DataSource = m_mobileSites;
                            this.labelErrorMessage.Text = string.Empty;
                        }
                        repeaterMobileCatalog.DataBind();
                    }
                }
            }
            break;

            case "Delete":
            {
                if(deleteRow != null)
                {
                    DeleteProjectEntry(false, deleteRow, out errorMessage);
                    if(!string.IsNullOrEmpty(errorMessage))
                    {
                        this.labelErrorMessage.Text = errorMessage;
                    }
                }
            }
            break;

            case "Edit":
            {
                if(deleteRow != null)
                {
                    // Each getter's error is overwritten by the next call, so only
                    // HydrateExistingMobileProject's message decides whether the redirect happens.
                    HydrateExistingMobileProject(GetProjectHost(deleteRow, out errorMessage), GetProjectName(deleteRow, out errorMessage),
                                                 GetSiteId(deleteRow, out errorMessage), out errorMessage);
                    if(!string.IsNullOrEmpty(errorMessage))
                    {
                        this.labelErrorMessage.Text = errorMessage;
                        break;
                    }
                    // Passing true ends the response, so the session clearing below does not run
                    // and the loaded project settings stay in session for the edit page.
                    Response.Redirect("~/Modules/Applications/NonSiteBuilder/Mobile/EditMobileProject.aspx", true);
                }
            }
            break;

            default:
            {
                // do nothing...
            }
            break;
        }

        // mark session for clean up...
        Session["ApplicationSettings"] = null;
        Session["ApplicationSettingsOrig"] = null;

        // make app rebuild its member site datatable and setup the catch
        Application["MobileSites"] = null;
    }
    protected void catalog_ItemDataBound(System.Object sender, RepeaterItemEventArgs e)
    {
       // Only data rows are wired; header, footer and separator items have no DataItem.
       if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
       {
            string projectVirtualDir = string.Empty;
            string errorMessage = string.Empty;

            // The host and the ":port:" string go to IIS to find the site; its error message is
            // not used, and an empty location just leaves the default icon.
            string iisLocation = ESRI.ArcGIS.ADF.IISHelper.GetIISLocation(Convert.ToString(((DataRowView)e.Item.DataItem)["Host"]),
                                                                          ":" + AppSettings.DeployPort + ":", out errorMessage);
            // Becomes 1 only when the IIS site, its physical root, the project folder and
            // preview.png all exist; otherwise the template's icon stays.
            int previewImageIndex = 0;
            if(!string.IsNullOrEmpty(iisLocation))
            {
                string rootLocation = string.Empty;
                if (ESRI.ArcGIS.ADF.IISHelper.GetPhysicalPath(iisLocation + "/Root", out rootLocation, out errorMessage))
                {
                    projectVirtualDir = rootLocation + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" +
                                        Convert.ToString(((DataRowView)e.Item.DataItem)["Name"]);
                    if(Directory.Exists(projectVirtualDir))
                    {
                        if(File.Exists(projectVirtualDir + "\\preview.png"))
                        {
                            previewImageIndex = 1;
                        }
                    }
                }
            }

            string ResourceImagePath = this.Page.ResolveUrl("~/Modules/Applications/images/");
            string siteId = Convert.ToString(((DataRowView)e.Item.DataItem)["SiteId"]);
            // Rows without a SiteId keep the template defaults, because every command below needs
            // the id as its argument.
            if(string.IsNullOrEmpty(siteId)) // siteId is needed
            {
                return;
            }

            // get map preview image
            ImageButton imagebuttonMapIcon = e.Item.FindControl("imagebuttonMapIcon") as System.Web.UI.WebControls.ImageButton;
            if(previewImageIndex != 0)
            {
                // The URL follows the same Projects/Name layout under the mobile root as the
                // physical path checked above.
                imagebuttonMapIcon.ImageUrl = AGSInstanceUtil.GetMobileRoot() + "Projects/" +
                                              Convert.ToString(((DataRowView)e.Item.DataItem)["Name"]) +
                                              "/preview.png";
            }

            // get detail row control
            var detailRow = e.Item.FindControl("DetailRow") as HtmlControl;

            // get the expand image
            Image expandImage = e.Item.FindControl("imageMobileCatalogExpand") as Image;
            // give all the information the extended required for image click
            expandImage.Attributes["onclick"] = String.Format("toggleDetail(this, '{0}', '{1}')", detailRow.ClientID, ResourceImagePath);

            // get the delete image
            ImageButton deleteImage = e.Item.FindControl("imagebuttonMobileAppDelete") as ImageButton;
            // ItemCommand matches this value against each row's SiteId.
            deleteImage.CommandArgument = siteId;
            string deleteClientId = deleteImage.ClientID;
            // Returning false from confirm cancels the postback, so the Delete command runs only
            // after the user agrees.
            deleteImage.OnClientClick = String.Format("return confirm('{0}')", Resources.MobileModuleResources.ConfirmDeleteMessage);

            // get the rename button and update button
            var renameButton = e.Item.FindControl("buttonMobileRename") as Button;
            renameButton.CommandArgument = siteId;
            string renameButtonClientId = renameButton.ClientID;
            var updateButton = e.Item.FindControl("buttonMobileUpdate") as Button;
            updateButton.CommandArgument = siteId;
            string updateButtonClientId = updateButton.ClientID;

            // get the label and textbox
            var appLabel = e.Item.FindControl("labelMobileAppName") as Label;
            string appLabelClientId = appLabel.ClientID;
            var appTextbox = e.Item.FindControl("textboxMobileAppRename") as TextBox;
            string appTextboxClientId = appTextbox.ClientID;

            // get the edit image
            ImageButton editImage = e.Item.FindControl("imagebuttonMobileAppEdit") as ImageButton;
            editImage.CommandArgument = siteId;
            // Formatting an empty string gives an empty handler, so the edit button posts back
            // straight away with the Edit command.
            editImage.OnClientClick = String.Format("", new object[0]);
            string editImageClientId = editImage.ClientID;

            // get the cancel button
            var cancelButton = e.Item.FindControl("buttonMobileCancel") as Button;
            string cancelButtonClientId = cancelButton.ClientID;

            // set up the rename button - pass all client ids
            renameButton.OnClientClick = string.Format("setEditMode('{0}','{1}','{2}','{3}','{4}','{5}','{6}'" +
                                                       ",true); return false;", appLabelClientId, appTextboxClientId, renameButtonClientId,
                                                       updateButtonClientId, cancelButtonClientId, deleteClientId, editImageClientId);

            // set up the cance button - pass all client ids
            cancelButton.OnClientClick = string.Format("setEditMode('{0}','{1}','{2}','{3}','{4}','{5}','{6}',false); return false;",
                                                       appLabelClientId, appTextboxClientId, renameButtonClientId,
                                                       updateButtonClientId, cancelButtonClientId, deleteClientId, editImageClientId);
        }
    }
    #endregion

    /// <summary>
    /// A null row gives an empty string and the missing-project message; otherwise it returns the
    /// Name column as a string. GetSiteId and GetProjectHost follow the same rule for SiteId and
    /// Host.
    /// </summary>
    private string GetProjectName(DataRow projectRow, out string errorMessage)
    {
        errorMessage = string.Empty;

        if(projectRow == null)
        {
            errorMessage = Resources.MobileModuleResources.CatalogMissingProject;
            return string.Empty;
        }
        return projectRow["Name"].ToString();
    }
    private string GetSiteId(DataRow projectRow, out string errorMessage)
    {
        errorMessage = string.Empty;

        if(projectRow == null)
        {
            errorMessage = Resources.MobileModuleResources.CatalogMissingProject;
            return string.Empty;
        }
        return projectRow["SiteId"].ToString();
    }
    private string GetProjectHost(DataRow projectRow, out string errorMessage)
    {
        errorMessage = string.Empty;

        if(projectRow == null)
        {
            errorMessage = Resources.MobileModuleResources.CatalogMissingProject;
            return string.Empty;
        }
        return projectRow["Host"].ToString();
    }

    /// <summary>
    /// With bUpdate true it is the first step of a rename; with false it is a plain delete.
    /// </summary>
    private void DeleteProjectEntry(bool bUpdate, DataRow deleteRow, out string errorMessage)
    {
        if(deleteRow == null)
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidDataRow;
            return;
        }

        if(m_mobileSites == null)
        {
            m_mobileSites = Application["MobileSites"] as MobileSites;
        }

        // The getters' errors are overwritten, so only DeleteProjectSite's message counts; an
        // error there leaves the catalog row in place.
        DeleteProjectSite(bUpdate, GetProjectHost(deleteRow, out errorMessage), GetProjectName(deleteRow, out errorMessage),
                          GetSiteId(deleteRow, out errorMessage), out errorMessage);
        if(!string.IsNullOrEmpty(errorMessage))
        {
            return;
        }

        try
        {    
            // Delete only marks the row; AcceptChanges removes it from Rows, changing the shared
            // table in application state that other requests see.
            deleteRow.Delete();
            m_mobileSites.AcceptChanges();
        }
        catch(Exception e)
        {
            errorMessage = e.Message;
            return;
        }
        if(m_mobileSites.Rows.Count != 0)
        {
            this.labelErrorMessage.Text = System.String.Empty;
            this.repeaterMobileCatalog.DataSource = m_mobileSites;
            if(repeaterMobileCatalog.DataSource == null)
            {
                errorMessage = Resources.MobileModuleResources.CatalogInvalidSessionCache;
                return;
            }
        }
        else
        {
            repeaterMobileCatalog.DataSource = null; // clears it out, nothing will appear on refresh or rebind
            this.labelErrorMessage.Text = Resources.MobileModuleResources.NoAppsInCatalog;
        }
        repeaterMobileCatalog.DataBind();

        // build the project xml
        BuildProjectXml();
    }
    /// <summary>
    /// Writes the whole catalog, including rows removed with AcceptChanges, to the mapped catalog
    /// path.
    /// </summary>
    private void BuildProjectXml()
    {
        if(m_mobileSites == null)
        {
            m_mobileSites = Application["MobileSites"] as MobileSites;
        }
        lock(m_fileLock) // we need to make sure that writing one file doesn't collide with another...
        {
            m_mobileSites.WriteXml(HttpContext.Current.Server.MapPath((string)HttpContext.Current.Application["MobileSitesFilePath"]), true);
        }
    }

    // delete all of the files and project list entries associated with web
    // site, if it exists...
    private void DeleteProjectSite(bool bUpdate, string projectHost, string projectName, string siteId, out string errorMessage)
    {
        // Returns with an empty message when the IIS site, its root or the project folder is not
        // found, so the caller still removes the catalog row.
        errorMessage = string.Empty;

        // All three empty inputs report the same invalid-host message.
        if(string.IsNullOrEmpty(projectHost))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidHost;
            return;
        }

        if(string.IsNullOrEmpty(projectName))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidHost;
            return;
        }

        if(string.IsNullOrEmpty(siteId))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidHost;
            return;
        }
        
        string iisErrorMessage = string.Empty;
        string iisLocation = ESRI.ArcGIS.ADF.IISHelper.GetIISLocation(projectHost, ":" + AppSettings.DeployPort + ":", out iisErrorMessage);
        
        if(!string.IsNullOrEmpty(iisLocation))
        {
            string rootLocation = string.Empty;
            if(ESRI.ArcGIS.ADF.IISHelper.GetPhysicalPath(iisLocation + "/Root", out rootLocation, out iisErrorMessage))
            {
                string projectVirtualDir = rootLocation + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + projectName;
                if(Directory.Exists(projectVirtualDir))
                {
                    // Loading must happen before the delete, because the project is read from this
                    // folder.
                    if(bUpdate) // when we want to update...
                    {
                        HydrateExistingMobileProject(projectHost, projectName, siteId, out errorMessage);
                        if(!string.IsNullOrEmpty(errorMessage))
                        {
                            return;
                        }
                    }
                    try
                    {
                        // Recursive, so the whole project folder and everything under it is
                        // removed.
                        Directory.Delete(projectVirtualDir, true);
                    }
                    catch(Exception e)
                    {
                        errorMessage = e.Message;
                        return;
                    }
                    // This call's message becomes the caller's result, so a missing
                    // MobileProjects.xml stops the catalog row from being removed.
                    RemoveProjectAspEntryXML(rootLocation + AGSInstanceUtil.GetMobileVirtualPath(), projectName, out errorMessage);
                }
            }
        }
    }
    private void RemoveProjectAspEntryXML(string mobilePath, string projectName, out string errorMessage)
    {
        errorMessage = string.Empty;

        if(!File.Exists(mobilePath + "/MobileProjects.xml"))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidXml;
            return;
        }

        if(string.IsNullOrEmpty(projectName))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidName;
            return;
        }
        XmlDocument projectDoc = new XmlDocument();
        // With no resolver, external DTDs and entities named in the file are not fetched while it
        // loads.
        projectDoc.XmlResolver = null;
        lock(m_fileLock)
        {
            try
            {
                projectDoc.Load(mobilePath + "/MobileProjects.xml");
            }
            catch(XmlException e)
            {
                errorMessage = e.Message;
                return;
            }

            XmlElement projectRoot = projectDoc.DocumentElement;
            // Project entries are taken from the children of the root's first child; no other
            // level is searched.
            XmlNode projectNode = projectRoot.FirstChild;
            for(int pathIndex = 0; pathIndex < projectNode.ChildNodes.Count; pathIndex++)
            {
                XmlNode testNode = projectNode.ChildNodes[pathIndex];
                if(testNode == null)
                {
                    continue;
                }

                if(testNode is System.Xml.XmlElement)
                {
                    XmlElement testElement= (XmlElement)testNode;
                    string locValue = testElement.GetAttribute("name");
                    if(projectName == locValue)
                    {
                        // found it (delete it)
                        try
                        {
                            projectNode.RemoveChild(testElement);
                        }
                        catch(ArgumentException e)
                        {
                            errorMessage = e.Message;
                            return;
                        }
                        errorMessage = string.Empty;
                        break;
                    }
                    else
                    {
                        // Set by each non-matching element before a match; a match clears it and
                        // stops the loop, so it stays set only when no element's "name" equals
                        // projectName.
                        errorMessage = Resources.MobileModuleResources.CatalogInvalidProjectList;
                    }
                }
            }

            // save the document
            try
            {
                // Saved even when nothing was removed; only XmlException is caught here.
                projectDoc.Save(mobilePath + "/MobileProjects.xml");
            }
            catch(XmlException e)
            {
                errorMessage = e.Message;
            }
        }
    }
    /// <summary>
    /// Loads the saved project into two settings objects in session, one working copy and one copy
    /// of the original, for renaming or editing.
    /// </summary>
    private void HydrateExistingMobileProject(string projectHost, string projectName, string siteId, out string errorMessage)
    {
        errorMessage = string.Empty;

        if(string.IsNullOrEmpty(projectHost))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidHost;
            return;
        }

        if(string.IsNullOrEmpty(projectName))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidHost;
            return;
        }

        // Like DeleteProjectSite, it returns with an empty message and session unchanged when the
        // IIS site, its root or the project folder is not found.
        if(string.IsNullOrEmpty(siteId))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidHost;
            return;
        }

        string iisErrorMessage = string.Empty;
        string iisLocation = ESRI.ArcGIS.ADF.IISHelper.GetIISLocation(projectHost, ":" + AppSettings.DeployPort + ":", out iisErrorMessage);
        if(!string.IsNullOrEmpty(iisLocation))
        {
            string rootLocation = string.Empty;
            if(ESRI.ArcGIS.ADF.IISHelper.GetPhysicalPath(iisLocation + "/Root", out rootLocation, out iisErrorMessage))
            {
                string projectVirtualDir = rootLocation + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + projectName;
                if(Directory.Exists(projectVirtualDir))
                {
                    // Both objects are put in session before loading, so a failed read still
                    // leaves them there, partly filled.
                    this.Session["ApplicationSettings"] = m_appSettings = new ApplicationSettings();
                    this.Session["ApplicationSettingsOrig"] = m_appSettingsOrig = new ApplicationSettings();

                    // load the project
                    m_appSettings.ReadProjectFromBinary(projectVirtualDir, projectName, false, out errorMessage);
                    if(!string.IsNullOrEmpty(errorMessage))
                    {
                        return;
                    }
                    // Same folder and name as above, with the flag passed as true for the copy
                    // kept in ApplicationSettingsOrig.
                    m_appSettingsOrig.ReadProjectFromBinary(projectVirtualDir, projectName, true, out errorMessage);
                    if(!string.IsNullOrEmpty(errorMessage))
                    {
                        return;
                    }
                }
            }
        }
    }
}
