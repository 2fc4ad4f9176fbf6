/*
 * Builds the server control tree of a page for entering a new user: labelled text boxes with
 * validators for name, password, password check, email, security question and answer, a lockout
 * row, two multi-select role lists with add and remove buttons, OK and cancel buttons, a message
 * label and two hidden inputs. FrameworkInitialize calls __BuildControlTree, which builds the head
 * and then the form from one builder per control or row. Each builder stores its control in the
 * matching base class member. Markup between controls travels in literal controls, so call order
 * is render order. The constructor fills a static dependency list once, and FrameworkInitialize
 * registers it on each request.
 */
#pragma warning disable 1591

namespace ASP {
    
    
    /// <summary>
    /// modules_security_user_aspx class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    public class modules_security_user_aspx : global::Security_AddUser, System.Web.IHttpHandler {
        
        /// <summary>
        /// Required field variable.
        /// </summary>
        private static bool __initialized;
        
        /// <summary>
        /// Required field variable.
        /// </summary>
        private static object __stringResource;
        
        /// <summary>
        /// Required field variable.
        /// </summary>
        private static object __fileDependencies;

        /// <summary>
        /// modules_security_user_aspx constructor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public modules_security_user_aspx() {
            // Set on every instance, before the one-time block, so each page object reports the
            // app-relative path of its markup file. This path is a base for resolving relative
            // URLs in the page.
            this.AppRelativeVirtualPath = "~/Modules/Security/User.aspx";
            // The static fields are shared by all instances of this page type, so this block runs
            // only while __initialized is still false. Usually that is the first construction, and
            // later instances reuse the stored values.
            if ((ASP.modules_security_user_aspx.__initialized == false)) {
                // The page's string resource (its static HTML) is not part of the site: there is none to read.
                ASP.modules_security_user_aspx.__stringResource = null;
                string[] dependencies;
                // Two entries: the markup file and its code file. A change to either is meant to
                // make anything that depends on this page's files out of date.
                dependencies = new string [2];
                dependencies[0] = "~/Modules/Security/User.aspx";
                dependencies[1] = "~/Modules/Security/User.aspx.cs";
                // The wrapped list is kept in a static field and handed to
                // AddWrappedFileDependencies in FrameworkInitialize on every request. If this
                // assignment were skipped, that call would receive null.
                ASP.modules_security_user_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                // The flag is set only after both static fields hold their values. A constructor
                // that sees true can therefore rely on __fileDependencies being filled in.
                ASP.modules_security_user_aspx.__initialized = true;
            }
        }
        
        /// <summary>
        /// BuildControl__control2 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTitle __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl;
            // The title control gets no ID and is not stored in a member, so code can reach it
            // only through the head's Controls collection or the Page.Title property.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The title text is a fixed literal child of the title element, not a resource lookup.
            // It is the one visible string in the head that does not change with culture.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Untitled Page"));
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlHead1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlHead __BuildControlHead1() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            // The tag name passed here, "head", is the element that HtmlHead renders. The control
            // goes through the same parser interface as every other container in this class.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            // Stored in the base class member before any children are added. A handler that reads
            // Head1 later gets this same instance, title included.
            this.Head1 = @__ctrl;
            @__ctrl.ID = "Head1";
            System.Web.UI.HtmlControls.HtmlTitle __ctrl1;
            __ctrl1 = this.__BuildControl__control2();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // Adding the title through IParserAccessor matches how parsed markup builds controls.
            // It makes the title the head's only child.
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlScriptManager1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.ScriptManager __BuildControlScriptManager1() {
            System.Web.UI.ScriptManager @__ctrl;
            // No properties are set apart from the ID, so the ScriptManager keeps its defaults.
            // Its placement as the first server child of the form is what matters (see the form
            // builder).
            @__ctrl = new System.Web.UI.ScriptManager();
            this.ScriptManager1 = @__ctrl;
            @__ctrl.ID = "ScriptManager1";
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlLabel2 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel2() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label2 = @__ctrl;
            // The theme's style sheet skin is applied first. The ID and Text set below therefore
            // take precedence over any value the skin gives. Every web control builder in this
            // class follows the same order.
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label2";
            // GetGlobalResourceObject looks up the key "UserPrompt" in the global
            // "ManagerResources" set. Convert.ToString turns the returned object into text, and a
            // null result gives an empty string rather than an exception.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "UserPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControltxtUserName method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtUserName() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtUserName = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtUserName";
            // A fixed 250 pixels. The password, password check and email boxes use the same width,
            // so the right-hand column lines up.
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRequiredFieldValidator1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RequiredFieldValidator __BuildControlRequiredFieldValidator1() {
            System.Web.UI.WebControls.RequiredFieldValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RequiredFieldValidator();
            this.RequiredFieldValidator1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RequiredFieldValidator1";
            // The validator finds its target by ID string. If txtUserName's ID is renamed without
            // this value, the page fails when validation is wired up instead of skipping the
            // check.
            @__ctrl.ControlToValidate = "txtUserName";
            // Dynamic display takes up layout space only while the error text shows. The message
            // therefore does not leave a gap after the text box when the field is valid.
            @__ctrl.Display = System.Web.UI.WebControls.ValidatorDisplay.Dynamic;
            // The message comes from the shared "Required" resource key. All six required-field
            // validators on the page show the same text.
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Required"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblPass method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblPass() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblPass = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblPass";
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "PasswordPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control4 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control4() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            // A plain "td" cell that holds only the password label. It becomes the left column of
            // the password row.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblPass();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The label is the cell's only child. No literal whitespace is added around it, unlike
            // the right-hand input cells.
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControltxtPassword method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtPassword() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtPassword = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtPassword";
            // In Password mode the text box does not write its value back into the HTML it
            // renders. After a postback that fails validation, the user has to type the password
            // again.
            @__ctrl.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRequiredFieldValidator2 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RequiredFieldValidator __BuildControlRequiredFieldValidator2() {
            System.Web.UI.WebControls.RequiredFieldValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RequiredFieldValidator();
            this.RequiredFieldValidator2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RequiredFieldValidator2";
            // Ties this validator to the password box by ID. An empty password fails here, before
            // the comparison in the password check row runs.
            @__ctrl.ControlToValidate = "txtPassword";
            @__ctrl.Display = System.Web.UI.WebControls.ValidatorDisplay.Dynamic;
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Required"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control5 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control5() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.TextBox __ctrl1;
            __ctrl1 = this.__BuildControltxtPassword();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            // The whitespace literals between the text box and its validator copy the spacing of
            // the markup. They do not change layout but count as children of the cell.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                            \r\n                            "));
            System.Web.UI.WebControls.RequiredFieldValidator __ctrl2;
            __ctrl2 = this.__BuildControlRequiredFieldValidator2();
            @__parser.AddParsedSubObject(__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                            \r\n                    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control3 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control3(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
            // Cells are added straight into the row's Cells collection that is passed in, not
            // through AddParsedSubObject. The label cell goes in first, so it renders as the left
            // column and the input cell as the right.
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control4();
            @__ctrl.Add(__ctrl1);
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl2;
            __ctrl2 = this.__BuildControl__control5();
            @__ctrl.Add(__ctrl2);
        }
        
        /// <summary>
        /// BuildControlPasswordRow method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlPasswordRow() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            // The row itself is a server control kept in the PasswordRow member. Code can
            // therefore act on the whole row, label and input together, instead of on each cell.
            this.PasswordRow = @__ctrl;
            @__ctrl.ID = "PasswordRow";
            // The row's own Cells collection is handed to the filler method, so the cells belong
            // to this row as soon as they are added.
            this.__BuildControl__control3(@__ctrl.Cells);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblVerifyPass method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblVerifyPass() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblVerifyPass = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblVerifyPass";
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "VerifyPasswordPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control7 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control7() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblVerifyPass();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControltxtVerifyPassword method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtVerifyPassword() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtVerifyPassword = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtVerifyPassword";
            // A password-mode box like txtPassword. Its value is likewise not written back to the
            // browser after a postback.
            @__ctrl.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRequiredFieldValidator3 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RequiredFieldValidator __BuildControlRequiredFieldValidator3() {
            System.Web.UI.WebControls.RequiredFieldValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RequiredFieldValidator();
            this.RequiredFieldValidator3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RequiredFieldValidator3";
            // Catches an empty password check. CompareValidator1, below, does not treat an empty
            // value as a failure, so without this validator a blank second entry would pass.
            @__ctrl.ControlToValidate = "txtVerifyPassword";
            @__ctrl.Display = System.Web.UI.WebControls.ValidatorDisplay.Dynamic;
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Required"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlCompareValidator1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.CompareValidator __BuildControlCompareValidator1() {
            System.Web.UI.WebControls.CompareValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.CompareValidator();
            this.CompareValidator1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "CompareValidator1";
            // The value under test is the password check box, and the reference is txtPassword.
            // With the Equal operator, a first entry of "abc1" and a second of "abc1" pass, while
            // "abc1" against "abc2" shows the "PasswordsDontMatch" message.
            @__ctrl.ControlToValidate = "txtVerifyPassword";
            @__ctrl.ControlToCompare = "txtPassword";
            @__ctrl.Display = System.Web.UI.WebControls.ValidatorDisplay.Dynamic;
            // No Type is set, so the two values are compared as strings. Case therefore matters:
            // "Secret" and "secret" do not match.
            @__ctrl.Operator = System.Web.UI.WebControls.ValidationCompareOperator.Equal;
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "PasswordsDontMatch"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control8 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control8() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.TextBox __ctrl1;
            __ctrl1 = this.__BuildControltxtVerifyPassword();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                            \r\n                            "));
            System.Web.UI.WebControls.RequiredFieldValidator __ctrl2;
            __ctrl2 = this.__BuildControlRequiredFieldValidator3();
            @__parser.AddParsedSubObject(__ctrl2);
            // A line-break literal separates the required-field message from the mismatch message,
            // so both can show in the same cell without running together.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            "));
            System.Web.UI.WebControls.CompareValidator __ctrl3;
            __ctrl3 = this.__BuildControlCompareValidator1();
            // The compare validator is the last child of the cell, after the text box and the
            // required-field validator. This is the order in which their messages render.
            @__parser.AddParsedSubObject(__ctrl3);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control6 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control6(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
            // Same pattern as the password row: the label cell on the left, then the cell with the
            // box and its two validators.
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control7();
            @__ctrl.Add(__ctrl1);
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl2;
            __ctrl2 = this.__BuildControl__control8();
            @__ctrl.Add(__ctrl2);
        }
        
        /// <summary>
        /// BuildControlVerifyPasswordRow method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlVerifyPasswordRow() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            // Kept in VerifyPasswordRow, so the password check row can be handled as one unit just
            // like PasswordRow.
            this.VerifyPasswordRow = @__ctrl;
            @__ctrl.ID = "VerifyPasswordRow";
            this.__BuildControl__control6(@__ctrl.Cells);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlLabel1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel1() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label1";
            // "EmailPrompt" labels the email box. Like the other labels, its text depends on the
            // culture in effect when the control tree is built.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "EmailPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControltxtEmail method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtEmail() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtEmail = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtEmail";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(250, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRequiredFieldValidator4 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RequiredFieldValidator __BuildControlRequiredFieldValidator4() {
            System.Web.UI.WebControls.RequiredFieldValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RequiredFieldValidator();
            this.RequiredFieldValidator4 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RequiredFieldValidator4";
            // A required-field validator on the email box is needed as well as the pattern check.
            // A RegularExpressionValidator passes an empty value without testing it.
            @__ctrl.ControlToValidate = "txtEmail";
            @__ctrl.Display = System.Web.UI.WebControls.ValidatorDisplay.Dynamic;
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Required"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRegularExpressionValidator1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RegularExpressionValidator __BuildControlRegularExpressionValidator1() {
            System.Web.UI.WebControls.RegularExpressionValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RegularExpressionValidator();
            this.RegularExpressionValidator1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RegularExpressionValidator1";
            // Runs only when the box holds text. An empty box is reported only by
            // RequiredFieldValidator4.
            @__ctrl.ControlToValidate = "txtEmail";
            // The expression must match the whole value. Before the at sign it accepts groups of
            // letters, digits, underscore or hyphen joined by single dots. After the at sign it
            // needs one such group plus one or more dot-led groups. A value with no dot after the
            // at sign fails, because the last group needs at least one repetition. A plus sign
            // before the at sign also fails, since it is outside the character class. Two dots in
            // a row fail too, since every dot must be followed by at least one class character.
            @__ctrl.ValidationExpression = "[a-zA-Z0-9_-]+(\\.[a-zA-Z0-9_-]+)*@[a-zA-Z0-9_-]+(\\.[a-zA-Z0-9_-]+)+";
            // No Display value is set here, so this validator keeps the default static display and
            // reserves its space even when valid.
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "InvalidEmail"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblUserLocked method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblUserLocked() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblUserLocked = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblUserLocked";
            // The left cell of the lockout row uses the "IsUserLockedOut" resource as its caption.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "IsUserLockedOut"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control10 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control10() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblUserLocked();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblLocked method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblLocked() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblLocked = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblLocked";
            // The status label starts with the "UserUnlocked" text. Any other state has to be
            // shown by code that changes lblLocked's Text.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "UserUnlocked"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control11 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control11() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The literals before and after lblLocked put whitespace around the label inside the
            // cell, copied from the markup.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                       "));
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblLocked();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" \r\n                    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control9 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control9(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
            // Builds the two cells of the lockout row in order: caption on the left, then the
            // status label on the right.
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control10();
            @__ctrl.Add(__ctrl1);
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl2;
            __ctrl2 = this.__BuildControl__control11();
            @__ctrl.Add(__ctrl2);
        }
        
        /// <summary>
        /// BuildControlIsUserLockedOutRow method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlIsUserLockedOutRow() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            // Stored in IsUserLockedOutRow, so the whole lockout row, caption and status, can be
            // reached as one control.
            this.IsUserLockedOutRow = @__ctrl;
            @__ctrl.ID = "IsUserLockedOutRow";
            this.__BuildControl__control9(@__ctrl.Cells);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblSecurityQuestion method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblSecurityQuestion() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblSecurityQuestion = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblSecurityQuestion";
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "SecurityQuestionPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control13 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control13() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblSecurityQuestion();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControltxtSecurityQuestion method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtSecurityQuestion() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtSecurityQuestion = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtSecurityQuestion";
            // Both security question and answer boxes are 400 pixels wide, wider than the 250
            // pixels of the name, password and email boxes.
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(400, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRequiredFieldValidator5 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RequiredFieldValidator __BuildControlRequiredFieldValidator5() {
            System.Web.UI.WebControls.RequiredFieldValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RequiredFieldValidator();
            this.RequiredFieldValidator5 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RequiredFieldValidator5";
            @__ctrl.ControlToValidate = "txtSecurityQuestion";
            // Unlike the first four required-field validators, this one sets no Display value. It
            // uses the default static display, which keeps its space in the layout even when the
            // field is filled.
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Required"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control14 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control14() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.TextBox __ctrl1;
            __ctrl1 = this.__BuildControltxtSecurityQuestion();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            "));
            System.Web.UI.WebControls.RequiredFieldValidator __ctrl2;
            __ctrl2 = this.__BuildControlRequiredFieldValidator5();
            @__parser.AddParsedSubObject(__ctrl2);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control12 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control12(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            // Question caption first, then the cell holding the question box and its validator.
            __ctrl1 = this.__BuildControl__control13();
            @__ctrl.Add(__ctrl1);
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl2;
            __ctrl2 = this.__BuildControl__control14();
            @__ctrl.Add(__ctrl2);
        }
        
        /// <summary>
        /// BuildControlSecurityQuestionRow method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlSecurityQuestionRow() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            // Kept in SecurityQuestionRow, so the question row can be handled as one control.
            this.SecurityQuestionRow = @__ctrl;
            @__ctrl.ID = "SecurityQuestionRow";
            this.__BuildControl__control12(@__ctrl.Cells);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblSecurityAnswer method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblSecurityAnswer() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblSecurityAnswer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblSecurityAnswer";
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "SecurityAnswerPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control16 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control16() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblSecurityAnswer();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControltxtSecurityAnswer method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtSecurityAnswer() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtSecurityAnswer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtSecurityAnswer";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(400, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlRequiredFieldValidator6 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RequiredFieldValidator __BuildControlRequiredFieldValidator6() {
            System.Web.UI.WebControls.RequiredFieldValidator @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RequiredFieldValidator();
            this.RequiredFieldValidator6 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "RequiredFieldValidator6";
            @__ctrl.ControlToValidate = "txtSecurityAnswer";
            // Also left with the default display, matching RequiredFieldValidator5 and not the
            // dynamic validators above.
            @__ctrl.ErrorMessage = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Required"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control17 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control17() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            System.Web.UI.WebControls.TextBox __ctrl1;
            __ctrl1 = this.__BuildControltxtSecurityAnswer();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            "));
            System.Web.UI.WebControls.RequiredFieldValidator __ctrl2;
            __ctrl2 = this.__BuildControlRequiredFieldValidator6();
            @__parser.AddParsedSubObject(__ctrl2);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control15 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control15(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control16();
            @__ctrl.Add(__ctrl1);
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl2;
            __ctrl2 = this.__BuildControl__control17();
            @__ctrl.Add(__ctrl2);
        }
        
        /// <summary>
        /// BuildControlSecurityAnswerRow method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlSecurityAnswerRow() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            // Kept in SecurityAnswerRow, the last of the table rows that are server controls
            // before the role section.
            this.SecurityAnswerRow = @__ctrl;
            @__ctrl.ID = "SecurityAnswerRow";
            this.__BuildControl__control15(@__ctrl.Cells);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlLabel6 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel6() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label6 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label6";
            // The CSS class and the settings below come after ApplyStyleSheetSkin, so they
            // override the skin. A width of 100 percent stretches the header across its cell, and
            // underline is turned off explicitly.
            @__ctrl.CssClass = "page-header";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            @__ctrl.Font.Underline = false;
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RoleMembershipHeader"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlLabel7 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel7() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label7 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label7";
            // Caption above the left list, the roles not yet given.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AvailableRolesPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlLabel8 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControlLabel8() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label8 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label8";
            // Caption above the right list, the roles the user will hold.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RoleMembershipPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllstAvailableRoles method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlSelect __BuildControllstAvailableRoles() {
            System.Web.UI.HtmlControls.HtmlSelect @__ctrl;
            // An HtmlSelect is a plain HTML select element rather than a web ListBox, so no skin
            // is applied and no ApplyStyleSheetSkin call is made.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlSelect();
            this.lstAvailableRoles = @__ctrl;
            @__ctrl.ID = "lstAvailableRoles";
            @__ctrl.Name = "lstAvailableRoles";
            // Size 10 shows ten rows at once, and Multiple lets the user select several roles in
            // one go.
            @__ctrl.Size = 10;
            // The width is set as a raw style attribute of 165 pixels. The assigned roles list
            // uses the same width, so the two lists match.
            @__ctrl.Attributes["style"] = "width: 165px;";
            @__ctrl.Multiple = true;
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlbtnAdd method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputButton __BuildControlbtnAdd() {
            System.Web.UI.HtmlControls.HtmlInputButton @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputButton();
            this.btnAdd = @__ctrl;
            @__ctrl.ID = "btnAdd";
            // The type attribute "button" makes this a non-submitting button. Clicking it does not
            // post the form back, and no server click handler is attached here.
            @__ctrl.Attributes["type"] = "button";
            @__ctrl.Attributes["class"] = "button";
            @__ctrl.Attributes["style"] = "width:90px";
            // For an input button the caption goes in Value, not Text. It comes from the
            // "AddButton" resource.
            @__ctrl.Value = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AddButton"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlbtnRemove method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputButton __BuildControlbtnRemove() {
            System.Web.UI.HtmlControls.HtmlInputButton @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputButton();
            this.btnRemove = @__ctrl;
            @__ctrl.ID = "btnRemove";
            // Like btnAdd: a non-submitting button styled with the "button" class and a fixed
            // 90-pixel width.
            @__ctrl.Attributes["type"] = "button";
            @__ctrl.Attributes["class"] = "button";
            @__ctrl.Attributes["style"] = "width:90px";
            @__ctrl.Value = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RemoveButton"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllstAssignedRoles method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlSelect __BuildControllstAssignedRoles() {
            System.Web.UI.HtmlControls.HtmlSelect @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlSelect();
            this.lstAssignedRoles = @__ctrl;
            @__ctrl.ID = "lstAssignedRoles";
            @__ctrl.Name = "lstAssignedRoles";
            @__ctrl.Size = 10;
            // Same size, width and multiple selection as lstAvailableRoles, so the two lists sit
            // side by side as a pair.
            @__ctrl.Attributes["style"] = "width: 165px";
            @__ctrl.Multiple = true;
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlbtnOK method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button __BuildControlbtnOK() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnOK = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnOK";
            // The OK button's caption is the "AddUser" resource, not a generic OK string.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AddUser"), System.Globalization.CultureInfo.CurrentCulture);
            // btnOK_Click, defined in the base class, runs on postback. CausesValidation is left
            // at its default, so the validators on the page run as part of the click.
            @__ctrl.Click += new System.EventHandler(this.btnOK_Click);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlbtnCancel method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button __BuildControlbtnCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnCancel";
            // Validation is turned off for cancel. The user can leave the page with empty or
            // invalid fields, and btnCancel_Click still runs without any validator messages.
            @__ctrl.CausesValidation = false;
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Cancel"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.Click += new System.EventHandler(this.btnCancel_Click);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllblMessage method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label __BuildControllblMessage() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMessage = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblMessage";
            // The label starts empty and so renders nothing until code sets its Text. The red fore
            // color is set after the skin, so it overrides any skin color.
            @__ctrl.Text = "";
            @__ctrl.ForeColor = System.Drawing.Color.Red;
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control19 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control19() {
            System.Web.UI.HtmlControls.HtmlTableCell @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            // Spanning two columns lets the message take the full width of the two-column layout
            // used by the label and input rows above.
            @__ctrl.ColSpan = 2;
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblMessage();
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControl__control18 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control18(System.Web.UI.HtmlControls.HtmlTableCellCollection @__ctrl) {
            // The message row has just one cell, unlike the two-cell rows above.
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control19();
            @__ctrl.Add(__ctrl1);
        }
        
        /// <summary>
        /// BuildControlMessageRow method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlMessageRow() {
            System.Web.UI.HtmlControls.HtmlTableRow @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.MessageRow = @__ctrl;
            // Kept in MessageRow, so code can reach the row that holds lblMessage as a whole.
            @__ctrl.ID = "MessageRow";
            this.__BuildControl__control18(@__ctrl.Cells);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllistBox1Values method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputHidden __BuildControllistBox1Values() {
            System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputHidden();
            this.listBox1Values = @__ctrl;
            @__ctrl.ID = "listBox1Values";
            @__ctrl.Name = "listBox1Values";
            // Rendered as a hidden input, so its value goes back with the form on every postback
            // without being shown.
            @__ctrl.Attributes["type"] = "hidden";
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControllistBox2Values method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputHidden __BuildControllistBox2Values() {
            System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputHidden();
            this.listBox2Values = @__ctrl;
            @__ctrl.ID = "listBox2Values";
            @__ctrl.Name = "listBox2Values";
            // A second hidden input, paired with listBox1Values. Its value is posted with the form
            // in the same way.
            @__ctrl.Attributes["type"] = "hidden";
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlform1 method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlForm __BuildControlform1() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.form1 = @__ctrl;
            @__ctrl.ID = "form1";
            System.Web.UI.IParserAccessor @__parser;
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // From here on each literal holds the raw markup between two server controls. The
            // rendered table structure comes only from joining these strings with the controls'
            // output in this exact order, so moving one call breaks the nesting of the tr and td
            // tags.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.ScriptManager __ctrl1;
            // The ScriptManager is the first server control in the form. It has to sit inside the
            // form, and it brings in the client library whose $get function the closing script
            // uses.
            __ctrl1 = this.__BuildControlScriptManager1();
            @__parser.AddParsedSubObject(__ctrl1);
            // An empty literal renders nothing. It still takes a place in the form's Controls
            // collection, so it counts in any index into that collection.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label __ctrl2;
            __ctrl2 = this.__BuildControlLabel2();
            @__parser.AddParsedSubObject(__ctrl2);
            // This literal closes the label's cell and opens the input cell. The user name row's
            // tr and td tags are written here as raw markup, not as server controls.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                        <td>"));
            System.Web.UI.WebControls.TextBox __ctrl3;
            __ctrl3 = this.__BuildControltxtUserName();
            @__parser.AddParsedSubObject(__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                        \r\n                            "));
            System.Web.UI.WebControls.RequiredFieldValidator __ctrl4;
            __ctrl4 = this.__BuildControlRequiredFieldValidator1();
            @__parser.AddParsedSubObject(__ctrl4);
            // Closes the user name row. The password row follows, and it is a server control.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                    </tr>\r\n                    "));
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl5;
            __ctrl5 = this.__BuildControlPasswordRow();
            @__parser.AddParsedSubObject(__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl6;
            __ctrl6 = this.__BuildControlVerifyPasswordRow();
            @__parser.AddParsedSubObject(__ctrl6);
            // The email row is written as raw markup again, unlike the password rows on either
            // side of it.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    <tr>\r\n                        <td>"));
            System.Web.UI.WebControls.Label __ctrl7;
            __ctrl7 = this.__BuildControlLabel1();
            @__parser.AddParsedSubObject(__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                        <td>"));
            System.Web.UI.WebControls.TextBox __ctrl8;
            __ctrl8 = this.__BuildControltxtEmail();
            @__parser.AddParsedSubObject(__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                            \r\n                            "));
            System.Web.UI.WebControls.RequiredFieldValidator __ctrl9;
            __ctrl9 = this.__BuildControlRequiredFieldValidator4();
            @__parser.AddParsedSubObject(__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            "));
            System.Web.UI.WebControls.RegularExpressionValidator __ctrl10;
            __ctrl10 = this.__BuildControlRegularExpressionValidator1();
            @__parser.AddParsedSubObject(__ctrl10);
            // Closes the email cell and row, after both email validators.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                             \r\n                        </td>\r\n                    </tr>\r\n                    "));
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl11;
            __ctrl11 = this.__BuildControlIsUserLockedOutRow();
            @__parser.AddParsedSubObject(__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                        \r\n                    "));
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl12;
            __ctrl12 = this.__BuildControlSecurityQuestionRow();
            @__parser.AddParsedSubObject(__ctrl12);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl13;
            __ctrl13 = this.__BuildControlSecurityAnswerRow();
            @__parser.AddParsedSubObject(__ctrl13);
            // Opens a cell spanning two columns that holds a nested table, "tblUserRolesData". The
            // role captions, lists and buttons sit inside it.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    <tr> \r\n                    <td colspan=\"2\">\r\n                      <table id=\"tblUserRolesData\" class=\"dataEntryTable\">\r\n                        <tr>                        \r\n                          <td colspan=\"3\">"));
            System.Web.UI.WebControls.Label __ctrl14;
            __ctrl14 = this.__BuildControlLabel6();
            @__parser.AddParsedSubObject(__ctrl14);
            // The horizontal rule under the header closes the header row of the nested table and
            // opens the caption row.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            <hr />\r\n                          </td>   \r\n                        </tr>                                                 \r\n                        <tr>\r\n                          <td>"));
            System.Web.UI.WebControls.Label __ctrl15;
            __ctrl15 = this.__BuildControlLabel7();
            @__parser.AddParsedSubObject(__ctrl15);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                          <td></td>\r\n                          <td>"));
            System.Web.UI.WebControls.Label __ctrl16;
            __ctrl16 = this.__BuildControlLabel8();
            @__parser.AddParsedSubObject(__ctrl16);
            // The caption row has three cells: available roles, an empty middle cell, and assigned
            // roles. The next row holds the lists.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                        </tr>\r\n                        <tr>\r\n                        <td>          \r\n                          "));
            System.Web.UI.HtmlControls.HtmlSelect __ctrl17;
            __ctrl17 = this.__BuildControllstAvailableRoles();
            @__parser.AddParsedSubObject(__ctrl17);
            // Another empty literal. It renders nothing but separates lstAvailableRoles from
            // btnAdd in the Controls collection.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.HtmlControls.HtmlInputButton __ctrl18;
            __ctrl18 = this.__BuildControlbtnAdd();
            @__parser.AddParsedSubObject(__ctrl18);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                          <br /><br />\r\n                          "));
            System.Web.UI.HtmlControls.HtmlInputButton __ctrl19;
            __ctrl19 = this.__BuildControlbtnRemove();
            @__parser.AddParsedSubObject(__ctrl19);
            // This literal closes the cells, row and nested table, then opens the cell where
            // lstAssignedRoles is placed.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                          </td>\t\t\t\t\t                \t\t\t\t\t                \r\n                        </tr>\r\n                        </table>\r\n                        </td>\r\n                        <td>\r\n                          "));
            System.Web.UI.HtmlControls.HtmlSelect __ctrl20;
            __ctrl20 = this.__BuildControllstAssignedRoles();
            @__parser.AddParsedSubObject(__ctrl20);
            // An empty literal between the assigned roles list and the OK button, which keeps its
            // slot in the child order.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button __ctrl21;
            __ctrl21 = this.__BuildControlbtnOK();
            @__parser.AddParsedSubObject(__ctrl21);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
            System.Web.UI.WebControls.Button __ctrl22;
            __ctrl22 = this.__BuildControlbtnCancel();
            @__parser.AddParsedSubObject(__ctrl22);
            // Closes the cell holding the buttons and its row before the message row, which is a
            // server control.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            </td>\r\n        </tr>\r\n        "));
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl23;
            __ctrl23 = this.__BuildControlMessageRow();
            @__parser.AddParsedSubObject(__ctrl23);
            // Each hidden input gets its own raw tr and td wrapper, so both render inside the
            // outer table.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <tr>\r\n        <td>"));
            System.Web.UI.HtmlControls.HtmlInputHidden __ctrl24;
            __ctrl24 = this.__BuildControllistBox1Values();
            @__parser.AddParsedSubObject(__ctrl24);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n        </tr>\r\n        <tr>\r\n        <td>"));
            System.Web.UI.HtmlControls.HtmlInputHidden __ctrl25;
            __ctrl25 = this.__BuildControllistBox2Values();
            @__parser.AddParsedSubObject(__ctrl25);
            // Closes the last row, the outer table and a div. These closing tags have to stay last
            // among the form's children.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n        </tr>\r\n        </table>\r\n    </div>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildControlTree method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(ASP.modules_security_user_aspx @__ctrl) {
            // The theme is set before any child control is built. The ApplyStyleSheetSkin calls in
            // the builders then use the "SiteBuilder" theme's skins.
            @__ctrl.Theme = "SiteBuilder";
            // InitializeCulture runs before the builders below. Any culture the page sets there is
            // already in effect when the resource lookups and Convert.ToString calls run.
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser;
            // The page itself is the root container. Its children are, in order, an empty literal,
            // the head, the body opening markup, the form and the closing markup.
            @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.HtmlControls.HtmlHead __ctrl1;
            __ctrl1 = this.__BuildControlHead1();
            @__parser.AddParsedSubObject(__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body>\r\n    "));
            System.Web.UI.HtmlControls.HtmlForm __ctrl2;
            __ctrl2 = this.__BuildControlform1();
            @__parser.AddParsedSubObject(__ctrl2);
            // The closing markup includes inline script that runs as the browser reads it. It uses
            // $get from the ScriptManager's client library to look up the element with ID
            // txtUserName, and it focuses it only when the field is not disabled. The script
            // relies on the text box's client ID being exactly "txtUserName".
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n<script type=\"text/javascript\" language=\"javascript\">    \r\n    if ($get(\'txtUserName\').disabled == false)\r\n      $get(\'txtUserName\').focus();\r\n </script>\r\n</html>"));
        }
        
        /// <summary>
        /// FrameworkInitialize method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // The base call runs first. The theme, culture and controls are then set up in
            // __BuildControlTree, which is called right after it.
            base.FrameworkInitialize();
            // The slices of static HTML that the lost string resource held are left blank (see the constructor).
            this.__BuildControlTree(this);
            // Registers the file list built once in the constructor, on every request for this
            // page.
            this.AddWrappedFileDependencies(ASP.modules_security_user_aspx.__fileDependencies);
            // Turns on request validation for this request. Values in the form, query string and
            // cookies are then checked for markup-like input when they are read, and a value that
            // fails raises an exception instead of reaching the handlers.
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// GetTypeHashCode method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            // Returns a fixed number instead of computing one, so every instance of this page type
            // reports the same value.
            return 873361454;
        }
        
        /// <summary>
        /// ProcessRequest method.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Passes the request straight to the base page's processing. This override only puts
            // the IHttpHandler entry point, named on the class declaration, on this type.
            base.ProcessRequest(context);
        }
    }
}
