/*
 * Builds the fixed control tree of a roles list: an outer table holding a command-bar row
 * (add-role icon and link), a nested search control, and a row with Local/Domain radio buttons,
 * then a scrollable panel wrapping the roles repeater, a hidden provider-error block, a red error
 * label and three hidden callback buttons. FrameworkInitialize calls BuildControlTree, which adds
 * literal HTML and built controls in document order. Each Build method also stores its control in
 * the inherited field of the same name, so the base class reaches the controls through those
 * fields. Visible text comes from the ManagerResources global resources, and each callback
 * button's Clicked event goes to a base-class handler.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace ASP
{
    public class modules_security_usercontrols_rolescollapsiblelistview_ascx : global::Security_UserControls_RolesCollapsibleListView
    {
        public modules_security_usercontrols_rolescollapsiblelistview_ascx()
        {
            // Records the app-relative path of this control's markup file, which the control
            // reports as its own location.
            AppRelativeVirtualPath = "~/Modules/Security/UserControls/RolesCollapsibleListView.ascx";
        }

        protected override void FrameworkInitialize()
        {
            // The base call runs first, and the tree is built before Init, so the inherited fields
            // are already set when the base class's lifecycle handlers run.
            base.FrameworkInitialize();
            BuildControlTree();
        }

        #region Control Tree

        private void BuildControlTree()
        {
            // AddParsedSubObject appends to Controls in call order, so literals and controls must
            // interleave exactly as below. For example, the command-bar row must come right after
            // the literal that opens the inner table, or the rendered HTML would nest wrongly.
            IParserAccessor parser = this;
            parser.AddParsedSubObject(new LiteralControl("\r\n\r\n<table id=\"tblRolesCollapsibleListView\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\">\r\n<tr>\r\n  <td>\r\n    <table id=\"tblRolesCollapsibleListViewInner\" cellpadding=\"5\" class=\"command-bar\">\r\n    "));
            parser.AddParsedSubObject(BuildCommandBar());
            parser.AddParsedSubObject(new LiteralControl("\r\n    <tr>\r\n      <td>"));
            parser.AddParsedSubObject(BuildSearchPanel());
            parser.AddParsedSubObject(new LiteralControl("</td>\r\n    </tr>\r\n    "));
            // The domain row is another row of the same inner table, closed by the literal that
            // follows.
            parser.AddParsedSubObject(BuildDomainBar());
            parser.AddParsedSubObject(new LiteralControl("\r\n    </table>\r\n  </td>\r\n</tr>\r\n</table>\r\n<table id=\"tblScrollableCatalog\">    \r\n  <tr>\r\n    <td class=\"contents\">\r\n      <div id=\"ScrollableCatalog\" style=\"height:455px\">\r\n          "));
            parser.AddParsedSubObject(BuildRolesPanel());
            parser.AddParsedSubObject(new LiteralControl("\r\n       </div>\r\n    </td>\r\n  </tr>   \r\n</table>\r\n\r\n"));
            // These blocks are added after the scrolling table's closing tags, so they render
            // below the list rather than inside it.
            parser.AddParsedSubObject(BuildProviderError());
            parser.AddParsedSubObject(new LiteralControl("\r\n\r\n"));
            parser.AddParsedSubObject(BuildErrorMessage());
            parser.AddParsedSubObject(new LiteralControl("\r\n\r\n"));
            // The three callback buttons come last and carry display:none, so they can only be
            // triggered from script.
            parser.AddParsedSubObject(BuildDeleteButton());
            parser.AddParsedSubObject(new LiteralControl("\r\n"));
            parser.AddParsedSubObject(BuildSearchButton());
            parser.AddParsedSubObject(new LiteralControl("\r\n"));
            parser.AddParsedSubObject(BuildSwitchPageNumberButton());
        }

        private HtmlTableRow BuildCommandBar()
        {
            HtmlTableRow row = new HtmlTableRow();
            cmdBar = row;
            row.ID = "cmdBar";

            // The cell is filled through its own parser accessor and then attached with
            // row.Cells.Add, because HtmlTableRow children must be cells.
            HtmlTableCell cell = new HtmlTableCell("td");
            IParserAccessor cellParser = cell;
            cellParser.AddParsedSubObject(new LiteralControl("\r\n            "));
            cellParser.AddParsedSubObject(BuildAddRoleImage());
            cellParser.AddParsedSubObject(new LiteralControl("\r\n            "));
            cellParser.AddParsedSubObject(BuildAddRoleLink());
            cellParser.AddParsedSubObject(new LiteralControl("                        \r\n        "));
            row.Cells.Add(cell);

            return row;
        }

        private System.Web.UI.WebControls.Image BuildAddRoleImage()
        {
            System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
            Image2 = image;
            // The skin is applied before any property is set, so the explicit values below
            // override values from the theme's stylesheet skin.
            image.ApplyStyleSheetSkin(Page);
            image.ID = "Image2";
            image.ImageUrl = "~/Modules/Security/images/add-user-to-group_16x16.png";
            return image;
        }

        private HyperLink BuildAddRoleLink()
        {
            HyperLink link = new HyperLink();
            cmdAddRole = link;
            link.ApplyStyleSheetSkin(Page);
            link.ID = "cmdAddRole";
            link.NavigateUrl = "~/Modules/Security/Role.aspx";
            // The link's caption is looked up from resources at build time, in the current
            // culture.
            link.Text = GetManagerResource("AddRole");
            return link;
        }

        private modules_security_usercontrols_searchfor_ascx BuildSearchPanel()
        {
            modules_security_usercontrols_searchfor_ascx searchPanel = new modules_security_usercontrols_searchfor_ascx();
            SearchPanel = searchPanel;
            // The nested user control is created in code, so InitializeAsUserControl ties it to
            // the page before it joins the tree.
            searchPanel.InitializeAsUserControl(Page);
            searchPanel.ID = "SearchPanel";
            return searchPanel;
        }

        private HtmlTableRow BuildDomainBar()
        {
            HtmlTableRow row = new HtmlTableRow();
            domainBar = row;
            row.ID = "domainBar";

            HtmlTableCell cell = new HtmlTableCell("td");
            // SetStyle writes the raw style attribute, replacing any style already present on the
            // cell.
            SetStyle(cell, "padding:5px;");
            IParserAccessor cellParser = cell;
            cellParser.AddParsedSubObject(new LiteralControl("\r\n        "));
            cellParser.AddParsedSubObject(BuildDomainPrompt());
            cellParser.AddParsedSubObject(new LiteralControl("\r\n        &nbsp;"));
            cellParser.AddParsedSubObject(BuildLocalOption());
            cellParser.AddParsedSubObject(new LiteralControl("\r\n        &nbsp;"));
            cellParser.AddParsedSubObject(BuildDomainOption());
            cellParser.AddParsedSubObject(new LiteralControl("            \r\n      "));
            row.Cells.Add(cell);

            return row;
        }

        private Label BuildDomainPrompt()
        {
            Label label = new Label();
            Label1 = label;
            label.ApplyStyleSheetSkin(Page);
            label.ID = "Label1";
            label.Font.Bold = true;
            label.Text = GetManagerResource("DomainRolePrompt");
            return label;
        }

        private RadioButton BuildLocalOption()
        {
            RadioButton option = new RadioButton();
            rbLocal = option;
            option.ApplyStyleSheetSkin(Page);
            option.AutoPostBack = false;
            // The shared GroupName makes rbLocal and rbDomain mutually exclusive. AutoPostBack is
            // off, so changing the choice causes no round trip.
            option.GroupName = "domain";
            option.ID = "rbLocal";
            // Local starts selected, so the domain option is unchecked until the user picks it.
            option.Checked = true;
            option.Text = GetManagerResource("Local");
            return option;
        }

        private RadioButton BuildDomainOption()
        {
            RadioButton option = new RadioButton();
            rbDomain = option;
            option.ApplyStyleSheetSkin(Page);
            option.AutoPostBack = false;
            option.GroupName = "domain";
            option.ID = "rbDomain";
            option.Text = GetManagerResource("Domain");
            return option;
        }

        private Panel BuildRolesPanel()
        {
            Panel panel = new Panel();
            RolesPanel = panel;
            panel.ApplyStyleSheetSkin(Page);
            panel.ID = "RolesPanel";
            SetStyle(panel, "padding-bottom:25px;");

            // The repeater sits between literals that open and close the tbody, so whatever it
            // renders becomes table body content.
            Repeater roles = new Repeater();
            dtlRoles = roles;
            roles.ID = "dtlRoles";

            IParserAccessor panelParser = panel;
            panelParser.AddParsedSubObject(new LiteralControl("     \r\n            <table id=\"tblRolesPanel\" cellpadding=\"0\" cellspacing=\"0\" width=\"94%\">          \r\n              <tbody>                             \r\n                "));
            panelParser.AddParsedSubObject(roles);
            panelParser.AddParsedSubObject(new LiteralControl("         \r\n              </tbody>\r\n           </table>                                             \r\n            \r\n          "));

            return panel;
        }

        private HtmlGenericControl BuildProviderError()
        {
            HtmlGenericControl div = new HtmlGenericControl("div");
            divProviderError = div;
            div.ID = "divProviderError";
            // The block starts hidden and renders only if its Visible property is later set to
            // true.
            div.Visible = false;

            Label message = new Label();
            lblProviderErrorMsg = message;
            message.ApplyStyleSheetSkin(Page);
            message.ID = "lblProviderErrorMsg";
            message.Text = GetManagerResource("RoleProviderError");

            IParserAccessor divParser = div;
            divParser.AddParsedSubObject(new LiteralControl("\r\n    "));
            divParser.AddParsedSubObject(message);
            divParser.AddParsedSubObject(new LiteralControl("<br/>    \r\n"));

            return div;
        }

        private Panel BuildErrorMessage()
        {
            Panel panel = new Panel();
            ErrorMessage = panel;
            panel.ApplyStyleSheetSkin(Page);
            panel.ID = "ErrorMessage";
            // The panel is visible, but its label starts with empty text, so nothing shows until a
            // message is assigned.
            panel.Visible = true;

            Label message = new Label();
            lblErrMsg = message;
            message.ApplyStyleSheetSkin(Page);
            message.ID = "lblErrMsg";
            message.Text = "";
            message.ForeColor = System.Drawing.Color.Red;

            IParserAccessor panelParser = panel;
            panelParser.AddParsedSubObject(new LiteralControl("\r\n  "));
            panelParser.AddParsedSubObject(message);
            panelParser.AddParsedSubObject(new LiteralControl("\r\n"));

            return panel;
        }

        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton BuildDeleteButton()
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton button = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            cbtnDelete = button;
            button.ApplyStyleSheetSkin(Page);
            button.ID = "cbtnDelete";
            button.UseDefaultWebResources = true;
            // A script expression that concatenates 'arg1=' with the value of g_rolename to form
            // the callback argument string.
            button.CallbackArgumentsJavaScript = "'arg1=' + g_rolename";
            SetStyle(button, "display:none;");
            button.Clicked += btnDelete_Click;
            return button;
        }

        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton BuildSearchButton()
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton button = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            cbtnSearch = button;
            button.ApplyStyleSheetSkin(Page);
            button.ID = "cbtnSearch";
            button.UseDefaultWebResources = true;
            // Two arguments are sent: the search string as arg1 and g_viewdomain as arg2.
            button.CallbackArgumentsJavaScript = "'arg1=' + g_searchString + '&arg2=' + g_viewdomain";
            SetStyle(button, "display:none;");
            button.Clicked += btnSearch_Click;
            return button;
        }

        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton BuildSwitchPageNumberButton()
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton button = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            btnSwitchPageNumber = button;
            button.ApplyStyleSheetSkin(Page);
            button.ID = "btnSwitchPageNumber";
            SetStyle(button, "display:none");
            // Sends the page number together with the same search string and domain arguments, so
            // a page switch can keep the current search.
            button.CallbackArgumentsJavaScript = "'pagenumber='+g_currentPageNumber+'&searchString='+g_searchString + '&arg2=' + g_viewdomain";
            button.Clicked += SwitchPageNumber;
            return button;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A missing key gives a null object, and Convert.ToString turns it into an empty string,
        /// so the caption comes out blank.
        /// </summary>
        private string GetManagerResource(string key)
        {
            return Convert.ToString(GetGlobalResourceObject("ManagerResources", key), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// IAttributeAccessor is implemented by both HTML and web controls, which lets one helper
        /// style table cells, panels and buttons alike.
        /// </summary>
        private static void SetStyle(IAttributeAccessor control, string style)
        {
            control.SetAttribute("style", style);
        }

        #endregion
    }
}
