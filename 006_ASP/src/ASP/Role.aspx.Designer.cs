using System; 
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls; 
using System.Web.SessionState;
namespace ASP
{
public class modules_security_role_aspx : global::Security_Role, System.Web.IHttpHandler {

        private static bool __initialized;

        private static object __stringResource;

        private static object __fileDependencies;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public modules_security_role_aspx() {
            ((System.Web.UI.TemplateControl)(this)).AppRelativeVirtualPath = "~/Modules/Security/Role.aspx";
            if (__initialized == false) {
                // The page's string resource (its static HTML) is not part of the site: there is none to read.
                __stringResource = null;
                string[] dependencies = new string[2];
                dependencies[0] = "~/Modules/Security/Role.aspx";
                dependencies[1] = "~/Modules/Security/Role.aspx.cs";
                __fileDependencies = this.GetWrappedFileDependencies(dependencies);
                __initialized = true;
            }
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTitle __BuildControl__control2() {
    
            System.Web.UI.HtmlControls.HtmlTitle __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTitle();

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Untitled Page"));

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlHead __BuildControlHead1() {
    
            System.Web.UI.HtmlControls.HtmlHead __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            this.Head1 = __ctrl;

            __ctrl.ID = "Head1";
            System.Web.UI.HtmlControls.HtmlTitle __ctrl1;
            __ctrl1 = this.__BuildControl__control2();

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            __parser.AddParsedSubObject(__ctrl1);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.ScriptManager __BuildControlScriptManager1() {
    
            System.Web.UI.ScriptManager __ctrl;

            __ctrl = new System.Web.UI.ScriptManager();
            this.ScriptManager1 = __ctrl;

            __ctrl.ID = "ScriptManager1";

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __BuildControlbtnSwitch() {
    
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __ctrl;

            __ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSwitch = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "btnSwitch";
            __ctrl.UseDefaultWebResources = true;
            __ctrl.CallbackArgumentsJavaScript = "\'arg1=\' + g_viewdomain+\'&users=\' + document.getElementById(\'listBox2Values\').v" +
                "alue";
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("style", "display:none;");
            __ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.btnSwitch_Click);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControlLabel2() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.Label2 = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "Label2";

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RolePrompt"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtRoleName() {
    
            System.Web.UI.WebControls.TextBox __ctrl;

            __ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtRoleName = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "txtRoleName";
            global::System.Web.UI.WebControls.Unit __unitWidth = new global::System.Web.UI.WebControls.Unit(250, global::System.Web.UI.WebControls.UnitType.Pixel);
            __ctrl.Width = __unitWidth;

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControlLabel5() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.Label5 = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "Label5";

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CommentPrompt"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control4() {
    
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControlLabel5();
    
            __parser.AddParsedSubObject(__ctrl1);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.TextBox __BuildControltxtComment() {
    
            System.Web.UI.WebControls.TextBox __ctrl;

            __ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtComment = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "txtComment";
            global::System.Web.UI.WebControls.Unit __unitWidth = new global::System.Web.UI.WebControls.Unit(250, global::System.Web.UI.WebControls.UnitType.Pixel);
            __ctrl.Width = __unitWidth;

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control5() {
    
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            System.Web.UI.WebControls.TextBox __ctrl1;
            __ctrl1 = this.__BuildControltxtComment();

            __parser.AddParsedSubObject(__ctrl1);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControl__control3(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control4();
    
            __ctrl.Add(__ctrl1);

            System.Web.UI.HtmlControls.HtmlTableCell __ctrl2;
            __ctrl2 = this.__BuildControl__control5();
    
            __ctrl.Add(__ctrl2);

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlDescriptionRow() {
    
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.DescriptionRow = __ctrl;

            __ctrl.ID = "DescriptionRow";
            this.__BuildControl__control3(__ctrl.Cells);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControlLabel3() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.Label3 = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "Label3";
            __ctrl.CssClass = "page-header";
            global::System.Web.UI.WebControls.Unit __unitWidth = new global::System.Web.UI.WebControls.Unit(100, global::System.Web.UI.WebControls.UnitType.Percentage);
            __ctrl.Width = __unitWidth;
            __ctrl.Font.Underline = false;

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RoleMembershipHeader"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControlLabel6() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.Label6 = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "Label6";
            __ctrl.Font.Bold = true;

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "DomainUsersPrompt"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.RadioButton __BuildControlrbLocal() {
    
            System.Web.UI.WebControls.RadioButton __ctrl;

            __ctrl = new System.Web.UI.WebControls.RadioButton();
            this.rbLocal = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.AutoPostBack = false;
            __ctrl.GroupName = "domain";
            __ctrl.ID = "rbLocal";
            __ctrl.Checked = true;

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Local"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.RadioButton __BuildControlrbDomain() {
    
            System.Web.UI.WebControls.RadioButton __ctrl;

            __ctrl = new System.Web.UI.WebControls.RadioButton();
            this.rbDomain = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.AutoPostBack = false;
            __ctrl.GroupName = "domain";
            __ctrl.ID = "rbDomain";

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Domain"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control7() {
    
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("style", "padding:5px;");
            __ctrl.ColSpan = 2;
            
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                           "));

            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControlLabel6();

            __parser.AddParsedSubObject(__ctrl1);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                           &nbsp;"));

            System.Web.UI.WebControls.RadioButton __ctrl2;
            __ctrl2 = this.__BuildControlrbLocal();

            __parser.AddParsedSubObject(__ctrl2);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                           &nbsp;"));

            System.Web.UI.WebControls.RadioButton __ctrl3;
            __ctrl3 = this.__BuildControlrbDomain();

            __parser.AddParsedSubObject(__ctrl3);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("            \r\n                         "));

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControl__control6(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control7();
    
            __ctrl.Add(__ctrl1);

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControldomainBar() {
    
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.domainBar = __ctrl;

            __ctrl.ID = "domainBar";
            this.__BuildControl__control6(__ctrl.Cells);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControlLabel1() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.Label1 = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "Label1";

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AvailableUsersPrompt"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControlLabel4() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.Label4 = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "Label4";

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RoleMembersPrompt"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlSelect __BuildControllstAvailableUsers() {
    
            System.Web.UI.HtmlControls.HtmlSelect __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlSelect();
            this.lstAvailableUsers = __ctrl;

            __ctrl.ID = "lstAvailableUsers";
            __ctrl.Name = "lstAvailableUsers";
            __ctrl.Size = 10;
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("style", "width: 165px");
            __ctrl.Multiple = true;

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel __BuildControlAvailableUsersPanel() {
    
            System.Web.UI.WebControls.Panel __ctrl;

            __ctrl = new System.Web.UI.WebControls.Panel();
            this.AvailableUsersPanel = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "AvailableUsersPanel";

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            "));

            System.Web.UI.HtmlControls.HtmlSelect __ctrl1;
            __ctrl1 = this.__BuildControllstAvailableUsers();

            __parser.AddParsedSubObject(__ctrl1);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                          "));

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputButton __BuildControlbtnAdd() {
    
            System.Web.UI.HtmlControls.HtmlInputButton __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlInputButton();
            this.btnAdd = __ctrl;

            __ctrl.ID = "btnAdd";
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("type", "button");
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("class", "button");
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("style", "width:90px");

            __ctrl.Value = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AddButton"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputButton __BuildControlbtnRemove() {
    
            System.Web.UI.HtmlControls.HtmlInputButton __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlInputButton();
            this.btnRemove = __ctrl;

            __ctrl.ID = "btnRemove";
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("type", "button");
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("class", "button");
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("style", "width:90px");

            __ctrl.Value = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RemoveButton"), System.Globalization.CultureInfo.CurrentCulture);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlSelect __BuildControllstAssignedUsers() {
    
            System.Web.UI.HtmlControls.HtmlSelect __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlSelect();
            this.lstAssignedUsers = __ctrl;

            __ctrl.ID = "lstAssignedUsers";
            __ctrl.Name = "lstAssignedUsers";
            __ctrl.Size = 10;
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("style", "width: 165px");
            __ctrl.Multiple = true;

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button __BuildControlbtnOK() {
    
            System.Web.UI.WebControls.Button __ctrl;

            __ctrl = new System.Web.UI.WebControls.Button();
            this.btnOK = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "btnOK";

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AddRole"), System.Globalization.CultureInfo.CurrentCulture);
            __ctrl.Click += new System.EventHandler(this.btnOK_Click);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button __BuildControlbtnCancel() {
    
            System.Web.UI.WebControls.Button __ctrl;

            __ctrl = new System.Web.UI.WebControls.Button();
            this.btnCancel = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "btnCancel";
            __ctrl.CausesValidation = false;

            __ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Cancel"), System.Globalization.CultureInfo.CurrentCulture);
            __ctrl.Click += new System.EventHandler(this.btnCancel_Click);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label __BuildControllblMessage() {
    
            System.Web.UI.WebControls.Label __ctrl;

            __ctrl = new System.Web.UI.WebControls.Label();
            this.lblMessage = __ctrl;

            __ctrl.ApplyStyleSheetSkin(this);

            __ctrl.ID = "lblMessage";
            __ctrl.Text = "";
            __ctrl.ForeColor = System.Drawing.Color.Red;

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableCell __BuildControl__control9() {
    
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableCell("td");

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            __ctrl.ColSpan = 2;
            System.Web.UI.WebControls.Label __ctrl1;
            __ctrl1 = this.__BuildControllblMessage();
    
            __parser.AddParsedSubObject(__ctrl1);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControl__control8(System.Web.UI.HtmlControls.HtmlTableCellCollection __ctrl) {
            System.Web.UI.HtmlControls.HtmlTableCell __ctrl1;
            __ctrl1 = this.__BuildControl__control9();
    
            __ctrl.Add(__ctrl1);

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTableRow __BuildControlMessageRow() {
    
            System.Web.UI.HtmlControls.HtmlTableRow __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlTableRow();
            this.MessageRow = __ctrl;

            __ctrl.ID = "MessageRow";
            this.__BuildControl__control8(__ctrl.Cells);

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputHidden __BuildControllistBox1Values() {
    
            System.Web.UI.HtmlControls.HtmlInputHidden __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlInputHidden();
            this.listBox1Values = __ctrl;

            __ctrl.ID = "listBox1Values";
            __ctrl.Name = "listBox1Values";
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("type", "hidden");

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputHidden __BuildControllistBox2Values() {
    
            System.Web.UI.HtmlControls.HtmlInputHidden __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlInputHidden();
            this.listBox2Values = __ctrl;

            __ctrl.ID = "listBox2Values";
            __ctrl.Name = "listBox2Values";
            ((System.Web.UI.IAttributeAccessor)(__ctrl)).SetAttribute("type", "hidden");

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm __BuildControlform1() {
    
            System.Web.UI.HtmlControls.HtmlForm __ctrl;

            __ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.form1 = __ctrl;

            __ctrl.ID = "form1";
            __ctrl.DefaultButton = "btnOK";

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));

            System.Web.UI.ScriptManager __ctrl1;
            __ctrl1 = this.__BuildControlScriptManager1();

            __parser.AddParsedSubObject(__ctrl1);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));

            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton __ctrl2;
            __ctrl2 = this.__BuildControlbtnSwitch();

            __parser.AddParsedSubObject(__ctrl2);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));

            System.Web.UI.WebControls.Label __ctrl3;
            __ctrl3 = this.__BuildControlLabel2();

            __parser.AddParsedSubObject(__ctrl3);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                        <td>"));

            System.Web.UI.WebControls.TextBox __ctrl4;
            __ctrl4 = this.__BuildControltxtRoleName();

            __parser.AddParsedSubObject(__ctrl4);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                    </tr>                                                         " +
                            "\r\n                    "));

            System.Web.UI.HtmlControls.HtmlTableRow __ctrl5;
            __ctrl5 = this.__BuildControlDescriptionRow();

            __parser.AddParsedSubObject(__ctrl5);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));

            System.Web.UI.WebControls.Label __ctrl6;
            __ctrl6 = this.__BuildControlLabel3();

            __parser.AddParsedSubObject(__ctrl6);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                          <hr />\r\n                          </td>                        \r\n                        </tr> \r\n                        "));

            System.Web.UI.HtmlControls.HtmlTableRow __ctrl7;
            __ctrl7 = this.__BuildControldomainBar();

            __parser.AddParsedSubObject(__ctrl7);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                       \r\n                        <tr>\r\n                          <td>"));

            System.Web.UI.WebControls.Label __ctrl8;
            __ctrl8 = this.__BuildControlLabel1();

            __parser.AddParsedSubObject(__ctrl8);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                          <td></td>\r\n                          <td>"));

            System.Web.UI.WebControls.Label __ctrl9;
            __ctrl9 = this.__BuildControlLabel4();

            __parser.AddParsedSubObject(__ctrl9);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n                        </tr>\r\n                        <tr>\r\n                        <td>          \r\n                          "));

            System.Web.UI.WebControls.Panel __ctrl10;
            __ctrl10 = this.__BuildControlAvailableUsersPanel();

            __parser.AddParsedSubObject(__ctrl10);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));

            System.Web.UI.HtmlControls.HtmlInputButton __ctrl11;
            __ctrl11 = this.__BuildControlbtnAdd();

            __parser.AddParsedSubObject(__ctrl11);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                          <br /><br />\r\n                          "));

            System.Web.UI.HtmlControls.HtmlInputButton __ctrl12;
            __ctrl12 = this.__BuildControlbtnRemove();

            __parser.AddParsedSubObject(__ctrl12);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                          </td>\t\t\t\t\t                " +
                            "\t\t\t\t\t                \r\n                        </tr>\r\n                        </t" +
                            "able>\r\n                        </td>\r\n                        <td>\r\n              " +
                            "            "));

            System.Web.UI.HtmlControls.HtmlSelect __ctrl13;
            __ctrl13 = this.__BuildControllstAssignedUsers();

            __parser.AddParsedSubObject(__ctrl13);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));

            System.Web.UI.WebControls.Button __ctrl14;
            __ctrl14 = this.__BuildControlbtnOK();

            __parser.AddParsedSubObject(__ctrl14);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));

            System.Web.UI.WebControls.Button __ctrl15;
            __ctrl15 = this.__BuildControlbtnCancel();

            __parser.AddParsedSubObject(__ctrl15);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            </td>\r\n        </tr>\r\n        "));

            System.Web.UI.HtmlControls.HtmlTableRow __ctrl16;
            __ctrl16 = this.__BuildControlMessageRow();

            __parser.AddParsedSubObject(__ctrl16);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <tr>\r\n        <td>"));

            System.Web.UI.HtmlControls.HtmlInputHidden __ctrl17;
            __ctrl17 = this.__BuildControllistBox1Values();

            __parser.AddParsedSubObject(__ctrl17);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n        </tr>\r\n        <tr>\r\n        <td>"));

            System.Web.UI.HtmlControls.HtmlInputHidden __ctrl18;
            __ctrl18 = this.__BuildControllistBox2Values();

            __parser.AddParsedSubObject(__ctrl18);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n        </tr>\r\n        </table>\r\n    </div>\r\n    "));

            return __ctrl;
    }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlTree(modules_security_role_aspx __ctrl) {

	Theme = "SiteBuilder";

            this.InitializeCulture();

            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));

            System.Web.UI.HtmlControls.HtmlHead __ctrl1;
            __ctrl1 = this.__BuildControlHead1();

            __parser.AddParsedSubObject(__ctrl1);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body>\r\n    "));

            System.Web.UI.HtmlControls.HtmlForm __ctrl2;
            __ctrl2 = this.__BuildControlform1();

            __parser.AddParsedSubObject(__ctrl2);

            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n<script type=\"text/javascript\" language=\"javascript\">    \r\n  if ($" +
                            "get(\'txtRoleName\').disabled == false)\r\n    $get(\'txtRoleName\').focus();\r\n </scri" +
                            "pt>\r\n</html>"));

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {

            base.FrameworkInitialize();

            // The slices of static HTML that the lost string resource held are left blank (see the constructor).
            this.__BuildControlTree(this);
    
            this.AddWrappedFileDependencies(__fileDependencies);

            this.Request.ValidateInput();

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {

            int hash = 2073762646;

            return hash;

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }

}
}
