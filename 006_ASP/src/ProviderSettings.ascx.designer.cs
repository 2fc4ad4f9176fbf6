public partial class Modules_Security_UserControls_ProviderSettings1 {

    protected global::System.Web.UI.WebControls.Label Label1;

    protected global::System.Web.UI.WebControls.Label Label2;

    protected global::System.Web.UI.WebControls.Label Label3;

    protected global::System.Web.UI.WebControls.TextBox tbProviderName;

    protected global::System.Web.UI.WebControls.HyperLink btnConfigure;

    protected global::System.Web.UI.WebControls.Panel Panel1;

    protected global::ASP.modules_security_usercontrols_providersettingslist_ascx MembershipProviderList;

    protected global::System.Web.UI.WebControls.CheckBox btnCustomRoles;

    protected global::ASP.modules_security_usercontrols_providersettingslist_ascx RoleProviderList;

    protected global::System.Web.UI.WebControls.Panel pnlCustomRoles;

    protected global::System.Web.UI.WebControls.Panel pnlCustomProvider;

    protected global::System.Web.UI.HtmlControls.HtmlInputHidden pnlCustomProviderState;

    protected global::System.Web.UI.HtmlControls.HtmlInputHidden pnlCustomRolesState;

    protected global::System.Web.UI.HtmlControls.HtmlInputHidden selectedMemberProvider;

    protected global::System.Web.UI.HtmlControls.HtmlInputHidden selectedRoleProvider;
}
