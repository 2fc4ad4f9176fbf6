// Fields of the security settings wizard, whose tree ASP.modules_security_wizard_securitysettingswizard_ascx builds.
public partial class Modules_Security_Wizard_SecuritySettingsWizard
{
    protected global::System.Web.UI.WebControls.Button btnLaunchUnAuthorizedDialog;
    protected global::System.Web.UI.WebControls.Button btnLaunchSecuritySettingsWizard;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnFinishWizard;
    protected global::System.Web.UI.WebControls.Panel SecuritySettingsWizard;
    protected global::System.Web.UI.HtmlControls.HtmlTable tblSqlSettings;
    protected global::Modules_Security_Wizard_SecurityStoreType SecurityStoreType1;
    protected global::System.Web.UI.UserControl SqlSettings1;
    protected global::Modules_Security_Wizard_SecurityWindowsSettings WindowsSettings1;
    protected global::System.Web.UI.UserControl AuthenticationSettings1;
    protected global::System.Web.UI.UserControl SMTPSettings1;
    protected global::System.Web.UI.WebControls.Button btnPrevious;
    protected global::System.Web.UI.WebControls.Button btnNext;
    protected global::System.Web.UI.WebControls.Button btnFinish;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.Panel WarningDialog;
    protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Button btnOk1;
    protected global::System.Web.UI.WebControls.Button btnCancel1;
    protected global::AjaxControlToolkit.ModalPopupExtender LaunchUnAuthorizedModalPopupExtender;
    protected global::AjaxControlToolkit.ModalPopupExtender LaunchSecuritySettingsWizard;
}
