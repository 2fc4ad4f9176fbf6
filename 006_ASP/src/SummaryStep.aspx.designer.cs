// The controls of Wizard/SummaryStep.aspx that its code uses.
public partial class Modules_Applications_Wizard_SummaryStep
{
    protected global::System.Web.UI.WebControls.Button btnFinish;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.CheckBox chkViewSite;
}
