/*
 * Each call to InstantiateIn builds two table rows for the next user in the list: a visible
 * summary row and a hidden row that lists that user's roles. A counter moves forward on every
 * call, so the container must call once per user, in list order. The same counter makes each
 * element id unique and ties the expand icon to its detail row. Which summary columns appear
 * depends on authentication and provider flags read when the template is created. Roles come
 * either from a role provider or from Windows groups.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.DirectoryServices;
using System.Web.Security;


public class UserListItemTemplate : ITemplate
{
    List<SecurityUser> m_users = new List<SecurityUser>();
    System.Web.Security.RoleProvider m_roleProvider = null;
    /// <summary>
    /// Index of the user rendered next, starting at 0. It is also the suffix of every id, so the
    /// third call writes UserList_Image_2 and DetailRow_2.
    /// </summary>
    int m_ctr = 0;
    /// <summary>
    /// These field initializers run once, when the template object is built, so a template already
    /// in use does not see later changes to these settings.
    /// </summary>
    bool m_useWindowsRoles = SecurityHelper.UseWindowsRoles();
    bool m_isWindowsAuth = SecurityHelper.IsWindowsAuth();
    /// <summary>
    /// Matters only when Windows roles are used: it switches the group lookup target from this
    /// machine's name to the name SecurityHelper.GetDomainName returns for it.
    /// </summary>
    bool m_domain = false;
    bool m_isADProvider = SecurityHelper.IsActiveDirectoryProvider();

    /// <summary>
    /// The list is kept by reference and the counter restarts at 0. The role provider is built even
    /// when Windows roles are used, in which case GetRolesForUser never consults it.
    /// </summary>
    public UserListItemTemplate(List<SecurityUser> users, bool domain)
    {
        m_domain = domain;
        m_users = users;
        m_ctr = 0;
        m_roleProvider = new RoleHelper(AGSInstanceUtil.GetSecurityPhysicalPath(),
            AGSInstanceUtil.GetSecurityVirtualPath());
    }

    /// <summary>
    /// Because m_ctr indexes m_users directly, a call made after every user has been rendered
    /// throws from the list indexer.
    /// </summary>
    public void InstantiateIn(System.Web.UI.Control container)
    {
        // create a row for the user info
        TableRow userRow = new TableRow();
        TableCell userCell = new TableCell();
        Image expImg = new Image();

        userRow.Attributes["style"] = "vertical-align:middle;";
        userCell.CssClass = "list-item";
        expImg.Attributes["id"] = string.Format("UserList_Image_{0}", m_ctr);
        expImg.ImageUrl = "~/Framework/images/expand.gif";
        expImg.Attributes["style"] = "cursor:pointer; vertical-align:middle;";
        // Passes the id of this same user's hidden role table, DetailRow_n, which is assigned
        // further down with the same counter.
        expImg.Attributes["onclick"] = string.Format("toggleDetail(this, '{0}')", string.Format("DetailRow_{0}", m_ctr));

        userCell.Controls.Add(expImg);

        Label userNameLabel = new Label();
        userNameLabel.Attributes["id"] = string.Format("UserName_Label_{0}", m_ctr);
        userNameLabel.CssClass = "field";
        string userName = m_users[m_ctr].UserName.Substring(m_users[m_ctr].UserName.IndexOf("\\") + 1);
        userNameLabel.Text = System.Web.HttpUtility.HtmlEncode(userName);
        userCell.Controls.Add(userNameLabel);
        
        userRow.Cells.Add(userCell);

        // Windows authentication gives only the name cell. Otherwise an email cell is added, and
        // for non-Active Directory providers three more cells follow, five in all.
        if (!m_isWindowsAuth)
        {
            userCell = new TableCell();
            userCell.CssClass = "list-item";

            HyperLink email = new HyperLink();
            email.Attributes["id"] = string.Format("MailTo_HyperLink_{0}", m_ctr);
            email.Target = "new";
            email.CssClass = "field";
            email.NavigateUrl = string.Format("mailto://{0}", m_users[m_ctr].Email);
            // A null or empty address shows a non-breaking space instead of text; other addresses
            // are HTML-encoded for display.
            email.Text = string.IsNullOrEmpty(m_users[m_ctr].Email) ? "&nbsp;" :
                System.Web.HttpUtility.HtmlEncode(m_users[m_ctr].Email);

            userCell.Controls.Add(email);

            userRow.Cells.Add(userCell);

            if (!m_isADProvider)
            {
                userCell = new TableCell();
                userCell.CssClass = "list-item";

                userNameLabel = new Label();
                userNameLabel.Attributes["id"] = string.Format("LastLogon_Label_{0}", m_ctr);
                userNameLabel.CssClass = "field";
                userNameLabel.Text = m_users[m_ctr].LastLoginDate.ToString();
                userCell.Controls.Add(userNameLabel);

                userRow.Cells.Add(userCell);

                userCell = new TableCell();
                userCell.CssClass = "list-item";
                userCell.Attributes["cellpadding"] = "3px";

                email = new HyperLink();
                email.Attributes["id"] = string.Format("Edit_HyperLink_{0}", m_ctr);
                email.ImageUrl = "~/Framework/images/edit_16x16.png";
                // The edit link carries the full user name, including any domain prefix,
                // URL-encoded, unlike the shortened label shown above.
                email.NavigateUrl = string.Format("~/Modules/Security/User.aspx?User={0}",
                    System.Web.HttpUtility.UrlEncode(m_users[m_ctr].UserName));
                email.ToolTip = Resources.ManagerResources.Edit;

                userCell.Controls.Add(email);

                userRow.Cells.Add(userCell);

                userCell = new TableCell();
                userCell.CssClass = "list-item";
                userCell.Attributes["cellpadding"] = "3px";

                expImg = new Image();
                expImg.Attributes["id"] = string.Format("Delete_Button_{0}", m_ctr);
                expImg.Attributes["style"] = "cursor:pointer;";
                expImg.ImageUrl = "~/Framework/images/delete_16x16.png";
                expImg.ToolTip = Resources.ManagerResources.Delete;
                // deleteUser runs only if the confirm dialog returns true. The trailing "return
                // false" cancels the image's default click action either way.
                expImg.Attributes["onclick"] = string.Format(
                    "if(confirm(\"{0}\")) {{ deleteUser('{1}'); }} return false;",
                    Resources.ManagerResources.ConfirmRemoveUser,
                    System.Web.HttpUtility.UrlEncode(m_users[m_ctr].UserName));
                
                userCell.Controls.Add(expImg);

                userRow.Cells.Add(userCell);
            }
        }
        container.Controls.Add(userRow);

        // create a hidden row to display roles
        userRow = new TableRow();
        userCell = new TableCell();
        // Spans five columns, the widest layout the summary row can have.
        userCell.ColumnSpan = 5;

        Table roleTable = new Table();
        roleTable.Attributes["id"] = string.Format("DetailRow_{0}", m_ctr);
        // Starts hidden; the expand icon's toggleDetail call refers to it by this id.
        roleTable.Attributes["style"] = "display: none;";
        TableRow detailRow = new TableRow();
        TableCell detailCell = new TableCell();
        userNameLabel = new Label();
        userNameLabel.Attributes["id"] = string.Format("MemberOf_Label{0}", m_ctr);
        userNameLabel.Text = Resources.ManagerResources.MemberOf;
        detailCell.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
        detailCell.Controls.Add(userNameLabel);

        detailRow.Cells.Add(detailCell);
        roleTable.Rows.Add(detailRow);

        detailRow = new TableRow();
        detailCell = new TableCell();

        HtmlSelect roleList = new HtmlSelect();
        roleList.Attributes["id"] = string.Format("Roles_Select_{0}", m_ctr);
        roleList.Size = 5;
        roleList.Attributes["style"] = "width:275px;border-style:none;";
        // Each role string becomes one option in the five-row list box.
        roleList.DataSource = GetRolesForUser(m_users[m_ctr].UserName);
        roleList.DataBind();

        detailCell.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
        detailCell.Controls.Add(roleList);

        detailRow.Cells.Add(detailCell);
        roleTable.Rows.Add(detailRow);

        userCell.Controls.Add(roleTable);
        userRow.Cells.Add(userCell);

        container.Controls.Add(userRow);

        // Advanced only after both rows are added, so the next call renders the next user.
        m_ctr++;
    }

    private List<string> GetRolesForUser(string userName)
    {
        List<string> roles = new List<string>();

        string[] rolesArr = null;

        // Membership roles come from the role provider. Windows roles come from SecurityHelper's
        // group lookup against either the machine or its domain.
        if (!m_useWindowsRoles)
        {
            rolesArr = m_roleProvider.GetRolesForUser(userName);
        }
        else
        {
            string machine = System.Environment.MachineName;
            if (m_domain)
                machine = SecurityHelper.GetDomainName(System.Environment.MachineName);
            rolesArr = SecurityHelper.GetGroupsForUser(userName, machine);
        }
        // A null result gives an empty list, so the select still binds and renders with no
        // options.
        if (rolesArr == null)
            return roles;

        string roleTemp;
        string user;

        foreach (string r in rolesArr)
        {
            user = r;
            // Strips any prefix up to the first backslash, so "BUILTIN\Users" becomes "Users";
            // names with no backslash are kept whole.
            roleTemp = user.Substring(user.IndexOf("\\") + 1);
            roles.Add(roleTemp);
        }

        return roles;
    }
}
