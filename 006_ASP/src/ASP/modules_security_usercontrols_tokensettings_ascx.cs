/*
 * Builds the token-settings control's child tree in code and wires its buttons to callback
 * handlers. FrameworkInitialize calls __BuildControlTree, which calls one builder per top-level
 * control in render order. Each builder creates a control, stores it in a field on this, sets its
 * ID and properties, and returns it to its parent, which adds it with AddParsedSubObject between
 * LiteralControl chunks of raw HTML. A hidden launch button, a hidden dialog panel and a
 * ModalPopupExtender are tied together by ID strings. Three hidden callback buttons carry
 * browser-side values to the server handlers.
 */
namespace ASP {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Handlers;
    using System.Web.Profile;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// The control for ~/Modules/Security/UserControls/TokenSettings.ascx. It derives from
    /// Modules_Security_UserControls_TokenSettings, which owns the fields assigned below and the
    /// handlers btnSave_Clicked, btnEnableTokens_Clicked and DoModalEventHandler.
    /// </summary>
    public class modules_security_usercontrols_tokensettings_ascx : global::Modules_Security_UserControls_TokenSettings {
        
        /// <summary>
        /// Static, so it is shared by every instance in the app domain. It starts false, becomes
        /// true on the first construction and then stays true.
        /// </summary>
        private static bool __initialized;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public modules_security_usercontrols_tokensettings_ascx() {
            // Records the .ascx path this instance belongs to, so relative virtual paths inside
            // the control resolve against ~/Modules/Security/UserControls/.
            this.AppRelativeVirtualPath = "~/Modules/Security/UserControls/TokenSettings.ascx";
            // Only the first constructor call changes the flag; later instances see true and skip
            // the assignment.
            if ((__initialized == false)) {
                __initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button __BuildControlbtnLaunchTokenSettingsModalPopup() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchTokenSettingsModalPopup = @__ctrl;
            // Applies the page's style-sheet theme skin first. Properties assigned after this line
            // override skin values, so this call has to stay before them. The same ordering holds
            // in every builder that calls it.
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnLaunchTokenSettingsModalPopup";
            // Uses an inline style rather than Visible=false. The button is still emitted into the
            // HTML, where the extender and client script can find it by ID, but the browser does
            // not display it.
            @__ctrl.Attributes.Add("style", "display:none");
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __BuildControlbtnSaveTokenSettings() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSaveTokenSettings = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnSaveTokenSettings";
            // Lets the ADF control register its default web resources, which supply the
            // client-side callback plumbing this button relies on.
            @__ctrl.UseDefaultWebResources = true;
            // This string is a JavaScript expression evaluated in the browser when the callback
            // fires, not on the server. For example, with g_shorttokentime=60, g_longtokentime=14
            // and g_tokenkey='abc' it yields "shorttokentime=60&longtokentime=14&tokenkey=abc".
            // The three globals must exist in page script at that moment, or the expression throws
            // before any request is sent.
            @__ctrl.CallbackArgumentsJavaScript = "\'shorttokentime=\' + g_shorttokentime + \'&longtokentime=\' + g_longtokentime + \'&tokenkey" +
                "=\' + g_tokenkey";
            @__ctrl.Attributes.Add("style", "display:none;");
            // The callback is routed to btnSave_Clicked in the base class. The argument string
            // above is what that handler receives to parse.
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.btnSave_Clicked);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __BuildControlbtnEnableTokens() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnEnableTokens = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnEnableTokens";
            @__ctrl.UseDefaultWebResources = true;
            // Evaluated in the browser. For example, if g_usetokens holds true, the argument sent
            // is "usetokens=true".
            @__ctrl.CallbackArgumentsJavaScript = "\'usetokens=\' + g_usetokens";
            @__ctrl.Attributes.Add("style", "display:none;");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.btnEnableTokens_Clicked);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __BuildControlloadTokenSettings() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.loadTokenSettings = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "loadTokenSettings";
            @__ctrl.Attributes.Add("style", "display:none;");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.DoModalEventHandler);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel1() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label1";
            @__ctrl.Font.Bold = true;
            // Reads key TokenServiceLabel from the global ManagerResources resource set for the
            // current UI culture. Convert.ToString turns a null lookup into an empty string, so a
            // missing key shows a blank label instead of throwing.
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TokenServiceLabel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.CheckBox __BuildControlchkUseToken() {
            System.Web.UI.WebControls.CheckBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.CheckBox();
            this.chkUseToken = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "chkUseToken";
            // The checkbox caption comes from resource key UseTokenServicePrompt and is rendered
            // next to the box.
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "UseTokenServicePrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputButton __BuildControlbtnTokenSettings() {
            System.Web.UI.HtmlControls.HtmlInputButton @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputButton();
            this.btnTokenSettings = @__ctrl;
            @__ctrl.ID = "btnTokenSettings";
            @__ctrl.Attributes.Add("type", "button");
            // Calls the client function showTokenSettingsModalDialog. The trailing return false
            // cancels the button's default browser action, so no postback follows the click.
            @__ctrl.Attributes.Add("onclick", "showTokenSettingsModalDialog();return false;");
            @__ctrl.Attributes.Add("class", "button");
            @__ctrl.Attributes.Add("style", "width:90px");
            // An HtmlInputButton shows its caption through Value, not Text. Here the caption comes
            // from resource key Settings.
            @__ctrl.Value = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Settings"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel3() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label3";
            @__ctrl.Font.Bold = true;
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TokenSettingsHeader"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control5() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            // The "td" tag name makes this an ordinary table cell rather than a header cell.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            @__ctrl.Attributes.Add("style", "width: 200px");
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The whitespace literals mirror the markup layout. They render as text nodes but have
            // no visual effect inside the cell.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("            \r\n            "));
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControlLabel3();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n          "));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control4(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control5();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            @__ctrl.Attributes.Add("class", "modalDialogHeaderRow");
            this.__BuildControl__control4(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel7() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label7 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label7";
            @__ctrl.Font.Bold = true;
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TokenSettingsTitle"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control8() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControlLabel7();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br />"));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control7(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control8();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control6() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.__BuildControl__control7(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel2() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label2";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(450D, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TokenSettingsMessage"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control11() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            @__ctrl.Attributes.Add("style", "width: 200px");
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControlLabel2();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br />   \r\n          "));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control10(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control11();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control9() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.__BuildControl__control10(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel4() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label4 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label4";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TokenExpirationLabel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control14() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            @__ctrl.Attributes.Add("style", "width: 200px");
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControlLabel4();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          "));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control13(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control14();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control12() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.__BuildControl__control13(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblTokenWindow() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblTokenWindow = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblTokenWindow";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ShortLivedTokensLabel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.DropDownList __BuildControlddlShortTokenTime() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.ddlShortTokenTime = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ddlShortTokenTime";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(150D, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel __BuildControlShortTokenPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ShortTokenPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ShortTokenPanel";
            System.Web.UI.WebControls.DropDownList __ctrl1;
            __ctrl1 = this.__BuildControlddlShortTokenTime();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblMinutes() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMinutes = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblMinutes";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Minutes"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel5() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label5 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label5";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "LongLivedTokensLabel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.DropDownList __BuildControlddlLongTokenTime() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.ddlLongTokenTime = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ddlLongTokenTime";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(150D, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel __BuildControlLongTokenPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.LongTokenPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LongTokenPanel";
            System.Web.UI.WebControls.DropDownList __ctrl1;
            __ctrl1 = this.__BuildControlddlLongTokenTime();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel6() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label6 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label6";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Days"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel8() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label8 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label8";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TokenSharedKey"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtSharedKey() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtSharedKey = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "txtSharedKey";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(150D, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel __BuildControlSharedKeyPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.SharedKeyPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "SharedKeyPanel";
            System.Web.UI.WebControls.TextBox __ctrl1;
            __ctrl1 = this.__BuildControltxtSharedKey();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control17() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // Opens two nested tables and the first caption cell. Its padding-left of 20px indents
            // the captions under the expiration heading.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"tblTokenSettingsSubMain\">\r\n        <tr> \r\n          <td colspan" +
                        "=\"2\">\r\n          <table id=\"tblTokenSettingsSubMainInner\">\r\n          <tr>\r\n   " +
                        "       <td style=\"padding-left:20px;\" >\r\n            "));
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblTokenWindow();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          </td>\r\n          <td>\r\n            "));
            System.Web.UI.WebControls.Panel __ctrl2;
            __ctrl2 = this.__BuildControlShortTokenPanel();
            @__parser.AddParsedSubObject(__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          </td>\r\n          <td>\r\n            "));
            System.Web.UI.WebControls.Label __ctrl3;
            __ctrl3 = this.__BuildControllblMinutes();
            @__parser.AddParsedSubObject(__ctrl3);
            // Closes the short-lived row and opens the long-lived row's caption cell with the same
            // 20px indent.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          </td>\r\n        </tr>\r\n        <tr>          \r\n          <td st" +
                        "yle=\"padding-left:20px;\" >"));
            System.Web.UI.WebControls.Label __ctrl4;
            __ctrl4 = this.__BuildControlLabel5();
            @__parser.AddParsedSubObject(__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n          <td>            \r\n            "));
            System.Web.UI.WebControls.Panel __ctrl5;
            __ctrl5 = this.__BuildControlLongTokenPanel();
            @__parser.AddParsedSubObject(__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          </td>\r\n          <td>\r\n            "));
            System.Web.UI.WebControls.Label __ctrl6;
            __ctrl6 = this.__BuildControlLabel6();
            @__parser.AddParsedSubObject(__ctrl6);
            // Closes the inner table and its enclosing cell and row, then opens the shared-key
            // row. The <br /> adds space above the shared-key caption.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          </td>             \r\n        </tr>\r\n        </table>\r\n        </td>\r\n" +
                        "        </tr>        \r\n        <tr>                 \r\n          <td><br />"));
            System.Web.UI.WebControls.Label __ctrl7;
            __ctrl7 = this.__BuildControlLabel8();
            @__parser.AddParsedSubObject(__ctrl7);
            // The two non-breaking spaces separate the shared-key caption from the text box cell.
            // The <br /> keeps the text box level with the caption.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("&nbsp;&nbsp;</td>\r\n          <td>                       \r\n            <br />"));
            System.Web.UI.WebControls.Panel __ctrl8;
            __ctrl8 = this.__BuildControlSharedKeyPanel();
            @__parser.AddParsedSubObject(__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          </td>\r\n        </tr>\r\n        </table>\r\n        "));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control16(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control17();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control15() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.__BuildControl__control16(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button __BuildControlbtnOk() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnOk = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnOk";
            @__ctrl.CssClass = "button";
            // Runs the client function saveTokenSettings, then returns false, which cancels the
            // Button's normal form postback. The save is therefore driven entirely by client
            // script.
            @__ctrl.OnClientClick = "saveTokenSettings();return false;";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Save"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button __BuildControlbtnCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnCancel";
            @__ctrl.CssClass = "button";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Cancel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control20() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            @__ctrl.Align = "right";
            @__ctrl.ColSpan = 2;
            @__ctrl.Attributes.Add("style", "padding-right: 20px;");
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            System.Web.UI.WebControls.Button __ctrl1;
            __ctrl1 = this.__BuildControlbtnOk();
            @__parser.AddParsedSubObject(__ctrl1);
            // The whitespace literal between the two buttons renders as a single space, which
            // keeps Save and Cancel from touching.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("            \r\n            "));
            System.Web.UI.WebControls.Button __ctrl2;
            __ctrl2 = this.__BuildControlbtnCancel();
            @__parser.AddParsedSubObject(__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          "));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control19(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control20();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control18() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.__BuildControl__control19(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblTMessage() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblTMessage = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblTMessage";
            @__ctrl.Text = "";
            @__ctrl.ForeColor = System.Drawing.Color.Red;
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control23() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblTMessage();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control22(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control23();
            __ctrl.Add(__ctrl1);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControl__control21() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.__BuildControl__control22(@__ctrl.Cells);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control2(System.Web.UI.HtmlControls.HtmlTableRowCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl1;
            __ctrl1 = this.__BuildControl__control3();
            __ctrl.Add(__ctrl1);
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl2;
            __ctrl2 = this.__BuildControl__control6();
            __ctrl.Add(__ctrl2);
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl3;
            __ctrl3 = this.__BuildControl__control9();
            __ctrl.Add(__ctrl3);
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl4;
            __ctrl4 = this.__BuildControl__control12();
            __ctrl.Add(__ctrl4);
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl5;
            __ctrl5 = this.__BuildControl__control15();
            __ctrl.Add(__ctrl5);
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl6;
            __ctrl6 = this.__BuildControl__control18();
            __ctrl.Add(__ctrl6);
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl7;
            __ctrl7 = this.__BuildControl__control21();
            __ctrl.Add(__ctrl7);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTable __BuildControlTable1() {
            System.Web.UI.HtmlControls.HtmlTable @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTable();
            this.Table1 = @__ctrl;
            @__ctrl.ID = "Table1";
            // Zero cell padding, so any spacing comes from the inline padding styles set in the
            // cells and nested markup.
            @__ctrl.CellPadding = 0;
            @__ctrl.Attributes.Add("class", "dataEntryTable");
            @__ctrl.Attributes.Add("style", "width:477px;border-style:solid");
            this.__BuildControl__control2(@__ctrl.Rows);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel __BuildControlTokenSettingsDialog() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.TokenSettingsDialog = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "TokenSettingsDialog";
            // An explicit white background keeps the dialog opaque above the extender's
            // modalBackClass backdrop.
            @__ctrl.BackColor = System.Drawing.Color.White;
            // display:none keeps the panel in the HTML but hidden on first load. Visible=false
            // would drop it from the output and the extender could not find PopupControlID.
            @__ctrl.Attributes.Add("style", "display:none");
            // Pressing Enter inside this panel activates btnOk, which runs saveTokenSettings on
            // the client. The ID must match the btnOk builder's ID exactly.
            @__ctrl.DefaultButton = "btnOk";
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                      \r\n        "));
            System.Web.UI.HtmlControls.HtmlTable __ctrl1;
            __ctrl1 = this.__BuildControlTable1();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("        \r\n     "));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblMessage() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMessage = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblMessage";
            @__ctrl.Text = "";
            @__ctrl.ForeColor = System.Drawing.Color.Red;
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel __BuildControlErrorMessage() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ErrorMessage = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ErrorMessage";
            @__ctrl.Visible = true;
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n  "));
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblMessage();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private AjaxControlToolkit.ModalPopupExtender __BuildControlLaunchTokenSettingsModalPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.LaunchTokenSettingsModalPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LaunchTokenSettingsModalPopupExtender";
            // CSS class applied to the full-page backdrop shown behind the dialog while it is
            // open.
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.CancelControlID = "btnCancel";
            // Runs after the popup is cancelled with btnCancel. It calls StopModalPopUp on
            // ManagerApplication in the topmost window, so the script requires that object to
            // exist in the top frame.
            @__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            // No OK control is registered. btnOk therefore closes nothing by itself; its own
            // client script handles the save.
            @__ctrl.OkControlID = "";
            @__ctrl.OnOkScript = "";
            // Places the popup 20px from the left and 30px from the top instead of letting the
            // extender centre it.
            @__ctrl.X = 20;
            @__ctrl.Y = 30;
            // The popup opens when this hidden button is activated. The user never clicks it, so
            // it has to be triggered from script.
            @__ctrl.TargetControlID = "btnLaunchTokenSettingsModalPopup";
            @__ctrl.PopupControlID = "TokenSettingsDialog";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(modules_security_usercontrols_tokensettings_ascx __ctrl) {
            System.Web.UI.WebControls.Button __ctrl1;
            __ctrl1 = this.__BuildControlbtnLaunchTokenSettingsModalPopup();
            System.Web.UI.IParserAccessor @__parser;
            // AddParsedSubObject adds each child to this control's Controls collection in call
            // order. The interleaved LiteralControls supply the raw HTML between the server
            // controls.
            @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("        \r\n    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __ctrl2;
            __ctrl2 = this.__BuildControlbtnSaveTokenSettings();
            @__parser.AddParsedSubObject(__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __ctrl3;
            __ctrl3 = this.__BuildControlbtnEnableTokens();
            @__parser.AddParsedSubObject(__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __ctrl4;
            __ctrl4 = this.__BuildControlloadTokenSettings();
            @__parser.AddParsedSubObject(__ctrl4);
            // Opens the main 432px table with 5px cell padding. Later literals close its cells and
            // rows around Label1, chkUseToken and btnTokenSettings.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            \r\n    <table id=\"tblTokenSettingsMain\" style=\"width: 432px;\" cellpa" +
                        "dding=\"5\"> \r\n    <tr>\r\n    <td>\r\n      "));
            System.Web.UI.WebControls.Label __ctrl5;
            __ctrl5 = this.__BuildControlLabel1();
            @__parser.AddParsedSubObject(__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    </td>\r\n    </tr> \r\n      <tr>\r\n        <td>\r\n          "));
            System.Web.UI.WebControls.CheckBox __ctrl6;
            __ctrl6 = this.__BuildControlchkUseToken();
            @__parser.AddParsedSubObject(__ctrl6);
            // Closes the checkbox row and opens the Settings button cell. The cell's 25px left
            // padding indents the button under the checkbox.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                    \r\n        </td>    \r\n      </tr>\r\n      <tr>\r\n      <td style" +
                        "=\"height: 26px;padding-left:25px;\">        \r\n        "));
            System.Web.UI.HtmlControls.HtmlInputButton __ctrl7;
            __ctrl7 = this.__BuildControlbtnTokenSettings();
            @__parser.AddParsedSubObject(__ctrl7);
            // Closes the main table before the dialog panel is added, so the dialog markup sits
            // outside it in the HTML.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n      </td>\r\n      </tr>\r\n    </table>        \r\n        \r\n    "));
            System.Web.UI.WebControls.Panel __ctrl8;
            __ctrl8 = this.__BuildControlTokenSettingsDialog();
            @__parser.AddParsedSubObject(__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n     \r\n"));
            System.Web.UI.WebControls.Panel __ctrl9;
            __ctrl9 = this.__BuildControlErrorMessage();
            @__parser.AddParsedSubObject(__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n              \r\n    "));
            AjaxControlToolkit.ModalPopupExtender __ctrl10;
            __ctrl10 = this.__BuildControlLaunchTokenSettingsModalPopupExtender();
            @__parser.AddParsedSubObject(__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("          \r\n    "));
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
