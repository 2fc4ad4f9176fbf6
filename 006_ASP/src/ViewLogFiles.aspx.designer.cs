// The controls of the log files page, as the precompiled page class (ASP.modules_gisserver_viewlogfiles_aspx) builds
// and sets them.
public partial class GISServer_ViewLogFiles
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnRefreshLog;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSaveLogSettings;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Label lblInstruction;
    protected System.Web.UI.WebControls.Label lblLogFilePath;
    protected System.Web.UI.WebControls.TextBox txtLogFilePath;
    protected System.Web.UI.WebControls.Label lblLogFileSize;
    protected System.Web.UI.WebControls.TextBox txtLogFileSize;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.Label lblLogLevel;
    protected System.Web.UI.WebControls.DropDownList ddlLogLevel;
    protected System.Web.UI.WebControls.Label lblErrLogSettingsOperation;
    protected System.Web.UI.WebControls.Button btnOk;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.WebControls.Panel LogPropertiesEditPanel;
    protected AjaxControlToolkit.ModalPopupExtender LogSettingsPopupExtender;
    protected System.Web.UI.WebControls.Label Label6;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.CheckBoxList cblColumns;
    protected System.Web.UI.WebControls.Button btnSave;
    protected System.Web.UI.WebControls.Button btnCancelSave;
    protected System.Web.UI.WebControls.Panel LogColumnsEditPanel;
    protected AjaxControlToolkit.ModalPopupExtender LogColumnsPopupExtender;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.LinkButton btnLogColumns;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.LinkButton btnLogProperties;
    protected System.Web.UI.WebControls.Image Image3;
    protected System.Web.UI.WebControls.LinkButton btnRefresh;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.DropDownList ddlMessageOptions;
    protected System.Web.UI.WebControls.DropDownList ddlLevel;
    protected System.Web.UI.WebControls.DropDownList ddlConfiguration;
    protected System.Web.UI.WebControls.DropDownList ddlHost;
    protected System.Web.UI.WebControls.Repeater dtlLogRecords;
    protected System.Web.UI.WebControls.Panel LogRecordsListingPanel;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
