using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Modules_Security_UserControls_SearchFor
{
    protected Panel SearchPnl;
    protected HtmlTable tblActionBar;
    protected Label Label1;
    protected Label btnFindAll;
    protected Label Label2;
    protected TextBox tbSearchString;
    protected AjaxControlToolkit.TextBoxWatermarkExtender TextBoxWatermarkExtender1;
    protected Button btnFind;

    protected override void FrameworkInitialize()
    {
        base.FrameworkInitialize();
        BuildControlTree();
    }

    /// <summary>
    /// Builds the action bar with the search prompt, the text box and the find button.
    /// </summary>
    private void BuildControlTree()
    {
        Label1 = new Label();
        Label1.ApplyStyleSheetSkin(Page);
        Label1.ID = "Label1";
        Label1.Text = Resources.ManagerResources.ShowPrompt;

        btnFindAll = new Label();
        btnFindAll.ApplyStyleSheetSkin(Page);
        btnFindAll.ID = "btnFindAll";
        btnFindAll.Attributes["style"] = "text-decoration:underline;color:Blue;cursor:pointer;";
        btnFindAll.Text = Resources.ManagerResources.AllPrompt;

        Label2 = new Label();
        Label2.ApplyStyleSheetSkin(Page);
        Label2.ID = "Label2";
        Label2.Text = Resources.ManagerResources.SearchForPrompt;

        tbSearchString = new TextBox();
        tbSearchString.ApplyStyleSheetSkin(Page);
        tbSearchString.ID = "tbSearchString";
        tbSearchString.Width = new Unit(212d, UnitType.Pixel);

        TextBoxWatermarkExtender1 = new AjaxControlToolkit.TextBoxWatermarkExtender();
        TextBoxWatermarkExtender1.ApplyStyleSheetSkin(Page);
        TextBoxWatermarkExtender1.TargetControlID = "tbSearchString";
        TextBoxWatermarkExtender1.ID = "TextBoxWatermarkExtender1";
        TextBoxWatermarkExtender1.WatermarkText = Resources.ManagerResources.SearchInstructionsPrompt;

        btnFind = new Button();
        btnFind.ApplyStyleSheetSkin(Page);
        btnFind.ID = "btnFind";
        btnFind.Attributes["style"] = "padding-bottom: 1px; padding-top: 1px; padding-right: 7px; padding-left: 7px;";
        btnFind.CssClass = "button";
        btnFind.Text = Resources.ManagerResources.FindPrompt;

        HtmlTableRow row = new HtmlTableRow();
        row.Cells.Add(CreateCell(new LiteralControl("\r\n      "), Label1));
        row.Cells.Add(CreateCell(new LiteralControl("\r\n      "), btnFindAll));
        row.Cells.Add(CreateCell(new LiteralControl("\r\n      "), Label2));
        row.Cells.Add(CreateCell(new LiteralControl("\r\n      "), tbSearchString,
                                 new LiteralControl("\r\n      "), TextBoxWatermarkExtender1,
                                 new LiteralControl("      \r\n    ")));
        row.Cells.Add(CreateCell(new LiteralControl("      \r\n      "), btnFind,
                                 new LiteralControl("\r\n    ")));

        tblActionBar = new HtmlTable();
        tblActionBar.Attributes["style"] = "width: 470px;";
        tblActionBar.ID = "tblActionBar";
        tblActionBar.CellPadding = 2;
        tblActionBar.Attributes["class"] = "action-bar";
        tblActionBar.Rows.Add(row);

        SearchPnl = new Panel();
        SearchPnl.ApplyStyleSheetSkin(Page);
        SearchPnl.ID = "SearchPnl";
        SearchPnl.Controls.Add(new LiteralControl("\r\n"));
        SearchPnl.Controls.Add(tblActionBar);
        SearchPnl.Controls.Add(new LiteralControl("\r\n"));

        Controls.Add(SearchPnl);
    }

    private static HtmlTableCell CreateCell(params Control[] children)
    {
        HtmlTableCell cell = new HtmlTableCell("td");
        foreach (Control child in children)
        {
            cell.Controls.Add(child);
        }
        return cell;
    }
}
