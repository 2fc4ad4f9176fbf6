using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

/// <summary>
/// The parts of a paged list's header and footer that the list templates share: the pager row (back, "first - last of
/// total", forward; zero-based pages, the links calling the given client script with the page to go to), a row of
/// column titles, and the notice row of an empty list.
/// </summary>
public static class PagedListHeader
{
    public static TableRow PagerRow(int pageNumber, int pageCount, int pageSize, int totalItems, int columns, string goToPageScript)
    {
        TableRow pagerRow = new TableRow();
        pagerRow.HorizontalAlign = HorizontalAlign.Right;
        TableCell cell = new TableCell();
        cell.ColumnSpan = columns;
        cell.Controls.Add(PagerLink("<<", pageNumber == 0, pageNumber - 1, goToPageScript));
        int start = pageNumber * pageSize + 1;
        int end = start + pageSize - 1;
        end = end > totalItems ? totalItems : end;
        Label counterLabel = new Label();
        counterLabel.Text = string.Format("{0} - {1} {3} {2}", start, end, totalItems, Resources.ManagerResources.Of);
        cell.Controls.Add(counterLabel);
        cell.Controls.Add(PagerLink(">>", pageNumber >= pageCount - 1, pageNumber + 1, goToPageScript));
        pagerRow.Cells.Add(cell);
        return pagerRow;
    }

    private static HyperLink PagerLink(string text, bool disabled, int page, string goToPageScript)
    {
        HyperLink link = new HyperLink();
        link.Text = HttpUtility.HtmlEncode(text);
        if (disabled)
        {
            link.Enabled = false;
            link.Attributes["style"] = "cursor:default";
        }
        else
        {
            link.Attributes["onclick"] = string.Format("{0}({1}, this);return false;", goToPageScript, page);
            link.Attributes["style"] = "cursor:pointer";
        }
        return link;
    }

    /// <summary>A row of column titles; an empty title makes a blank column.</summary>
    public static TableRow TitlesRow(params string[] titles)
    {
        TableHeaderRow row = new TableHeaderRow();
        foreach (string title in titles)
        {
            TableHeaderCell cell = new TableHeaderCell();
            cell.CssClass = "list-header";
            cell.Text = title;
            row.Cells.Add(cell);
        }
        return row;
    }

    public static TableRow NoticeRow(string message, int columns)
    {
        TableHeaderRow row = new TableHeaderRow();
        TableHeaderCell cell = new TableHeaderCell();
        cell.HorizontalAlign = HorizontalAlign.Center;
        cell.ColumnSpan = columns;
        HtmlGenericControl div = new HtmlGenericControl("div");
        div.Attributes["style"] = "font-weight:bold; color:Red";
        div.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(message)));
        cell.Controls.Add(div);
        row.Cells.Add(cell);
        return row;
    }
}
