/*
 * Creates a new role or edits the members of an existing one, with two lists of available and
 * assigned users. Page_Load first builds the membership and role providers, then enters edit mode
 * when the request carries a "Role" value. On the first request it fills both lists, either from
 * Windows accounts on the machine or its domain, or from the membership provider. The OK button
 * calls AddRole or UpdateRole; both read the assigned user values from listBox2Values as a
 * comma-separated string. A callback button rebuilds the available list when the local or domain
 * choice changes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class Security_Role : ManagerWebPage
{
    #region member variables
    /// <summary>
    /// Both providers start null on each page instance, so InitProvider builds them again on every
    /// request, postbacks included.
    /// </summary>
    private RoleProvider m_roleProvider = null;
    private MembershipProvider m_userProvider = null;
    /// <summary>
    /// Set by Page_Load when m_roleName is non-empty; btnOK_Click reads it to choose between
    /// AddRole and UpdateRole.
    /// </summary>
    bool m_editMode = false;
    /// <summary>
    /// Set only by btnSwitch_Click and read by GetAllUsers to pick the domain instead of the local
    /// machine.
    /// </summary>
    bool m_showDomain = false;
    /// <summary>
    /// Read when the page object is constructed, from HttpContext.Current.Request, which takes the
    /// value from the query string, form or cookies.
    /// </summary>
    string m_roleName = HttpContext.Current.Request["Role"];
    #endregion

    #region accessors
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion

    #region event handlers
    /// <summary>
    /// Providers must exist before anything else; if they fail, the method returns early with the
    /// error message already shown and the lists left empty.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!InitProvider())
        {
            return;
        }

        if (!String.IsNullOrEmpty(m_roleName))
        {
            m_editMode = true;
        }
        DescriptionRow.Visible = false;
        // The title script and button text are set on postbacks too, because neither survives
        // without this step.
        if (m_editMode )
        {
            string script = string.Format("top.ManagerApplication.SetPageTitle('{0}');", Resources.ManagerResources.UpdateRole);
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SetTitle", script, true);
            btnOK.Text = Resources.ManagerResources.UpdateRole;
        }

        // Lists are filled only on the first request; on postbacks their items come back from view
        // state.
        if (!IsPostBack)
        {
            if (m_editMode)
            {
                ShowRole();
            }
            else
            {
                LoadAllUsers();
            }
        }
    }
    /// <summary>
    /// Client handlers are attached at PreRender, once the ClientIDs of the list boxes are final.
    /// Add moves selected items from available to assigned; remove moves them back.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        btnAdd.Attributes["onclick"] = string.Format("copySelected({0},{1})", lstAvailableUsers.ClientID, lstAssignedUsers.ClientID);
        btnRemove.Attributes["onclick"] = string.Format("copySelected({0},{1})", lstAssignedUsers.ClientID, lstAvailableUsers.ClientID);
        rbLocal.Attributes["onClick"] = "javascript:showdomain(false);";
        rbDomain.Attributes["onClick"] = "javascript:showdomain(true);";
    }

    /// <summary>
    /// On success the browser leaves for the roles list; on failure the page stays and shows the
    /// message set by AddRole or UpdateRole.
    /// </summary>
    protected void btnOK_Click(object sender, EventArgs e)
    {
        bool bSuccess = false;
        if (!m_editMode)
        {
            bSuccess = AddRole();
        }
        else
        {
            bSuccess = UpdateRole();
        }
        if (bSuccess)
        {
            Response.Redirect("~/Modules/Security/Roles.aspx");
        }

    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/Modules/Security/Roles.aspx");
    }
    /// <summary>
    /// The callback sends "arg1", converted as a boolean such as "true", and "users", a
    /// comma-separated list of the assigned account values. The throwaway HtmlSelect is only a
    /// lookup set for BindAvailableUsers; the second result clears the wait cursor.
    /// </summary>
    protected void btnSwitch_Click(object sender, EventArgs e)
    {
        CallbackButton cbButton = sender as CallbackButton;

        m_showDomain = Convert.ToBoolean(cbButton.CallbackArguments["arg1"]);
        string assignedUsers = cbButton.CallbackArguments["users"];

        string[] assignedUsersArray = assignedUsers.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        HtmlSelect allowedUsers = new HtmlSelect();
        allowedUsers.DataSource = assignedUsersArray;
        allowedUsers.DataBind();

        CallbackResultCollection callbackCollection = new CallbackResultCollection();
        callbackCollection.Add(BindAvailableUsers(allowedUsers));
        callbackCollection.Add(new CallbackResult(null, null, "javascript", new object[] { "document.body.style.cursor = '';" }));

        cbButton.CallbackResults.CopyFrom(callbackCollection);
    }

    #endregion

    #region private functions
    /// <summary>
    /// Builds a new select with the same client ID as lstAvailableUsers, renders it to HTML, and
    /// returns a result that replaces the inner content of AvailableUsersPanel.
    /// </summary>
    protected CallbackResult BindAvailableUsers(HtmlSelect allowedUsers)
    {
        HtmlSelect availableUsersCtrl = new HtmlSelect();
        availableUsersCtrl.Size = 10;
        availableUsersCtrl.Attributes["style"] = "width: 165px;";
        availableUsersCtrl.Multiple = true;
        availableUsersCtrl.ID = lstAvailableUsers.ClientID;
        //get users and add to available users list
        string userName = "";
        string[] users = GetAllUsers();
        foreach (string userStr in users)
        {
            // Shows only the part after the backslash: "DOMAIN\alice" displays as "alice" while
            // the value keeps the full account. Without a backslash IndexOf gives -1, so the whole
            // string is kept.
            userName = userStr.Substring(userStr.IndexOf("\\") + 1);
            ListItem li = new ListItem(userName, userStr);

            // Accounts already assigned are left out, so no user appears in both lists.
            if (allowedUsers.Items.FindByValue(userStr) != null)
            {
                continue;
            }
            availableUsersCtrl.Items.Add(li);
        }

        System.IO.StringWriter writer = new System.IO.StringWriter();
        System.Web.UI.HtmlTextWriter w = new HtmlTextWriter(writer);
        availableUsersCtrl.RenderControl(w);
        string renderedContent = writer.ToString();
        writer.Close();

        CallbackResult cbResult = new CallbackResult(AvailableUsersPanel, "innercontent", new object[] { renderedContent });
        return cbResult;
    }

    /// <summary>
    /// Lists accounts from the local machine, or from its domain when m_showDomain is set. Any
    /// exception is swallowed and null is returned.
    /// </summary>
    private string[] GetAllUsers()
    {
        string[] retVal = null;
        try
        {
            string machineName = Environment.MachineName;
            if (m_showDomain)
            {
                machineName = SecurityHelper.GetDomainName(Environment.MachineName);
            }
            retVal = SecurityHelper.GetUsers(machineName);
        }
        catch { }
        return retVal;
    }

    private void ShowRole()
    {
        txtRoleName.Text = m_roleName;
        txtRoleName.Enabled = false;
        LoadUsersInRole();
    }

    /// <summary>
    /// Fills only the available list, used when creating a role.
    /// </summary>
    private void LoadAllUsers()
    {

        int totalRecords = 0;

        try
        {
            if (SecurityHelper.IsWindowsAuth()) {
                // The domain choice is shown only when the domain name lookup returns something
                // other than the machine name.
                bool showdomain = (SecurityHelper.GetDomainName(Environment.MachineName) != Environment.MachineName);
                domainBar.Visible = showdomain;
                string hostname = ((rbDomain.Checked) ? SecurityHelper.GetDomainName(Environment.MachineName) : Environment.MachineName);
                string userName = "";
                string[] users = SecurityHelper.GetUsers(hostname);
                foreach (string userStr in users)
                {
                    userName = userStr.Substring(userStr.IndexOf("\\") + 1);
                    ListItem li = new ListItem(userName, userStr);
                    lstAvailableUsers.Items.Add(li);
                }
            }
            else
            {
                domainBar.Visible = false;
            	// A single page of size int.MaxValue asks the provider for every user at once.
            	MembershipUserCollection userCollection = m_userProvider.GetAllUsers(0, int.MaxValue, out totalRecords);
            	lstAvailableUsers.DataSource = userCollection;
            	lstAvailableUsers.DataBind();
            }
        }
        catch { }
    }
    /// <summary>
    /// The assigned list is filled first so the available list can skip its entries. GetUsersInRole
    /// sits outside the try block, so its exceptions are not swallowed here.
    /// </summary>
    private void LoadUsersInRole()
    {
        string[] users = m_roleProvider.GetUsersInRole(m_roleName);
        foreach (string userStr in users)
        {
            string userName = userStr.Substring(userStr.IndexOf("\\") + 1);
            ListItem li = new ListItem(userName, userStr);
            lstAssignedUsers.Items.Add(li);
        }

        int totalRecords = 0;

        try
        {
            if (SecurityHelper.IsWindowsAuth())
            {
                bool showdomain = (SecurityHelper.GetDomainName(Environment.MachineName) != Environment.MachineName);
                domainBar.Visible = showdomain;
                string hostname = ((rbDomain.Checked) ? SecurityHelper.GetDomainName(Environment.MachineName) : Environment.MachineName);
                string userName = "";
                string[] userNames = SecurityHelper.GetUsers(hostname);
                foreach (string userStr in userNames)
                {
                    // Windows accounts are matched by value, the full account string.
                    if (lstAssignedUsers.Items.FindByValue(userStr) != null)
                    {
                        continue;
                    }
                    userName = userStr.Substring(userStr.IndexOf("\\") + 1);
                    ListItem li = new ListItem(userName, userStr);
                    lstAvailableUsers.Items.Add(li);
                }
            }
            else
            {  
                 domainBar.Visible = false;

                MembershipUserCollection userCollection = m_userProvider.GetAllUsers(0, int.MaxValue, out totalRecords);
                foreach (MembershipUser user in userCollection)
                {
                    // Membership users are matched by text: an assigned name without a backslash
                    // keeps its whole string as text, so it equals UserName.
                    if (lstAssignedUsers.Items.FindByText(user.UserName) != null)
                    {
                        continue;
                    }
                    ListItem li = new ListItem(user.UserName, user.UserName);
                    lstAvailableUsers.Items.Add(li);
                }
            }
        }
        catch { }
    }
    /// <summary>
    /// Compares the role's current members with the submitted list and applies only the difference.
    /// Example: current {a, b}, submitted {b, c} gives add {c}, then remove {a}. Any exception
    /// makes it return false with the error text.
    /// </summary>
    private bool UpdateRole()
    {
        bool bSuccess = true;
        string resultMsg = string.Empty;
        try
        {
            string[] roleArray = new string[] { m_roleName };
            List<string> selectedUsers = new List<string>();
            string[] assignedUsers = m_roleProvider.GetUsersInRole(m_roleName);
            // Empty entries are dropped, so a blank field means every current member is removed.
            string[] updatedUsers = listBox2Values.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            bool match = false;
            //find the ones we need to add
            foreach (string updatedUser in updatedUsers)
            {
                //find this new user in orginal user list
                foreach (string assignedUser in assignedUsers)
                {
                    if (updatedUser == assignedUser)
                    {
                        match = true;
                        break;
                    }
                }
                if (!match)
                {
                    selectedUsers.Add(updatedUser);
                }
                //reset the match flag
                match = false;
            }
            if (selectedUsers.Count > 0)
            {
                m_roleProvider.AddUsersToRoles(selectedUsers.ToArray(), roleArray);
            }
            // The list is reused for the removal pass, so it must be emptied first.
            selectedUsers.Clear();
            match = false;
            //find the ones we need to remove
            foreach (string assignedUser in assignedUsers)
            {
                //find this assigned user from new assign users
                foreach (string updatedUser in updatedUsers)
                {
                    if (assignedUser == updatedUser)
                    {
                        match = true;
                        break;
                    }
                }
                if (!match)
                {
                    selectedUsers.Add(assignedUser);
                }

                //reset the match flag
                match = false;
            }
            if (selectedUsers.Count > 0)
            {
                m_roleProvider.RemoveUsersFromRoles(selectedUsers.ToArray(), roleArray);
            }


            bSuccess = true;
            resultMsg = Resources.ManagerResources.RoleCreatedMsg;
        }
        catch (System.Exception e)
        {
            bSuccess = false;
            resultMsg = Resources.ManagerResources.RoleCreatedFailedMsg + " " + e.Message;
        }
        SetResultMessage(resultMsg);
        return bSuccess;
    }
    /// <summary>
    /// Returns false without creating anything when the typed name already exists. The check uses
    /// the typed text, before any mapping to a symbol.
    /// </summary>
    private bool AddRole()
    {

        //first test if the role name exists
        if (m_roleProvider.RoleExists(txtRoleName.Text))
        {
            SetResultMessage(Resources.ManagerResources.RoleExistsMsg);
            return false;
        }
        bool bSuccess = true;
        string resultMsg = string.Empty;
        try
        {
            string roleName = txtRoleName.Text;
            // The localized names for anonymous, everyone and authenticated are stored as the
            // symbols "?", "*" and "@".
            if (roleName == Resources.ManagerResources.Anonymous) 
            {
                roleName = "?";
            }
            else if (roleName == Resources.ManagerResources.Everyone) 
            {
                roleName = "*";
            }
            else if (roleName == Resources.ManagerResources.Authenticated)
            {
                roleName = "@";
            }
            // The role is created under the mapped symbol; the symbol also decides whether users
            // are assigned.
            m_roleProvider.CreateRole(roleName);
            // Symbol roles return right after creation: no users are assigned and no result
            // message is set.
            if (roleName == "?" || roleName == "*" || roleName == "@")
            {
            	return true;
            }
            // Reached only for names that were not mapped, so the typed text equals the created
            // role name.
            string[] roleArray = new string[] { txtRoleName.Text };
            if (!string.IsNullOrEmpty(listBox2Values.Value))
            {
                // Unlike UpdateRole, this split keeps empty entries.
                string[] usersArray = listBox2Values.Value.Split(new char[] { ',' });
                List<string> selectedUsers = new List<string>();
                foreach (string s in usersArray)
                {
                    selectedUsers.Add(s);
                }

                m_roleProvider.AddUsersToRoles(selectedUsers.ToArray(), roleArray);
            }
            resultMsg = Resources.ManagerResources.RoleUpdatedMsg;
        }
        catch (System.Exception e)
        {
            bSuccess = false;
            resultMsg = Resources.ManagerResources.RoleUpdatedFailedMsg + " " + e.Message;
        }

        SetResultMessage(resultMsg);
        return bSuccess;
    }
    /// <summary>
    /// An empty message hides the message row.
    /// </summary>
    private void SetResultMessage(string resultMsg)
    {
        MessageRow.Visible = !string.IsNullOrEmpty(resultMsg);
        lblMessage.Text = resultMsg;
    }

    /// <summary>
    /// Packs each list into "text:value" pairs joined by ";", for example
    /// "alice:DOMAIN\alice;bob:DOMAIN\bob", and writes them to listBox1Values and listBox2Values.
    /// </summary>
    private void persistOptionsList()
    {
        string lv = string.Empty;
        for (int i = 0; i < lstAvailableUsers.Items.Count; i++)
        {
            string name = lstAvailableUsers.Items[i].Text;
            string value = lstAvailableUsers.Items[i].Value;
            if (lv.Length > 0)
            {
                lv += ";";
            }
            lv += name + ":" + value;
        }
        listBox1Values.Value = lv;

        lv = string.Empty;
        for (int i = 0; i < lstAssignedUsers.Items.Count; i++)
        {
            string name = lstAssignedUsers.Items[i].Text;
            string value = lstAssignedUsers.Items[i].Value;
            if (lv.Length > 0)
            {
                lv += ";";
            }
            lv += name + ":" + value;
        }
        listBox2Values.Value = lv;



    }
    /// <summary>
    /// Builds both helpers from the security service's physical and virtual paths. On an exception
    /// it shows the error and returns false, and Page_Load stops.
    /// </summary>
    private bool InitProvider()
    {
        if (m_userProvider == null || m_roleProvider == null)
        {
            bool bSuccess = true;
            try
            {
                string configDataPath = AGSInstanceUtil.GetSecurityPhysicalPath();
                string securityServiceUrl = AGSInstanceUtil.GetSecurityVirtualPath();

                m_userProvider = new MembershipHelper(configDataPath, securityServiceUrl);
                m_roleProvider = new RoleHelper(configDataPath, securityServiceUrl);
            }
            catch (System.Exception e)
            {
                bSuccess = false;
                SetResultMessage(Resources.ManagerResources.ProviderInitFailedMsg + " " + e.Message);
            }
            return bSuccess;
        }

        return true;
    }
    #endregion

    #region overrides
    /// <summary>
    /// The title always comes from the add-role header; edit mode changes the visible title through
    /// the startup script in Page_Load.
    /// </summary>
    protected override string PageTitle
    {
        get
        {
            return Resources.ManagerResources.SecurityAddRoleHeader;
        }
    }

    /// <summary>
    /// Returns "Roles" as the menu item id, the same for adding and editing.
    /// </summary>
    protected override string MenuItemId
    {
        get
        {
            return "Roles";
        }
    }
    #endregion

}
