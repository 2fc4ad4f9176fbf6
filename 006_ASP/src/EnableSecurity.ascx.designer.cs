// Fields of the enable-security control (code in EnableSecurity.ascx.cs), whose tree
// ASP.modules_security_usercontrols_enablesecurity_ascx builds.
public partial class Modules_Security_UserControls_Permissionsl
{
    protected global::System.Web.UI.WebControls.Button btnLaunchEnableSecurityModalPopup;
    protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label Label7;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnOk;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.Panel EnableSecurityDialog;
    protected global::AjaxControlToolkit.ModalPopupExtender LaunchEnableSecurityModalPopupExtender;
}
