/*
 * Runs the wizard step where a mobile application is named and described, keeping its settings in
 * session under "ApplicationSettings" so later wizard pages can read them. Page_Init starts a
 * Windows impersonation, and Page_UnLoad or Page_Error undoes it, so the IIS directory checks in
 * between run under it. On first load, VerifyMobileSite is called with a random probe name to test
 * that the IIS project folder can be resolved, redirecting to a privileges page if not. Next
 * re-verifies with the real name, stores the project path, and then either stays put when editing
 * or moves on to service selection. Cancel releases session state and returns to the management
 * page.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.Compilation;
using System.Web.Configuration;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Security.Principal;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.Server;

public partial class Modules_Applications_Wizard_Mobile_NewMobileApplicationStep : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage
{
    #region Private Members
    /// <summary>
    /// Shared with the other wizard steps through Session; this page fills in Name, Description,
    /// Host and Path.
    /// </summary>
    private ApplicationSettings m_appSettings;
    /// <summary>
    /// Assigned in Page_Init; the null checks in the unload and error handlers cover the case where
    /// it was never created.
    /// </summary>
    private WindowsVistaImpersonation vistaImpersonation = null;
    #endregion

    #region Properties
    protected new System.Web.Profile.DefaultProfile Profile
    {
      get
      {
        return (System.Web.Profile.DefaultProfile)Context.Profile;
      }
    }

    protected new ASP.global_asax ApplicationInstance
    {
      get
      {
        return (ASP.global_asax)Context.ApplicationInstance;
      }
    }
    
    // OVERRIDE PROPERTIES TO POPULATE THE ADFPAGE HEADER
    protected override string PageTitle
    {
      get
      {
        // Only an "edit" value of exactly "true" selects the edit header; any other value, or
        // none, gives the create title.
        return (Request["edit"] == "true") ? Resources.MobileModuleResources.EditMobileProjectsHeader :Resources.ManagerResources.CreateMobileAppMenuTitle;
      }
    }
    #endregion

    #region Page Event Handlers
    protected void Page_Load(Object sender, EventArgs e)
    {
      try
      {
        bool edit = false;

        if (Context.Request.QueryString.Count > 0)
        {
          // Convert.ToBoolean gives false for a missing key, but a value other than true or false
          // throws FormatException.
          bool create = Convert.ToBoolean(Context.Request.QueryString["create"]);
          
          if (create)
          {
            // Clearing the settings makes the check below create new ones, so a new wizard run
            // does not inherit an earlier project's values.
            Session["ApplicationSettings"] = null;
          }
        }

        if (Session["ApplicationSettings"] == null)
        {
          Session["ApplicationSettings"] = m_appSettings = new ApplicationSettings();
        }
        else
        {
          m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
        }

        // Host is taken from session "ArcGISServer" only while it is still empty, so a host
        // already set is kept.
        if (string.IsNullOrEmpty(m_appSettings.Host))
        {
          if (Session["ArcGISServer"] != null)
          {
            m_appSettings.Host = (string)Session["ArcGISServer"];
          }
        }

        if (!IsPostBack)
        {
          if (Context.Request.QueryString.Count > 0)
          {
            edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
            if (edit)
            {
              // In edit mode the buttons get client handlers; otherwise they are cleared so clicks
              // post back normally.
              this.buttonMobileStepConfigureNext.OnClientClick = "SwitchActiveTabPanel(1);";
              this.buttonMobileStepConfigureCancel.OnClientClick = "CancelEdits();";
            }
            else
            {
              this.buttonMobileStepConfigureNext.OnClientClick = null;
              this.buttonMobileStepConfigureCancel.OnClientClick = null;
            }
          }
          else
          {
            this.buttonMobileStepConfigureNext.OnClientClick = null;
            this.buttonMobileStepConfigureCancel.OnClientClick = null;
          }

          // The random name is only a probe; no folder is expected with that name, so the result
          // shows whether the IIS path can be resolved at all.
          string tmpSiteName = System.IO.Path.GetRandomFileName(); // for determining IIS permissions
          string status;
          // A successful VerifyMobileSite overwrites Path with the probe folder's path, so the
          // previous path is saved and restored here.
          string savedPath = m_appSettings.Path;
          bool verified = VerifyMobileSite(tmpSiteName, m_appSettings.Host, edit, out status);
          m_appSettings.Path = savedPath;
          if (!verified)
          {
            {
              // Response.Redirect(string) ends the response by throwing ThreadAbortException,
              // which the UnauthorizedAccessException handler below does not catch.
              Response.Redirect("~/InsufficientPrivileges.aspx?resource=MobileModuleResources&msgid=UnableToCreateIISDir");
            }
          }
        }
        // Runs only when the settings already hold a name: a non-empty posted textbox updates the
        // settings, and an empty one is refilled from them.
        if (! string.IsNullOrEmpty(m_appSettings.Name))
        {
          if (!string.IsNullOrEmpty(textboxNewMobileName.Text))
          {
              m_appSettings.Name = textboxNewMobileName.Text;
          }
          else
          {
              textboxNewMobileName.Text = m_appSettings.Name;
          }
        }
        if (! string.IsNullOrEmpty(m_appSettings.Description))
        {
            if (!string.IsNullOrEmpty(textboxNewMobileDesc.Text))
            {
                m_appSettings.Description = textboxNewMobileDesc.Text;
            }
            else
            {
                textboxNewMobileDesc.Text = m_appSettings.Description;
            }
        }

        // Registered on every request, postbacks included.
        ClientScript.RegisterClientScriptBlock
          (GetType(), "StopAnyPopup", MobileHelper.StopPagePopup(), true); 

        textboxNewMobileName.Focus();
      }
      catch (UnauthorizedAccessException)
      {
        Response.Redirect("~/InsufficientPrivileges.aspx?msgid=UnableToCreateMobileProjects");
      }
    }

    protected void Page_Init(object sender, EventArgs e)
    {
      // Impersonating in Init puts it in place before Page_Load and the click handlers make their
      // IIS and file-system checks.
      vistaImpersonation = new WindowsVistaImpersonation();
      vistaImpersonation.Impersonate();
    }

    protected void Page_UnLoad(object sender, EventArgs e)
    {
        if (vistaImpersonation != null)
        {
            vistaImpersonation.UndoImpersonation();
        }
    }

    protected void Page_Error(object sender, EventArgs e)
    {
        if (vistaImpersonation != null)
        {
            vistaImpersonation.UndoImpersonation();
        }
    }       
    #endregion

    protected void buttonMobileStepConfigureNext_click(object sender, EventArgs e)
    {
      // Repeats Page_Load's session lookup in case the field was not set earlier in the request.
      if (m_appSettings == null)
      {
        if (Session["ApplicationSettings"] == null)
        {
          Session["ApplicationSettings"] = m_appSettings = new ApplicationSettings();
        }
        else
        {
          m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
        }
      }
      // An empty name stops here with an error message, before any directory check.
      if (!string.IsNullOrEmpty(textboxNewMobileName.Text))
      {
        m_appSettings.Name = textboxNewMobileName.Text;
      }
      else
      {
        labelErrorMessage.Text = Resources.MobileModuleResources.CreateNewMobileAppNameErr;
        return;
      }

      bool edit = false;
      if (Context.Request.QueryString.Count > 0)
      {
        edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
      }

      // An empty description leaves the previously stored description unchanged.
      if (!string.IsNullOrEmpty(textboxNewMobileDesc.Text))
      {
        m_appSettings.Description = textboxNewMobileDesc.Text;
      }
      string status = string.Empty;
      // Verified with the real name: on create it fails if the project folder exists, while
      // editing allows an existing folder; on success Path is set.
      if (!VerifyMobileSite(m_appSettings.Name, m_appSettings.Host, edit, out status))
      {
        labelErrorMessage.Text = status;
      }
      else
      {
        labelErrorMessage.Text = string.Empty;
        if (edit)
        {
          // Editing stays on this page; the client handler set on first load drives the next step.
          return;
        }
        else
        {
          Response.Redirect("~/Modules/Applications/NonSiteBuilder/Mobile/SelectMobileServicesStep.aspx", true);
        }
      }
    }

    private bool VerifyMobileSite(string siteName, string hostName, bool editing, out string status)
    {
      // Checks run in order: site name, host, IIS location, physical path, then existing folder;
      // the first failure sets status and returns false.
      if (string.IsNullOrEmpty(siteName))
      {
        status = "Invalid or missing SiteName ...";
        return false;
      }
      if (string.IsNullOrEmpty(hostName))
      {
        status = "Invalid or missing HostName";
        return false;
      }
      // Obtain the host domain directory to spawn the site check from using the execution permissions
      // of the user account governing the web application.  The web site created by the site builder
      // must be under a domain for which the user account of the site builder has privileges.
      string webSiteindexString = "";
      // The deploy port is wrapped in colons, so port 80 is passed as ":80:" together with the
      // host name.
      webSiteindexString = IISHelper.GetIISLocation(hostName, ":" + AppSettings.DeployPort + ":", out status);
      if (string.IsNullOrEmpty(webSiteindexString))
      {
        status = "Unable to obtain the IISLocation ...";
        return false;
      }
      string pPath = "";
      // "/Root" is appended to the location string returned above to look up its physical path.
      if (!IISHelper.GetPhysicalPath(webSiteindexString + "/Root", out pPath, out status))
      {
        // Any failure replaces IISHelper's status with a message naming the current Windows
        // identity.
        status = "Error:  User &LT" + System.Security.Principal.WindowsIdentity.GetCurrent().Name + "&GT does not have access to write folders under the IIS.";
        return false;
      }
      // The path is built by plain string concatenation, so the physical path and the mobile
      // virtual path must carry their own separators.
      if (Directory.Exists(pPath + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + siteName) && !editing)
      {
        status = "The specified application already exists on the host &LT" + hostName + "&GT";
        return false;
      }
      // Path is set only on success, including during the probe call in Page_Load, which is why
      // the caller restores it there.
      m_appSettings.Path = pPath + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + siteName;
      return true;
    }

    protected void buttonMobileStepConfigureCancel_click(object sender, EventArgs e)
    {
      // Session state is released first, before either the edit or the create branch runs.
      MobileHelper.ReleaseSessionState(Page);
      bool edit = false;
      if (Context.Request.QueryString.Count > 0)
      {
        edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
        if (edit)
        {
          // Clearing the client handlers makes later clicks post back to the server.
          this.buttonMobileStepConfigureNext.OnClientClick = null;
          this.buttonMobileStepConfigureCancel.OnClientClick = null;
        }
      }
      if (edit)
      {
        System.Web.UI.ScriptManager scriptManager = System.Web.UI.ScriptManager.GetCurrent(Page);

        // During an async postback a ReloadCatalog script carrying the resolved URL is registered
        // instead of redirecting, and the update panel is refreshed so the script reaches the
        // client.
        if ((scriptManager != null) && scriptManager.IsInAsyncPostBack)
        {
          string reloadCatErrorURL = Page.ResolveClientUrl("~/Modules/Applications/NonSiteBuilder/Mobile/ManageMobileApplications.aspx");
          if (!string.IsNullOrEmpty(reloadCatErrorURL))
          {
            ScriptManager.RegisterClientScriptBlock(this.Page, Page.GetType(), "reloadCat", string.Format("ReloadCatalog('{0}');", reloadCatErrorURL), true);
            this.updateRefreshClient.Update();
          }
        }
      }
      else
      {
        // Outside edit mode a normal redirect returns to the management page and ends the
        // response.
        Response.Redirect("~/Modules/Applications/NonSiteBuilder/Mobile/ManageMobileApplications.aspx", true);
      }
    }
}
