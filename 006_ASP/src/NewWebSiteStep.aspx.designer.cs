// The controls of Wizard/NewWebSiteStep.aspx that its code uses.
public partial class Modules_Applications_Wizard_NewWebSiteStep
{
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.WebControls.TextBox txtHostName;
    protected global::System.Web.UI.WebControls.TextBox txtInternetHostName;
    protected global::System.Web.UI.WebControls.TextBox txtSiteName;
    protected global::System.Web.UI.WebControls.TextBox txtPortNum;
    protected global::System.Web.UI.WebControls.TextBox txtDescription;
    protected global::System.Web.UI.WebControls.DropDownList httpScheme;
    protected global::System.Web.UI.WebControls.DropDownList lstAvailableTemplates;
    protected global::System.Web.UI.WebControls.Button btnFinish;
    protected global::System.Web.UI.WebControls.Button btnCancel;
}
