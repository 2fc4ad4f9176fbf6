/*
 * Builds the server-side control tree of a wizard options panel. The panel holds a view-based and
 * a time-based refresh setting, each made of a drop-down plus hour, minute and second boxes. It
 * also holds a view bound scale box, a fly-to-view check box, captions for latitude, longitude,
 * range, heading and tilt, a host name box and a snippet check box. The constructor records the
 * control's virtual path and a one-time static flag. FrameworkInitialize then calls
 * __BuildControlTree, which calls each __BuildControl factory in page order and places each result
 * between literal HTML fragments. Each factory stores its control in an inherited field, so
 * base-class code can reach these controls once the tree exists.
 */
#pragma warning disable 1591

namespace ASP {
    
    
    /// <summary>
    ///modules_applications_nonsitebuilder_wizard_extendedoptions_ascx 的类
    ///</summary>
    public class modules_applications_nonsitebuilder_wizard_extendedoptions_ascx : global::Applications_CreateKML_ExtendedOptions {
        
        /// <summary>
        /// Set by the first constructor call and never reset in this class, so the guarded block in
        /// the constructor runs on the first construction and later instances skip it.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__stringResource;
        
        /// <summary>
        ///modules_applications_nonsitebuilder_wizard_extendedoptions_ascx 构造函数。
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public modules_applications_nonsitebuilder_wizard_extendedoptions_ascx() {
            // Records where this control lives, so relative URLs and local resources used inside
            // it resolve against the control's own folder rather than the hosting page's folder.
            this.AppRelativeVirtualPath = "~/Modules/Applications/NonSiteBuilder/Wizard/ExtendedOptions.ascx";
            // The guarded block touches only static state shared by every instance, so it only
            // needs to run on the first construction.
            if ((global::ASP.modules_applications_nonsitebuilder_wizard_extendedoptions_ascx.@__initialized == false)) {
                global::ASP.modules_applications_nonsitebuilder_wizard_extendedoptions_ascx.@__stringResource = null; // the page's string resource (its static HTML) is lost: there is none to read
                // Raised after the static setup, so every later construction sees that work as
                // done.
                global::ASP.modules_applications_nonsitebuilder_wizard_extendedoptions_ascx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Creates the caption label at the top of the panel. Like every factory below, it builds a
        /// new control on each call and stores it in the inherited field of the same name. It then
        /// applies the page's stylesheet skin before setting the ID and text, and returns the
        /// control for __BuildControlTree to add. Each factory is private and is called once, from
        /// __BuildControlTree.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel5() {
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Publishing the control through the inherited field is what lets base-class code read or change
// this instance later.
this.Label5 = @__ctrl;

#line default
#line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Applies the page theme's stylesheet skin for this control type. Because this runs before the
// explicit settings below, those settings win wherever both define a value.
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// The ID is the key for FindControl and for the control's client-side ID, and it lets view state
// be matched back to this control on postback.
@__ctrl.ID = "Label5";
            
            #line default
            #line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Text comes from the global ManagerResources resource under the given key, looked up for the
// request's UI culture. Convert.ToString turns a null lookup result into an empty string rather
// than throwing. Every label and check box factory below follows this same pattern with its own
// key.
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CreateKMLLabel5"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the caption for the refresh section from the Refresh key. It sits in the left,
        /// 125-pixel column of the options table, beside both refresh settings.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel14() {
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label14 = @__ctrl;

#line default
#line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label14";
            
            #line default
            #line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Refresh"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the caption for the view-based refresh row from the ViewBasedRefresh key. It is
        /// placed in the first cell of that row of the inner refresh table, to the left of
        /// lstViewRefreshMode.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel21() {
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label21 = @__ctrl;

#line default
#line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label21";
            
            #line default
            #line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ViewBasedRefresh"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the drop-down that picks the view-based refresh mode. No items, selection,
        /// AutoPostBack or change handler are set here, so as built it has no items and raises
        /// nothing on its own.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.DropDownList __BuildControllstViewRefreshMode() {
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.DropDownList @__ctrl;

#line default
#line hidden
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.DropDownList();

#line default
#line hidden
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.lstViewRefreshMode = @__ctrl;

#line default
#line hidden
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "lstViewRefreshMode";
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hour box of the view-based refresh interval: 15 pixels wide, starting at 0,
        /// and disabled. With txtViewMins at 0 and txtViewSecs at 4, the row shows a starting
        /// interval of 0 h 0 min 4 s. Each box is followed by its HrsPrompt, MinsPrompt or
        /// SecsPrompt caption.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtViewHour() {
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtViewHour = @__ctrl;

#line default
#line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtViewHour";
            
            #line default
            #line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// The width is a pixel Unit, not a character count, so 15 pixels leaves room for only a digit or
// two.
@__ctrl.Width = new System.Web.UI.WebControls.Unit(15, System.Web.UI.WebControls.UnitType.Pixel);
            
            #line default
            #line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "0";
            
            #line default
            #line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// A disabled box renders with the HTML disabled attribute, and browsers do not post disabled
// fields back. While it stays disabled, a postback leaves the server-side Text at its previous
// value.
@__ctrl.Enabled = false;

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hours caption that follows txtViewHour. Label18 in the time-based row reads
        /// the same HrsPrompt key, so changing that resource text changes both captions.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel23() {
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label23 = @__ctrl;

#line default
#line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label23";
            
            #line default
            #line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "HrsPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the minutes box of the view-based interval. It mirrors txtViewHour in width,
        /// starting value 0 and disabled state, and is followed by the caption Label24.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtViewMins() {
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtViewMins = @__ctrl;

#line default
#line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtViewMins";
            
            #line default
            #line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Width = new System.Web.UI.WebControls.Unit(15, System.Web.UI.WebControls.UnitType.Pixel);
            
            #line default
            #line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "0";
            
            #line default
            #line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Enabled = false;

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the minutes caption for the view-based row from the MinsPrompt key, which Label19
        /// in the time-based row shares.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel24() {
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label24 = @__ctrl;

#line default
#line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label24";
            
            #line default
            #line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MinsPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the seconds box of the view-based interval. Its default is 4 rather than 0, so
        /// with hours and minutes at 0 the displayed starting interval is four seconds. Like the
        /// other two boxes, it starts disabled and 15 pixels wide.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtViewSecs() {
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtViewSecs = @__ctrl;

#line default
#line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtViewSecs";
            
            #line default
            #line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Width = new System.Web.UI.WebControls.Unit(15, System.Web.UI.WebControls.UnitType.Pixel);
            
            #line default
            #line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "4";
            
            #line default
            #line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Enabled = false;

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the seconds caption from the SecsPrompt key, which closes the view-based row. The
        /// HTML after it ends that row and opens the next one, whose first cell is left empty.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel25() {
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label25 = @__ctrl;

#line default
#line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label25";
            
            #line default
            #line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "SecsPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the caption for the view bound scale from the ViewBoundScale key. It sits in the
        /// second cell of a row whose first cell is empty, so it lines up under the refresh
        /// controls rather than under the row captions.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel26() {
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label26 = @__ctrl;

#line default
#line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label26";
            
            #line default
            #line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ViewBoundScale"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the view bound scale box with a starting text of 1. Unlike the interval boxes, it
        /// is enabled and has no width set here, so its size comes from the skin or the browser
        /// default.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtViewBoundScale() {
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtViewBoundScale = @__ctrl;

#line default
#line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtViewBoundScale";
            
            #line default
            #line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "1";

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the caption for the time-based refresh row from the TimeBasedRefresh key. It
        /// takes the first cell of that row, matching Label21's position in the view-based row.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel16() {
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label16 = @__ctrl;

#line default
#line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label16";
            
            #line default
            #line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TimeBasedRefresh"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the time-based refresh mode drop-down. As with lstViewRefreshMode, no items,
        /// selection or handler are set here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.DropDownList __BuildControllstRefreshMode() {
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.DropDownList @__ctrl;

#line default
#line hidden
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.DropDownList();

#line default
#line hidden
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.lstRefreshMode = @__ctrl;

#line default
#line hidden
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "lstRefreshMode";
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hour box of the time-based interval with the same settings as txtViewHour: 15
        /// pixels, default 0, disabled. With txtTimeMins at 0 and txtTimeSecs at 4, this row also
        /// starts at 0 h 0 min 4 s.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtTimeHour() {
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtTimeHour = @__ctrl;

#line default
#line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtTimeHour";
            
            #line default
            #line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Width = new System.Web.UI.WebControls.Unit(15, System.Web.UI.WebControls.UnitType.Pixel);
            
            #line default
            #line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "0";
            
            #line default
            #line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Enabled = false;

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hours caption of the time-based row. Its own ID keeps it distinct from
        /// Label23, even though both read the HrsPrompt key.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel18() {
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label18 = @__ctrl;

#line default
#line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label18";
            
            #line default
            #line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "HrsPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the minutes box of the time-based interval, configured like its siblings: 15
        /// pixels, default 0, disabled.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtTimeMins() {
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtTimeMins = @__ctrl;

#line default
#line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtTimeMins";
            
            #line default
            #line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Width = new System.Web.UI.WebControls.Unit(15, System.Web.UI.WebControls.UnitType.Pixel);
            
            #line default
            #line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "0";
            
            #line default
            #line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Enabled = false;

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the minutes caption of the time-based row from the MinsPrompt key.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel19() {
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label19 = @__ctrl;

#line default
#line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label19";
            
            #line default
            #line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MinsPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the seconds box of the time-based interval, starting at 4 and disabled, matching
        /// txtViewSecs.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtTimeSecs() {
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtTimeSecs = @__ctrl;

#line default
#line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtTimeSecs";
            
            #line default
            #line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Width = new System.Web.UI.WebControls.Unit(15, System.Web.UI.WebControls.UnitType.Pixel);
            
            #line default
            #line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = "4";
            
            #line default
            #line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Enabled = false;

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the seconds caption that ends the time-based row. The HTML that follows closes
        /// the row and opens a cell spanning both columns for the fly-to-view check box.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel20() {
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label20 = @__ctrl;

#line default
#line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label20";
            
            #line default
            #line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "SecsPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the fly-to-view check box, whose Text renders as the label beside the box.
        /// Checked is not set, so the box starts unchecked, and no AutoPostBack or change handler
        /// is wired here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.CheckBox __BuildControlcbFlyToView() {
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.CheckBox @__ctrl;

#line default
#line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.CheckBox();

#line default
#line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.cbFlyToView = @__ctrl;

#line default
#line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "cbFlyToView";
            
            #line default
            #line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "FlyToViewOnRefresh"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the caption for the view section from the View key. It sits in the left 125-pixel
        /// column beside the table of view settings.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel1() {
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label1 = @__ctrl;

#line default
#line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label1";
            
            #line default
            #line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "View"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the latitude caption from the LatitudePrompt key, at the top of the view settings
        /// table in a 140-pixel cell.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel2() {
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label2 = @__ctrl;

#line default
#line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label2";
            
            #line default
            #line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "LatitudePrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the longitude caption from the LongitudePrompt key. The input it labels is
        /// written as plain HTML in the literal that follows, not as a server control.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel10() {
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label10 = @__ctrl;

#line default
#line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label10";
            
            #line default
            #line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "LongitudePrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the range caption from the RangePrompt key, for the plain HTML input named
        /// txtRange that follows it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel11() {
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label11 = @__ctrl;

#line default
#line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label11";
            
            #line default
            #line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RangePrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the heading caption from the HeadingPrompt key, inside the view settings table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel12() {
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label12 = @__ctrl;

#line default
#line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label12";
            
            #line default
            #line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "HeadingPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the tilt caption from the TiltPrompt key, the last caption in the view settings
        /// table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel13() {
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label13 = @__ctrl;

#line default
#line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label13";
            
            #line default
            #line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TiltPrompt"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the caption for the host section from the KmlHostName key, placed in the left
        /// column beside the host settings table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel3() {
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label3 = @__ctrl;

#line default
#line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label3";
            
            #line default
            #line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "KmlHostName"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the host name text box without any text, width or enabled setting of its own. It
        /// therefore starts empty and editable.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.TextBox __BuildControltxtHostMachine() {
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.TextBox @__ctrl;

#line default
#line hidden
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.TextBox();

#line default
#line hidden
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.txtHostMachine = @__ctrl;

#line default
#line hidden
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "txtHostMachine";

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label shown to the right of txtHostMachine, in the same row, from the
        /// KmlExternalLabel key.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Label __BuildControlLabel4() {
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.Label @__ctrl;

#line default
#line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.Label();

#line default
#line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.Label4 = @__ctrl;

#line default
#line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "Label4";
            
            #line default
            #line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "KmlExternalLabel"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the check box in the last full-width row from the KmlSupressSnippet key. It
        /// starts unchecked and, like cbFlyToView, has no handler wired here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.CheckBox __BuildControlcbSupressSnippet() {
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
global::System.Web.UI.WebControls.CheckBox @__ctrl;

#line default
#line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl = new global::System.Web.UI.WebControls.CheckBox();

#line default
#line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
this.cbSupressSnippet = @__ctrl;

#line default
#line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ApplyStyleSheetSkin(this.Page);
            
            #line default
            #line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.ID = "cbSupressSnippet";
            
            #line default
            #line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "KmlSupressSnippet"), System.Globalization.CultureInfo.CurrentCulture);

#line default
#line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills this control's child collection in page order. Each literal HTML fragment and each
        /// built control is appended through AddParsedSubObject, so the order of these calls is
        /// exactly the rendered order; moving one call moves that element in the output. The
        /// parameter is the control itself, passed in by FrameworkInitialize. The literals carry
        /// the layout tables and the plain HTML inputs, while the factories supply the server
        /// controls.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlTree(global::ASP.modules_applications_nonsitebuilder_wizard_extendedoptions_ascx __ctrl) {
            
            #line 50 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
    // Control implements IParserAccessor explicitly, so the cast is needed to reach
    // AddParsedSubObject. For a control, that method adds the object as a child control.
    System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));

#line default
#line hidden
            
            #line 50 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Opens the outer div and the outer layout table. These stay open until the final literal, so the
// fragments in between must keep their tags balanced.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<div id=\"ExtendedOptionsPanelMain\" style=\"margin-left: 20px;\">\r\n<table id=\"Ext" +
"endedOptionsLayoutMain\" cellpadding=\"5\">\r\n  <tr>\r\n    <td>"));

#line default
#line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// The panel caption sits alone in the first row of the outer table.
@__parser.AddParsedSubObject(this.__BuildControlLabel5());

#line default
#line hidden
            
            #line 52 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the caption row and opens the nested options div and table, whose left column holds the
// section captions.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n  </tr>    \r\n  <tr>\r\n  <td>\r\n    <div id=\"OptionsPanel\" style=\"margin-left: 20px;\">\r\n      <table  id=\"OptionsLayout\" class=\"dataEntryTable\" cellpadding=\"5\">\r\n      <tr>\r\n      <td style=\"width: 125px;vertical-align:top;\">"));

#line default
#line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel14());

#line default
#line hidden
            
            #line 75 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Opens the 450-pixel cell and the inner refresh table that holds both refresh rows.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n      <td style=\"width: 450px\">\r\n        <table id=\"OptionsRefreshControls\">\r\n        <tr>\r\n        <td>"));

#line default
#line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel21());

#line default
#line hidden
            
            #line 81 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the caption cell and opens the single cell that holds the drop-down, the three interval
// boxes and their captions, so they render inline one after another.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n        <td>                                                                                      \r\n            "));

#line default
#line hidden
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControllstViewRefreshMode());

#line default
#line hidden
            
            #line 88 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtViewHour());

#line default
#line hidden
            
            #line 95 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel23());

#line default
#line hidden
            
            #line 101 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtViewMins());

#line default
#line hidden
            
            #line 103 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel24());

#line default
#line hidden
            
            #line 109 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtViewSecs());

#line default
#line hidden
            
            #line 111 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel25());

#line default
#line hidden
            
            #line 117 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Ends the view-based row and starts a row with an empty first cell, so the bound scale caption
// and box line up under the refresh controls.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        </td>\r\n        </tr> \r\n        <tr>\r\n        <td></td>\r\n        <td> " +
"\r\n          "));

#line default
#line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel26());

#line default
#line hidden
            
            #line 119 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n          "));

#line default
#line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtViewBoundScale());

#line default
#line hidden
            
            #line 124 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the bound scale row and opens the time-based row with its caption cell.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        </td>        \r\n        </tr>\r\n        <tr>\r\n          <td>"));

#line default
#line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel16());

#line default
#line hidden
            
            #line 130 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the caption cell and opens the cell that holds the time-based drop-down and its interval
// boxes inline.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n          <td>            \r\n            "));

#line default
#line hidden
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControllstRefreshMode());

#line default
#line hidden
            
            #line 137 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtTimeHour());

#line default
#line hidden
            
            #line 145 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel18());

#line default
#line hidden
            
            #line 150 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtTimeMins());

#line default
#line hidden
            
            #line 152 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel19());

#line default
#line hidden
            
            #line 158 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtTimeSecs());

#line default
#line hidden
            
            #line 160 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));

#line default
#line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel20());

#line default
#line hidden
            
            #line 166 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the time-based row and opens a cell spanning both columns for the fly-to-view check box.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("  \r\n          </td>  \r\n        </tr>\r\n        <tr>\r\n        <td colspan=\"2\">\r\n" +
"          "));

#line default
#line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlcbFlyToView());

#line default
#line hidden
            
            #line 172 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the inner refresh table and the refresh section row, then opens the view section row with
// its 125-pixel caption column.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        </td>\r\n        </tr>        \r\n        </table>                                                                                          \r\n      </td>\r\n  </tr>\r\n  <tr>\r\n  <td style=\"width: 125px; vertical-align:top;\">\r\n    "));

#line default
#line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel1());

#line default
#line hidden
            
            #line 189 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Opens the 420-pixel view settings table, whose caption cells are 140 pixels wide.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n  </td>\r\n  <td style=\"width: 420px\">\r\n    <table id=\"ViewDisplaySettings\" " +
"style=\"width: 420px\">\r\n        <tr>\r\n            <td style=\"width: 140px\">\r\n            " +
"    "));

#line default
#line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel2());

#line default
#line hidden
            
            #line 193 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel10());

#line default
#line hidden
            
            #line 200 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Besides closing the longitude caption cell, this literal writes the longitude input as raw HTML
// with a starting value of 0. It is posted under the name txtLongitude, so the server can read it
// only from the posted form, never as a control.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            </td>\r\n            <td>\r\n                <input type=\"te" +
"xt\" class=\"txtBox\" id=\"txtLongitude\" name=\"txtLongitude\" value=\"0\" />\r\n            </t" +
"d>\r\n        </tr>\r\n        <tr>\r\n            <td style=\"width: 140px\">\r\n            " +
"    "));

#line default
#line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel11());

#line default
#line hidden
            
            #line 208 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Writes the range input the same way, as raw HTML named txtRange with value 0, then opens the
// heading row.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            </td>\r\n            <td>\r\n                <input type=\"te" +
"xt\" class=\"txtBox\" id=\"txtRange\" name=\"txtRange\" value=\"0\" />\r\n            </td>\r\n    " +
"    </tr>\r\n        <tr>\r\n            <td style=\"width: 140px\">\r\n                "));

#line default
#line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel12());

#line default
#line hidden
            
            #line 217 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel13());

#line default
#line hidden
            
            #line 226 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel3());

#line default
#line hidden
            
            #line 235 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Opens the host settings table, where the host name box and its side label share one row with a
// 122-pixel first cell.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n  </td>\r\n  <td style=\"width: 420px\">\r\n    <table id=\"HostSettings\" style" +
"=\"width: 420px\">\r\n        <tr>            \r\n            <td style=\"width: 122px;" +
"\">\r\n                "));

#line default
#line hidden
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControltxtHostMachine());

#line default
#line hidden
            
            #line 240 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            </td>\r\n            <td>\r\n                "));

#line default
#line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlLabel4());

#line default
#line hidden
            
            #line 248 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes the host settings table and its section row, then opens a row spanning both columns for
// the snippet check box.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            </td>\r\n        </tr>\r\n    </table>\r\n  </td>\r\n  </tr" +
">\r\n  <tr>\r\n  <td colspan=\"2\">\r\n    "));

#line default
#line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
@__parser.AddParsedSubObject(this.__BuildControlcbSupressSnippet());

#line default
#line hidden
            
            #line 257 "Modules\Applications\NonSiteBuilder\Wizard\ExtendedOptions.ascx"
// Closes every element still open: the options table and div opened after the caption, then the
// outer table and div opened by the first literal.
@__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n  </td>\r\n  </tr>\r\n  </table>\r\n  </div>\r\n  </td>\r\n  </tr> \r\n</table> \r\n</div>"));

#line default
#line hidden
        }
        
        /// <summary>
        /// Called by ASP.NET to set up the control's content. The base call runs first, then the
        /// tree is built here so that every child exists and every inherited field is set before
        /// later stages, such as view-state loading, touch them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // the string resource is lost (see above): there is no pointer to set.
            this.@__BuildControlTree(this);
        }
    }
}

#pragma warning restore 1591
