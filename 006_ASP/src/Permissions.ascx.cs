/*
 * A user control that edits which principals may reach a site, which is either a service or a
 * folder (web application). Page_Load and Page_PreRender run only on full page requests: they show
 * the domain bar and publish control client IDs and onclick handlers to script. The callbacks work
 * in sequence: DoModalEventHandler fills the allowed and available role lists, UpdateView rebuilds
 * the available list from the client's allowed list, and PermissionsSavedEventHandler writes allow
 * and deny entries to PermissionStore. Each callback first copies its arguments into the m_
 * fields, then calls GetSite, which caches the site in m_site for the later helpers. Store and
 * configuration calls run inside WindowsVistaImpersonation blocks.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Web.Security;
using System.IO;
using System.Data.SqlClient;
using System.Configuration;
using Resources;

public partial class Manager_Framework_Permissions : System.Web.UI.UserControl
{
  #region Event Handlers
  protected void Page_Load(object sender, EventArgs e)
  {
    // Callbacks and async postbacks skip this, so the domain bar keeps its earlier visibility on
    // those requests.
    if (!Page.IsCallback && !System.Web.UI.ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
    {
      WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();
      try
      {
        impersonation.Impersonate();

        bool useWindowsRoles = SecurityHelper.UseWindowsRoles();
        // The machine counts as on a domain when GetDomainName returns something other than the
        // machine name itself.
        bool isMachineOnDomain = (SecurityHelper.GetDomainName(System.Environment.MachineName) != System.Environment.MachineName);
        domainBar.Visible = useWindowsRoles && isMachineOnDomain;
      }
      finally
      {
        // In finally so the impersonation is undone even when a SecurityHelper call throws.
        impersonation.UndoImpersonation();
      }

    }
  }

  protected void Page_PreRender(object sender, EventArgs e)
  {
    if (!Page.IsCallback && !System.Web.UI.ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
    {
      // set the client side ids into client side hidden variables
      string clientIDs = @"btnLaunchPermissionsModalPopupClientID = '{0}';
                                       btnLaunchWarningModalPopupClientID = '{1}';
                                       btnSavePermissionsClientID = '{2}';
                                       loadPermissionsClientID = '{3}';
                                       allowedRolesClientID = '{4}';
                                       availableRolesClientID = '{5}';
                                       securityDisabledWarningMessageClientID = '{6}';
                                       chkEnableApplicationSecurityClientID = '{7}';
                                       enableApplicationSecurityClientID = '{8}';
                                       btnAddClientID = '{9}';
                                       btnRemoveClientID = '{10}';
                                       btnUpdateViewClientID = '{11}';
                                       lblPErrorMessageClientID = '{12}';
                                       refreshingLocalizedString = '{13}';";

      // Placeholder order matters: {0} through {13} map one-to-one to the arguments below, so
      // adding a client variable means adding both a line in the template and an argument at the
      // same index.
      string clientScript = string.Format(clientIDs,
        btnLaunchPermissionsModalPopup.ClientID,
        btnLaunchWarningModalPopup.ClientID,
        btnSavePermissions.ClientID,
        loadPermissions.ClientID,
        lstAllowedRoles.ClientID,
        lstAvailableRoles.ClientID,
        SecurityDisabledMessage.ClientID,
        chkEnableApplicationSecurity.ClientID,
        EnableSecurityPanel.ClientID,
        btnAdd.ClientID,
        btnRemove.ClientID,
        btnUpdateView.ClientID,
        lblPErrorMessage.ClientID,
        Resources.ManagerResources.Refreshing);

      // ScriptManager registers a startup script only once per type and key, so repeated
      // prerenders of this control emit the variables once.
      ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", clientScript, true);

      // Remove moves items from the allowed list to the available list, and Add moves them the
      // other way. The client IDs go in without quotes, so the script gets them as identifiers,
      // not strings.
      btnRemove.Attributes["onclick"] = string.Format("copySelected({0},{1})", lstAllowedRoles.ClientID, lstAvailableRoles.ClientID);
      btnAdd.Attributes["onclick"] = string.Format("copySelected({0},{1})", lstAvailableRoles.ClientID, lstAllowedRoles.ClientID);
      chkEnableApplicationSecurity.Attributes["onClick"] = string.Format("javascript:enableApplicationSecurity();");
      // The two radio buttons switch the client view: false shows local groups and true shows
      // domain groups.
      rbLocal.Attributes["onClick"] = "javascript:switchview(false);";
      rbDomain.Attributes["onClick"] = "javascript:switchview(true);";
    }
  }

  /// <summary>
  /// Saves the allowed list for one site in this order: read arguments, resolve the site, handle
  /// turning application security off, run the descendant pre-check, set the folder baseline, allow
  /// the selected principals, deny the removed ones, and finally refresh the lock icon and message.
  /// </summary>
  protected void PermissionsSavedEventHandler(object sender, System.EventArgs e)
  {
    // The callback arguments arrive as a comma-separated list, and empty entries are dropped, so
    // "A,,B" becomes ["A","B"].
    CallbackButton invoker = sender as CallbackButton;
    try
    {
      // get the selected users in the listBox2 allowed roles and enable permissions for them
      // get all users using the select list View Role
      // to disable the ones missing in the allowed roles

      string[] allowedRoles = invoker.CallbackArguments[@"listBox2"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

      List<string> roles = new List<string>(allowedRoles);

      // Convert.ToBoolean gives false for a missing (null) argument. A value other than true or
      // false throws FormatException, which the general catch below turns into a message.
      bool updateDescendants = Convert.ToBoolean(invoker.CallbackArguments["updateDescendants"]);

      // get the site for which the update the permissions
      // initialize the state
      m_siteName = invoker.CallbackArguments["sitename"];
      m_siteID = invoker.CallbackArguments["siteid"];
      m_isService = Convert.ToBoolean(invoker.CallbackArguments["isservice"]);
      m_enableApplicationSecurity = Convert.ToBoolean(invoker.CallbackArguments["enableappsecurity"]);

      // This local has the same name as the field. GetSite stores the site in the field as well,
      // so later helpers that read Site see the same object.
      ISite m_site = null;
      using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
      {
        impersonation.Impersonate();
        m_site = GetSite(IsService, SiteName, SiteID);
      }

      // An unknown site ends the callback with no results added, so the client gets no script
      // back.
      if (m_site == null)
        return;

      // This is a case-insensitive comparison, and it is true when the site's host is another
      // machine. The flag is passed to every impersonation that touches the permission store or
      // web.config.
      bool impersonateCOM = (string.Compare(m_site.Host, System.Environment.MachineName, true) != 0);

      // A folder whose application-security checkbox is cleared has all its security settings
      // removed. With m_enableApplicationSecurity false, UpdateApplicationLockIcon then returns
      // "unlocked".
      if (!m_isService && !m_enableApplicationSecurity)
      {
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(impersonateCOM))
        {
          impersonation.Impersonate();
          //Likely user is trying to turn off application security.
          WebConfigHelper.RemoveAllSecuritySettings(m_site);
        }
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
        {
          impersonation.Impersonate();
          invoker.CallbackResults.Add(UpdateLockIcon(m_site));
          invoker.CallbackResults.Add(UpdateMessage(""));
        }
        return;
      }

      // The user is asked about descendants with other permissions before anything is written, so a
      // warning that is cancelled leaves the permissions as they were.
      if (!updateDescendants)
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(impersonateCOM))
        {
          // The check covers both the selected roles and every principal that already has
          // permission, so a principal can appear twice. For folders, Everyone, Authenticated, "*"
          // and "@" are skipped.
          impersonation.Impersonate();
          List<string> principals = new List<string>(roles);
          principals.AddRange(PermissionStore.GetPrincipalsWithPermissionOnResource(m_site, "*"));
          foreach (string principal in principals)
            if ((m_isService || (principal != ManagerResources.Everyone && principal != ManagerResources.Authenticated && principal != "*" && principal != "@"))
                && PermissionStore.CheckForDescendantsWithDifferentPermissions(principal, m_site, "*"))
            {
              invoker.CallbackResults.Add(ShowWarning());
              return;
            }
        }

      // For a folder, security settings are first copied from the security-directory web
      // application, and then "*" is denied. That deny is written before the allow loop, so the
      // principals allowed below sit on top of that baseline.
      if (!m_isService) // Folder
      {
        ISite applicationSite = null;
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
        {
          impersonation.Impersonate();
          applicationSite = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
          WebConfigHelper.CopySecuritySettings(applicationSite, m_site);
        }
        using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(impersonateCOM))
        {
          impersonation.Impersonate();
          PermissionStore.DenyPermission("*", m_site, "*");
        }
      }

      using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(impersonateCOM))
        {
          impersonation.Impersonate();
          // Add all selected users, who haven't been explicitly denied to permission list (which allows them, since default is deny)
          foreach (string principal in roles)
        {
          // The principal is used unchanged.
          string adjustedPrincipal = principal;
          // For folders, the Everyone and Authenticated labels are never allowed individually. For
          // services, every selected principal is allowed.
          if (m_isService || 
              (principal != ManagerResources.Everyone && principal != ManagerResources.Authenticated))
          {
              // Without descendant confirmation, the save stops at the first principal whose
              // descendants hold different permissions and shows the warning dialog.
              if (!updateDescendants &&  PermissionStore.CheckForDescendantsWithDifferentPermissions(adjustedPrincipal, m_site, "*"))
              {
                  invoker.CallbackResults.Add(ShowWarning());
                  return;
              }
              // Once the warning returns partway through this loop, the allows already written in
              // it stay in the store.
              PermissionStore.AllowPermission(adjustedPrincipal, m_site, "*");
          }
        }

        // Remove the principals which are not there in the list
        string[] availablePrincipals = PermissionStore.GetPrincipalsWithPermissionOnResource(m_site, "*");
        // Each principal that now holds permission but is not in the selected list is denied. The
        // match is exact and case-sensitive, because List<string>.Contains uses the default string
        // comparer.
        foreach (string principal in availablePrincipals)
        {

          string adjustedPrincipal = principal;
          // For folders, "*" and "@" are left alone, so the baseline deny on "*" written above is
          // not touched.
          if ((m_isService || 
              (principal != "*" && principal != "@")))
          {
            if (!roles.Contains(adjustedPrincipal))
            {
              // The same descendant check as in the allow loop.
              if (!updateDescendants && PermissionStore.CheckForDescendantsWithDifferentPermissions(principal, m_site, "*"))
              {
                  invoker.CallbackResults.Add(ShowWarning());
                  return;            
              }
              PermissionStore.DenyPermission(principal, m_site, "*");
            }
          }
        }

      }
      // Only reached after every write has succeeded. It refreshes the icon and clears the error
      // text with an empty message.
      using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
      {
        impersonation.Impersonate();
        invoker.CallbackResults.Add(UpdateLockIcon(m_site));
        invoker.CallbackResults.Add(UpdateMessage(""));
      }

    }
    catch (ConfigurationErrorsException)
    {
      // A configuration error is reported as an authorization problem rather than showing the
      // exception text.
      invoker.CallbackResults.Add(UpdateMessage(ManagerResources.SecurityUnAuthorized));
    }
    catch (Exception ex)
    {
      // Any other failure sends its exception message to the client through Permissions_Saved.
      invoker.CallbackResults.Add(UpdateMessage(ex.Message));
    }

  }

  /// <summary>
  /// The message is escaped before it goes inside the single-quoted script literal. An empty string
  /// clears the message on the client.
  /// </summary>
  protected CallbackResult UpdateMessage(string message)
  {

    string sanitizedMessage = Utility.MakeStringJavascriptSafe(message);
    string script = string.Format("Permissions_Saved('{0}');", sanitizedMessage);
    CallbackResult result = CallbackResult.CreateJavaScript(script);
    return result;
  }

  /// <summary>
  /// The choice follows the m_isService field, set from the callback arguments, and not the site
  /// object itself.
  /// </summary>
  protected CallbackResult UpdateLockIcon(ISite site)
  {

    string script = "";

    // handle the service names which are prefixed with a . Example : .SampleWorldCities.MapServer
    if (m_isService)
    {
      script = this.UpdateServiceLockIcon(site);
    }
    else
    {
      script = UpdateApplicationLockIcon(site);
    }

    CallbackResult result = CallbackResult.CreateJavaScript(script);
    return result;
  }

  /// <summary>
  /// Used for the services root. It reports "unlocked" whenever instance security is off, and it
  /// also reloads the services list on the client.
  /// </summary>
  private string UpdateFolderLockIcon(ISite site)
  {
    string icon = "unlocked";
    if (AGSInstanceUtil.IsSecurityEnabled())
    {
        icon = GetIcon(site);
    }

    string script = string.Format("updateFolderLockIcon('{0}');refreshServices();", icon);
    return script;
  }
  
  /// <summary>
  /// Service names have the form folder.service, for example "Maps.World". That becomes
  /// "Maps_World" and targets the row "ServiceRow_EditPermissions_Maps_World".
  /// </summary>
  private string UpdateServiceLockIcon(ISite site)
  {
    string serviceName = site.Name;

    // A name that is empty or has no dot, such as the root that GetSite builds when siteID equals
    // siteName, is handled as a folder.
    if (string.IsNullOrEmpty(serviceName) || !serviceName.Contains("."))
    {
        return UpdateFolderLockIcon(site);
    }
 
    serviceName = serviceName.Replace('.','_');

    string icon = "unlocked";
    if (AGSInstanceUtil.IsSecurityEnabled())
    {
        icon = GetIcon(site);
    }

    string script = string.Format("updateLockIcon('{0}', 'ServiceRow_EditPermissions_{1}');", icon, Utility.MakeStringJavascriptSafe(serviceName));
    return script;
  }

  /// <summary>
  /// The row is found by SiteID. When the checkbox is off, the icon is "unlocked" without reading
  /// the store.
  /// </summary>
  private string UpdateApplicationLockIcon(ISite site)
  {
    string icon = "unlocked";
    if (m_enableApplicationSecurity)
    {
        icon = GetIcon(site);
    }
    
    string script = string.Format("updateLockIcon('{0}', 'ServiceRow_EditPermissions_{1}');", icon, Utility.MakeStringJavascriptSafe(SiteID));
    return script;
  }

  private string GetIcon(ISite site)
  {
      string[] availablePrincipals = PermissionStore.GetPrincipalsWithPermissionOnResource(site, "*");
      // "locked" means at least one principal has permission on "*". "problem" means none has.
      string icon = (availablePrincipals.Length > 0) ? "locked" : "problem";
      return icon;
  }
  #region Callback Methods

  protected CallbackResult ShowWarning()
  {
    CallbackResult result = CallbackResult.CreateJavaScript("showWarningModalDialog();");
    return result;
  }

  /// <summary>
  /// Opens the dialog by loading the site's current principals. Unlike a save, it also reads the
  /// domain flag, which BindAvailableRoles needs to pick local or domain groups.
  /// </summary>
  protected void DoModalEventHandler(object sender, System.EventArgs e)
  {
    CallbackButton invoker = sender as CallbackButton;
    // get the site for which the update the permissions
    // initialize the state
    m_siteName = invoker.CallbackArguments["sitename"];
    m_siteID = invoker.CallbackArguments["siteid"];
    m_isService = Convert.ToBoolean(invoker.CallbackArguments["isservice"]);
    m_domain = Convert.ToBoolean(invoker.CallbackArguments["domain"]);


    ISite m_site = null;
    using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
    {
      impersonation.Impersonate();
      m_site = GetSite(IsService, SiteName, SiteID);
    }

    if (m_site == null)
      return;

    bool impersonateCOM = (string.Compare(m_site.Host, System.Environment.MachineName, true) != 0);

    using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation(impersonateCOM))
    {
      impersonation.Impersonate();
      // CopyFrom takes the whole collection: the allowed list HTML, the available list, the title
      // and, for folders, the security flag.
      invoker.CallbackResults.CopyFrom(BindAllowedRoles(m_site));
    }
  }

  /// <summary>
  /// Rebuilds only the available list. It does this from the allowed list sent by the client, so
  /// principals the user moved there without saving stay out of the available list.
  /// </summary>
  protected void UpdateView(object sender, System.EventArgs e)
  {
    CallbackButton invoker = sender as CallbackButton;
    // get the site for which the update the permissions
    // initialize the state
    m_siteName = invoker.CallbackArguments["sitename"];
    m_siteID = invoker.CallbackArguments["siteid"];
    m_isService = Convert.ToBoolean(invoker.CallbackArguments["isservice"]);
    m_domain = Convert.ToBoolean(invoker.CallbackArguments["domain"]);

    // get the selected users in the listBox2 allowed roles and enable permissions for them
    // get all users using the select list View Role
    string[] allowedRoles = invoker.CallbackArguments[@"listBox2"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

    WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();
    try
    {
      impersonation.Impersonate();
      // Each string becomes an item whose text and value are both that string. This is the form
      // BindAvailableRoles compares against.
      HtmlSelect allowedRolesControl = new HtmlSelect();
      allowedRolesControl.DataSource = allowedRoles;
      allowedRolesControl.DataBind();

      CallbackResultCollection results = new CallbackResultCollection();
      results.Add(BindAvailableRoles(allowedRolesControl));
      
      results.Add(CallbackResult.CreateJavaScript(@"document.body.style.cursor = '';"));
      invoker.CallbackResults.CopyFrom(results);
    }
    finally
    {
      // Undone in finally, so a failing role lookup does not leave the request impersonating.
      impersonation.UndoImpersonation();
    }
  }

  /// <summary>
  /// Binds the allowed roles for the specified site
  /// </summary>
  /// <param name="site">The admin site instance</param>
  protected CallbackResultCollection BindAllowedRoles(ISite site)
  {
    // A null site returns a null collection and no list is rendered.
    if (site == null)
      return null;

    HtmlSelect allow = new HtmlSelect();
    allow.Size = 20;
    allow.Attributes["style"] = "width: 280px;";
    allow.Multiple = true;
    // The rendered select takes the client ID of the page's list, so the script variables
    // published in Page_PreRender still find it after the panel content is replaced.
    allow.ID = lstAllowedRoles.ClientID;

    // Any exception while reading the store is swallowed, so the dialog still renders, with an
    // empty allowed list.
    try
    {
      string name = "";
      string[] availablePrincipals = PermissionStore.GetPrincipalsWithPermissionOnResource(site, "*");
      if (availablePrincipals != null)
      {
        foreach (string principal in availablePrincipals)
        {
          // Everything up to the first backslash is dropped for display, so "DOMAIN\\Users" shows
          // as "Users". Without a backslash, IndexOf returns -1, the start index is 0, and the
          // whole name is kept. The item value keeps the full principal.
          name = principal.Substring(principal.IndexOf("\\") + 1);
          ListItem item = new ListItem(name, principal);

          // For services, the pseudo principals "?", "*" and "@" get localized labels while their
          // values stay the raw symbols. Folders leave them out entirely.
          if (m_isService)
          {
            if (item.Text == "?")
            {
              item.Text = ManagerResources.Anonymous;
            }
            else if (item.Text == "*")
            {
              item.Text = ManagerResources.Everyone;
            }
            else if (item.Text == "@")
            {
              item.Text = ManagerResources.Authenticated;
            }
          }
          // This is a folder so skip the *, @ and ? pseudo principals.
          else if (item.Text == "@" || item.Text == "*" || item.Text == "?")
          {
            continue;
          }

          allow.Items.Add(item);
        }
      }
    }
    catch { }

    //convert the control into string presentation to be returned back as call back result
    StringWriter stringWriter = new StringWriter();
    HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
    // The control is rendered to an HTML string because a callback can only replace the panel's
    // innercontent with markup.
    allow.RenderControl(htmlWriter);
    string htmlAllowedList = stringWriter.ToString();
    stringWriter.Close();

    CallbackResultCollection callbackResult = new CallbackResultCollection();
    callbackResult.Add(new CallbackResult(AllowedRolesPanel, "innercontent", htmlAllowedList));
    //Now add the available roles
    //add the available roles
    callbackResult.Add(BindAvailableRoles(allow));
    callbackResult.Add(BindDialogTitle());

    // Only folders get the enable-security flag, which drives the application-security checkbox.
    if (!m_isService)
    {
      callbackResult.Add(BindEnableSecurity());
    }

    return callbackResult;
  }

  protected CallbackResult BindAvailableRoles(HtmlSelect allowedRoles)
  {
    HtmlSelect avail = new HtmlSelect();
    avail.Size = 20;
    avail.Attributes["style"] = "width: 280px;";
    avail.Multiple = true;
    avail.ID = lstAvailableRoles.ClientID;

    string machineName = System.Environment.MachineName;
    string domainNameBeforeApplyingProvider = SecurityHelper.GetDomainName(machineName);

    // In domain view, an item's value keeps the full "DOMAIN\\group" while its text is the short
    // name. Otherwise both are the short name.
    bool showingDomainGroups = (SecurityHelper.UseWindowsRoles() && m_domain);

    string[] groups = null;
    try
    {
      groups = GetAllRoles();
    }
    catch (SqlException)
    {
      // A SQL failure while loading roles replaces the list with an error message result.
      return UpdateMessage(ManagerResources.SqlConnectError); 
    }

    // Null means InitProvider failed, so the provider-failure message is returned instead of a
    // list.
    if (groups == null)
      return UpdateMessage(ManagerResources.ProviderInitFailedMsg);

    string name = "";
    foreach (string group in groups)
    {
      name = group.Substring(group.IndexOf("\\") + 1);
      ListItem item = new ListItem(name, showingDomainGroups ? group : name);
      if (m_isService)
      {
        if (item.Text == "?")
        {
          item.Text = ManagerResources.Anonymous;
        }
        else if (item.Text == "*")
        {
          item.Text = ManagerResources.Everyone;
        }
        else if (item.Text == "@")
        {
          item.Text = ManagerResources.Authenticated;
        }
      }
      // This is a folder so skip the pseudo principals.
      else if (item.Text == "@" || item.Text == "*" || item.Text == "?")
      {
        continue;
      }
      // only add the items which are not present in allow roles
      if (!allowedRoles.Items.Contains(item))
      {
        avail.Items.Add(item);
      }
    }

    //convert the control into string presentation to be returned back as call back result
    StringWriter stringWriter = new StringWriter();
    HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
    avail.RenderControl(htmlWriter);
    string htmlAvailableList = stringWriter.ToString();
    stringWriter.Close();

    return new CallbackResult(AvailableRolesPanel, "innercontent", htmlAvailableList);

  }

  private CallbackResult BindDialogTitle()
  {
    Label dialogTitle = new Label();
    dialogTitle.Font.Bold = true;
    // The site name is HTML-encoded because Label renders its Text without encoding.
    dialogTitle.Text = ManagerResources.Permissions + ": " + HttpUtility.HtmlEncode(SiteName);

    StringWriter titleWriter = new StringWriter();
    HtmlTextWriter htmlWriter = new HtmlTextWriter(titleWriter);
    dialogTitle.RenderControl(htmlWriter);
    string htmlDialogTitle = titleWriter.ToString();
    titleWriter.Close();

    return new CallbackResult(DialogTitlePanel, "innercontent", htmlDialogTitle);
  }

  private CallbackResult BindEnableSecurity()
  {
    string setSecurityEnabled = "SetSecurityEnabled('{0}');";

    // This reads the cached site from the Site property, which is set by the GetSite call earlier
    // in the same callback. It sends 1 or 0.
    string setSecurityValue = string.Format(setSecurityEnabled, AGSInstanceUtil.IsSecurityEnabled(Site) ? 1 : 0);
    return CallbackResult.CreateJavaScript(setSecurityValue);
}

  #endregion

  #endregion

  #region Private Methods

  // Creates the role provider for the security directory
  protected bool InitProvider()
  {
    // Builds a RoleHelper over the security directory's physical and virtual paths. On failure it
    // returns false and shows the reason in the message row.
    bool retVal = true;

    try
    {
      string m_rolePhysicalPath = AGSInstanceUtil.GetSecurityPhysicalPath();
      string m_roleVirtualPath = AGSInstanceUtil.GetSecurityVirtualPath();
      m_roleProvider = new RoleHelper(m_rolePhysicalPath, m_roleVirtualPath);
    }
    catch (Exception ex)
    {
      retVal = false;
      this.SetResultMessage(ManagerResources.ProviderInitFailedMsg + " " + ex.Message);
    }

    return retVal;
  }

  // Gets the list of roles
  private string[] GetAllRoles()
  {
    // With Windows roles, groups come from the local machine or, in domain view, from the domain
    // name GetDomainName returns. Otherwise the role provider is used.
    if (SecurityHelper.UseWindowsRoles())
    {
      string machineName = System.Environment.MachineName;
      if (m_domain)
        machineName = SecurityHelper.GetDomainName(System.Environment.MachineName);
      return SecurityHelper.GetGroups(machineName);
    }

    // The provider is created lazily, at most once per control instance.
    if (m_roleProvider == null)
    {
      bool OK = this.InitProvider();
      if (!OK) return null;
    }

    return m_roleProvider.GetAllRoles();
  }

  // Shows the user a result message
  private void SetResultMessage(string resultMsg)
  {
    // A null or empty message hides the row.
    MessageRow.Visible = !string.IsNullOrEmpty(resultMsg);
    lblPErrorMessage.Text = resultMsg;
  }

  /// <summary>
  /// Returns the cached site if one is already set. For services, the name is built from the
  /// arguments: an empty siteID gives "", siteID equal to siteName gives that ID, and otherwise
  /// siteName "Maps" with siteID "World" gives "Maps.World".
  /// </summary>
  private ISite GetSite(bool isService, string siteName, string siteID)
  {
    if (m_site != null)
      return m_site;

    if (isService)
    {
      m_site = AGSInstanceUtil.GetClonedWritableSiteObjectForServicesDirectory();
      if (string.IsNullOrEmpty(siteID))
      {
        m_site.Name = "";
      }
      else  // Site root specified, so look it up
      {
        if (siteID == siteName) // Is the Services Root
        {
          m_site.Name = siteID;
        }
        else
        {
          m_site.Name = siteName + '.' + siteID;
        }
      }
    }
    else
    {
      // Folders are looked up by ID, and the result can be null, which makes the callers return
      // early.
      m_site = SiteConfiguration.FindExistingSiteByID(siteID);
    }

    return m_site;
  }

#endregion

  #region Private Properties

  private string SiteName
  {
    get
    {
      return m_siteName;
    }
  }

  private string SiteID
  {
    get
    {
      return m_siteID;
    }
  }

  private bool IsService
  {
    get
    {
      return m_isService;
    }
  }

  /// <summary>
  /// Returns the field filled by GetSite, so it is null until GetSite has run in the current
  /// request.
  /// </summary>
  private ISite Site
  {
    get
    {
      return m_site;
    }
  }

  #endregion
  /// <summary>
  /// Created on first use by GetAllRoles through InitProvider.
  /// </summary>
  private RoleProvider m_roleProvider = null;
  /// <summary>
  /// Caches the result of GetSite. The other fields are reloaded from the callback arguments by
  /// each callback handler.
  /// </summary>
  private ISite m_site = null;
  private string m_siteName = "";
  private string m_siteID = "";
  private bool m_isService = false;
  private bool m_enableApplicationSecurity = false;
  /// <summary>
  /// True when the client is showing domain groups. Only the dialog and view callbacks set it.
  /// </summary>
  private bool m_domain = false;
}
