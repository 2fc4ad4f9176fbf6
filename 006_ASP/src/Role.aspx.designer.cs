// Fields of the role page, whose tree ASP.modules_security_role_aspx builds.
public partial class Security_Role
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSwitch;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.TextBox txtRoleName;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.TextBox txtComment;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow DescriptionRow;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label6;
    protected global::System.Web.UI.WebControls.RadioButton rbLocal;
    protected global::System.Web.UI.WebControls.RadioButton rbDomain;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow domainBar;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.HtmlControls.HtmlSelect lstAvailableUsers;
    protected global::System.Web.UI.WebControls.Panel AvailableUsersPanel;
    protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
    protected global::System.Web.UI.HtmlControls.HtmlInputButton btnRemove;
    protected global::System.Web.UI.HtmlControls.HtmlSelect lstAssignedUsers;
    protected global::System.Web.UI.WebControls.Button btnOK;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow MessageRow;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden listBox1Values;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden listBox2Values;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
