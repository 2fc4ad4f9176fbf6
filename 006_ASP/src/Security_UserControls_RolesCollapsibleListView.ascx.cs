/*
 * Shows a paged, searchable list of roles and lets the user delete a role. The role names come
 * either from a role provider or, when Windows roles are in use, from the groups of the local
 * machine or of its domain. The first page is bound on a normal page load. Later searches, page
 * switches and deletes arrive as callbacks from CallbackButton controls. Each callback renders the
 * repeater to an HTML string and sends it back as the new inner content of RolesPanel. Work that
 * touches providers or groups runs between Impersonate and UndoImpersonation, with the undo in a
 * finally block.
 */
using System;                                                               // Needed for base UserControl Class
using System.Collections;                                                   // Needed for Role Array
using System.Collections.Generic;                                                   // Needed for Role Array
using System.Diagnostics;                                                   // Needed for Trace Class
using System.Web;
using System.Web.Security;                                                  // Needed for MemberShip and Role Providers
using System.Web.Profile;
using System.Web.UI;                                                        // Needed for TemplateControl Class
using System.Web.UI.WebControls;                                            // Needed for Label Control
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;                                                // Needed for SqlException Class
using System.Security;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Security.Principal;

/*-------------------------------------------------------------------------
Description:
    Renders the Role collapsible list control.
-------------------------------------------------------------------------*/

public partial class Security_UserControls_RolesCollapsibleListView : System.Web.UI.UserControl
{
    #region Propertys
    //get and set the MembershipProvider to be used by this control
    private MembershipProvider MembershipProvider
    {
        get
        {
            // The helper is created on first use from the security paths and then cached in the
            // field for the rest of this control instance's life.
            if (m_userProvider != null) // Get custom provider if one has been set
            {
                return m_userProvider;
            }
            else
            {
                    m_userProvider = new MembershipHelper(m_securityPhysicalPath, m_securityVirtualPath);
                    return m_userProvider;
            }
        }
    }

    //get the RoleProvider to be used by this control
    private RoleProvider RoleProvider
    {
        get
        {
            if (m_roleProvider != null)
            {
                return m_roleProvider;
            }
            else
            {
                    // Built lazily from the same physical and virtual paths as the membership
                    // helper, so both work against the same security store.
                    m_roleProvider = new RoleHelper(m_securityPhysicalPath, m_securityVirtualPath);
                    return m_roleProvider;
            }
        }
    }
   
    //get the Roles, when haven't access to any roles, test providers
    private string[] Roles
    {
        get{
            if (m_roles != null)
            {
                return m_roles;
            }
            else
            {
                
                // A failure here leaves m_roles null, so the property returns null and the next
                // read tries the lookup again.
                try
                {
                    List<string> roleList = new List<string>();
                    
                    if (!SecurityHelper.UseWindowsRoles())
                    {
                        string[] roles = RoleProvider.GetAllRoles();
                        foreach (string role in roles)
                        {

                            // The names "?", "*" and "@" are skipped so that they never appear as
                            // roles in the list.
                            if (role == "?" || role == "*" || role == "@")
                                continue;

                            roleList.Add(role);
                            
                        }
                        m_roles = new string[roleList.Count];
                        roleList.CopyTo(m_roles);
                    }
                    else
                    {
                        string machineName = Environment.MachineName;
                        // Windows groups are taken as they are, with no name filtering, and always
                        // from the local machine here.
                        m_roles = SecurityHelper.GetGroups(machineName);
                    }
                }
                catch
                {
                    // On any failure the provider error panel is shown and adding and searching
                    // are disabled, so the user cannot act on a list that failed to load.
                    divProviderError.Visible = true;
                    cmdAddRole.Enabled = false;
                    SearchPanel.Enabled = false;
                }

                return m_roles;
            }
        }
    }

    #endregion

    #region Events
    protected void Page_Load(Object sender, EventArgs e)
{
    // Callbacks and partial postbacks rebuild the list themselves through RefreshRoles, so the
    // full bind only runs on ordinary requests.
    if (Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        return;

    WindowsVistaImpersonation winImpersonate = new WindowsVistaImpersonation();
    try
    {
        winImpersonate.Impersonate();
        bool useRoles = SecurityHelper.UseWindowsRoles();
        // A domain name that differs from the machine name means the machine belongs to a domain,
        // so the local/domain switch bar is shown only then, and only for Windows roles.
        bool isDomainNetwork = (SecurityHelper.GetDomainName(Environment.MachineName) != Environment.MachineName);
        domainBar.Visible = (useRoles && isDomainNetwork);

        BindRoles();
    }
    finally
    {
        winImpersonate.UndoImpersonation();
    }
}

    protected override void OnPreRender(System.EventArgs e)
    {
        if (Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
            return;

        // These client IDs are emitted as script globals so that client script can find the
        // delete, search and paging buttons and the error elements after ASP.NET has renamed them.
        string scriptClientIDs = @"btnDeleteClientID = '{0}';
                                       btnSearchClientID = '{1}';
                                       btnSwitchPageNumberClientID = '{2}';
                                       divProviderErrorClientID = '{3}';
                                       lblProviderErrorMsgClientID = '{4}';";

        string script = string.Format(scriptClientIDs,
                                          cbtnDelete.ClientID,
                                          cbtnSearch.ClientID,
                                            btnSwitchPageNumber.ClientID,
                                                              divProviderError.ClientID, 
                                                              lblProviderErrorMsg.ClientID
                                     );

            Page.ClientScript.RegisterStartupScript(this.GetType(), "ClientIDs", script, true);

        // The radio buttons switch between local and domain groups on the client, and the chosen
        // mode comes back later as the "arg2" callback argument.
        this.rbLocal.Attributes["onClick"] = "javascript:switchview(false);";
        this.rbDomain.Attributes["onClick"] = "javascript:switchview(true);";
    }

    #region Events
    /// <summary>
    /// Deletes selected Role
    /// </summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">EventArgs associated with this event.</param>
    protected void btnDelete_Click(object sender, System.EventArgs e)
    {
        var btnDelete = sender as CallbackButton;
        string javascript = "";

        // The role name arrives URL-encoded in "arg1" and is decoded before it is deleted.
        string nameArg = btnDelete.CallbackArguments["arg1"];

        WindowsVistaImpersonation winImpersonate = new WindowsVistaImpersonation();
        try
        {
            winImpersonate.Impersonate();
            DeleteRole(HttpUtility.UrlDecode(nameArg));
            // An empty message on success clears any earlier error shown in lblErrMsg.
            javascript = string.Format("setResultMessage('{0}', '{1}');", lblErrMsg.ClientID, "");
        }
        catch (Exception ex)
        {
            // The exception text is HTML-encoded and then escaped for a single-quoted JavaScript
            // literal, because it is placed inside setResultMessage('...').
            javascript = string.Format("setResultMessage('{0}', '{1}');", lblErrMsg.ClientID, EncodeJsString(HttpUtility.HtmlEncode(ex.Message)));
        }
        finally
        {
            winImpersonate.UndoImpersonation();
        }

        // The list is refreshed even when the delete failed. m_domain is not read from the
        // arguments here, so it keeps its default of false and Windows roles are listed from the
        // local machine.
        winImpersonate = new WindowsVistaImpersonation();
        try
        {
            winImpersonate.Impersonate();
            btnDelete.CallbackResults.CopyFrom(RefreshRoles("*",0));
            // The message script is added after the list content, so it runs once the new list is
            // in place.
            btnDelete.CallbackResults.Add(new CallbackResult(null, null, "javascript", javascript));
        }
        finally
        {
            winImpersonate.UndoImpersonation();
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        var btnSearch = sender as CallbackButton;

        string searchString = btnSearch.CallbackArguments["arg1"];
        // "arg2" carries the local/domain choice from the radio buttons and must parse as a
        // boolean, otherwise Convert throws.
        m_domain = Convert.ToBoolean(btnSearch.CallbackArguments["arg2"]);
        // An empty search box is treated as the "*" wildcard, which matches every role.
        if (String.IsNullOrEmpty(searchString))
            searchString = "*";

        WindowsVistaImpersonation winImpersonate = new WindowsVistaImpersonation();
        try
        {
            winImpersonate.Impersonate();
            btnSearch.CallbackResults.CopyFrom(RefreshRoles(searchString, 0));
        }
        finally
        {
            winImpersonate.UndoImpersonation();
        }
    }

    protected void SwitchPageNumber(object sender, EventArgs e)
    {
        var btnPageNumber = sender as CallbackButton;
        // "pagenumber" is zero-based, because GetPagedListOfRoles multiplies it by the page size
        // to find the first item.
        int pageNumber = Convert.ToInt32(btnPageNumber.CallbackArguments["pagenumber"]);
        string searchstring = btnPageNumber.CallbackArguments["searchstring"];
        m_domain = Convert.ToBoolean(btnPageNumber.CallbackArguments["arg2"]);

        if (String.IsNullOrEmpty(searchstring))
            searchstring = "*";
        
        WindowsVistaImpersonation winImpersonate = new WindowsVistaImpersonation();
        try
        {
            winImpersonate.Impersonate();
            btnPageNumber.CallbackResults.CopyFrom(RefreshRoles(searchstring, pageNumber));
        }
        finally
        {
            winImpersonate.UndoImpersonation();
        }
    }

    private CallbackResultCollection RefreshRoles(string name, int pageNumber)
    {
        CallbackResultCollection results = new CallbackResultCollection();

        int count = 0;
        // The search text is lowercased because GetPagedListOfRoles compares it against lowercased
        // role names with a case-sensitive StartsWith.
        List<string> roleList = GetPagedListOfRoles(PageSize, pageNumber, name.ToLower(), ref count);
        // A null list means the lookup failed, and the callback then returns no results, so the
        // panel keeps its old content.
        if (roleList == null)
            return results;

        bool prev = (count != 0);
        int totalCount = count;
        int numberOfPages = totalCount/PageSize;
        // This rounds up. For example, 23 matches give 23/10 = 2 and a remainder of 3, so 3 pages;
        // 20 matches give exactly 2 pages; 0 matches give 0 pages and prev is false.
        numberOfPages = totalCount%PageSize == 0 ? numberOfPages : numberOfPages + 1;
        
        Repeater repeater = new Repeater();
        repeater.DataSource = roleList;
        repeater.ItemTemplate = new RoleListItemTemplate(roleList, m_domain);
        repeater.HeaderTemplate = new RolesListItemHeaderFooterTemplate(prev, pageNumber, numberOfPages, PageSize, totalCount, true);
        repeater.FooterTemplate = new RolesListItemHeaderFooterTemplate(prev, pageNumber, numberOfPages, PageSize, totalCount, false);
        repeater.DataBind();

        System.IO.StringWriter writer = new System.IO.StringWriter();
        HtmlTextWriter webWriter = new HtmlTextWriter(writer);
        // The repeater is never added to the page. It is rendered straight into a string so the
        // HTML can travel in the callback response.
        repeater.RenderControl(webWriter);

        string ret = string.Format("<table cellpadding=\"0\" cellspacing=\"0\" width=\"94%\"><tbody>{0}</tbody></table>", writer.ToString());
        writer.Close();
        results.Add(new CallbackResult(RolesPanel, "innercontent", ret));
        // The cursor is reset here because the list reload is finished.
        results.Add(new CallbackResult(null, null, "javascript", "document.body.style.cursor = '';"));
        return results;
    }
    #endregion

    #endregion

    #region Privates
    // Member variable to hold the user provider if specified.
    private MembershipProvider m_userProvider = null;
    // Holds Roles for Users when not using Providers to get the Role values
    private string[] m_roles = null;
    // Member variable to hold the role provider if specified.
    private RoleProvider m_roleProvider = null;
    //Server resources
    private string m_securityPhysicalPath = AGSInstanceUtil.GetSecurityPhysicalPath();
    /// <summary>
    /// Both paths are read when the control is constructed, and the providers use them when they
    /// are first accessed.
    /// </summary>
    private string m_securityVirtualPath = AGSInstanceUtil.GetSecurityVirtualPath();
    /// <summary>
    /// This is false on every new request. Only the search and paging callbacks set it from "arg2".
    /// </summary>
    private bool m_domain = false;
    #endregion

    #region Role Switching Logic
    

    /// <summary>
    /// This is the number of roles per page, used both to slice the list and to count the pages.
    /// </summary>
    private const int PageSize = 10;

    /// <summary>
    /// Binds the first page of all roles to the roles list.
    /// </summary>
    private void BindRoles()
    {
        int count = 0;
        List<string> roleList = GetPagedListOfRoles(PageSize, 0, "*", ref count);
        if (roleList == null)
        {
            // When the lookup fails, GetPagedListOfRoles has already shown the error message, and
            // adding and searching are disabled.
            cmdAddRole.Enabled = false;
            SearchPanel.Enabled = false;
            return;
        }

        cmdBar.Visible = true;
        bool prev = (count != 0);
        int totalCount = count;
        int numberOfPages = totalCount / PageSize;
        numberOfPages = totalCount % PageSize == 0 ? numberOfPages : numberOfPages + 1;

        // Windows groups are not managed through this control, so the command bar is hidden for
        // them.
        if (SecurityHelper.UseWindowsRoles())
            cmdBar.Visible = false;

        dtlRoles.DataSource = roleList;
        dtlRoles.ItemTemplate = new RoleListItemTemplate(roleList, m_domain);
        dtlRoles.HeaderTemplate = new RolesListItemHeaderFooterTemplate(prev, 0, numberOfPages, PageSize, totalCount, true);
        dtlRoles.FooterTemplate = new RolesListItemHeaderFooterTemplate(prev, 0, numberOfPages, PageSize, totalCount, false);
        dtlRoles.DataBind();
    }

    /// <summary>
    /// This returns one page of matching roles and sets count to the total number of matches across
    /// all pages. The search string is expected already lowercased, or "*" for all.
    /// </summary>
    private List<string> GetPagedListOfRoles(int pageSize, int pageNum, string searchString, ref int count)
    {
        List<string> roleList = new List<string>();
        
        // For example, page 2 with a page size of 10 gives startIndex 20 and stopIndex 30, so
        // matches 20 to 29 are kept.
        int startIndex = pageNum * pageSize;
        int stopIndex = startIndex + pageSize;
        int i = 0;

        try
        {
            if (!SecurityHelper.UseWindowsRoles())
            {
                foreach (string role in RoleProvider.GetAllRoles())
                {
                    if (role == "?" || role == "*" || role == "@")
                        continue;

                    if (!(searchString == "*" || role.ToLower().StartsWith(searchString)))
                        continue;

                    // Every match is counted, even when it falls outside the page, so the header
                    // and footer can show the total and the page count.
                    count++;

                    // Once ten items have been taken, i stops moving, and the remaining matches
                    // are only counted.
                    if (i >= stopIndex)
                        continue;

                    // The post-increment advances i for each match before startIndex and for each
                    // kept match, so i stays equal to the number of matches seen so far within the
                    // range.
                    if (i++ < startIndex)
                        continue;

                    roleList.Add(role);
                }
            }
            else
            {
                string machineName = Environment.MachineName;
                if (m_domain)
                {
                    // In domain mode the groups come from the domain name instead of the local
                    // machine name.
                    machineName = SecurityHelper.GetDomainName(Environment.MachineName);
                }
                string[] groups = SecurityHelper.GetGroups(machineName);
                foreach (string group in groups)
                {
                    if (!(searchString == "*" || group.ToLower().StartsWith(searchString)))
                        continue;

                    count++;

                    if (i >= stopIndex)
                        continue;

                    if (i++ < startIndex)
                        continue;

                    roleList.Add(group);
                }
            }
        }
        catch(SqlException)
        {
            // A SqlException shows the localized connection error instead of the raw exception
            // text.
            SetResultMessage(Resources.ManagerResources.SqlConnectError);                            
            // Callers take null as failure and do not bind anything.
            return null;
        }
        catch (Exception ex)
        {
            SetResultMessage(ex.Message);
            return null;
        }
        
        return roleList;
    }

    /// <summary>
    /// Finds and Returns all Roles that start with the <param name="name"></param> that is passed in. If it exactly matches it is first in the collection.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string[] FindRoles(string name)
    {
        // An empty name returns the whole Roles array, which is null if the role lookup failed.
        if (String.IsNullOrEmpty(name))
            return Roles;

        string[] rolesToSearch = Roles;
        List<string> filteredRoles = new List<string>();
        foreach (string role in rolesToSearch)
        {
            // This is a case-insensitive prefix match under the current culture, and the matches
            // keep the order they have in Roles.
            if (role.StartsWith(name, StringComparison.CurrentCultureIgnoreCase))
            {
                filteredRoles.Add(role);
            }
        }

        return filteredRoles.ToArray();
    }


    private void DeleteRole(string role)
    {
        // Passing true makes the RoleProvider throw if the role still has members. btnDelete_Click
        // then catches that and shows the exception text.
        RoleProvider.DeleteRole(role, true);
    }

    /// <summary>
    /// Sets the control's resultmessage output.
    /// </summary>
    private void SetResultMessage(string resultMsg)
    {
        // An empty or null message hides the error panel and a non-empty one shows it.
        ErrorMessage.Visible = !String.IsNullOrEmpty(resultMsg);
        lblErrMsg.Text = resultMsg;
    }

    private static string EncodeJsString(string value)
    {
        if (String.IsNullOrEmpty(value))
            return String.Empty;

        System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (c < 0x20 || c == '\'' || c == '"' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                sb.AppendFormat("\\u{0:x4}", (int)c);
            else
                sb.Append(c);
        }
        return sb.ToString();
    }
    #endregion
}
