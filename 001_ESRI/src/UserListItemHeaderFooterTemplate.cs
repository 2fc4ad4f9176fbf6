using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Header and footer of the users list: the pager (the client's switchPage(n) asks for page n, zero-based)
/// and, in the header, the column titles, or a note when no user matches.
/// </summary>
public class UserListItemHeaderFooterTemplate : ITemplate
{
    private bool _hasUsers;
    private int _PageNumber;
    private int _PageCount;
    private int _PageSize;
    private int _TotalItems;
    private bool _isHeader;
    /// <summary>
    /// Read once, like the item template: with Windows authentication only the name column is shown.
    /// </summary>
    private bool _isWindowsAuth = SecurityHelper.IsWindowsAuth();
    private bool _isADProvider = SecurityHelper.IsActiveDirectoryProvider();

    public UserListItemHeaderFooterTemplate(bool hasUsers, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader)
    {
        _hasUsers = hasUsers;
        _PageNumber = pageNum;
        _PageCount = pageCount;
        _PageSize = pageSize;
        _TotalItems = totalItems;
        _isHeader = isHeader;
    }

    public void InstantiateIn(Control container)
    {
        if (_hasUsers)
        {
            container.Controls.Add(ListPager.CreatePagerRow(_PageNumber, _PageCount, _PageSize, _TotalItems));
            if (_isHeader)
                container.Controls.Add(CreateHeaderRow());
        }
        else if (_isHeader)
            container.Controls.Add(ListPager.CreateNoItemsRow(Resources.ManagerResources.NoItemsFound));
    }

    private TableRow CreateHeaderRow()
    {
        TableHeaderRow headerRow = new TableHeaderRow();
        headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.Name, null));
        if (!_isWindowsAuth)
        {
            headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.EmailPrompt, null));
            if (!_isADProvider)
            {
                headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.LastLogin, null));
                headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.Edit, "30px"));
                headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.Delete, "30px"));
            }
        }
        return headerRow;
    }
}

/// <summary>
/// The pager row and header cells that the users and roles lists share.
/// </summary>
internal static class ListPager
{
    public static TableHeaderCell CreateHeaderCell(string text, string width)
    {
        TableHeaderCell cell = new TableHeaderCell();
        cell.CssClass = "list-header";
        if (width != null)
            cell.Style["width"] = width;
        cell.Text = text;
        return cell;
    }

    public static TableRow CreateNoItemsRow(string text)
    {
        TableRow row = new TableRow();
        TableCell cell = new TableCell();
        cell.Text = HttpUtility.HtmlEncode(text);
        row.Cells.Add(cell);
        return row;
    }

    /// <summary>"&lt;&lt; first - last of total &gt;&gt;": one-based item numbers; the arrows ask for the page
    /// before and after (page numbers are zero-based).</summary>
    public static TableRow CreatePagerRow(int pageNumber, int pageCount, int pageSize, int totalItems)
    {
        TableRow pagerRow = new TableRow();
        pagerRow.HorizontalAlign = HorizontalAlign.Right;
        TableCell cell = new TableCell();
        cell.ColumnSpan = 5;
        cell.Controls.Add(CreatePageLink("<<", pageNumber - 1, pageNumber > 0));
        int start = pageNumber * pageSize + 1;
        int end = System.Math.Min(start + pageSize - 1, totalItems);
        Label counterLabel = new Label();
        counterLabel.Text = string.Format(" {0} - {1} {3} {2} ", start, end, totalItems, Resources.ManagerResources.Of);
        cell.Controls.Add(counterLabel);
        cell.Controls.Add(CreatePageLink(">>", pageNumber + 1, pageNumber < pageCount - 1));
        pagerRow.Cells.Add(cell);
        return pagerRow;
    }

    private static HyperLink CreatePageLink(string text, int page, bool enabled)
    {
        HyperLink link = new HyperLink();
        link.Text = HttpUtility.HtmlEncode(text);
        link.Enabled = enabled;
        link.Attributes["style"] = enabled ? "cursor:pointer" : "cursor:default";
        if (enabled)
            link.Attributes["onclick"] = string.Format("switchPage({0});return false;", page);
        return link;
    }
}
