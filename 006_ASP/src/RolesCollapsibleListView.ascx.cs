using System;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.Server;

public partial class Modules_Security_UserControls_RolesCollapsibleListView : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Applies the last selected role before any change event runs, so the data source has a
        // role name on every request.
        srcRoles.MembershipUserDataSourceInternal.CurrentRoleName = rolesListView.LastSelectedRole.RoleName;
        // Handlers are not kept between requests, so this is attached on every load.
        rolesListView.LastSelectedRoleChanged += new EventHandler(rolesListView_LastSelectedRoleChanged);
    }

    void rolesListView_LastSelectedRoleChanged(object sender, EventArgs e)
    {
        // if the selected index of the Role is changed set the current role name for the userssource
        srcRoles.MembershipUserDataSourceInternal.CurrentRoleName = rolesListView.LastSelectedRole.RoleName;
    }
}
