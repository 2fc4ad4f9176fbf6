/*
 * Builds the whole control tree of the mobile services wizard step in code, then leaves the
 * behaviour to the code-behind page it derives from. FrameworkInitialize runs BuildPage, which
 * assembles the head and a single server form. Each Build method creates its controls, stores them
 * in the protected fields the base page declares, and wires their events to the base page's
 * handlers. Controls and literal HTML strings go to AddChildren in the order they render, so
 * argument order is markup order. Small factory helpers give each control its skin, its ID and
 * localized text from the MobileModuleResources global resources.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using AjaxControlToolkit;

using Adf = ESRI.ArcGIS.ADF.Web.UI.WebControls;
using Color = System.Drawing.Color;

namespace ASP
{
  /// <summary>
  /// Derives from the code-behind page, so the fields it assigns and the handlers it subscribes are
  /// the ones the base page's event handlers read. Once BuildPage has run, the base class sees a
  /// fully populated set of controls.
  /// </summary>
  public class modules_applications_nonsitebuilder_mobile_selectmobileservicesstep_aspx : global::Modules_Applications_Wizard_Mobile_SelectServicesStep, IHttpHandler
  {
    /// <summary>
    /// Global resource class name that GetText passes to GetGlobalResourceObject for every
    /// localized label, button and tab header.
    /// </summary>
    private const string ResourceClass = "MobileModuleResources";
    /// <summary>
    /// App-relative prefix for image URLs; the image control resolves the leading "~" against the
    /// application root when it renders.
    /// </summary>
    private const string ImageFolder = "~/Modules/Applications/images/";
    /// <summary>
    /// Client script that closes the modal dialog through the top window. It is used as the
    /// extenders' OnCancelScript and as the OnClientClick of the popup Cancel buttons.
    /// </summary>
    private const string StopModalPopUpScript = "top.ManagerApplication.StopModalPopUp();";
    /// <summary>
    /// Shared onkeydown handler for every range text box. Returning the script's result lets that
    /// handler cancel a keystroke by returning false.
    /// </summary>
    private const string RangeKeyDownScript = "return onRangeValidatekeydown(event);";
    /// <summary>
    /// Opening markup placed first in each tab's content, ahead of the localized description
    /// literal, so the description renders in 8 pt Verdana.
    /// </summary>
    private const string TabDescriptionSpan = "\r\n                                <span style=\"font-family: Verdana; font-size: 8pt\">\r\n                                  ";

    public modules_applications_nonsitebuilder_mobile_selectmobileservicesstep_aspx()
    {
      // Relative paths on this page resolve against this app-relative location.
      AppRelativeVirtualPath = "~/Modules/Applications/NonSiteBuilder/Mobile/SelectMobileServicesStep.aspx";
      // The page's string resource (its static HTML) is not part of the site: there is none to read.
    }

    /// <summary>
    /// ValidateInput makes the form, query string and cookies be checked for dangerous input when
    /// they are first read.
    /// </summary>
    protected override void FrameworkInitialize()
    {
      base.FrameworkInitialize();
      // The tree is built here, before the Init phase. That way every control field is set before
      // the base page's Page_Load reads it (for example labelErrorMessage), and view state and
      // posted values can be loaded into the controls.
      BuildPage();
      Request.ValidateInput();
    }

    #region Page layout

    private void BuildPage()
    {
      // Page.Theme may only be assigned up to PreInit, and a later assignment throws
      // InvalidOperationException; FrameworkInitialize runs inside that window.
      Theme = "SiteBuilder";
      // Runs the page's culture hook before the first GetText call, so any culture it sets is in
      // force when the localized strings below are read.
      InitializeCulture();

      // The DOCTYPE, html, body and trailing script are literal text around the head and the form.
      // The trailing script registers AttachEventListeners with Sys.Application, which relies on
      // the ASP.NET AJAX client library that the form's ScriptManager emits.
      AddChildren(this,
        "\r\n  \r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n",
        BuildHead(),
        "\r\n<body>\r\n  ",
        BuildForm(),
        "\r\n</body>\r\n  <script type=\"text/javascript\" language=\"javascript\">\r\n    Sys.Application.add_init(AttachEventListeners);\r\n  </script>\r\n</html>\r\n");
    }

    /// <summary>
    /// The head holds the fixed title text followed by one resource literal, and is created with
    /// the tag name "head".
    /// </summary>
    private HtmlHead BuildHead()
    {
      HtmlTitle title = new HtmlTitle();
      AddChildren(title, "SelectServicesStep");

      HtmlHead head = new HtmlHead("head");
      AddChildren(head, title, ResourceLiteral(85077, 317));
      return head;
    }

    /// <summary>
    /// Creates the single server form and fills it, in this order, with: four modal dialogs with
    /// their popup extenders, the data source discovery panel, the layer list with its add and
    /// remove links, the configuration panel and the wizard navigation buttons.
    /// </summary>
    private HtmlForm BuildForm()
    {
      SelectServicesStep = new HtmlForm();
      SelectServicesStep.ID = "SelectServicesStep";

      // The ScriptManager is the form's first server control. The update panels, tab container and
      // modal popup extenders added after it need it, and ASP.NET requires the ScriptManager to
      // appear before any control that uses it.
      Scriptmanager1 = new ScriptManager();
      Scriptmanager1.ID = "Scriptmanager1";

      // Created ahead of the long list because it is placed inside it later, in a table cell with
      // display:none, so it is on the page but not visible.
      callbackRemoveLayer = Skin(new Adf.CallbackButton(), "callbackRemoveLayer");
      callbackRemoveLayer.Clicked += callbackRemoveLayer_click;

      // Created early and added near the end of the form. It shows bold red text, starts with no
      // content and is filled by the base page (Page_Load clears it on the first request).
      labelErrorMessage = NewLabel("labelErrorMessage", null, true);
      labelErrorMessage.ForeColor = Color.Red;

      // Fields such as modalpopNewLayers are assigned inside the argument list; C# evaluates
      // arguments left to right, so each control is created and stored in the order it renders.
      // The SDC, credential and validation popups target buttons kept in display:none divs, so
      // they open only when that hidden button is clicked programmatically; the new-layers popup
      // targets the visible Add Layer link. Extenders name their target, panel, OK and Cancel
      // controls by ID, so renaming any of those controls means updating the matching
      // NewModalPopup arguments.
      AddChildren(SelectServicesStep,
        "\r\n  \r\n    ",
        Scriptmanager1,
        "\r\n  \r\n    <div id=\"AddNewLayerPanel\">\r\n      ",
        BuildNewLayersPanel(),
        "\r\n      ",
        modalpopNewLayers = NewModalPopup("modalpopNewLayers", "linkButtonAddLayer", "panelNewLayers", "callbackAddLayerApply", "buttonAddLayerCancel", true),
        "\r\n    </div>\r\n    \r\n    <div id=\"AddSdcLayerPanel\">\r\n      ",
        BuildAddSdcPanel(),
        "\r\n      ",
        modalpopupAddSdc = NewModalPopup("modalpopupAddSdc", "buttonSdcHidden", "panelAddSdcLayer", "callbackAddSdcAdd", "buttonAddSdcCancel", true),
        "\r\n      \r\n      <div style=\"display: none; visibility: hidden\" >\r\n        ",
        buttonSdcHidden = NewButton("buttonSdcHidden", null, null),
        "\r\n      </div>\r\n    </div>\r\n    \r\n    <div id=\"SecuredServicePanelMain\">\r\n      ",
        BuildSecuredServicePanel(),
        "\r\n      ",
        modalpopCredentials = NewModalPopup("modalpopCredentials", "buttonCredentialHidden", "panelSecuredService", "callbackButtonCredentialOk", "buttonCredentialCancel", true),
        "\r\n    \r\n      <div style=\"display: none; visibility: hidden\" >\r\n        ",
        buttonCredentialHidden = NewButton("buttonCredentialHidden", null, null),
        "\r\n      </div>\r\n    </div>\r\n    \r\n    <div id=\"ValidationErrorPanelMain\">\r\n      ",
        BuildValidationErrorPanel(),
        "\r\n      ",
        modalpopValidationError = NewModalPopup("modalpopValidationError", "buttonValidationErrorHidden", "panelValidationError", "buttonValidateErrorOk", "buttonValidateCancel", false),
        "\r\n        \r\n      <div style=\"display: none; visibility: hidden\" >\r\n        ",
        buttonValidationErrorHidden = NewButton("buttonValidationErrorHidden", null, null),
        "\r\n      </div>\r\n    </div>\r\n  \r\n    <div id=\"MapDataSourcePanelMain\">\r\n      ",
        BuildMapDataSourcePanel(),
        ResourceLiteral(96260, 282),
        labelMobileStepPageDesc = NewLabel("labelMobileStepPageDesc", "SelectMobileServicePageDescription", false),
        ResourceLiteral(96542, 314),
        imageAddLayer = NewImage("imageAddLayer", "LayerAdd.gif"),
        "\r\n                  ",
        linkButtonAddLayer = NewLinkButton("linkButtonAddLayer", "top.ManagerApplication.StartModalPopUp(true);", "SelectMobileServiceAddLayerLink"),
        " | \r\n                  ",
        imageRemoveLayer = NewImage("imageRemoveLayer", "LayerRemove.gif"),
        "               \r\n                  ",
        linkButtonRemoveLayer = NewLinkButton("linkButtonRemoveLayer", null, "SelectMobileServiceRemoveLayerLink"),
        "               \r\n                </td>\r\n                <td style=\"display:none\">\r\n                  ",
        callbackRemoveLayer,
        "\r\n                </td>\r\n              </tr>\r\n              \r\n              <tr><td><br /></td></tr>\r\n              \r\n              <tr>\r\n                <td></td>\r\n                <td>\r\n                  ",
        labelAvailablelayersTitle = NewLabel("labelAvailablelayersTitle", "SelectMobileServiceAvailableLayersTitle", false),
        "\r\n                </td>\r\n                <td></td>\r\n                <td></td>\r\n                <td>\r\n                  ",
        labelSelectedLayerTitle = NewLabel("labelSelectedLayerTitle", "SelectMobileServiceSelectedLayerTitle", false),
        "\r\n                </td>\r\n              </tr>\r\n              \r\n              <tr>\r\n                <td></td>\r\n                <td colspan=\"2\">                            \r\n                  ",
        BuildAvailableLayersTree(),
        "\r\n                </td>\r\n                <td id=\"selectedServicesNodeMovement\" style=\"text-align: center; width: 15px\">\r\n                </td>\r\n                <td>\r\n                  ",
        BuildSelectedConfigurationPanel(),
        "\r\n                </td>\r\n              </tr>\r\n            </table>\r\n          </td>\r\n        </tr>\r\n        <tr>\r\n          <td>\r\n            ",
        labelErrorMessage,
        ResourceLiteral(96856, 369),
        callbackMobileStepConfigurePrevious = NewCallbackButton("callbackMobileStepConfigurePrevious", "MobileWizardStepPrevious", callbackMobileStepConfigurePrevious_click),
        "\r\n                  ",
        callbackbuttonMobileStepConfigurationNext = NewCallbackButton("callbackbuttonMobileStepConfigurationNext", "MobileWizardStepNext", callbackbuttonMobileStepConfigurationNext_click),
        "\r\n                  ",
        callbackMobileStepConfigureFinish = NewCallbackButton("callbackMobileStepConfigureFinish", "MobileWizardStepFinish", callbackMobileStepConfigureFinish_click),
        "\r\n                  ",
        callbackMobileStepConfigureCancel = NewCallbackButton("callbackMobileStepConfigureCancel", "MobileWizardStepCancel", callbackMobileStepConfigureCancel_click),
        "\r\n                </td>\r\n              </tr>\r\n            </table>\r\n          </td>\r\n        </tr>         \r\n      </table>\r\n    </div> \r\n  ");

      return SelectServicesStep;
    }

    /// <summary>
    /// Builds the add-layer dialog: a title, two option labels and Apply/Cancel buttons in a hidden
    /// panel 238 px tall and 241 px wide. callbackAddLayerApply_Click switches on
    /// labelNewLayers.Text, so this label's text decides which kind of layer Apply adds.
    /// </summary>
    private Panel BuildNewLayersPanel()
    {
      labelNewLayers = NewLabel("labelNewLayers", "SelectMobileServiceAddLayerPopupTitle", false);

      labelNewMobileService = NewLabel("labelNewMobileService", "NewMobileServiceLayer", false);
      // The option labels get the panel's 241 px width so they span the dialog.
      labelNewMobileService.Width = new Unit(241, UnitType.Pixel);

      labelNewBaseMapLayer = NewLabel("labelNewBaseMapLayer", "NewBaseMapLayer", false);
      labelNewBaseMapLayer.Width = new Unit(241, UnitType.Pixel);

      panelNewLayers = NewPopupPanel("panelNewLayers", 238, 241);
      // Cancel runs RemoveSelectedRow() and then the closing script, both in one OnClientClick
      // string. Apply posts back through callbackAddLayerApply_Click.
      AddChildren(panelNewLayers,
        ResourceLiteral(85394, 277),
        labelNewLayers,
        ResourceLiteral(85671, 347),
        labelNewMobileService,
        ResourceLiteral(86018, 350),
        labelNewBaseMapLayer,
        ResourceLiteral(86368, 354),
        callbackAddLayerApply = NewCallbackButton("callbackAddLayerApply", "SelectMobileServiceAddLayerPopupApply", callbackAddLayerApply_Click),
        "\r\n              ",
        buttonAddLayerCancel = NewButton("buttonAddLayerCancel", "RemoveSelectedRow();" + StopModalPopUpScript, "SelectMobileServiceAddLayerPopupCancel"),
        "\r\n            </td>\r\n          </tr>\r\n        </table>\r\n      ");
      return panelNewLayers;
    }

    /// <summary>
    /// Builds the dialog that asks for a folder name. Its Add button posts through
    /// callbackAddSdcAdd_Click, while Cancel only runs the closing script on the client.
    /// </summary>
    private Panel BuildAddSdcPanel()
    {
      textboxAddSdcFolderName = Skin(new TextBox(), "textboxAddSdcFolderName");
      // Width and vertical alignment are written verbatim as the style attribute rather than
      // through the Width property.
      textboxAddSdcFolderName.Attributes["style"] = "width: 181px; vertical-align: middle";

      panelAddSdcLayer = NewPopupPanel("panelAddSdcLayer", 238, 375);
      AddChildren(panelAddSdcLayer,
        "\r\n        <table id=\"AddSdcLayerLayout\" style=\"background-color: White\">\r\n          <tr>\r\n            <td class=\"modalDialogHeaderRow\" colspan=\"3\">\r\n              ",
        labelAddSdcHeader = NewLabel("labelAddSdcHeader", "SelectMobileServiceAddSdcLayerPopupTitle", false),
        "\r\n            </td>\r\n          </tr>\r\n          \r\n          <tr />\r\n          \r\n          <tr>\r\n            <td colspan=\"3\">\r\n              ",
        labelAddSdcDescription = NewLabel("labelAddSdcDescription", "SelectMobileServiceAddSdcLayerPopupDesc", false),
        "\r\n            </td>\r\n          </tr>\r\n          \r\n          <tr><td><br /></td></tr>\r\n          \r\n          <tr>\r\n            <td>\r\n              ",
        labelAddSdcFolderNameHeader = NewLabel("labelAddSdcFolderNameHeader", "SelectMobileServiceAddSdcLayerPopupTag", true),
        "\r\n            </td>\r\n            <td align=\"left\">\r\n              ",
        textboxAddSdcFolderName,
        "\r\n            </td>\r\n            <td align=\"right\">\r\n              ",
        callbackAddSdcAdd = NewCallbackButton("callbackAddSdcAdd", "SelectMobileServiceAddSdcLayerPopupAdd", callbackAddSdcAdd_Click),
        "\r\n              ",
        buttonAddSdcCancel = NewButton("buttonAddSdcCancel", StopModalPopUpScript, "SelectMobileServiceAddSdcLayerPopupCancel"),
        "\r\n            </td>\r\n          </tr>\r\n        </table>\r\n      ");
      return panelAddSdcLayer;
    }

    /// <summary>
    /// Builds the user name and password dialog for secured services; its OK button posts through
    /// callbackButtonCredentialOk_Click.
    /// </summary>
    private Panel BuildSecuredServicePanel()
    {
      labelExample = NewLabel("labelExample", "SelectMobileServiceCredentialPopupExample", false);
      // At 7 pt, the example hint is smaller than the 8 pt layout around it.
      labelExample.Font.Size = FontUnit.Point(7);

      textboxPassword = Skin(new TextBox(), "textboxPassword");
      // Password mode renders an input of type password, and ASP.NET does not write its Text back
      // into the page, so the field comes back empty after every postback.
      textboxPassword.TextMode = TextBoxMode.Password;

      // Built by hand instead of through NewCallbackButton, so UseDefaultWebResources keeps its
      // default value, unlike the other callback buttons.
      callbackButtonCredentialOk = Skin(new Adf.CallbackButton(), "callbackButtonCredentialOk");
      callbackButtonCredentialOk.CssClass = "button";
      callbackButtonCredentialOk.Text = GetText("SelectMobileServiceCredentialPopupOk");
      callbackButtonCredentialOk.Clicked += callbackButtonCredentialOk_Click;

      // Only 50 px tall, against 238 px for the other dialog panels; 260 px wide.
      panelSecuredService = NewPopupPanel("panelSecuredService", 50, 260);
      AddChildren(panelSecuredService,
        "\r\n        <table  id=\"SecuredServiceLayout\" style=\"font-family: Verdana; font-size: 8pt; background-color: white\">\r\n          <tr>\r\n            <td class=\"modalDialogHeaderRow\" >\r\n              ",
        labelCredentialHeader = NewLabel("labelCredentialHeader", "SelectMobileServiceCredentialPopupTitle", true),
        "\r\n            </td>\r\n          </tr>\r\n          <tr />\r\n          <tr>\r\n            <td>\r\n              <table id=\"UserCredentials\" style=\"background-color: white\">\r\n                <tr>\r\n                  <td>\r\n                    ",
        labelUserName = NewLabel("labelUserName", "SelectMobileServiceCredentialPopupUserTag", true),
        "\r\n                  </td>\r\n                  <td align=\"right\">\r\n                    ",
        textboxUserName = Skin(new TextBox(), "textboxUserName"),
        "\r\n                  </td>\r\n                </tr>\r\n                <tr>\r\n                  <td></td>\r\n                  <td colspan=\"2\" align=\"right\">\r\n                    ",
        labelExample,
        "\r\n                  </td>\r\n                </tr>\r\n                <tr>\r\n                  <td>\r\n                    ",
        labelPassword = NewLabel("labelPassword", "SelectMobileServiceCredentialPopupPasswordTag", true),
        "\r\n                  </td>\r\n                  <td align=\"right\">\r\n                    ",
        textboxPassword,
        "\r\n                  </td>\r\n                </tr>\r\n                <tr>\r\n                  <td align=\"right\" colspan=\"2\">\r\n                    ",
        callbackButtonCredentialOk,
        "\r\n                    ",
        buttonCredentialCancel = NewButton("buttonCredentialCancel", StopModalPopUpScript, "SelectMobileServiceCredentialPopupCancel"),
        "\r\n                  </td>\r\n                </tr>\r\n              </table>\r\n            </td>        \r\n          </tr>\r\n        </table>\r\n      ");
      return panelSecuredService;
    }

    /// <summary>
    /// Builds the validation error dialog. Its message label starts empty and sits between two
    /// spacer divs.
    /// </summary>
    private Panel BuildValidationErrorPanel()
    {
      panelValidationError = NewPopupPanel("panelValidationError", 238, 241);
      // OK runs buttonValidationError_click(this) on the client and is also the extender's
      // OkControlID. The Cancel button sits in a display:none cell and serves as the extender's
      // CancelControlID.
      AddChildren(panelValidationError,
        "\r\n        <table id=\"ValidationErrorLayout\" style=\"background-color: white; font-family:Verdana; font-size:8pt; height:auto;\">\r\n          <tr>\r\n            <td class=\"modalDialogHeaderRow\">\r\n              ",
        labelValidationErrorTitle = NewLabel("labelValidationErrorTitle", "ValidationErrorPopupTitle", false),
        "\r\n            </td>\r\n          </tr>\r\n          \r\n          <tr>\r\n            <td>\r\n              ",
        divValidationSpacer = NewDiv("divValidationSpacer", null),
        "\r\n            </td>\r\n          </tr>\r\n          \r\n          <tr>\r\n            <td>\r\n              ",
        labelValidationErrorMessage = NewLabel("labelValidationErrorMessage", null, false),
        "\r\n            </td>\r\n          </tr>\r\n          \r\n          <tr>\r\n            <td>\r\n              ",
        divValidationSpacer1 = NewDiv("divValidationSpacer1", null),
        "\r\n            </td>\r\n          </tr>\r\n          \r\n          <tr>\r\n            <td align=\"right\">\r\n              ",
        buttonValidateErrorOk = NewButton("buttonValidateErrorOk", "buttonValidationError_click(this)", "SelectMobileServiceCredentialPopupOk"),
        "\r\n            </td>\r\n            <td style=\"display:none\">\r\n              ",
        buttonValidateCancel = NewButton("buttonValidateCancel", null, null),
        "\r\n            </td>\r\n          </tr>\r\n        </table>\r\n      ");
      return panelValidationError;
    }

    /// <summary>
    /// The user control is created with new rather than LoadControl, so
    /// InitializeAsUserControl(Page) is called first to set it up as part of this page before its
    /// properties are assigned.
    /// </summary>
    private Panel BuildMapDataSourcePanel()
    {
      dataSourceDiscovery = new framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx();
      dataSourceDiscovery.InitializeAsUserControl(Page);
      dataSourceDiscovery.ID = "dataSourceDiscovery";
      // WMS sources are excluded, and only Internet ArcGIS Server connections are allowed.
      dataSourceDiscovery.Include_OGC_WMS_DataSources = false;
      // Sizes and the double-click script are passed as string attributes rather than typed
      // properties.
      dataSourceDiscovery.Attributes["ExplorerWidth"] = "241px";
      dataSourceDiscovery.Attributes["ExplorerHeight"] = "238px";
      dataSourceDiscovery.Attributes["ServiceDetailsWidth"] = "350px";
      dataSourceDiscovery.Attributes["ServiceDetailsHeight"] = "275px";
      dataSourceDiscovery.ArcGISServerOnly = true;
      dataSourceDiscovery.Attributes["DoubleClickJavascript"] = "DataSourceDiscovery_OnOk();";
      dataSourceDiscovery.ArcGISServerInternetOnly = true;
      // A picked service goes to dataSourceDiscovery_OnServicePicked, which adds it to the
      // configuration. Service lists go to dataSourceDiscovery_OnFilterServices, which keeps only
      // MapServer and FeatureServer entries.
      dataSourceDiscovery.ServicePicked += dataSourceDiscovery_OnServicePicked;
      dataSourceDiscovery.FilterServices += dataSourceDiscovery_OnFilterServices;

      panelMapDataSource = Skin(new Panel(), "panelMapDataSource");
      AddChildren(panelMapDataSource, "\r\n        ", dataSourceDiscovery, "\r\n      ");
      return panelMapDataSource;
    }

    /// <summary>
    /// Builds the tree of available layers, 200 px wide and 300 px tall. Because it comes from
    /// NewTree, its view state is off and its nodes are not restored from view state on postback.
    /// </summary>
    private Adf.TreeViewPlus BuildAvailableLayersTree()
    {
      treeViewAvailableLayers = NewTree("treeViewAvailableLayers", 200, 300, "overflow-x: auto; overflow-y: auto");
      // Node selection shows or hides the configuration panel in the base page; the collapse and
      // expand handlers do nothing.
      treeViewAvailableLayers.NodeSelected += treeViewAvailableLayers_nodeSelected;
      treeViewAvailableLayers.NodeCollapsed += treeViewAvailableLayers_nodeCollapsed;
      treeViewAvailableLayers.NodeExpanded += treeViewAvailableLayers_nodeExpanded;
      return treeViewAvailableLayers;
    }

    /// <summary>
    /// Builds the right-hand scrolling panel, 490 px wide and 300 px tall. It holds four
    /// alternative views: the no-selection message, the feature layer tabs, the service details and
    /// the layer details. Only divEmptyConfig starts visible; the other three start with display:
    /// none. The base page hides the whole panel when a root node of the layer tree is selected.
    /// </summary>
    private Panel BuildSelectedConfigurationPanel()
    {
      Panel panel = Skin(new Panel(), "panelSelectedMapResourcesConfiguration");
      panel.ScrollBars = ScrollBars.Auto;
      panel.Height = new Unit(300, UnitType.Pixel);
      panel.Width = new Unit(490, UnitType.Pixel);
      panel.BorderColor = Color.FromArgb(224, 224, 224);
      panel.BackColor = Color.White;
      panel.BorderStyle = BorderStyle.Solid;
      panel.ForeColor = Color.Black;
      panel.Font.Names = new string[] { "Verdana" };
      panel.Font.Size = FontUnit.Point(8);
      panel.BorderWidth = new Unit(1, UnitType.Pixel);
      panel.Attributes["Style"] = "overflow-y: auto";
      panelSelectedMapResourcesConfiguration = panel;

      AddChildren(panel,
        "\r\n                    \r\n                    ",
        BuildEmptyConfigDiv(),
        "\r\n\r\n                    ",
        BuildFieldConfigDiv(),
        "\r\n\r\n                    ",
        BuildServiceConfigDiv(),
        "\r\n      \r\n                    ",
        BuildLayerConfigDiv(),
        "\r\n                  ");
      return panel;
    }

    private HtmlGenericControl BuildEmptyConfigDiv()
    {
      // A width of 480 px leaves room inside the 490 px panel and its 1 px border.
      labelNoMapLayerSelected = NewLabel("labelNoMapLayerSelected", "SelectMobileServiceNoMapLayerSelected", true);
      labelNoMapLayerSelected.Width = new Unit(480, UnitType.Pixel);

      divEmptyConfig = NewDiv("divEmptyConfig", "height: auto; width: auto");
      AddChildren(divEmptyConfig,
        ResourceLiteral(86722, 388),
        labelNoMapLayerSelected,
        "\r\n                          </td>\r\n                        </tr>\r\n                      </table>\r\n                    ");
      return divEmptyConfig;
    }

    /// <summary>
    /// Holds the layer configuration tabs and a feature layer Apply callback button. The button
    /// sits in a display:none row, so it is in the page but not shown.
    /// </summary>
    private HtmlGenericControl BuildFieldConfigDiv()
    {
      divFieldConfig = NewDiv("divFieldConfig", "display: none; height:auto; width: auto; overflow-y: auto");
      AddChildren(divFieldConfig,
        "\r\n                      <table id=\"FieldConfigLayout\">\r\n                        <tr>\r\n                          <td>  \r\n                            ",
        BuildLayerConfigTabs(),
        "\r\n                          \r\n                        </td>\r\n                      </tr>\r\n\r\n                      <tr style=\"display:none\">\r\n                        <td colspan=\"3\" align=\"right\">\r\n                          ",
        callbackButtonFeatureLayerConfigApply = NewCallbackButton("callbackButtonFeatureLayerConfigApply", "FeatureLayerButtonApply", callbackButtonFeatureLayerConfigApply_Click),
        "\r\n                        </td>\r\n                      </tr>\r\n                    </table>\r\n                    ");
      return divFieldConfig;
    }

    /// <summary>
    /// Tabs are added in the order Alias, View, Edit, GPS, so ActiveTabIndex 0 opens the Alias tab.
    /// Each tab's content comes from a method passed as a template. The checkboxes, trees and
    /// buttons inside are therefore created, and their fields set, only when the tab panel
    /// instantiates its template, not while this method runs.
    /// </summary>
    private TabContainer BuildLayerConfigTabs()
    {
      tabcontainerLayerConfig = Skin(new TabContainer(), "tabcontainerLayerConfig");
      tabcontainerLayerConfig.CssClass = "wizardtab_xp";
      tabcontainerLayerConfig.ActiveTabIndex = 0;

      AddChildren(tabcontainerLayerConfig,
        "\r\n                              ",
        tabpanelAliasConfig = NewTabPanel("tabpanelAliasConfig", "SelectMobileServiceAliasPanelTitle", BuildAliasTab),
        "\r\n                              ",
        tabpanelViewConfig = NewTabPanel("tabpanelViewConfig", "SelectMobileServiceViewPanelTitle", BuildViewTab),
        "\r\n                            ",
        tabpanelEditConfig = NewTabPanel("tabpanelEditConfig", "SelectMobileServiceEditPanelTitle", BuildEditTab),
        "\r\n                            ",
        tabpanelGpsConfig = NewTabPanel("tabpanelGpsConfig", "SelectMobileServiceGpsPanelTitle", BuildGpsTab),
        "\r\n                          ");
      return tabcontainerLayerConfig;
    }

    /// <summary>
    /// The Alias tab holds its description and one checkbox, which starts checked.
    /// </summary>
    private void BuildAliasTab(Control container)
    {
      AddChildren(container,
        TabDescriptionSpan,
        NewTextLiteral("SelectMobileServiceAliasPanelDesc"),
        ResourceLiteral(87110, 271),
        checkboxLayerAlias = NewCheckedBox("checkboxLayerAlias", "SelectMobileServiceAliasPanelCkText"),
        ResourceLiteral(87381, 1086));
    }

    private void BuildViewTab(Control container)
    {
      // Literal1 is created outside the argument list so it can be given an ID; the other text
      // literals have none.
      Literal1 = NewTextLiteral("SelectMobileServiceViewPanelAddedFieldHeader");
      Literal1.ID = "Literal1";

      // Two field trees, with add/remove buttons in an update panel between them and sort buttons
      // in a second update panel. Both update panels have ChildrenAsTriggers false, so a postback
      // from their own buttons refreshes them only if a handler calls Update() or a trigger fires.
      AddChildren(container,
        TabDescriptionSpan,
        NewTextLiteral("SelectMobileServiceViewPanelDesc"),
        ResourceLiteral(88467, 284),
        checkboxLayerVisible = NewCheckedBox("checkboxLayerVisible", "SelectMobileServiceViewPanelCkVisible"),
        "\r\n                                        </td>\r\n                                      </tr>\r\n                                      <tr>\r\n                                        <td>\r\n                                          ",
        checkboxLayerSearchable = NewCheckedBox("checkboxLayerSearchable", "SelectMobileServiceViewPanelCkSearchable"),
        ResourceLiteral(88751, 855),
        NewTextLiteral("SelectMobileServiceViewPanelFieldHeader"),
        ResourceLiteral(89606, 605),
        Literal1,
        ResourceLiteral(90211, 300),
        treeViewViewFields = NewFieldTree("treeViewViewFields"),
        "\r\n                                            </td>\r\n                                            <td style=\"text-align: center; width: 30px\">\r\n                                              ",
        updatepanelViewFieldsAddRemove = NewUpdatePanel("updatepanelViewFieldsAddRemove", false, BuildViewFieldsAddRemove),
        "\r\n                                            </td>\r\n                                            <td>\r\n                                              ",
        treeViewViewFieldsAdd = NewFieldTree("treeViewViewFieldsAdd"),
        "\r\n                                            </td>\r\n                                            <td style=\"text-align: center; width: 30px\">\r\n                                              ",
        updatepanelViewFieldSortUpDown = NewUpdatePanel("updatepanelViewFieldSortUpDown", false, BuildViewFieldsSort),
        ResourceLiteral(90511, 354));
    }

    /// <summary>
    /// The right arrow adds a viewable field and the left arrow removes one. Both post to the same
    /// command handler and differ only by CommandName.
    /// </summary>
    private void BuildViewFieldsAddRemove(Control container)
    {
      AddFieldButtonPair(container,
        imagebuttonViewFieldsAdd = NewFieldButton("imagebuttonViewFieldsAdd", "Include as Viewable Field", "right-arrow_16x16.gif", "ViewFieldsAdd"),
        imagebuttonViewFieldsRemove = NewFieldButton("imagebuttonViewFieldsRemove", "Remove as Viewable Field", "left-arrow_16x16.gif", "ViewFieldsRemove"));
    }

    /// <summary>
    /// The up and down arrows send the ViewFieldsSortUp and ViewFieldsSortDown commands to the
    /// shared handler.
    /// </summary>
    private void BuildViewFieldsSort(Control container)
    {
      AddFieldButtonPair(container,
        imagebuttonViewFieldsSortUp = NewFieldButton("imagebuttonViewFieldsSortUp", "Sort the Field up", "up-arrow_16x16.gif", "ViewFieldsSortUp"),
        imagebuttonViewFieldsSortDown = NewFieldButton("imagebuttonViewFieldsSortDown", "Sort the Field down", "down-arrow_16x16.gif", "ViewFieldsSortDown"));
    }

    /// <summary>
    /// Same layout as the View tab, but for editable fields. Its update panels have
    /// ChildrenAsTriggers true, so their own buttons refresh them on an asynchronous postback.
    /// </summary>
    private void BuildEditTab(Control container)
    {
      Literal2 = NewTextLiteral("SelectMobileServiceEditPanelAddedFieldHeader");
      Literal2.ID = "Literal2";

      AddChildren(container,
        TabDescriptionSpan,
        NewTextLiteral("SelectMobileServiceEditPanelDesc"),
        ResourceLiteral(90865, 262),
        checkboxLayerEdit = NewCheckedBox("checkboxLayerEdit", "SelectMobileServiceEditPanelCkEditable"),
        ResourceLiteral(91127, 818),
        NewTextLiteral("SelectMobileServiceEditPanelFieldHeader"),
        ResourceLiteral(91945, 593),
        Literal2,
        ResourceLiteral(92538, 288),
        treeViewEditFields = NewFieldTree("treeViewEditFields"),
        "\r\n                                            </td>\r\n                                            <td style=\"text-align: center; width: 30px\">\r\n                                              ",
        updatepanelEditFieldsAddDelete = NewUpdatePanel("updatepanelEditFieldsAddDelete", true, BuildEditFieldsAddRemove),
        "\r\n                                            </td>\r\n                                            <td>\r\n                                              ",
        treeViewEditFieldsAdd = NewFieldTree("treeViewEditFieldsAdd"),
        "\r\n                                            </td>\r\n                                            <td style=\"text-align: center; width: 30px\">\r\n                                              ",
        updatepanelEditFieldsSortUpDown = NewUpdatePanel("updatepanelEditFieldsSortUpDown", true, BuildEditFieldsSort),
        ResourceLiteral(92826, 392));
    }

    /// <summary>
    /// The command names EditFieldsAdd and EditFieldsRemove tell the shared command handler which
    /// action to take.
    /// </summary>
    private void BuildEditFieldsAddRemove(Control container)
    {
      AddFieldButtonPair(container,
        imagebuttonEditFieldsAdd = NewFieldButton("imagebuttonEditFieldsAdd", "Include as Editable Field", "right-arrow_16x16.gif", "EditFieldsAdd"),
        imagebuttonEditFieldsRemove = NewFieldButton("imagebuttonEditFieldsRemove", "Remove as Editable Field", "left-arrow_16x16.gif", "EditFieldsRemove"));
    }

    private void BuildEditFieldsSort(Control container)
    {
      AddFieldButtonPair(container,
        imagebuttonEditFieldsSortUp = NewFieldButton("imagebuttonEditFieldsSortUp", "Sort the Field up", "up-arrow_16x16.gif", "EditFieldsSortUp"),
        imagebuttonEditFieldsSortDown = NewFieldButton("imagebuttonEditFieldsSortDown", "Sort the Field down", "down-arrow_16x16.gif", "EditFieldsSortDown"));
    }

    /// <summary>
    /// Builds the GPS tab: a required fix type list, a maximum PDOP box defaulting to "6", an
    /// overrides checkbox that starts checked, and a MinPos box defaulting to "10".
    /// </summary>
    private void BuildGpsTab(Control container)
    {
      labelGpsSettings = NewLabel("labelGpsSettings", "SelectMobileServiceGpsPanelDesc", true);
      labelGpsSettings.Width = Unit.Percentage(100);

      dropdownlistGpsRequiredFixType = Skin(new DropDownList(), "dropdownlistGpsRequiredFixType");
      string[] fixTypeKeys =
      {
        "SelectMobileServiceGpsPanelFixTypeGps",
        "SelectMobileServiceGpsPanelFixTypeDifferential",
        "SelectMobileServiceGpsPanelFixTypePps",
        "SelectMobileServiceGpsPanelFixTypeKinematic",
        "SelectMobileServiceGpsPanelFixTypeFloat"
      };
      // Item values are the 1-based positions written with the invariant culture. Index 0 (the GPS
      // key) gets "1" and index 4 (the Float key) gets "5", so reordering the keys changes the
      // stored values.
      for (int i = 0; i < fixTypeKeys.Length; i++)
        dropdownlistGpsRequiredFixType.Items.Add(new ListItem(GetText(fixTypeKeys[i]), (i + 1).ToString(CultureInfo.InvariantCulture)));

      AddChildren(container,
        "\r\n                                <div id=\"GpsSettingsPanel\">\r\n                                  <table id=\"GpsSettingsLayout\">\r\n                                    <tr>\r\n                                      <td>\r\n                                        ",
        labelGpsSettings,
        ResourceLiteral(93218, 279),
        labelGpsQualityFilter = NewLabel("labelGpsQualityFilter", "SelectMobileServiceGpsPanelFilter", false),
        ResourceLiteral(93497, 281),
        labelGpsRequiredFixType = NewLabel("labelGpsRequiredFixType", "SelectMobileServiceGpsPanelFixType", false),
        ResourceLiteral(93778, 279),
        dropdownlistGpsRequiredFixType,
        ResourceLiteral(94057, 279),
        labelGpsMaxPdop = NewLabel("labelGpsMaxPdop", "SelectMobileServiceGpsPanelMaxPdop", false),
        ResourceLiteral(94336, 281),
        textboxGpsMaxPdop = NewRangeTextBox("textboxGpsMaxPdop", "6", "return gpsMaxPdop_blur(event);"),
        ResourceLiteral(94617, 279),
        checkboxGpsAllowOverrides = NewCheckedBox("checkboxGpsAllowOverrides", "SelectMobileServiceGpsPanelCkOverrides"),
        ResourceLiteral(94896, 381),
        labelGpsAveraging = NewLabel("labelGpsAveraging", "SelectMobileServiceGpsPanelAverage", false),
        ResourceLiteral(95277, 279),
        labelGpsMinPos = NewLabel("labelGpsMinPos", "SelectMobileServiceGpsPanelMinPos", false),
        ResourceLiteral(95556, 279),
        textboxGpsMinPos = NewRangeTextBox("textboxGpsMinPos", "10", "return gpsMinPos_blur(event);"),
        ResourceLiteral(95835, 425));
    }

    /// <summary>
    /// Service details view: a name label, a URL box and a transparency box, hidden together with
    /// the div at first.
    /// </summary>
    private HtmlGenericControl BuildServiceConfigDiv()
    {
      // The URL box is read-only, multiline with one row, wrapping and borderless, so a long URL
      // wraps within 360 pixels like plain text.
      textboxServiceUrl = Skin(new TextBox(), "textboxServiceUrl");
      textboxServiceUrl.Width = new Unit(360, UnitType.Pixel);
      textboxServiceUrl.Wrap = true;
      textboxServiceUrl.Rows = 1;
      textboxServiceUrl.ReadOnly = true;
      textboxServiceUrl.TextMode = TextBoxMode.MultiLine;
      textboxServiceUrl.BorderStyle = BorderStyle.None;
      textboxServiceUrl.BorderWidth = new Unit(0, UnitType.Pixel);

      // Transparency starts at "0". With view state off, a value set on the server is not carried
      // to the next request through view state.
      textboxTransparency = NewRangeTextBox("textboxTransparency", "0", "return textboxTransparency_blur(event);");
      textboxTransparency.Width = new Unit(40, UnitType.Pixel);
      textboxTransparency.EnableViewState = false;

      divServiceConfig = NewDiv("divServiceConfig", "display: none; height: auto; width: auto");
      AddChildren(divServiceConfig,
        "\r\n                      <table id=\"ServiceConfigLayout\">\r\n                        <tr><td><br /></td></tr>\r\n                        <tr>\r\n                          <td align=\"left\">\r\n                            ",
        labelServiceNameTitle = NewLabel("labelServiceNameTitle", "ServiceConfigName", true),
        "\r\n                          </td>\r\n                          <td align=\"left\">\r\n                            ",
        labelServiceName = NewLabel("labelServiceName", null, false),
        "\r\n                          </td>\r\n                        </tr>\r\n \r\n                        <tr>\r\n                          <td>\r\n                            ",
        labelServiceUrlTitle = NewLabel("labelServiceUrlTitle", "ServiceConfigUrl", true),
        "\r\n                          </td>\r\n                          <td>\r\n                            ",
        textboxServiceUrl,
        "\r\n                          </td>\r\n                        </tr>\r\n                        \r\n                        <tr>\r\n                          <td>\r\n                            ",
        labelLayerTransparency = NewLabel("labelLayerTransparency", "ServiceConfigTrans", true),
        " \r\n                          </td>\r\n                          <td>\r\n                            ",
        textboxTransparency,
        "\r\n                          </td>\r\n                        </tr>\r\n                      </table>\r\n                    ");
      return divServiceConfig;
    }

    /// <summary>
    /// Layer details view: name and type labels whose values start empty.
    /// </summary>
    private HtmlGenericControl BuildLayerConfigDiv()
    {
      divLayerConfig = NewDiv("divLayerConfig", "display: none; height: auto; width: auto");
      AddChildren(divLayerConfig,
        "\r\n                      <table id=\"LayerConfigLayout\">\r\n                        <tr><td><br /></td></tr>\r\n                        <tr>\r\n                          <td>\r\n                            ",
        labelLayerNameTitle = NewLabel("labelLayerNameTitle", "BaseConfigName", true),
        "\r\n                          </td>\r\n                          <td>\r\n                            ",
        labelLayerName = NewLabel("labelLayerName", null, false),
        "\r\n                          </td>\r\n                        </tr>\r\n                        \r\n                        <tr>\r\n                          <td>\r\n                            ",
        labelLayerTypeHeader = NewLabel("labelLayerTypeHeader", "BaseConfigType", true),
        "\r\n                          </td>\r\n                          <td>\r\n                            ",
        labelLayerType = NewLabel("labelLayerType", null, false),
        "\r\n                          </td>\r\n                        </tr>\r\n                      </table>\r\n                    ");
      return divLayerConfig;
    }

    #endregion // Page layout

    #region Control helpers

    /// <summary>
    /// Each string becomes a LiteralControl and everything else is added as given, in argument
    /// order. Adding goes through IParserAccessor.AddParsedSubObject, the same entry point the page
    /// parser uses, so each parent applies its own handling of parsed children instead of a direct
    /// Controls.Add.
    /// </summary>
    private static void AddChildren(Control parent, params object[] children)
    {
      IParserAccessor accessor = parent;
      foreach (object child in children)
      {
        string text = child as string;
        accessor.AddParsedSubObject(text != null ? new LiteralControl(text) : child);
      }
    }

    /// <summary>
    /// Stacks two image buttons with two line breaks between them; used for both the add/remove
    /// pairs and the sort pairs.
    /// </summary>
    private static void AddFieldButtonPair(Control container, ImageButton first, ImageButton second)
    {
      AddChildren(container,
        "\r\n                                                  ",
        first,
        "\r\n                                                  <br /><br />\r\n                                                  ",
        second,
        "\r\n                                                ");
    }

    /// <summary>
    /// Offset and size picked a slice of the page's string resource, which is lost: the slice of
    /// static HTML is left blank, and the controls around it still work.
    /// </summary>
    private LiteralControl ResourceLiteral(int offset, int size)
    {
      return new LiteralControl(string.Empty);
    }

    /// <summary>
    /// Reads a global resource for the current UI culture. If the lookup yields null,
    /// Convert.ToString returns an empty string rather than null.
    /// </summary>
    private string GetText(string key)
    {
      return Convert.ToString(GetGlobalResourceObject(ResourceClass, key), CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// The skin is applied before the ID is set. Returning the control typed as T lets a caller
    /// create, skin and name a control in one expression.
    /// </summary>
    private T Skin<T>(T control, string id) where T : Control
    {
      control.ApplyStyleSheetSkin(this);
      control.ID = id;
      return control;
    }

    /// <summary>
    /// A null textKey leaves the text empty for handlers to fill later, as with labelErrorMessage
    /// and labelServiceName.
    /// </summary>
    private Label NewLabel(string id, string textKey, bool bold)
    {
      Label label = Skin(new Label(), id);
      if (bold)
        label.Font.Bold = true;
      if (textKey != null)
        label.Text = GetText(textKey);
      return label;
    }

    /// <summary>
    /// Null arguments leave OnClientClick and Text unset; the hidden popup target buttons are built
    /// that way.
    /// </summary>
    private Button NewButton(string id, string clientClick, string textKey)
    {
      Button button = Skin(new Button(), id);
      if (clientClick != null)
        button.OnClientClick = clientClick;
      if (textKey != null)
        button.Text = GetText(textKey);
      return button;
    }

    /// <summary>
    /// Unlike NewButton, the text key is always looked up.
    /// </summary>
    private LinkButton NewLinkButton(string id, string clientClick, string textKey)
    {
      LinkButton button = Skin(new LinkButton(), id);
      if (clientClick != null)
        button.OnClientClick = clientClick;
      button.Text = GetText(textKey);
      return button;
    }

    /// <summary>
    /// The file name is appended to ImageFolder: "LayerAdd.gif" becomes
    /// "~/Modules/Applications/images/LayerAdd.gif".
    /// </summary>
    private Image NewImage(string id, string fileName)
    {
      Image image = Skin(new Image(), id);
      image.ImageUrl = ImageFolder + fileName;
      return image;
    }

    /// <summary>
    /// Every callback button built here gets the "button" CSS class, default web resources,
    /// localized text and the given click handler.
    /// </summary>
    private Adf.CallbackButton NewCallbackButton(string id, string textKey, Adf.CallbackButtonClickEventHandler clicked)
    {
      Adf.CallbackButton button = Skin(new Adf.CallbackButton(), id);
      button.CssClass = "button";
      button.UseDefaultWebResources = true;
      button.Text = GetText(textKey);
      button.Clicked += clicked;
      return button;
    }

    /// <summary>
    /// Height comes before width: NewPopupPanel("panelSecuredService", 50, 260) gives a panel 50 px
    /// tall and 260 px wide. display: none keeps it hidden until its modal popup extender shows it.
    /// </summary>
    private Panel NewPopupPanel(string id, int height, int width)
    {
      Panel panel = Skin(new Panel(), id);
      panel.Height = new Unit(height, UnitType.Pixel);
      panel.Width = new Unit(width, UnitType.Pixel);
      panel.Attributes["style"] = "display: none";
      return panel;
    }

    /// <summary>
    /// Clicking the target control shows the popup; clicking the OK or Cancel control hides it, and
    /// cancelling also runs StopModalPopUpScript. When positioned is true the popup is placed at X
    /// 28, Y 90; otherwise the extender uses its default placement.
    /// </summary>
    private ModalPopupExtender NewModalPopup(string id, string targetId, string popupId, string okId, string cancelId, bool positioned)
    {
      ModalPopupExtender popup = Skin(new ModalPopupExtender(), id);
      popup.BackgroundCssClass = "modalBackClass";
      popup.CancelControlID = cancelId;
      popup.OkControlID = okId;
      popup.TargetControlID = targetId;
      popup.OnCancelScript = StopModalPopUpScript;
      popup.PopupControlID = popupId;
      if (positioned)
      {
        popup.X = 28;
        popup.Y = 90;
      }
      return popup;
    }

    /// <summary>
    /// Static because plain HTML divs get no skin.
    /// </summary>
    private static HtmlGenericControl NewDiv(string id, string style)
    {
      HtmlGenericControl div = new HtmlGenericControl("div");
      div.ID = id;
      if (style != null)
        div.Attributes["style"] = style;
      return div;
    }

    /// <summary>
    /// Every tree built here has view state disabled, Verdana 8 pt text and a 1 px light grey
    /// border. The caller supplies the size and any extra style.
    /// </summary>
    private Adf.TreeViewPlus NewTree(string id, int width, int height, string style)
    {
      Adf.TreeViewPlus tree = Skin(new Adf.TreeViewPlus(), id);
      tree.BackColor = Color.White;
      tree.Font.Names = new string[] { "Verdana" };
      tree.Font.Size = FontUnit.Point(8);
      tree.ForeColor = Color.Black;
      tree.Width = new Unit(width, UnitType.Pixel);
      tree.Height = new Unit(height, UnitType.Pixel);
      tree.BorderColor = Color.FromArgb(224, 224, 224);
      tree.BorderStyle = BorderStyle.Solid;
      tree.BorderWidth = new Unit(1, UnitType.Pixel);
      tree.EnableViewState = false;
      tree.UseDefaultWebResources = true;
      tree.Attributes["Style"] = style;
      return tree;
    }

    /// <summary>
    /// Field trees are 180 px wide and 100 px tall, with overflow scrolling.
    /// </summary>
    private Adf.TreeViewPlus NewFieldTree(string id)
    {
      return NewTree(id, 180, 100, "overflow: auto");
    }

    /// <summary>
    /// Every field button raises imagebuttonFieldSettings_OnCommand; its CommandName, for example
    /// "ViewFieldsAdd", is what tells the actions apart.
    /// </summary>
    private ImageButton NewFieldButton(string id, string toolTip, string fileName, string commandName)
    {
      ImageButton button = Skin(new ImageButton(), id);
      button.ToolTip = toolTip;
      button.ForeColor = Color.FromArgb(128, 128, 255);
      button.ImageUrl = ImageFolder + fileName;
      button.CommandName = commandName;
      button.Command += imagebuttonFieldSettings_OnCommand;
      return button;
    }

    /// <summary>
    /// Not skinned; the ID is set directly. UpdateMode is always Conditional, which ASP.NET
    /// requires when ChildrenAsTriggers is false; combining false with Always throws
    /// InvalidOperationException.
    /// </summary>
    private UpdatePanel NewUpdatePanel(string id, bool childrenAsTriggers, BuildTemplateMethod content)
    {
      UpdatePanel panel = new UpdatePanel();
      panel.ContentTemplate = new CompiledTemplateBuilder(content);
      panel.ID = id;
      panel.ChildrenAsTriggers = childrenAsTriggers;
      panel.UpdateMode = UpdatePanelUpdateMode.Conditional;
      return panel;
    }

    /// <summary>
    /// The content is supplied as a template delegate and runs only when the tab panel instantiates
    /// it.
    /// </summary>
    private TabPanel NewTabPanel(string id, string headerKey, BuildTemplateMethod content)
    {
      TabPanel panel = Skin(new TabPanel(), id);
      panel.ContentTemplate = new CompiledTemplateBuilder(content);
      panel.HeaderText = GetText(headerKey);
      return panel;
    }

    /// <summary>
    /// Checkboxes built here start checked.
    /// </summary>
    private CheckBox NewCheckedBox(string id, string textKey)
    {
      CheckBox box = Skin(new CheckBox(), id);
      box.Checked = true;
      box.Text = GetText(textKey);
      return box;
    }

    private Literal NewTextLiteral(string textKey)
    {
      Literal literal = new Literal();
      literal.Text = GetText(textKey);
      return literal;
    }

    /// <summary>
    /// Sets the default text, a field-specific onblur script and the shared keydown script.
    /// </summary>
    private TextBox NewRangeTextBox(string id, string text, string onBlur)
    {
      TextBox box = Skin(new TextBox(), id);
      box.Text = text;
      box.Attributes["onblur"] = onBlur;
      box.Attributes["onkeydown"] = RangeKeyDownScript;
      return box;
    }

    #endregion // Control helpers
  }
}
