/*
 * Builds the fixed content of a wizard step where the user picks a service from a drop-down list,
 * sees its layers in a tree and chooses one of three draw options. FrameworkInitialize calls
 * __BuildControlTree on this instance. That method calls each builder in page order and appends
 * the returned controls, mixed with literal HTML, to this control's child collection. Each builder
 * also stores its control in an inherited field, so the base class can reach
 * btnShowLayersForService, ddlServices, trvLayers and the labels. The callback button is wired to
 * ShowLayersForService and the tree's NodeChecked event to Layers_NodeChecked, both inherited from
 * the base class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ASP
{

/// <summary>
///   Designer class for
///   Applications_CreateKML_ServicesAndLayers
/// </summary>
public class modules_applications_nonsitebuilder_wizard_servicesandlayers_ascx : global::Applications_CreateKML_ServicesAndLayers
{
  #region Private Static Fields

  /// <summary>
  ///   Whether we've been called before in any context.
  /// </summary>
  private static bool @__initialized;

  #endregion

  #region Constructors and Destructor

  /// <summary>
  /// DebuggerNonUserCode makes the debugger step over this member, as with every builder below.
  /// </summary>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public modules_applications_nonsitebuilder_wizard_servicesandlayers_ascx()
  {
    // Records the app-relative path of the markup this class stands for, before any child control
    // is built.
    this.AppRelativeVirtualPath = "~/Modules/Applications/NonSiteBuilder/Wizard/ServicesAndLayers.ascx";
    if ((global::ASP.modules_applications_nonsitebuilder_wizard_servicesandlayers_ascx.@__initialized == false))
    {
      global::ASP.modules_applications_nonsitebuilder_wizard_servicesandlayers_ascx.@__initialized = true;
    }
  }

  #endregion
    
  /// <summary>
  ///   Builds control btnShowLayersForService.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __BuildControlbtnShowLayersForService()
  {
    ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
    @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
    this.btnShowLayersForService = @__ctrl;
    // The theme skin is applied before any property is assigned, so the explicit values set below
    // override the skin's values for the same properties.
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.UseDefaultWebResources = true;
    @__ctrl.ID = "btnShowLayersForService";
    ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
    // This is a JavaScript expression evaluated in the browser when the callback fires, not a
    // literal value; with g_ServiceName set to "Cities" the callback argument becomes
    // servicename=Cities.
    @__ctrl.CallbackArgumentsJavaScript = "\'servicename=\'+g_ServiceName";
    // On the server, the callback raises Clicked, which runs the inherited ShowLayersForService
    // handler.
    @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ShowLayersForService);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control Label4.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel4()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label4 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label4";
    // The text comes from the ManagerResources global resource file. If the key lookup yields
    // null, Convert.ToString returns an empty string, so the label renders blank instead of
    // throwing.
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CreateKMLLabel4"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control Label5.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel5()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label5 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label5";
    // Uses the same lookup pattern as Label4, with a different resource key.
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MapServicePrompt"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control ddlServices.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.DropDownList __BuildControlddlServices()
  {
    System.Web.UI.WebControls.DropDownList @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.DropDownList();
    this.ddlServices = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "ddlServices";
    // The 400-pixel list fits inside the 411-pixel table cell that the literal markup wraps around
    // it.
    @__ctrl.Width = new System.Web.UI.WebControls.Unit(400D, System.Web.UI.WebControls.UnitType.Pixel);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control Label8.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel8()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label8 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label8";
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CreateKMLShowLayers"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control trvLayers.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus __BuildControltrvLayers()
  {
    ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl;
    @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus();
    this.trvLayers = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "trvLayers";
    // The font is fixed to 8-point Verdana and black text here, so these values win over the theme
    // skin applied just above.
    @__ctrl.Font.Names = new string[] {
            "Verdana"};
    @__ctrl.Font.Size = new System.Web.UI.WebControls.FontUnit(new System.Web.UI.WebControls.Unit(8D, System.Web.UI.WebControls.UnitType.Point));
    @__ctrl.ForeColor = System.Drawing.Color.Black;
    // The tree has a fixed 100 by 390 pixel box. Together with the overflow:auto style set below,
    // a long layer list scrolls inside the box instead of stretching the table.
    @__ctrl.Height = new System.Web.UI.WebControls.Unit(100D, System.Web.UI.WebControls.UnitType.Pixel);
    @__ctrl.Width = new System.Web.UI.WebControls.Unit(390D, System.Web.UI.WebControls.UnitType.Pixel);
    @__ctrl.ClearImage = "";
    @__ctrl.ExpandDepth = 10;
    ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "overflow:auto;");
    // The TreeViewPlus CSS class is applied on top of the inline overflow style.
    @__ctrl.CssClass = "TreeViewPlus";
    // Checking or unchecking a layer node raises NodeChecked, handled by the inherited
    // Layers_NodeChecked.
    @__ctrl.NodeChecked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeCheckedEventHandler(this.Layers_NodeChecked);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control Label9.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel9()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label9 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label9";
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "KmlDraw"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }
    
  /// <summary>
  ///   Builds control Label1.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel1()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label1 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label1";
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CreateKMLDrawOption1"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }

  /// <summary>
  ///   Builds control Label2.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel2()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label2 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label2";
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CreateKMLDrawOption2"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }

  /// <summary>
  ///   Builds control Label3.
  /// </summary>
  /// <returns>
  ///   The built control.</returns>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  private System.Web.UI.WebControls.Label __BuildControlLabel3()
  {
    System.Web.UI.WebControls.Label @__ctrl;
    @__ctrl = new System.Web.UI.WebControls.Label();
    this.Label3 = @__ctrl;
    @__ctrl.ApplyStyleSheetSkin(this.Page);
    @__ctrl.ID = "Label3";
    @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CreateKMLDrawOption3"), System.Globalization.CultureInfo.CurrentCulture);
    return @__ctrl;
  }


    /// <summary>
    ///   Builds the control tree.
    /// </summary>
    /// <param name="__ctrl">
    ///   The __ctrl.</param>
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private void __BuildControlTree(modules_applications_nonsitebuilder_wizard_servicesandlayers_ascx __ctrl)
  {
    ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl1;
    @__ctrl1 = this.__BuildControlbtnShowLayersForService();
    // __ctrl is this control, passed in by FrameworkInitialize. AddParsedSubObject appends to its
    // Controls collection, so the order of these calls is the order in which the controls render.
    System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
    @__parser.AddParsedSubObject(@__ctrl1);
    // The HTML is split across several literals. The outer div and table opened here close only in
    // the last literal, so adding or moving a control means keeping every tag balanced across the
    // pieces.
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<div id=\"ServicesAndLayersPanelMain\" style=\"margin-left: 20px;\">\r\n<table id=\"ServicesAndLayersLayerMain\" class=\"dataEntryTable\" cellpadding=\"5\">\r\n  <tr>\r\n    <td>"));
    System.Web.UI.WebControls.Label @__ctrl2;
    @__ctrl2 = this.__BuildControlLabel4();
    @__parser.AddParsedSubObject(@__ctrl2);
    // Opens a nested div and table whose two-column rows pair a 125-pixel label cell with a
    // 411-pixel input cell.
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n  </tr>   \r\n  <tr>\r\n  <td>\r\n    <div id=\"ServicesAndLayersPanel\" style=\"margin-left: 20px;\">\r\n      <table  id=\"ServicesAndLayersLayer\" class=\"dataEntryTable\" cellpadding=\"5\">\r\n      <tr>\r\n      <td style=\"width: 125px\">"));
    System.Web.UI.WebControls.Label @__ctrl3;
    @__ctrl3 = this.__BuildControlLabel5();
    @__parser.AddParsedSubObject(@__ctrl3);
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n      <td style=\"width: 411px\">\r\n        "));
    System.Web.UI.WebControls.DropDownList @__ctrl4;
    @__ctrl4 = this.__BuildControlddlServices();
    @__parser.AddParsedSubObject(@__ctrl4);
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n      </td>\r\n    </tr>\r\n  <tr>\r\n      <td style=\"width: 125px\">"));
    System.Web.UI.WebControls.Label @__ctrl5;
    @__ctrl5 = this.__BuildControlLabel8();
    @__parser.AddParsedSubObject(@__ctrl5);
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n      <td style=\"width: 411px\">\r\n          "));
    ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl6;
    @__ctrl6 = this.__BuildControltrvLayers();
    @__parser.AddParsedSubObject(@__ctrl6);
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n      </td>\r\n  </tr>\r\n  <tr>\r\n    <td style=\"width: 125px\">"));
    System.Web.UI.WebControls.Label @__ctrl7;
    @__ctrl7 = this.__BuildControlLabel9();
    @__parser.AddParsedSubObject(@__ctrl7);
    // The draw options are plain HTML radio inputs, not server controls, so the server gets no
    // property for the choice. The shared name grpDrawOption makes them mutually exclusive. Each
    // click calls the client function ServicesAndLayersTab_DrawOptionChanged. The values run 0 to
    // 2, and drawOption1 (value 0) starts checked.
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n    <td><table id=\"LayerDrawSettings\">\r\n        <tr>\r\n        <td>\r\n          <input type=\"radio\" name=\"grpDrawOption\" onclick=\"ServicesAndLayersTab_DrawOptionChanged(this);\" id=\"drawOption1\" checked=\"checked\" value=\"0\" />\r\n          "));
    System.Web.UI.WebControls.Label @__ctrl8;
    @__ctrl8 = this.__BuildControlLabel1();
    @__parser.AddParsedSubObject(@__ctrl8);
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("          \r\n        </td>\r\n        </tr>\r\n        <tr>\r\n        <td>\r\n          <input type=\"radio\" name=\"grpDrawOption\" onclick=\"ServicesAndLayersTab_DrawOptionChanged(this);\" id=\"drawOption2\" value=\"1\" />\r\n          "));
    System.Web.UI.WebControls.Label @__ctrl9;
    @__ctrl9 = this.__BuildControlLabel2();
    @__parser.AddParsedSubObject(@__ctrl9);
    // The third option, drawOption3 with value 2, is not checked by default, so value 0 stays
    // selected on first render.
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        </td>\r\n        </tr>\r\n        <tr>\r\n        <td>\r\n          <input type=\"radio\" name=\"grpDrawOption\" onclick=\"ServicesAndLayersTab_DrawOptionChanged(this);\" id=\"drawOption3\" value=\"2\" />         \r\n          "));
    System.Web.UI.WebControls.Label @__ctrl10;
    @__ctrl10 = this.__BuildControlLabel3();
    @__parser.AddParsedSubObject(@__ctrl10);
    // Closes, in reverse order, the inner draw-settings table, the nested table and div, and the
    // outer table and div opened earlier.
    @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("          \r\n        </td>      \r\n        </tr>      \r\n    </table></td>\r\n    </tr>\r\n    </table>\r\n    </div>\r\n    </td>\r\n  </tr>  \r\n</table> \r\n</div>\r\n"));
  }

  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    protected override void FrameworkInitialize()
  {
    // The base initialization runs before the tree is built. Building during FrameworkInitialize
    // means the child controls and their event handlers exist before view state and posted data
    // are processed.
    base.FrameworkInitialize();
    this.__BuildControlTree(this);
  }
}
}
