using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace ASP {
/// <summary>
/// This is the page class of ~/Modules/GISServer/ViewLogFiles.aspx. It builds the log viewer's
/// control tree on top of the GISServer_ViewLogFiles code-behind and serves the request as its own
/// IHttpHandler.
/// </summary>
public class modules_gisserver_viewlogfiles_aspx : global::GISServer_ViewLogFiles, System.Web.IHttpHandler {
public modules_gisserver_viewlogfiles_aspx() {
string[] dependencies;
this.AppRelativeVirtualPath = "~/Modules/GISServer/ViewLogFiles.aspx";
// The statics are filled once per application domain by the first instance. Two first requests at
// once may both run this; they write the same values.
if ((global::ASP.modules_gisserver_viewlogfiles_aspx.@__initialized == false)) {
global::ASP.modules_gisserver_viewlogfiles_aspx.@__stringResource = null; // The page's string resource (its static HTML) is lost: its fragments are left blank.
// These are the page and its code-behind. FrameworkInitialize adds them to every response as file
// dependencies.
dependencies = new string[2];
dependencies[0] = "~/Modules/GISServer/ViewLogFiles.aspx";
dependencies[1] = "~/Modules/GISServer/ViewLogFiles.aspx.cs";
global::ASP.modules_gisserver_viewlogfiles_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
global::ASP.modules_gisserver_viewlogfiles_aspx.@__initialized = true;}
}
private System.Web.UI.HtmlControls.HtmlTitle @__BuildControl__control2() {
 
System.Web.UI.HtmlControls.HtmlTitle @__ctrl;


@__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
System.Web.UI.IParserAccessor @__parser = (System.Web.UI.IParserAccessor)@__ctrl;
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Untitled Page"));
return  @__ctrl;}
private System.Web.UI.HtmlControls.HtmlHead @__BuildControlHead1() {
 
System.Web.UI.HtmlControls.HtmlHead @__ctrl;


@__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Head1 = @__ctrl;
@__ctrl.ID = "Head1";
System.Web.UI.HtmlControls.HtmlTitle @__ctrl1 = this.@__BuildControl__control2();
System.Web.UI.IParserAccessor @__parser = (System.Web.UI.IParserAccessor)@__ctrl;
@__parser.AddParsedSubObject(@__ctrl1);
// The script path is relative, so it resolves against the page's folder, giving
// ~/Modules/GISServer/javascript. The body's onload and the buttons below call
// LogRecordsUIManager.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    <script type=\"text/javascript\" src=\"javascript/LogRecordsUIManager.js" +
"\"></script>\r\n"));
return  @__ctrl;}
private System.Web.UI.ScriptManager @__BuildControlScriptManager1() {
 
System.Web.UI.ScriptManager @__ctrl;


@__ctrl = new System.Web.UI.ScriptManager();
this.ScriptManager1 = @__ctrl;
@__ctrl.ID = "ScriptManager1";
return  @__ctrl;}
private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnRefreshLog() {
 
ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;


@__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
((System.Web.UI.Control)(@__ctrl)).ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnRefreshLog = @__ctrl;
@__ctrl.ID = "btnRefreshLog";
// This is evaluated in the browser when the button is clicked. It reads LogRecordsUIManager and
// the globals g_sort, g_level, g_host, g_config and g_option, which must exist by then. For
// example, page 3 sorted by time gives "pageNum=3&logMask=…&sort=time&…".
@__ctrl.CallbackArgumentsJavaScript = "\'pageNum=\'+LogRecordsUIManager.CurrentPageNumber+\'&logMask=\'+LogRecordsUI" +
"Manager.CurrentLogMask+\'&sort=\'+g_sort+\'&sortorder=\'+LogRecordsUIManager.Sort" +
"Order+\'&level=\'+g_level+\'&host=\'+g_host+\'&config=\'+g_config+\'&option=\'+g_optio" +
"n";
// The button is hidden, so the refresh is only triggered from script.
@__attrAccessor.SetAttribute("style", "display:none");
// RefreshLog is in the code-behind base.
@__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.RefreshLog);
return  @__ctrl;}
private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSaveLogSettings() {
 
ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;


@__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
((System.Web.UI.Control)(@__ctrl)).ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnSaveLogSettings = @__ctrl;
@__ctrl.ID = "btnSaveLogSettings";
// These arguments are also evaluated in the browser: path, size and level come from
// LogRecordsUIManager's current values.
@__ctrl.CallbackArgumentsJavaScript = "\'logpath=\'+LogRecordsUIManager.ServerLogFilePath+\'&logsize=\'+LogRecordsUI" +
"Manager.ServerLogFileSize+\'&loglevel=\'+LogRecordsUIManager.ServerLogLevel";
// The button is hidden like the refresh button and is pressed from script.
@__attrAccessor.SetAttribute("style", "display:none");
@__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SaveLogSettings);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControlLabel2() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Label2 = @__ctrl;
@__ctrl.ID = "Label2";
@__ctrl.Font.Bold = true;
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogPropertyTitle"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControllblInstruction() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.lblInstruction = @__ctrl;
@__ctrl.ID = "lblInstruction";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogPropertiesInstruction"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControllblLogFilePath() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.lblLogFilePath = @__ctrl;
@__ctrl.ID = "lblLogFilePath";
// This renders the label as a label element pointing at the text box. The named control must exist
// in the same container, or rendering throws.
@__ctrl.AssociatedControlID = "txtLogFilePath";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogPropertiesLogFilePathPrompt"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.TextBox @__BuildControltxtLogFilePath() {
 
System.Web.UI.WebControls.TextBox @__ctrl;


@__ctrl = new System.Web.UI.WebControls.TextBox();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.txtLogFilePath = @__ctrl;
@__ctrl.ID = "txtLogFilePath";
@__ctrl.Width = new System.Web.UI.WebControls.Unit(200D, System.Web.UI.WebControls.UnitType.Pixel);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControllblLogFileSize() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.lblLogFileSize = @__ctrl;
@__ctrl.ID = "lblLogFileSize";
@__ctrl.AssociatedControlID = "txtLogFileSize";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogPropertiesLogFileSizePrompt"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.TextBox @__BuildControltxtLogFileSize() {
 
System.Web.UI.WebControls.TextBox @__ctrl;


@__ctrl = new System.Web.UI.WebControls.TextBox();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.txtLogFileSize = @__ctrl;
@__ctrl.ID = "txtLogFileSize";
@__ctrl.Width = new System.Web.UI.WebControls.Unit(100D, System.Web.UI.WebControls.UnitType.Pixel);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControlLabel3() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Label3 = @__ctrl;
@__ctrl.ID = "Label3";
// This is the unit text shown after the log size box.
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "MB"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControllblLogLevel() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.lblLogLevel = @__ctrl;
@__ctrl.ID = "lblLogLevel";
@__ctrl.AssociatedControlID = "ddlLogLevel";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogPropertiesLogLevelPrompt"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.DropDownList @__BuildControlddlLogLevel() {
 
System.Web.UI.WebControls.DropDownList @__ctrl;


@__ctrl = new System.Web.UI.WebControls.DropDownList();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.ddlLogLevel = @__ctrl;
@__ctrl.ID = "ddlLogLevel";
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControllblErrLogSettingsOperation() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.lblErrLogSettingsOperation = @__ctrl;
@__ctrl.ID = "lblErrLogSettingsOperation";
// The label starts empty; the error-msg class styles any text put in it later.
@__ctrl.CssClass = "error-msg";
return  @__ctrl;}
private System.Web.UI.WebControls.Button @__BuildControlbtnOk() {
 
System.Web.UI.WebControls.Button @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Button();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnOk = @__ctrl;
@__ctrl.ID = "btnOk";
// Returning false stops the postback; saving runs in LogRecordsUIManager.OnLogPropertiesSave on
// the client.
@__ctrl.OnClientClick = "LogRecordsUIManager.OnLogPropertiesSave();return false;";
@__ctrl.Width = new System.Web.UI.WebControls.Unit(75D, System.Web.UI.WebControls.UnitType.Pixel);
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "OK"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Button @__BuildControlbtnCancel() {
 
System.Web.UI.WebControls.Button @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Button();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnCancel = @__ctrl;
@__ctrl.ID = "btnCancel";
@__ctrl.Width = new System.Web.UI.WebControls.Unit(75D, System.Web.UI.WebControls.UnitType.Pixel);
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "Cancel"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Panel @__BuildControlLogPropertiesEditPanel() {
 
System.Web.UI.WebControls.Panel @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Panel();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.LogPropertiesEditPanel = @__ctrl;
@__ctrl.ID = "LogPropertiesEditPanel";
// The panel is hidden until LogSettingsPopupExtender shows it as a modal dialog.
@__attrAccessor.SetAttribute("style", "display:none");
@__ctrl.BackColor = System.Drawing.Color.White;
@__ctrl.DefaultButton = "btnOK";
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n       <table id=\"tblSaveProperties\" cellpadding=\"10\" style=\"width: 320px;\">" +
"            \r\n            <tr class=\"modalDialogHeaderRow\">\r\n                <td>\r\n " +
"                   "));
@__parser.AddParsedSubObject(this.@__BuildControlLabel2());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControllblInstruction());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                        </tr>\r\n    " +
"                    <tr>\r\n                            <td style=\"white-space: nowr" +
"ap;\">\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControllblLogFilePath());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td style=\"wid" +
"th: 200px\">\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControltxtLogFilePath());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControllblLogFileSize());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td style=\"wid" +
"th: 200px\">\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControltxtLogFileSize());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControlLabel3());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                        </tr>\r\n    " +
"                    <tr>\r\n                            <td style=\"white-space: nowr" +
"ap;\">\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControllblLogLevel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td style=\"wid" +
"th: 100px\">\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControlddlLogLevel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                        </tr>\r\n    " +
"                    <tr>\r\n                            <td colspan=\"2\" style=\"height: 5" +
"7px\">\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControllblErrLogSettingsOperation());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlbtnOk());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnCancel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                   " +
"                \r\n                </td>\r\n            </tr>            \r\n  " +
"      </table>\r\n    "));
return  @__ctrl;}
private AjaxControlToolkit.ModalPopupExtender @__BuildControlLogSettingsPopupExtender() {
 
AjaxControlToolkit.ModalPopupExtender @__ctrl;


@__ctrl = new AjaxControlToolkit.ModalPopupExtender();
((System.Web.UI.Control)(@__ctrl)).ApplyStyleSheetSkin(this);
this.LogSettingsPopupExtender = @__ctrl;
@__ctrl.ID = "LogSettingsPopupExtender";
// The dialog has a fixed position, 140 and 80 pixels from the top left, instead of being centred.
@__ctrl.X = 140;
@__ctrl.Y = 80;
// Clicking btnLogProperties opens LogPropertiesEditPanel. The IDs are looked up when the extender
// renders, so the target may come later in the form.
@__ctrl.TargetControlID = "btnLogProperties";
@__ctrl.PopupControlID = "LogPropertiesEditPanel";
// btnCancel closes the dialog without a postback, then the cancel script runs.
@__ctrl.CancelControlID = "btnCancel";
// ManagerApplication is looked up on the top window, so the page expects a host window that
// defines it.
@__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
@__ctrl.BackgroundCssClass = "modalBackClass";
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControlLabel6() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Label6 = @__ctrl;
@__ctrl.ID = "Label6";
@__ctrl.Font.Bold = true;
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogColumnLabel1"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControlLabel4() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Label4 = @__ctrl;
@__ctrl.ID = "Label4";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogColumnLabel2"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.CheckBoxList @__BuildControlcblColumns() {
 
System.Web.UI.WebControls.CheckBoxList @__ctrl;


@__ctrl = new System.Web.UI.WebControls.CheckBoxList();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.cblColumns = @__ctrl;
@__ctrl.ID = "cblColumns";
// Items run three per row, left to right, so seven columns give rows of 3, 3 and 1.
@__ctrl.RepeatColumns = 3;
@__ctrl.RepeatDirection = System.Web.UI.WebControls.RepeatDirection.Horizontal;
@__ctrl.CellPadding = 3;
@__ctrl.CellSpacing = 2;
@__ctrl.Width = new System.Web.UI.WebControls.Unit(300D, System.Web.UI.WebControls.UnitType.Pixel);
return  @__ctrl;}
private System.Web.UI.WebControls.Button @__BuildControlbtnSave() {
 
System.Web.UI.WebControls.Button @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Button();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnSave = @__ctrl;
@__ctrl.ID = "btnSave";
@__ctrl.Width = new System.Web.UI.WebControls.Unit(75D, System.Web.UI.WebControls.UnitType.Pixel);
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "Save"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Button @__BuildControlbtnCancelSave() {
 
System.Web.UI.WebControls.Button @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Button();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnCancelSave = @__ctrl;
@__ctrl.ID = "btnCancelSave";
@__ctrl.Width = new System.Web.UI.WebControls.Unit(75D, System.Web.UI.WebControls.UnitType.Pixel);
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "Cancel"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Panel @__BuildControlLogColumnsEditPanel() {
 
System.Web.UI.WebControls.Panel @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Panel();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.LogColumnsEditPanel = @__ctrl;
@__ctrl.ID = "LogColumnsEditPanel";
// The panel is hidden until LogColumnsPopupExtender shows it.
@__attrAccessor.SetAttribute("style", "display:none");
@__ctrl.BackColor = System.Drawing.Color.White;
@__ctrl.DefaultButton = "btnOK";
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"tblLogColumnPanel\" cellpadding=\"10\" style=\"width: 320px" +
";\">            \r\n            <tr class=\"modalDialogHeaderRow\">\r\n                " +
"<td>\r\n                    "));
@__parser.AddParsedSubObject(this.@__BuildControlLabel6());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlLabel4());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
@__parser.AddParsedSubObject(this.@__BuildControlcblColumns());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlbtnSave());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnCancelSave());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                   " +
"                \r\n                </td>\r\n            </tr>            \r\n  " +
"      </table>\r\n    "));
return  @__ctrl;}
private AjaxControlToolkit.ModalPopupExtender @__BuildControlLogColumnsPopupExtender() {
 
AjaxControlToolkit.ModalPopupExtender @__ctrl;


@__ctrl = new AjaxControlToolkit.ModalPopupExtender();
((System.Web.UI.Control)(@__ctrl)).ApplyStyleSheetSkin(this);
this.LogColumnsPopupExtender = @__ctrl;
@__ctrl.ID = "LogColumnsPopupExtender";
// This uses the same fixed position as the properties dialog.
@__ctrl.X = 140;
@__ctrl.Y = 80;
// Clicking btnLogColumns opens LogColumnsEditPanel.
@__ctrl.TargetControlID = "btnLogColumns";
@__ctrl.PopupControlID = "LogColumnsEditPanel";
// btnSave closes the dialog without posting back and runs OnOkScript, so the column choice is
// applied by script.
@__ctrl.OkControlID = "btnSave";
@__ctrl.CancelControlID = "btnCancelSave";
@__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
@__ctrl.OnOkScript = "LogRecordsUIManager.SaveLogColumnChanges();";
@__ctrl.BackgroundCssClass = "modalBackClass";
return  @__ctrl;}
private System.Web.UI.WebControls.Image @__BuildControlImage1() {
 
System.Web.UI.WebControls.Image @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Image();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Image1 = @__ctrl;
@__ctrl.ID = "Image1";
// The ~ path is resolved from the application root, so it holds wherever the page is served from.
@__ctrl.ImageUrl = "~/Modules/GISServer/images/manage-columns_16x16.gif";
return  @__ctrl;}
private System.Web.UI.WebControls.LinkButton @__BuildControlbtnLogColumns() {
 
System.Web.UI.WebControls.LinkButton @__ctrl;


@__ctrl = new System.Web.UI.WebControls.LinkButton();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnLogColumns = @__ctrl;
@__ctrl.ID = "btnLogColumns";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogFileLinkManageColumns"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Image @__BuildControlImage2() {
 
System.Web.UI.WebControls.Image @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Image();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Image2 = @__ctrl;
@__ctrl.ID = "Image2";
@__ctrl.ImageUrl = "~/Modules/GISServer/images/log-properties_16x16.gif";
return  @__ctrl;}
private System.Web.UI.WebControls.LinkButton @__BuildControlbtnLogProperties() {
 
System.Web.UI.WebControls.LinkButton @__ctrl;


@__ctrl = new System.Web.UI.WebControls.LinkButton();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnLogProperties = @__ctrl;
@__ctrl.ID = "btnLogProperties";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogFileLinkLogProperties"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Image @__BuildControlImage3() {
 
System.Web.UI.WebControls.Image @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Image();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Image3 = @__ctrl;
@__ctrl.ID = "Image3";
@__ctrl.ImageUrl = "~/Modules/GISServer/images/log-refresh_16x16.gif";
return  @__ctrl;}
private System.Web.UI.WebControls.LinkButton @__BuildControlbtnRefresh() {
 
System.Web.UI.WebControls.LinkButton @__ctrl;


@__ctrl = new System.Web.UI.WebControls.LinkButton();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.btnRefresh = @__ctrl;
@__ctrl.ID = "btnRefresh";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogFileLinkRefreshLog"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.Label @__BuildControlLabel1() {
 
System.Web.UI.WebControls.Label @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Label();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.Label1 = @__ctrl;
@__ctrl.ID = "Label1";
@__ctrl.Text = System.Convert.ToString(base.GetGlobalResourceObject("ManagerResources", "LogFileLabel1"), System.Globalization.CultureInfo.CurrentCulture);
return  @__ctrl;}
private System.Web.UI.WebControls.DropDownList @__BuildControlddlMessageOptions() {
 
System.Web.UI.WebControls.DropDownList @__ctrl;


@__ctrl = new System.Web.UI.WebControls.DropDownList();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.ddlMessageOptions = @__ctrl;
@__ctrl.ID = "ddlMessageOptions";
return  @__ctrl;}
private System.Web.UI.WebControls.DropDownList @__BuildControlddlLevel() {
 
System.Web.UI.WebControls.DropDownList @__ctrl;


@__ctrl = new System.Web.UI.WebControls.DropDownList();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.ddlLevel = @__ctrl;
@__ctrl.ID = "ddlLevel";
return  @__ctrl;}
private System.Web.UI.WebControls.DropDownList @__BuildControlddlConfiguration() {
 
System.Web.UI.WebControls.DropDownList @__ctrl;


@__ctrl = new System.Web.UI.WebControls.DropDownList();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.ddlConfiguration = @__ctrl;
@__ctrl.ID = "ddlConfiguration";
return  @__ctrl;}
private System.Web.UI.WebControls.DropDownList @__BuildControlddlHost() {
 
System.Web.UI.WebControls.DropDownList @__ctrl;


@__ctrl = new System.Web.UI.WebControls.DropDownList();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.ddlHost = @__ctrl;
@__ctrl.ID = "ddlHost";
return  @__ctrl;}
private System.Web.UI.WebControls.Repeater @__BuildControldtlLogRecords() {
 
System.Web.UI.WebControls.Repeater @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Repeater();
this.dtlLogRecords = @__ctrl;
@__ctrl.ID = "dtlLogRecords";
// Without view state the records are not carried across postbacks; they must be bound again on
// each request that shows them.
@__ctrl.EnableViewState = false;
return  @__ctrl;}
private System.Web.UI.WebControls.Panel @__BuildControlLogRecordsListingPanel() {
 
System.Web.UI.WebControls.Panel @__ctrl;


@__ctrl = new System.Web.UI.WebControls.Panel();
@__ctrl.ApplyStyleSheetSkin(this);
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.LogRecordsListingPanel = @__ctrl;
@__ctrl.ID = "LogRecordsListingPanel";
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
@__parser.AddParsedSubObject(this.@__BuildControldtlLogRecords());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n            "));
return  @__ctrl;}
private System.Web.UI.HtmlControls.HtmlForm @__BuildControlform1() {
 
System.Web.UI.HtmlControls.HtmlForm @__ctrl;


@__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
System.Web.UI.IAttributeAccessor @__attrAccessor = ((System.Web.UI.IAttributeAccessor)(@__ctrl));
this.form1 = @__ctrl;
@__ctrl.ID = "form1";
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
// The ScriptManager comes first in the form, because the callback buttons and modal extenders
// after it need it on the page.
@__parser.AddParsedSubObject(this.@__BuildControlScriptManager1());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnRefreshLog());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnSaveLogSettings());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
// Controls are added in markup order, which is also the order they render in.
@__parser.AddParsedSubObject(this.@__BuildControlLogPropertiesEditPanel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
@__parser.AddParsedSubObject(this.@__BuildControlLogSettingsPopupExtender());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n       \r\n    "));
@__parser.AddParsedSubObject(this.@__BuildControlLogColumnsEditPanel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" \r\n    \r\n    "));
@__parser.AddParsedSubObject(this.@__BuildControlLogColumnsPopupExtender());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlImage1());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                " +
"    </td>\r\n                    <td>\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnLogColumns());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlImage2());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                " +
"    </td>\r\n                    <td>\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnLogProperties());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlImage3());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                " +
"    </td>\r\n                    <td>\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlbtnRefresh());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
@__parser.AddParsedSubObject(this.@__BuildControlLabel1());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n         " +
"               &nbsp;\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlddlMessageOptions());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                " +
"        ,&nbsp;\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlddlLevel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                " +
"        ,&nbsp;\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlddlConfiguration());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                " +
"        ,&nbsp;\r\n                        "));
@__parser.AddParsedSubObject(this.@__BuildControlddlHost());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                   " +
"             \r\n                    </td>\r\n                </tr>\r\n  " +
"          </table>\r\n        </div>\r\n        \r\n        <div id=\"ScrollableCatal" +
"og\" style=\"height:450px\">\r\n            "));
// The log records render inside the 450-pixel ScrollableCatalog div.
@__parser.AddParsedSubObject(this.@__BuildControlLogRecordsListingPanel());
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n         " +
"</div>\r\n     </div>\r\n    \r\n    "));
return  @__ctrl;}
/// <summary>
/// This builds the page's whole tree: the doctype and html literals, the head, the form, then the
/// closing script.
/// </summary>
private void @__BuildControlTree(modules_gisserver_viewlogfiles_aspx @__ctrl) {
 
// Theme may only be set this early, before PreInit; setting it later throws.
@__ctrl.Theme = "SiteBuilder";
// The culture is set before any control is built, so the resource texts looked up in the builders
// use the request's culture.
this.InitializeCulture();
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html PU" +
"BLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD" +
"/xhtml1-transitional.dtd\">\r\n\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r" +
"\n"));
System.Web.UI.HtmlControls.HtmlHead @__ctrl1 = this.@__BuildControlHead1();
@__parser.AddParsedSubObject(@__ctrl1);
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body onload=\"LogRe" +
"cordsUIManager.OnPageLoad();\">\r\n    "));
System.Web.UI.HtmlControls.HtmlForm @__ctrl2 = this.@__BuildControlform1();
@__parser.AddParsedSubObject(@__ctrl2);
// This script sits after the body so the elements it uses exist when it runs. On Firefox it
// focuses the column link and suppresses error messages; $get and Sys.Browser come from the
// ScriptManager's library.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n<script" +
" type=\"text/javascript\" language=\"javascript\">    \r\n    if(Sys.Browser.agent =" +
"= Sys.Browser.Firefox) \r\n    {\r\n        $get(\'btnLogColumns\').focus();\r\n  " +
"      ClientSideMessageDisplay._SuppressErrorMsg();\r\n    }\r\n </script>\r\n</htm" +
"l>\r\n"));
}
protected override void FrameworkInitialize() {
base.FrameworkInitialize();
this.@__BuildControlTree(this);
// The dependencies are added again on every request, from the static list the constructor filled.
this.AddWrappedFileDependencies(global::ASP.modules_gisserver_viewlogfiles_aspx.@__fileDependencies);
// This turns on request validation: reading form, query or cookie values that look like markup
// raises HttpRequestValidationException.
this.Request.ValidateInput();
}
public override int GetTypeHashCode() {
// The value must stay constant for this page type, because view state is checked against it.
return 1377842183;
}
public override void ProcessRequest(HttpContext context) {
base.ProcessRequest(context);
}
/// <summary>
/// These fields are shared by every instance and are set in the constructor only while
/// __initialized is false.
/// </summary>
private static bool @__initialized;
private static object @__fileDependencies;
private static object @__stringResource;
}
}
