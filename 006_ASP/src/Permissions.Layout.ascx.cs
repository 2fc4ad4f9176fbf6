/*
 * Builds, in code, the whole control tree of a user control that shows a permissions dialog and an
 * update warning dialog as modal popups. FrameworkInitialize calls BuildControlTree, which creates
 * hidden trigger and callback buttons, then the two dialog panels, then two ModalPopupExtenders
 * that reach those buttons and panels only through ID strings. The helpers at the end keep
 * construction short: Skinned applies the page skin and sets the ID, SetStyle writes a raw style
 * attribute, and ManagerText reads captions from the ManagerResources global resources. The
 * callback buttons carry arguments built in the browser from script globals and the hidden
 * listBox2Values input.
 */
#region Using
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
#endregion
/// <summary>
/// Dialog for choosing the roles that are allowed on a server object.
/// </summary>
public partial class Manager_Framework_Permissions : UserControl
{
  #region Controls
  /// <summary>
  /// These fields are filled by BuildControlTree, not by a markup parser. The IDs given to them are
  /// the strings that the extenders and the client script look up, so renaming an ID breaks those
  /// references silently.
  /// </summary>
  protected Button btnLaunchPermissionsModalPopup;
  protected Button btnLaunchWarningModalPopup;
  protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSavePermissions;
  protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton loadPermissions;
  protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnUpdateView;
  protected Panel PermissionsDialog;
  protected HtmlTable tblPermissions;
  protected Panel DialogTitlePanel;
  protected Label lblHeader;
  protected Panel EnableSecurityPanel;
  protected CheckBox chkEnableApplicationSecurity;
  protected HtmlTableRow domainBar;
  protected Label Label1;
  protected RadioButton rbLocal;
  protected RadioButton rbDomain;
  protected Label lblAvailable;
  protected Label lblAllowed;
  protected Panel AvailableRolesPanel;
  protected HtmlSelect lstAvailableRoles;
  protected HtmlInputButton btnAdd;
  protected HtmlInputButton btnRemove;
  protected Panel AllowedRolesPanel;
  protected HtmlSelect lstAllowedRoles;
  protected Panel SecurityDisabledMessage;
  protected Literal Literal1;
  protected Button btnOK;
  protected Button btnCancel;
  protected HtmlTableRow MessageRow;
  protected Label lblPErrorMessage;
  protected Panel WarningDialog;
  protected HtmlTable Table1;
  protected Image Image1;
  protected Label Label3;
  protected Label Label2;
  protected Button btnOk1;
  protected Button btnCancel1;
  protected AjaxControlToolkit.ModalPopupExtender LaunchPermissionsModalPopupExtender;
  protected AjaxControlToolkit.ModalPopupExtender LaunchWarningModalPopupExtender;
  #endregion

  #region Page Events

  protected override void FrameworkInitialize()
  {
    base.FrameworkInitialize();
    // Runs right after the base setup, so every control exists before the control's Init and later
    // lifecycle stages touch them.
    BuildControlTree();
  }
  #endregion

  #region Layout
  private void BuildControlTree()
  {
    // Hidden by CSS but still rendered, because each trigger button is the TargetControlID of one
    // popup extender.
    btnLaunchPermissionsModalPopup = Skinned(new Button(), "btnLaunchPermissionsModalPopup");
    SetStyle(btnLaunchPermissionsModalPopup, "display:none");

    btnLaunchWarningModalPopup = Skinned(new Button(), "btnLaunchWarningModalPopup");
    SetStyle(btnLaunchWarningModalPopup, "display:none");

    btnSavePermissions = Skinned(new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton(), "btnSavePermissions");
    // The browser evaluates this expression when the button fires. It yields text such as
    // sitename=Default&siteid=3&isservice=false&listbox2=... The values are read from page globals
    // and from the hidden listBox2Values input, so that input must be on the page or
    // getElementById returns null and the script fails.
    btnSavePermissions.CallbackArgumentsJavaScript = "'sitename=' + g_siteName + '&siteid=' + g_siteID + '&isservice=' + g_isService + '&listbox2='+document.getElementById('listBox2Values').value+'&updatedescendants='+g_updateDescendants+'&enableappsecurity='+g_enableApplicationSecurity";
    SetStyle(btnSavePermissions, "display:none");
    btnSavePermissions.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(PermissionsSavedEventHandler);

    loadPermissions = Skinned(new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton(), "loadPermissions");
    // Loading sends the viewed domain instead of the allowed-role list and the save flags.
    loadPermissions.CallbackArgumentsJavaScript = "'sitename=' + g_siteName + '&siteid=' + g_siteID + '&isservice=' + g_isService + '&domain=' + g_viewdomain";
    SetStyle(loadPermissions, "display:none;");
    loadPermissions.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(DoModalEventHandler);

    btnUpdateView = Skinned(new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton(), "btnUpdateView");
    // Updating the view sends both the domain and the current allowed-role list.
    btnUpdateView.CallbackArgumentsJavaScript = "'sitename=' + g_siteName + '&siteid=' + g_siteID + '&isservice=' + g_isService + '&domain=' + g_viewdomain +'&listbox2=' + document.getElementById('listBox2Values').value";
    SetStyle(btnUpdateView, "display:none;");
    btnUpdateView.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(UpdateView);

    // All of these are direct children of this control, so the extenders' ID strings resolve
    // inside one naming container.
    Controls.Add(btnLaunchPermissionsModalPopup);
    Controls.Add(btnLaunchWarningModalPopup);
    Controls.Add(btnSavePermissions);
    Controls.Add(loadPermissions);
    Controls.Add(btnUpdateView);
    Controls.Add(BuildPermissionsDialog());
    Controls.Add(BuildWarningDialog());
    Controls.Add(BuildPermissionsPopup());
    Controls.Add(BuildWarningPopup());
  }

  /// <summary>
  /// Rows are added in display order: header, security checkbox, domain choice, role lists,
  /// disabled message, buttons, error message and two hidden inputs.
  /// </summary>
  private Panel BuildPermissionsDialog()
  {
    // Title row
    lblHeader = BoldLabel("lblHeader", "Permissions");
    DialogTitlePanel = Skinned(new Panel(), "DialogTitlePanel");
    DialogTitlePanel.Controls.Add(lblHeader);
    HtmlTableRow headerRow = Row(Cell(DialogTitlePanel));
    headerRow.Attributes["class"] = "modalDialogHeaderRow";

    // Application security row
    chkEnableApplicationSecurity = Skinned(new CheckBox(), "chkEnableApplicationSecurity");
    chkEnableApplicationSecurity.Text = ManagerText("EnableApplicationSecurity");
    EnableSecurityPanel = Skinned(new Panel(), "EnableSecurityPanel");
    // Hidden only by CSS, so it is still rendered and client script can reveal it. The domain row
    // below instead uses Visible = false, which keeps it out of the output entirely.
    SetStyle(EnableSecurityPanel, "display:none;");
    EnableSecurityPanel.Controls.Add(chkEnableApplicationSecurity);
    HtmlTableCell securityCell = Cell(EnableSecurityPanel);
    securityCell.Align = "left";
    SetStyle(securityCell, "padding-left: 10px;");

    // Local or domain roles
    Label1 = BoldLabel("Label1", "DomainRolePrompt");
    rbLocal = Skinned(new RadioButton(), "rbLocal");
    rbLocal.AutoPostBack = false;
    // The shared group name makes the two radio buttons mutually exclusive, and Local starts
    // selected.
    rbLocal.GroupName = "domain";
    rbLocal.Checked = true;
    rbLocal.Text = ManagerText("Local");
    rbDomain = Skinned(new RadioButton(), "rbDomain");
    rbDomain.AutoPostBack = false;
    rbDomain.GroupName = "domain";
    rbDomain.Text = ManagerText("Domain");
    HtmlTableCell domainCell = Cell(Label1, Html("&nbsp;"), rbLocal, Html("&nbsp;"), rbDomain);
    domainCell.Align = "left";
    SetStyle(domainCell, "padding-left: 10px;");
    domainBar = Row(domainCell);
    domainBar.ID = "domainBar";
    domainBar.Visible = false;

    // Available and allowed role lists
    lblAvailable = BoldLabel("lblAvailable", "AvailableRolesPrompt");
    lblAllowed = BoldLabel("lblAllowed", "AlowedRolesPrompt");
    lstAvailableRoles = RoleList("lstAvailableRoles");
    AvailableRolesPanel = Skinned(new Panel(), "AvailableRolesPanel");
    AvailableRolesPanel.Controls.Add(lstAvailableRoles);
    btnAdd = RoleButton("btnAdd", "AddButton");
    btnRemove = RoleButton("btnRemove", "RemoveButton");
    lstAllowedRoles = RoleList("lstAllowedRoles");
    AllowedRolesPanel = Skinned(new Panel(), "AllowedRolesPanel");
    AllowedRolesPanel.Controls.Add(lstAllowedRoles);
    // The literal fragments and the controls are rendered one after another in argument order, so
    // their sequence alone sets the nested table structure. Moving one control or fragment changes
    // the layout.
    HtmlTableCell rolesCell = Cell(
      Html("<table id=\"tblRoles\" class=\"dataEntryTable\" cellpadding=\"5\"><tr><td>"),
      lblAvailable,
      Html("</td><td></td><td>"),
      lblAllowed,
      Html("</td></tr><tr><td>"),
      AvailableRolesPanel,
      Html(""),
      btnAdd,
      Html("<br /><br />"),
      btnRemove,
      Html("</td></tr></table></td><td>"),
      AllowedRolesPanel,
      Html("</td></tr></table>"));

    // Security disabled message
    Literal1 = new Literal();
    Literal1.ID = "Literal1";
    Literal1.Text = ManagerText("SecurityDisabledMessage");
    SecurityDisabledMessage = Skinned(new Panel(), "SecurityDisabledMessage");
    SecurityDisabledMessage.ForeColor = System.Drawing.Color.Red;
    // Red text that starts hidden, for client script to show.
    SetStyle(SecurityDisabledMessage, "display:none;");
    SecurityDisabledMessage.Controls.Add(Literal1);
    HtmlTableCell disabledCell = Cell(SecurityDisabledMessage);
    disabledCell.Align = "left";
    disabledCell.ColSpan = 2;

    // Save and cancel
    btnOK = Skinned(new Button(), "btnOK");
    // Returning false cancels the postback, so Save acts only through Permissions_OnOk in the
    // browser.
    btnOK.OnClientClick = "Permissions_OnOk();return false;";
    btnOK.CssClass = "button";
    btnOK.Text = ManagerText("Save");
    btnCancel = Skinned(new Button(), "btnCancel");
    btnCancel.CssClass = "button";
    btnCancel.Text = ManagerText("Cancel");
    HtmlTableCell buttonCell = Cell(btnOK, btnCancel);
    buttonCell.Align = "right";
    SetStyle(buttonCell, "padding-right: 20px;");

    // Error message
    lblPErrorMessage = Skinned(new Label(), "lblPErrorMessage");
    lblPErrorMessage.Text = "";
    lblPErrorMessage.ForeColor = System.Drawing.Color.Red;
    HtmlTableCell messageCell = Cell(lblPErrorMessage);
    messageCell.ColSpan = 2;
    MessageRow = Row(messageCell);
    MessageRow.ID = "MessageRow";

    // Every row here holds a single cell. Column spans of 2 are set on some cells all the same.
    tblPermissions = new HtmlTable();
    tblPermissions.ID = "tblPermissions";
    tblPermissions.CellPadding = 0;
    tblPermissions.Attributes["class"] = "dataEntryTable";
    SetStyle(tblPermissions, "width:150px;border-style:solid");
    tblPermissions.Rows.Add(headerRow);
    tblPermissions.Rows.Add(Row(securityCell));
    tblPermissions.Rows.Add(domainBar);
    tblPermissions.Rows.Add(Row(rolesCell));
    tblPermissions.Rows.Add(Row(disabledCell));
    tblPermissions.Rows.Add(Row(buttonCell));
    tblPermissions.Rows.Add(MessageRow);
    // Written as raw HTML rather than server controls, so the id stays exactly listBox1Values and
    // listBox2Values instead of gaining a naming-container prefix. The callback scripts above
    // depend on that exact id.
    tblPermissions.Rows.Add(Row(Cell(Html("<input id=\"listBox1Values\" name=\"listBox1Values\" type=\"hidden\" />"))));
    tblPermissions.Rows.Add(Row(Cell(Html("<input id=\"listBox2Values\" name=\"listBox2Values\" type=\"hidden\" />"))));

    PermissionsDialog = Skinned(new Panel(), "PermissionsDialog");
    PermissionsDialog.BackColor = System.Drawing.Color.White;
    // Kept hidden until the permissions extender shows it. DefaultButton makes Enter inside the
    // panel act as the Save button.
    SetStyle(PermissionsDialog, "display:none");
    PermissionsDialog.DefaultButton = "btnOK";
    PermissionsDialog.Controls.Add(tblPermissions);
    return PermissionsDialog;
  }

  private Panel BuildWarningDialog()
  {
    Image1 = Skinned(new Image(), "Image1");
    SetStyle(Image1, "vertical-align:middle;");
    Image1.ImageUrl = "~/Framework/images/msgwarning.gif";
    Label3 = BoldLabel("Label3", "Warning");
    HtmlTableCell titleCell = Cell(Image1, Label3);
    SetStyle(titleCell, "width: 200px");
    HtmlTableRow titleRow = Row(titleCell);
    titleRow.Attributes["class"] = "modalDialogHeaderRow";

    Label2 = Skinned(new Label(), "Label2");
    // A 450 px label inside a table styled 477 px wide.
    Label2.Width = new Unit(450d, UnitType.Pixel);
    Label2.Text = ManagerText("UpdateDescendantsWarning");
    HtmlTableCell warningCell = Cell(Label2);
    SetStyle(warningCell, "width: 200px");

    btnOk1 = Skinned(new Button(), "btnOk1");
    btnOk1.CssClass = "button";
    btnOk1.Text = ManagerText("Ok");
    btnCancel1 = Skinned(new Button(), "btnCancel1");
    btnCancel1.CssClass = "button";
    btnCancel1.Text = ManagerText("Cancel");
    HtmlTableCell buttonCell = Cell(btnOk1, btnCancel1);
    buttonCell.Align = "right";
    buttonCell.ColSpan = 2;
    SetStyle(buttonCell, "padding-right: 20px;");

    Table1 = new HtmlTable();
    Table1.ID = "Table1";
    Table1.CellPadding = 0;
    Table1.Attributes["class"] = "dataEntryTable";
    SetStyle(Table1, "width:477px;border-style:solid");
    Table1.Rows.Add(titleRow);
    Table1.Rows.Add(Row(warningCell));
    Table1.Rows.Add(Row(buttonCell));

    WarningDialog = Skinned(new Panel(), "WarningDialog");
    WarningDialog.BackColor = System.Drawing.Color.White;
    SetStyle(WarningDialog, "display:none");
    WarningDialog.DefaultButton = "btnOk1";
    WarningDialog.Controls.Add(Table1);
    return WarningDialog;
  }

  /// <summary>
  /// Clicking the hidden btnLaunchPermissionsModalPopup shows PermissionsDialog over a
  /// modalBackClass backdrop at offset 20, 30. Cancelling also runs StopModalPopUp on the top
  /// window's ManagerApplication.
  /// </summary>
  private AjaxControlToolkit.ModalPopupExtender BuildPermissionsPopup()
  {
    LaunchPermissionsModalPopupExtender = Skinned(new AjaxControlToolkit.ModalPopupExtender(), "LaunchPermissionsModalPopupExtender");
    LaunchPermissionsModalPopupExtender.BackgroundCssClass = "modalBackClass";
    LaunchPermissionsModalPopupExtender.CancelControlID = "btnCancel";
    LaunchPermissionsModalPopupExtender.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
    LaunchPermissionsModalPopupExtender.OkControlID = "btnCancel";
    LaunchPermissionsModalPopupExtender.X = 20;
    LaunchPermissionsModalPopupExtender.Y = 30;
    LaunchPermissionsModalPopupExtender.TargetControlID = "btnLaunchPermissionsModalPopup";
    LaunchPermissionsModalPopupExtender.PopupControlID = "PermissionsDialog";
    return LaunchPermissionsModalPopupExtender;
  }

  private AjaxControlToolkit.ModalPopupExtender BuildWarningPopup()
  {
    LaunchWarningModalPopupExtender = Skinned(new AjaxControlToolkit.ModalPopupExtender(), "LaunchWarningModalPopupExtender");
    LaunchWarningModalPopupExtender.BackgroundCssClass = "modalBackClass";
    LaunchWarningModalPopupExtender.CancelControlID = "btnCancel1";
    LaunchWarningModalPopupExtender.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
    LaunchWarningModalPopupExtender.OkControlID = "btnOk1";
    // Runs after btnOk1 closes the warning popup. Cancel goes through btnCancel1 and the same
    // StopModalPopUp script as the permissions popup.
    LaunchWarningModalPopupExtender.OnOkScript = "Warning_OnOk()";
    LaunchWarningModalPopupExtender.X = 20;
    LaunchWarningModalPopupExtender.Y = 30;
    LaunchWarningModalPopupExtender.TargetControlID = "btnLaunchWarningModalPopup";
    LaunchWarningModalPopupExtender.PopupControlID = "WarningDialog";
    return LaunchWarningModalPopupExtender;
  }
  #endregion

  #region Private Methods
  /// <summary>
  /// Returns the same instance typed as T, so a control can be created, skinned, named and assigned
  /// in one expression.
  /// </summary>
  private T Skinned<T>(T control, string id) where T : Control
  {
    control.ApplyStyleSheetSkin(Page);
    control.ID = id;
    return control;
  }

  /// <summary>
  /// Replaces the whole style attribute, so a second call overwrites the first instead of adding to
  /// it. The cast throws InvalidCastException for a control that does not implement
  /// IAttributeAccessor.
  /// </summary>
  private static void SetStyle(Control control, string style)
  {
    ((IAttributeAccessor)control).SetAttribute("style", style);
  }

  private string ManagerText(string key)
  {
    // Convert.ToString turns a missing resource (null) into an empty string, so an absent key
    // gives a blank caption instead of an exception.
    return Convert.ToString(GetGlobalResourceObject("ManagerResources", key), CultureInfo.CurrentCulture);
  }

  private Label BoldLabel(string id, string resourceKey)
  {
    // Used for all bold captions. The resource key is passed through to ManagerText unchanged.
    Label label = Skinned(new Label(), id);
    label.Font.Bold = true;
    label.Text = ManagerText(resourceKey);
    return label;
  }

  /// <summary>
  /// Builds a 280 px multi-select box that shows 20 rows. Name matches ID, so a form post carries
  /// the selection under that same name.
  /// </summary>
  private static HtmlSelect RoleList(string id)
  {
    HtmlSelect list = new HtmlSelect();
    list.ID = id;
    list.Name = id;
    list.Size = 20;
    SetStyle(list, "width: 280px");
    list.Multiple = true;
    return list;
  }

  private HtmlInputButton RoleButton(string id, string resourceKey)
  {
    HtmlInputButton button = new HtmlInputButton();
    button.ID = id;
    // Setting type to button keeps a click from submitting the form, so adding and removing roles
    // happens only in client script.
    button.Attributes["type"] = "button";
    button.Attributes["class"] = "button";
    SetStyle(button, "width:90px");
    button.Value = ManagerText(resourceKey);
    return button;
  }

  private static LiteralControl Html(string text)
  {
    // Wraps markup so it can sit among server controls in a cell's child list.
    return new LiteralControl(text);
  }

  /// <summary>
  /// Children are added in argument order. Calling it with no arguments yields an empty td.
  /// </summary>
  private static HtmlTableCell Cell(params Control[] children)
  {
    HtmlTableCell cell = new HtmlTableCell("td");
    foreach (Control child in children)
    {
      cell.Controls.Add(child);
    }
    return cell;
  }

  /// <summary>
  /// Every row built here holds exactly one cell.
  /// </summary>
  private static HtmlTableRow Row(HtmlTableCell cell)
  {
    HtmlTableRow row = new HtmlTableRow();
    row.Cells.Add(cell);
    return row;
  }
  #endregion
}
