/*
 * Renders one role of a role list per call, as an ASP.NET item template fed a list of role names.
 * Each InstantiateIn call uses the role at m_ctr and then advances it, so the template must be
 * instantiated once per role, in list order. A role becomes a visible name row, followed by a
 * hidden detail row listing its members. The name row gets edit and delete controls only when
 * Windows roles are not in use. Member names come either from a RoleHelper over the security paths
 * or, for Windows roles, from the local machine's or the domain's group, as chosen by the
 * constructor's domain flag.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;


public class RoleListItemTemplate : ITemplate
{
	#region member variables

    private List<string> m_roles;
    /// <summary>
    /// Index of the next role to render. Element ids carry it as a suffix, so the client script can
    /// pair an expand image with the DetailRow_n of the same role.
    /// </summary>
    private int m_ctr = 0;
    private RoleProvider m_roleProvider = null;
    /// <summary>
    /// Read once per template instance, when the field is initialized.
    /// </summary>
    private bool m_useWindowsRoles = SecurityHelper.UseWindowsRoles();
    private bool m_domain = false;
    #endregion

	#region Constructors

    public RoleListItemTemplate(List<string> roles, bool domain)
    {
        m_domain = domain;
		m_roles = roles;
        m_ctr = 0;
        m_roleProvider = new RoleHelper(AGSInstanceUtil.GetSecurityPhysicalPath(), AGSInstanceUtil.GetSecurityVirtualPath());
    }

	#endregion
	
	#region public, ITemplate interface methods

    public void InstantiateIn(Control container)
    {
        // Drops everything up to the first backslash, so CORP\Admins shows as Admins. A name
        // without a backslash is kept whole because IndexOf returns -1.
        string roleName = m_roles[m_ctr].Substring(m_roles[m_ctr].IndexOf("\\") + 1);
        // These three names are skipped, but the counter still advances so that the next call
        // renders the next role.
        if (roleName == "?" || roleName == "*" || roleName == "@")
        {
            m_ctr++;
            return;
        }

		TableRow nameRow = new TableRow();
        nameRow.Attributes["style"] = "vertical-align:middle;";
        TableCell nameCell = new TableCell();
		nameCell.CssClass = "list-item";

        Image image = new Image();
        image.Attributes["id"] = string.Format("RoleList_Image_{0}", m_ctr);
        
        image.ImageUrl = "~/Framework/images/expand.gif";
        image.Attributes["style"] = "cursor:pointer; vertical-align:middle;";
        // Clicking the image passes the id of this role's hidden detail table to the client-side
        // toggleDetail function.
        image.Attributes["onclick"] = string.Format("toggleDetail(this, '{0}')", string.Format("DetailRow_{0}", m_ctr));
        
        nameCell.Controls.Add(image);

        Label nameLbl = new Label();
        nameLbl.Attributes["id"] = string.Format("RoleName_Label_{0}", m_ctr);
        nameLbl.CssClass = "field";
        nameLbl.Text = roleName;

        nameCell.Controls.Add(nameLbl);
        nameRow.Cells.Add(nameCell);

        // Edit and delete are offered only for roles from the role provider, not for Windows
        // groups.
        if (!m_useWindowsRoles)
        {
           
            TableCell editCell = new TableCell();
            editCell.CssClass = "list-item";
            editCell.Attributes["cellpadding"] = "3px";

            HyperLink editHyperlink = new HyperLink();
            editHyperlink.Attributes["id"] = string.Format("Edit_HyperLink_{0}", m_ctr);
            editHyperlink.ImageUrl = "~/Framework/images/edit_16x16.png";
            // Edit and delete use the full role name, URL-encoded, not the shortened display name.
            editHyperlink.NavigateUrl = string.Format("~/Modules/Security/Role.aspx?Role={0}", HttpUtility.UrlEncode(m_roles[m_ctr]));
            editHyperlink.ToolTip = Resources.ManagerResources.Edit;

            editCell.Controls.Add(editHyperlink);
			nameRow.Cells.Add(editCell);


            TableCell deleteCell = new TableCell();
            deleteCell.CssClass = "list-item";
            deleteCell.Attributes["cellpadding"] = "3px";

            image = new Image();
            image.Attributes["id"] = string.Format("Delete_Button_{0}", m_ctr);
            image.Attributes["style"] = "cursor:pointer;";
            image.ImageUrl = "~/Framework/images/delete_16x16.png";
            image.ToolTip = Resources.ManagerResources.Delete;
            // The doubled braces become literal braces in the emitted script. deleteRole runs only
            // if the confirm dialog returns true, and return false ends the click there.
            image.Attributes["onclick"] = string.Format("if(confirm(\"{0}\")) {{ deleteRole('{1}'); }} return false;", Resources.ManagerResources.ConfirmRemoveRole, HttpUtility.UrlEncode(m_roles[m_ctr]));

            deleteCell.Controls.Add(image);
            nameRow.Cells.Add(deleteCell);
        }
 
        container.Controls.Add(nameRow);
        TableRow detailsRow = new TableRow();

		TableCell detailsCell = new TableCell();
		detailsCell.ColumnSpan = 5;
        
        Table detailTable = new Table();
        detailTable.Attributes["id"] = string.Format("DetailRow_{0}", m_ctr);
        detailTable.Attributes["style"] = "display: none;";

        TableRow userNameRow = new TableRow();
        TableCell userNameCell = new TableCell();
        Label lblMembers = new Label();
        lblMembers.Attributes["id"] = string.Format("UsersIn_Label{0}", m_ctr);
        lblMembers.Text = Resources.ManagerResources.Members;
        
        userNameCell.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
        userNameCell.Controls.Add(lblMembers);
        userNameRow.Cells.Add(userNameCell);
        detailTable.Rows.Add(userNameRow);

        TableRow usersRow = new TableRow();
        TableCell usersCell = new TableCell();
		HtmlSelect usersInRoleSelect = new HtmlSelect();
        usersInRoleSelect.Attributes["id"] = string.Format("Members_Select_{0}", m_ctr);
        usersInRoleSelect.Size = 5;
        usersInRoleSelect.Attributes["style"] = "width:275px;border-style:none;";

        // Binding a list of strings fills the select with one option per member name.
        usersInRoleSelect.DataSource = GetUsersInRole(m_roles[m_ctr]);
        usersInRoleSelect.DataBind();

        usersCell.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
        usersCell.Controls.Add(usersInRoleSelect);
        usersRow.Cells.Add(usersCell);

        detailTable.Rows.Add(usersRow);

		detailsCell.Controls.Add(detailTable);
		detailsRow.Cells.Add(detailsCell);

        container.Controls.Add(detailsRow);

        // Advanced only after both rows are added, matching the skip path above.
        m_ctr++;
        return;
    }
	#endregion

	#region private helper functions

    private List<string> GetUsersInRole(string roleName)
    {
        List<string> roles = new List<string>();
        string[] users;
        if (!m_useWindowsRoles)
            users = m_roleProvider.GetUsersInRole(roleName);
        else
        {
            // Windows groups are looked up on the local machine unless the template was built for
            // a domain. In that case SecurityHelper resolves the domain name from the machine
            // name.
            string domainName = Environment.MachineName;
            if (m_domain)
                domainName = SecurityHelper.GetDomainName(Environment.MachineName);
            users = SecurityHelper.GetUsersInGroup(roleName,domainName);
        }
            
        foreach (string user in users)
        {
                string name = user.Substring(user.IndexOf("\\") + 1);
                roles.Add(name);
        }
        return roles;
    }
	#endregion
}
