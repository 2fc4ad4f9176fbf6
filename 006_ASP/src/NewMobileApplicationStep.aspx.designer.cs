/// <summary>
/// The controls of NewMobileApplicationStep.aspx that the code-behind uses (the markup declares them).
/// </summary>
public partial class Modules_Applications_Wizard_Mobile_NewMobileApplicationStep
{
    protected global::System.Web.UI.WebControls.TextBox textboxNewMobileName;
    protected global::System.Web.UI.WebControls.TextBox textboxNewMobileDesc;
    protected global::System.Web.UI.UpdatePanel updateRefreshClient;
    protected global::System.Web.UI.WebControls.Label labelErrorMessage;
    protected global::System.Web.UI.WebControls.Button buttonMobileStepConfigureNext;
    protected global::System.Web.UI.WebControls.Button buttonMobileStepConfigureCancel;
}
