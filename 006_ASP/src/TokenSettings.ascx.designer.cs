// Fields of the token settings control, whose tree ASP.modules_security_usercontrols_tokensettings_ascx builds.
public partial class Modules_Security_UserControls_TokenSettings
{
    protected global::System.Web.UI.WebControls.Button btnLaunchTokenSettingsModalPopup;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSaveTokenSettings;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnEnableTokens;
    protected global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton loadTokenSettings;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.CheckBox chkUseToken;
    protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTokenSettings;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label Label7;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label lblTokenWindow;
    protected global::System.Web.UI.WebControls.DropDownList ddlShortTokenTime;
    protected global::System.Web.UI.WebControls.Panel ShortTokenPanel;
    protected global::System.Web.UI.WebControls.Label lblMinutes;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.DropDownList ddlLongTokenTime;
    protected global::System.Web.UI.WebControls.Panel LongTokenPanel;
    protected global::System.Web.UI.WebControls.Label Label6;
    protected global::System.Web.UI.WebControls.Label Label8;
    protected global::System.Web.UI.WebControls.TextBox txtSharedKey;
    protected global::System.Web.UI.WebControls.Panel SharedKeyPanel;
    protected global::System.Web.UI.WebControls.Button btnOk;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.Label lblTMessage;
    protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
    protected global::System.Web.UI.WebControls.Panel TokenSettingsDialog;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.Panel ErrorMessage;
    protected global::AjaxControlToolkit.ModalPopupExtender LaunchTokenSettingsModalPopupExtender;
}
