using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class Security_UserControls_UserCollapsibleListView : System.Web.UI.UserControl
{
    // Number of users displayed per page.
    const int PageSize = 10;

    // AJAX function calls...
    // javascript: function switchview(arg1) - switches between local/domain user namespace for usernames.

    /// <summary>
    /// Protected Membership provider member.
    /// </summary>
    private MembershipProvider m_userProvider = null;

    /// <summary>
    /// Protected Role provider member.
    /// </summary>
    private RoleProvider m_roleProvider = null;

    /// <summary>
    /// Protected string member for the physical path to the security directory for the instance.
    /// </summary>
    private string m_securityPhysicalPath = AGSInstanceUtil.GetSecurityPhysicalPath();

    /// <summary>
    /// Protected string member for the virtual path to the security directory for the instance.
    /// </summary>
    private string m_securityVirtualPath = AGSInstanceUtil.GetSecurityVirtualPath();

    /// <summary>
    /// Protected boolean tracking if the domain should be used for users in the Windows Authentication context.
    /// </summary>
    private bool m_domain = false;
    
    /// <summary>
    /// Page Load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Callbacks and partial postbacks skip the full bind. Their list content is sent through
        // RefreshUsers instead, which avoids reading the store twice.
        bool inAsyncPostBack = this.Page.IsCallback || ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack;
        if (!inAsyncPostBack)
        {
            // Get the Windows user, and check to see if impersonation is required.
            WindowsVistaImpersonation wi = new WindowsVistaImpersonation();

            try
            {
                // Impersonation starts inside the try so that the finally undoes it even if
                // Impersonate or the provider calls throw.
                wi.Impersonate();
                bool windows = SecurityHelper.IsWindowsAuth();
                // A domain name different from the machine name means the machine is joined to a
                // domain. Only then is the local/domain switch offered.
                bool domain = SecurityHelper.GetDomainName(System.Environment.MachineName) != System.Environment.MachineName;
                domainBar.Visible = windows && domain;

                // Perform the first load of users.
                BindUsers();
            }
            finally { wi.UndoImpersonation(); }
        }
    }

    /// <summary>
    /// Page PreRender handler repsonsible for attaching client side javascript event handlers.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // skip this during callbacks and async postbacks
        bool inAsyncPostBack = this.Page.IsCallback || ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack;
        // Client IDs and handlers only need attaching on a full render. Partial updates keep the
        // existing script.
        if (inAsyncPostBack) return;

        // Add hidden fields containing client IDs of server controls that invoke postback
        string JSCallbackButtons = string.Format(
                                       @"btnDeleteClientID = '{0}';
                                       btnSearchClientID = '{1}';
                                       btnSwitchPageNumberClientID = '{2}';",
            cbtnDelete.ClientID, cbtnSearch.ClientID, btnSwitchPageNumber.ClientID);

        // The client script reads these globals to find the callback buttons whose IDs ASP.NET
        // generates.
        Page.ClientScript.RegisterStartupScript(this.GetType(), "ClientIDs", JSCallbackButtons, true);

        // The argument tells switchview whether to show domain (true) or local (false) accounts.
        rbLocal.Attributes["onClick"] = "javascript:switchview(false);";
        rbDomain.Attributes["onClick"] = "javascript:switchview(true);";
    }

    /// <summary>
    /// Delete a user from the system.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Get the callback button that triggered the method.
        CallbackButton btnDelete = sender as CallbackButton;

        // Define the client Alert call to be inserted into the response stream.
        string clientAlertMessage = "";

        // Capture the username from the callback arguments.
        string username = btnDelete.CallbackArguments["arg1"];

        // Get the Windows user, and check to see if impersonation is required.
        WindowsVistaImpersonation wi = new WindowsVistaImpersonation();

        try
        {
            // The delete runs under the impersonated identity. Impersonation is undone before the
            // list refresh below.
            wi.Impersonate();

            // Delete the username.
            DeleteUser(System.Web.HttpUtility.UrlDecode(username));

            // Set the client alert message to clear result.
            clientAlertMessage = string.Format("setResultMessage('{0}', '{1}');",
                lblErrMsg.ClientID, "");
        }
        catch (Exception ex)
        {
            // Set the client alert message to error message.
            clientAlertMessage = string.Format("setResultMessage('{0}', '{1}');",
                lblErrMsg.ClientID, EscapeJavaScriptString(ex.Message));
        }
        finally { wi.UndoImpersonation(); }

        // Pass the response stream down client side.

        // Refresh list first.
        btnDelete.CallbackResults.CopyFrom(RefreshUsers("*", 0));

        // Send client message.
        btnDelete.CallbackResults.Add(new CallbackResult(null, null, "javascript",
            clientAlertMessage)); 

    }

    /// <summary>
    /// Escapes text for use inside a quoted JavaScript string literal.
    /// </summary>
    private static string EscapeJavaScriptString(string value)
    {
        // Null and empty input both give an empty string, which setResultMessage then treats as
        // "no message".
        if (string.IsNullOrEmpty(value)) return string.Empty;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' ||
                c < 0x20 || c == '\u2028' || c == '\u2029')
                sb.AppendFormat("\\u{0:x4}", (int)c);
            else
                sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Search for a user in the system.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Get the callback button that triggered the method.
        CallbackButton btnSearch = sender as CallbackButton;

        // Capture the search text from the callback arguments.
        string searchText = btnSearch.CallbackArguments["arg1"];
        // arg2 must be "true" or "false" (case-insensitive). Any other value throws a
        // FormatException, which is not caught in this handler.
        m_domain = Convert.ToBoolean(btnSearch.CallbackArguments["arg2"]);

        // Check that a search string was passed in.
        if (searchText != "*")
            searchText = searchText + '%';
        else
            searchText = "*";

        // Get the Windows user, and check to see if impersonation is required.
        WindowsVistaImpersonation wi = new WindowsVistaImpersonation();

        try
        {
            // Impersonate and perform the operation.
            wi.Impersonate();

            // Pass the response stream down client side.
            btnSearch.CallbackResults.CopyFrom(RefreshUsers(searchText, 0));
        }
        finally { wi.UndoImpersonation(); }
    }

    /// <summary>
    /// Move to a specific page.
    /// </summary>
    protected void SwitchPageNumber(object sender, EventArgs e)
    {
        // Get the callback button that triggered the method.
        CallbackButton btnSwitchPageNumber = sender as CallbackButton;
        
        // Capture the page number and search text from the callback arguments.
        int pageNumber = Convert.ToInt32(btnSwitchPageNumber.CallbackArguments["pagenumber"]);
        // Any text other than the "*" sentinel gets a trailing '%' so it acts as a starts-with
        // pattern for providers that use it. The Windows branch and non-SQL providers strip it
        // again.
        string searchText = btnSwitchPageNumber.CallbackArguments["searchString"];
        // m_domain is not kept between requests, so each callback has to resend which namespace,
        // local or domain, is being viewed.
        m_domain = Convert.ToBoolean(btnSwitchPageNumber.CallbackArguments["arg2"]);
        
        // Check that a search string was passed in.
        if (searchText != "*")
            searchText = searchText + '%';
        else
            searchText = "*";

        // Get the Windows user, and check to see if impersonation is required.
        WindowsVistaImpersonation wi = new WindowsVistaImpersonation();

        try
        {
            // Impersonate and perform the operation.
            wi.Impersonate();

            // Pass the response stream down client side.
            btnSwitchPageNumber.CallbackResults.CopyFrom(RefreshUsers(searchText, pageNumber));
        }
        finally { wi.UndoImpersonation(); }
    }

      /// <summary>
    /// Refresh the gridview of users.
    /// </summary>
    /// <param name="name">Filter on matching users of this name; Wildcard(*) passed by default.</param>
    /// <param name="pageNumber">Page number; default value is the first page.</param>
    /// <returns>A collection of callbackresults reflecting the user gridview changes.</returns>
    /// <remarks>Only updates the user body area in the DOM.</remarks>
    private CallbackResultCollection RefreshUsers(string name, int pageNumber)
    {
        // Build the callback result collection.
        CallbackResultCollection callbackResults = new CallbackResultCollection();

        // Get the paged user list.
        int count = 0;
        List<SecurityUser> userList = GetPagedListOfUsers(
            PageSize, pageNumber, name, out count);

        // No exception has been thrown.            
        if (userList != null)
        {
            // Calculate if a pager control is required.
            bool bPageControlEnabled = !(count == 0);

            // Calculate the number nagivation controls to be displayed for the pager.
            int usersInSet = count;
            int n = (usersInSet / PageSize);
            // This is the page count rounded up. For example, 23 users give 2 full pages plus a
            // remainder of 3, so 3 controls; 20 users give exactly 2; 0 users give 0.
            int numNavControls = (usersInSet % PageSize) == 0 ? n : n + 1;

            // Repeater exists to create a single HTML table representing a list of users.
            Repeater rptContainer = new Repeater();

            // Set the repeater's data source
            rptContainer.DataSource = userList;

            // Set the repeater's item template
            rptContainer.ItemTemplate =
                new UserListItemTemplate(userList, m_domain);

            // Set the repeater's header template
            rptContainer.HeaderTemplate = 
                new UserListItemHeaderFooterTemplate(
                    bPageControlEnabled, pageNumber, numNavControls, PageSize, 
                    usersInSet, true);

            // Set the repeater's footer template
            rptContainer.FooterTemplate =
                new UserListItemHeaderFooterTemplate(
                    bPageControlEnabled, pageNumber, numNavControls, PageSize, 
                    usersInSet, false);

            // Databind the repeater.
            rptContainer.DataBind();

            // Render the repeater to the body of the body of the page.
            System.IO.StringWriter sw = new System.IO.StringWriter();
            // The repeater is rendered off-page into a string, because a callback can only replace
            // the panel's inner HTML.
            HtmlTextWriter hw = new HtmlTextWriter(sw);
            rptContainer.RenderControl(hw);

            // Table container that holds a collection of table rows.
            string userCollapsibleList = string.Format(
                "<table cellpadding=\"0\" cellspacing=\"0\" width=\"94%\"><tbody>{0}</tbody></table>",
                sw.ToString());

            // Close the stream.
            sw.Close();

            // Send the results of the target control refresh.
            callbackResults.Add(new CallbackResult(UsersPanel, "innercontent", userCollapsibleList));

            // ReSharper disable PossiblyMistakenUseOfParamsMethod
            callbackResults.Add(new CallbackResult(null, null, "javascript", "document.body.style.cursor = '';"));
            // ReSharper restore PossiblyMistakenUseOfParamsMethod
        }

        // When the provider failed, this collection is empty and the client list stays as it was.
        return callbackResults;
    }
   
    /// <summary>
    /// Bind users to the repeater on initialization.
    /// </summary>
    private void BindUsers()
    {
        // Show the command bar.
        cmdBar.Visible = true;

        // Get all users paged.
        int count = 0;
        // The first load always shows page 0 with no filter, and local accounts since m_domain
        // starts false.
        List<SecurityUser> userList = GetPagedListOfUsers(PageSize, 0, "*", out count);

        // Check for a provider failure.  When present, don't bind the repeater.
        if (userList == null)
        {
            // Disable the user control buttons as well as the search button.
            cmdAddUser.Enabled = false;
            // Searching is disabled because every search would hit the same failing provider.
            SearchPanel.Enabled = false;
        }
        else
        {
            // Calculate if a pager control is required.
            bool bPageControlEnabled = !(count == 0);

            // Calculate the number nagivation controls to be displayed for the pager.
            int usersInSet = count;
            int n = (usersInSet / PageSize);
            // This is the same rounded-up page count as in RefreshUsers. The two must stay in step
            // or the first render and later callbacks show different pagers.
            int numNavControls = (usersInSet % PageSize) == 0 ? n : n + 1;

            // hide the admin command delete button when windows authentication is on or using active directory provider
            if (IsWindowsAuthentication || IsActiveDirectoryProvider)
            {
                // Deleting is not offered for Windows or Active Directory accounts, because those
                // accounts are not managed through this membership store.
                cmdBar.Visible = false;
            }

            // Set the repeater's data source.
            dtlUsers.DataSource = userList;
            
            // Set the repeater's item template.
            dtlUsers.ItemTemplate =
                new UserListItemTemplate(userList, m_domain);

            // Set the repeater's header template.
            dtlUsers.HeaderTemplate = 
                new UserListItemHeaderFooterTemplate(
                    bPageControlEnabled, 0, numNavControls, PageSize, 
                    usersInSet, true);

            // Set the repeater's footer template.
            dtlUsers.FooterTemplate =
                new UserListItemHeaderFooterTemplate(
                    bPageControlEnabled, 0, numNavControls, PageSize, 
                    usersInSet, false);

            // Databind the repeater.
            dtlUsers.DataBind();
        }
    }
   
    /// <summary>
    /// Retrieves a paged list of users from the membership provider.
    /// </summary>
    /// <param name="pageSize">Number of entry per page.</param>
    /// <param name="pageNum">Page number to be displayed.</param>
    /// <param name="searchString">Filter text used with the search box.</param>
    /// <param name="count">The total number of mathing user entries.</param>
    /// <returns>A list of users to be displayed on current page.</returns>
    private List<SecurityUser> GetPagedListOfUsers(int pageSize, int pageNum,
        string searchString, out int count)
    {
        // Create a collection of custom security users to be displayed in the repeater.
        List<SecurityUser> userList = new List<SecurityUser>();

        // Compute the index where entries are to be displayed.
        int beginIndex = pageNum * pageSize;
        // The window is half-open, [beginIndex, endIndex). For example, page 2 with size 10 takes
        // matches 20 through 29. Page numbers are zero-based.
        int endIndex = beginIndex + pageSize;

        // The main index for all matching users.
        int mainIndex = 0;

        count = 0;
        
        // Wrap provider code in a try/catch - some providers don't support functionality that is otherwise base.
        try
        {
            // Check to see if Windows Authentication is on - if so, we need to use DirectoryServices.
            if (IsWindowsAuthentication)
            {
                // Strip off the '%' from the end of the search string.
                searchString = searchString.TrimEnd('%').ToLower();

                // Get the machine machineName.
                string machineName = System.Environment.MachineName;

                // If we're supposed to display domain attached users, build a reference based on the domain.
                if (m_domain)
                {
                    // Get the domain name.
                    machineName = SecurityHelper.GetDomainName(System.Environment.MachineName);
                }

                // Get all the machine users.
                string[] users = SecurityHelper.GetUsers(machineName);

                // Every match is counted so the pager knows the total, but only matches inside the
                // window are kept. mainIndex advances only for matches before endIndex, so later
                // matches still raise count without being added.
                foreach (string username in users)
                {
                    // Need to filter users based on a string first...
                    // If the searchString contains '*' then it is the wildcard...not an actual search string.
                    bool bMatch = (searchString == "*") ? true : username.ToLower().Contains(searchString);

                    // Get out of this iteration if there is no match.
                    if (!bMatch) continue;

                    // Bump the count.
                    count++;

                    // We should only add username if we haven't filled our usercollection.
                    if (mainIndex >= endIndex)
                        continue;

                    // Increment the main index.
                    if (mainIndex++ < beginIndex)
                        continue;

                    // Add a user to the user collection.
                    userList.Add(new SecurityUser(username, DateTime.UtcNow, ""));
                }
            }
            else
            {
                // Var representing the total number of users.
                int totalRecords = 0;

                // Define a collection for all the users.
                MembershipUserCollection users = null;

                // "*" is the wildcard sentinel from the callers and means no filter, so the whole
                // store is listed.
                if (searchString == "*")
                {
                    /* No search string was passed, so get all the users. */

                    // Get a list of users from the membership provider.
                    users =
                        MembershipProvider.GetAllUsers(0, int.MaxValue, out totalRecords);
                }
                else
                {
                    /* A search string was passed, so search the provider! */

                    if (IsActiveDirectoryProvider)
                    {
                        // Change any wildcards to '*' as that is what AD provider expects.
                        searchString = searchString.Replace('%', '*');
                    }
                    else if (!IsSqlProvider)
                    {
                        // We need to not use the '%' character for looking up users (because it is the 'LIKE' operator for SQL Server Provider).
                        searchString = searchString.TrimEnd('%');
                    }
                    
                    // Get a list of users that match the search string.
                    users =
                        MembershipProvider.FindUsersByName(
                        searchString, 0, int.MaxValue, out totalRecords);
                }

                // The total comes from the returned collection, not totalRecords. The full list is
                // fetched with int.MaxValue and paged here in memory.
                count = users.Count;

                // Find matching users across the system.
                foreach (MembershipUser user in users)
                {
                    // Limit data return to the page size.
                    if (mainIndex >= endIndex)
                        break;

                    // Increment the index...
                    if (mainIndex++ < beginIndex)
                        continue;

                    // Add a user to the user collection.
                    DateTime lastLoginDate = DateTime.Now;
                    // Reading LastLoginDate can throw for some providers. In that case the current
                    // local time stands in so that one user does not fail the whole page.
                    try
                    {
                        lastLoginDate = user.LastLoginDate;
                    }
                    catch {}
                    
                    userList.Add(new SecurityUser(user.UserName, lastLoginDate,
                        user.Email));
                }
            }
        }
        catch (System.Data.SqlClient.SqlException)
        {
            // A null return is the failure signal for both callers: BindUsers disables controls,
            // and RefreshUsers sends no list update. The message is set on the server-side label
            // before returning.
            SetResultMessage(Resources.ManagerResources.SqlConnectError);
            return null;
        }
        catch (Exception ex)
        {
            // Any other provider exception, including unsupported operations, is reported the same
            // way with its own text.
            SetResultMessage(ex.Message);
            return null;
        }

        // On success this may be empty when nothing matches or the page lies past the end. It is
        // never null on this path.
        return userList;
    }

    // ReSharper disable UnusedMember.Local

    /// <summary>
    /// Delete a user from the system.
    /// </summary>
    /// <param name="username">Username to be deleted.</param>
    private void DeleteUser(string username)
    {
        // Call the membership helper to delete a user.
        MembershipProvider.DeleteUser(username, true);
    }
   
    /// <summary>
    /// Search users based on a name.
    /// </summary>
    /// <param name="name">Name of the user to find.</param>
    /// <returns>A collection of users matching the search criteria.</returns>
    private MembershipUserCollection FindUsers(string name)
    {
        // Find a subset of users in the system.
        if (string.IsNullOrEmpty(name))
        {
            // List was null - just get all users.
            return Users;
        }
        else
        {
            // List was not null - search.
            int totalRecords = 0;
            MembershipUserCollection users =
                MembershipProvider.FindUsersByName(
                name, 0, int.MaxValue, out totalRecords);
            // Unlike Users, exceptions from the provider propagate to the caller.
            return users;
        }
    }

    /// <summary>
    /// Lazily creates a membership helper for the instance's security directory.
    /// </summary>
    private MembershipProvider MembershipProvider
    {
        get
        {
            // See if the provider was already initialized.
            if (m_userProvider != null) return m_userProvider;

            // Create a new provider and return it.
            m_userProvider = new MembershipHelper(m_securityPhysicalPath, m_securityVirtualPath);
            // The helper is built from the security directory's physical and virtual paths that
            // were read when the control was created.
            return m_userProvider;
        }
    }

    /// <summary>
    /// Lazily creates a role helper for the instance's security directory.
    /// </summary>
    private RoleProvider RoleProvider
    {
        get
        {
            // See if the provider was already initialized.
            if (m_roleProvider!= null) return m_roleProvider;

            // Create a new provider and return it.
            m_roleProvider = new RoleHelper(m_securityPhysicalPath, m_securityVirtualPath);
            return m_roleProvider;
        }
    }

    /// <summary>
    /// Gets a collection of users.
    /// </summary>
    private MembershipUserCollection Users
    {
        get
        {
            MembershipUserCollection users = null;

            // Lets see whats here...
            try
            {
                // Pump out users to the bound list.
                int totalRecords = 0;
                // A failure here sets the message and returns null, so callers must handle null.
                users = MembershipProvider.GetAllUsers(0, int.MaxValue, out totalRecords);
            }
            catch (System.Exception ex)
            {
                SetResultMessage(ex.Message);
            }

            return users;
        }
    }

    // ReSharper restore UnusedMember.Local

    /// <summary>
    /// Tracks if Windows Authentication is on.
    /// </summary>
    private bool IsWindowsAuthentication
    {
        // The web.config is read on every access. GetPagedListOfUsers and BindUsers can each query
        // this more than once per request.
        get
        {
            // Get the instances web.config file.
            var application = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();

            // Check if Windows Authentication is on.
            bool isWindows = WebConfigHelper.IsWindowsAuth(application);
            return isWindows;
        }
    }

    /// <summary>
    /// Tracks if the provider is Active Directory
    /// </summary>
    private bool IsActiveDirectoryProvider
    {
        get
        {
            // Get the instances web.config file.
            var application = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();

            // Check if the provider is Active Directory.
            bool isWindows = WebConfigHelper.IsActiveDirectoryProvider(application);
            return isWindows;
        }
    }

    /// <summary>
    /// Determines whether the provider is System.Web.Security.SqlMembershipProvider.
    /// </summary>
    private bool IsSqlProvider
    {
        get
        {
            // Get the instances web.config file.
            var appication = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();

            // Check if the provider is System.Web.Security.SqlMembershipProvider.
            bool isSqlProvider = WebConfigHelper.IsSqlServerProvider(appication);
            return isSqlProvider;
        }
    }

    // ReSharper disable UnusedMember.Local

    /// <summary>
    /// Show/Hide an error string.
    /// </summary>
    /// <param name="resultMsg">Message to be displayed.</param>
    /// <remarks>An empty string hides the message.</remarks>
    private void SetResultMessage(string resultMsg)
    {
        // Null and empty both hide the message panel, and the label text is still replaced.
        ErrorMessage.Visible = !string.IsNullOrEmpty(resultMsg);
        lblErrMsg.Text = resultMsg;
    }

    // ReSharper restore UnusedMember.Local
}
