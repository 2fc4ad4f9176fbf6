    /*
     * Serves one page that either creates a membership user or edits the one named by the
     * request's "User" value, and sets that user's role memberships. Each request starts with
     * InitProvider, which builds the membership and role providers; the non-empty user name then
     * switches the page into edit mode and hides or shows rows to match the provider's password
     * and question settings. On the first request the role lists are filled. On OK, AddUser or
     * UpdateUser runs, and each then calls UpdateRoleMembership, which reads comma-separated role
     * names from two hidden fields. Success redirects to the user list; failure stays on the page
     * with a message.
     */
    using System;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    // The page class is in the global namespace, where the generated page (ASP.modules_security_user_aspx) finds it.
    /// <summary>
    ///AddUser 的类
    ///</summary>
    public class Security_AddUser : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage, System.Web.SessionState.IRequiresSessionState {
        
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        
        protected System.Web.UI.ScriptManager ScriptManager1;
        
        protected System.Web.UI.WebControls.Label Label2;
        
        protected System.Web.UI.WebControls.TextBox txtUserName;
        
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        
        protected System.Web.UI.WebControls.Label lblPass;
        
        protected System.Web.UI.WebControls.TextBox txtPassword;
        
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        
        protected System.Web.UI.HtmlControls.HtmlTableRow PasswordRow;
        
        protected System.Web.UI.WebControls.Label lblVerifyPass;
        
        protected System.Web.UI.WebControls.TextBox txtVerifyPassword;
        
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        
        protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
        
        protected System.Web.UI.HtmlControls.HtmlTableRow VerifyPasswordRow;
        
        protected System.Web.UI.WebControls.Label Label1;
        
        protected System.Web.UI.WebControls.TextBox txtEmail;
        
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        
        protected System.Web.UI.WebControls.Label lblUserLocked;
        
        protected System.Web.UI.WebControls.Label lblLocked;
        
        protected System.Web.UI.HtmlControls.HtmlTableRow IsUserLockedOutRow;
        
        protected System.Web.UI.WebControls.Label lblSecurityQuestion;
        
        protected System.Web.UI.WebControls.TextBox txtSecurityQuestion;
        
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        
        protected System.Web.UI.HtmlControls.HtmlTableRow SecurityQuestionRow;
        
        protected System.Web.UI.WebControls.Label lblSecurityAnswer;
        
        protected System.Web.UI.WebControls.TextBox txtSecurityAnswer;
        
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;
        
        protected System.Web.UI.HtmlControls.HtmlTableRow SecurityAnswerRow;
        
        protected System.Web.UI.WebControls.Label Label6;
        
        protected System.Web.UI.WebControls.Label Label7;
        
        protected System.Web.UI.WebControls.Label Label8;
        
        protected System.Web.UI.HtmlControls.HtmlSelect lstAvailableRoles;
        
        protected System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        
        protected System.Web.UI.HtmlControls.HtmlInputButton btnRemove;
        
        protected System.Web.UI.HtmlControls.HtmlSelect lstAssignedRoles;
        
        protected System.Web.UI.WebControls.Button btnOK;
        
        protected System.Web.UI.WebControls.Button btnCancel;
        
        protected System.Web.UI.WebControls.Label lblMessage;
        
        protected System.Web.UI.HtmlControls.HtmlTableRow MessageRow;
        
        protected System.Web.UI.HtmlControls.HtmlInputHidden listBox1Values;
        
        protected System.Web.UI.HtmlControls.HtmlInputHidden listBox2Values;
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Typed views of the context's profile and application objects, cast each time they are
        /// read.
        /// </summary>
        protected new System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected new ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // If the providers cannot be built, the error message is already set, and the row
            // visibility below is skipped, so the rows keep their markup defaults.
            if (!InitProvider())
                return;

            if (string.IsNullOrEmpty(m_userName))
            {
                // In add mode the question and answer rows follow the provider's
                // RequiresQuestionAndAnswer setting, and the lock status row stays hidden because
                // a new user has no lock state.
                SecurityQuestionRow.Visible = m_userProvider.RequiresQuestionAndAnswer;
                SecurityAnswerRow.Visible = m_userProvider.RequiresQuestionAndAnswer;
                IsUserLockedOutRow.Visible = false;
            }
            else
            {
                m_editMode = true;
                btnOK.Text = Resources.ManagerResources.UpdateUser;
                // Password rows appear in edit mode only when the provider allows password
                // retrieval, because UpdateUser needs the current password from GetPassword to
                // change it.
                PasswordRow.Visible = m_userProvider.EnablePasswordRetrieval;
                VerifyPasswordRow.Visible = m_userProvider.EnablePasswordRetrieval;
                lblVerifyPass.Text = Resources.ManagerResources.NewPasswordPrompt;
                // When editing, question and answer rows need both settings, since changing them
                // also needs the retrieved current password.
                SecurityQuestionRow.Visible = (m_userProvider.RequiresQuestionAndAnswer && m_userProvider.EnablePasswordRetrieval);
                SecurityAnswerRow.Visible = (m_userProvider.RequiresQuestionAndAnswer && m_userProvider.EnablePasswordRetrieval);

                // Edit mode sets the frame's title through client script to the update text,
                // overriding the add-user heading from PageTitle.
                string script = string.Format("top.ManagerApplication.SetPageTitle('{0}');", Resources.ManagerResources.UpdateUser);
                Page.ClientScript.RegisterStartupScript(this.GetType(), "SetTitle", script, true);
            }

            // The lists and fields are filled only on the first request; postbacks and callbacks
            // do not rebind them here.
            if (!Page.IsPostBack && !Page.IsCallback)
            {
                if (m_editMode)
                {
                    ShowUser();
                }
                else
                {
                    LoadAllRoles();
                }
            }            
        }

        /// <summary>
        /// Page_PreRender
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            // Register toggle JavaSript on buttons after clientid is known.
            this.btnAdd.Attributes["onclick"] = string.Format("copySelected({0},{1})",
                                                    lstAvailableRoles.ClientID,
                                                    lstAssignedRoles.ClientID);
            // Register toggle JavaSript on buttons after clientid is known.
            this.btnRemove.Attributes["onclick"] = string.Format("copySelected({0},{1})",
                                                    lstAssignedRoles.ClientID,
                                                    lstAvailableRoles.ClientID);
        }

        /// <summary>
        /// btnOK_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOK_Click(object sender, System.EventArgs e)
        {
            // Page.IsValid reflects the required, compare and email validators; if any fails,
            // nothing is saved and the page re-renders with their messages.
            if (!Page.IsValid)
                return;

            bool success = false;

            if (m_editMode)
            {
                success = UpdateUser();
            }
            else
            {
                success = AddUser();
            }

            // Only a successful save redirects; on failure the page re-renders so lblMessage shows
            // the error.
            if (success)
            {
                Response.Redirect("~/Modules/Security/Users.aspx");
            }
        }

        /// <summary>
        /// btnCancel_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("~/Modules/Security/Users.aspx");
        }

        #region private function declaration

        /// <summary>
        /// ShowUser
        /// </summary>
        private void ShowUser()
        {
            // Passing false for userIsOnline reads the user without updating its last-activity
            // time; an unknown name leaves the form empty.
            MembershipUser user = m_userProvider.GetUser(m_userName, false);
            if (user == null)
                return;

            txtUserName.Text = user.UserName;
            // The user name is shown but locked, since UpdateUser always works on m_userName, not
            // on this box.
            txtUserName.Enabled = false;
            txtEmail.Text = user.Email;
            if (m_userProvider.EnablePasswordRetrieval)
            {
                txtPassword.Enabled = false;
                txtSecurityQuestion.Text = user.PasswordQuestion;
            }
            IsUserLockedOutRow.Visible = true;
            lblLocked.Text = user.IsLockedOut == true ? Resources.ManagerResources.UserLocked : Resources.ManagerResources.UserUnlocked;

            LoadRolesForUser();
        }

        /// <summary>
        /// LoadRolesForUser
        /// </summary>
        private void LoadRolesForUser()
        {
            // Assigned roles are bound first so the loop below can leave them out of the available
            // list by text.
            string[] assignedUserRoles = m_roleProvider.GetRolesForUser(m_userName);
            lstAssignedRoles.DataSource = assignedUserRoles;
            lstAssignedRoles.DataBind();

            // Show roles that are currently not assigned to this user.
            string[] allRoles = m_roleProvider.GetAllRoles();
            foreach (string role in allRoles)
            {
                if (lstAssignedRoles.Items.FindByText(role) != null)
                    continue;

                // The names "?", "*" and "@" are skipped so they never appear as choices;
                // LoadAllRoles drops the same three.
                if (role == "?" || role == "*" || role == "@")
                    continue;

                ListItem userRole = new ListItem(role, role);
                lstAvailableRoles.Items.Add(userRole);
            }
        }

        /// <summary>
        /// LoadAllRoles
        /// </summary>
        private void LoadAllRoles()
        {
            // Show a list of available roles.
            string[] allRoles = m_roleProvider.GetAllRoles();
            lstAvailableRoles.DataSource = allRoles;
            lstAvailableRoles.DataBind();

            // ListItem equality compares both text and value, and items bound from a string array
            // have both set to the role name, so new ListItem("?") matches the bound "?" entry.
            if (lstAvailableRoles.Items.Contains(new ListItem("?")))
                lstAvailableRoles.Items.Remove("?");
            if (lstAvailableRoles.Items.Contains(new ListItem("*")))
                lstAvailableRoles.Items.Remove("*");
            if (lstAvailableRoles.Items.Contains(new ListItem("@")))
                lstAvailableRoles.Items.Remove("@");
        }

        /// <summary>
        /// UpdateUser
        /// </summary>
        /// <returns></returns>
        private bool UpdateUser()
        {
            bool success = true;
            string resultMsg = string.Empty;
            string password = string.Empty;
            string verifyPassword = string.Empty;
            string question = string.Empty;
            string answer = string.Empty;

            // The new password (from the verify box) and the question and answer are collected
            // only when the provider allows retrieval, matching the rows Page_Load showed.
            if (m_userProvider.EnablePasswordRetrieval)
            {
                verifyPassword = txtVerifyPassword.Text.Trim();
                if (m_userProvider.RequiresQuestionAndAnswer)
                {
                    question = txtSecurityQuestion.Text;
                    answer = txtSecurityAnswer.Text;
                }
            }
            
            
            try
            {
                MembershipUser user = m_userProvider.GetUser(m_userName, false);
                if (m_userProvider.EnablePasswordRetrieval)
                {
                    // The current password is needed as the old password for both
                    // ChangePasswordQuestionAndAnswer and ChangePassword below.
                    password = user.GetPassword();
                }
                user.Email = txtEmail.Text;
                // The email is saved first; if it throws, the roles and password stay unchanged,
                // and the catch reports the failure.
                m_userProvider.UpdateUser(user);

                UpdateRoleMembership(m_userName);
                if (m_userProvider.EnablePasswordRetrieval && m_userProvider.RequiresQuestionAndAnswer
                    && password != null && question != null && answer != null)
                {
                    user.ChangePasswordQuestionAndAnswer(password, question, answer);
                }
                // A password change happens only when a current password was retrieved and the
                // verify box holds a new one; an empty verify box keeps the old password.
                if (Membership.EnablePasswordRetrieval && !string.IsNullOrEmpty(password)
                    && !string.IsNullOrEmpty(verifyPassword))
                {
                    user.ChangePassword(password, verifyPassword);
                }

                btnAdd.Disabled = true;
                resultMsg = Resources.ManagerResources.UserUpdatedMsg;
            }
            catch (Exception ex)
            {
                success = false;
                // The exception text follows the resource message, so a provider error reaches the
                // user as shown in lblMessage.
                resultMsg = Resources.ManagerResources.UserUpdatedFailedMsg + ' ' + ex.Message;
            }
            SetResultMessage(resultMsg);

            return success;
        }

        /// <summary>
        /// AddUser
        /// </summary>
        /// <returns></returns>
        private bool AddUser()
        {
            bool success = true;
            MembershipCreateStatus status = MembershipCreateStatus.Success;
            string resultMsg = string.Empty;
            // m_userName is set to the typed name because UpdateRoleMembership puts m_userName,
            // not its argument, into the roles.
            m_userName = txtUserName.Text;

            // Question and answer stay null when the provider doesn't require them, and are then
            // passed to CreateUser as null.
            string question = null;
            string answer = null;

            if (m_userProvider.RequiresQuestionAndAnswer)
            {
                question = txtSecurityQuestion.Text;
                answer = txtSecurityAnswer.Text;
            }
            
            try
            {
                // The user is created approved (true) with no provider key (null), so the provider
                // picks its own key.
                MembershipUser user = m_userProvider.CreateUser(
                                        txtUserName.Text,
                                        txtPassword.Text,
                                        txtEmail.Text,
                                        question,
                                        answer,
                                        true,
                                        null,
                                        out status);

                // Any status other than Success, or a missing user or name, becomes an exception
                // carrying the status name; for example a taken name produces "DuplicateUserName"
                // after the failure text.
                if (status == MembershipCreateStatus.Success && user != null
                    && !string.IsNullOrEmpty(user.UserName))
                {
                    UpdateRoleMembership(user.UserName);
                }
                else
                {
                    throw new Exception(status.ToString());
                }

                btnAdd.Disabled = true;
                resultMsg = Resources.ManagerResources.UserCreatedMsg;
            }
            catch (Exception ex)
            {
                success = false;
                resultMsg = Resources.ManagerResources.UserCreatedFailedMsg + " " + ex.Message;
            }
            SetResultMessage(resultMsg);

            return success;
        }

        private void UpdateRoleMembership(string userName)
        {
            // The converter turns a comma-separated string into a string array; users holds the
            // single user that both role calls act on.
            StringArrayConverter converter = new StringArrayConverter();
            string[] users = new String[1];
            users[0] = m_userName;

            // listBox2Values carries the assigned role names as one comma-separated string, such
            // as "Admin,Editor".
            string[] roles = listBox2Values.Value.Split(new char[] { ',' });

            // Add to role
            string addToRoles = string.Empty;
            // Empty pieces from stray commas are skipped, and so are roles the user already has,
            // so AddUsersToRoles never gets an existing membership; for "Admin,,Editor" with the
            // user already in Admin, addToRoles ends as "Editor".
            foreach (string role in roles)
            {
                if (string.IsNullOrEmpty(role))
                    continue;

                if (m_roleProvider.IsUserInRole(m_userName, role))
                    continue;

                if (!string.IsNullOrEmpty(addToRoles))
                    addToRoles += ",";
                addToRoles += role;
            }
            // Mono: StringArrayConverter.ConvertFrom("") gives [""] (the framework an empty array): no roles then.
            string[] rolesToAdd = addToRoles.Length == 0 ? new string[0] : converter.ConvertFrom(addToRoles) as string[];
            // The provider is called only when at least one role is new.
            if (rolesToAdd.Length > 0)
                m_roleProvider.AddUsersToRoles(users, rolesToAdd);

            // With an empty hidden field for available roles, nothing is removed and the method
            // ends after adding.
            if (string.IsNullOrEmpty(listBox1Values.Value))
                return;

            // Remove from roles
            string rolesRemoved = string.Empty;
            // Removal runs after adding and checks membership again, so a role named in both
            // fields would be added and then removed.
            string[] rolesToRemoveFrom = listBox1Values.Value.Split(new char[] { ',' });
            string removeFromRoles = string.Empty;
            foreach (string role in rolesToRemoveFrom)
            {
                if (string.IsNullOrEmpty(role))
                    continue;

                // Only roles the user currently holds are passed on; an available role the user
                // never had is ignored.
                if (!m_roleProvider.IsUserInRole(m_userName, role))
                    continue;

                if (!string.IsNullOrEmpty(removeFromRoles))
                    removeFromRoles += ",";
                removeFromRoles += role;
            }
            // Mono: as above, no roles for "".
            string[] rolesFrom = removeFromRoles.Length == 0 ? new string[0] : converter.ConvertFrom(removeFromRoles) as string[];
            if (rolesFrom.Length > 0)
                m_roleProvider.RemoveUsersFromRoles(users, rolesFrom);
        }

        /// <summary>
        /// InitProvider
        /// </summary>
        /// <returns></returns>
        private bool InitProvider()
        {
            // The page object is new on each request, so these fields start null and the providers
            // are built on every request.
            if (m_userProvider == null || m_roleProvider == null)
            {
                bool success = true;
                try
                {
                    // The physical and virtual paths from AGSInstanceUtil are passed to both
                    // helpers, so the user and role stores are built from the same pair.
                    string ipath = AGSInstanceUtil.GetSecurityPhysicalPath();
                    string vpath = AGSInstanceUtil.GetSecurityVirtualPath();
                    // MembershipHelper and RoleHelper are stored in MembershipProvider and
                    // RoleProvider fields, so the page uses them only through those base types.
                    m_userProvider = new MembershipHelper(ipath, vpath);
                    m_roleProvider = new RoleHelper(ipath, vpath);
                }
                catch (Exception ex)
                {
                    // A failure here is shown in lblMessage and makes Page_Load stop, so no
                    // provider call is made on this request.
                    success = false;
                    SetResultMessage(Resources.ManagerResources.ProviderInitFailedMsg + " " + ex.Message);
                }

                return success;
            }

            return true;
        }

        /// <summary>
        /// SetResultMessage
        /// </summary>
        /// <param name="resultMsg"></param>
        private void SetResultMessage(string resultMsg)
        {
            // An empty message hides the whole message row, not just the label.
            MessageRow.Visible = !string.IsNullOrEmpty(resultMsg);
            lblMessage.Text = resultMsg;
        }
        #endregion

        #region property
        /// <summary>
        /// Page Title
        /// </summary>
        override protected string PageTitle
        {
            // The same heading is returned in add and edit mode; edit mode changes the visible
            // title only through the client script set in Page_Load.
            get
            {
                return Resources.ManagerResources.SecurityAddUserHeader;
            }
        }

        /// <summary>
        /// MenuItemId
        /// </summary>
        override protected string MenuItemId
        {
            get
            {
                // Returns the fixed menu item id "Users" to the base page, for both adding and
                // editing.
                return "Users";
            }
        }

        #endregion

        #region private members
        /// <summary>
        /// Both providers are set only by InitProvider; Page_Load returns early if it fails, so the
        /// other methods run only with both set.
        /// </summary>
        private MembershipProvider m_userProvider = null;
        private RoleProvider m_roleProvider = null;
        private bool m_editMode = false;
        /// <summary>
        /// Read once when the page object is built, from the "User" request value; a null or empty
        /// value means add mode, anything else means edit mode for that name.
        /// </summary>
        private string m_userName = HttpContext.Current.Request["User"];
        #endregion
    }
