/*
 * Builds the pager row of the paged KML links list and, for the header, a column titles row as
 * well; when there are no links it adds nothing at all. The pager cell spans the two columns of
 * each item row (check box and name). It holds previous and next links, which call the client-side
 * script with a zero-based page number, and between them the range of items shown.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Header and footer of the KML network links list: the pager (through the client-side KMLLinksUIManager), the
/// column titles in the header; nothing when there are no links.
/// </summary>
public class KMLLinkHeaderFooterTemplate : ITemplate
{
    private readonly bool _hasLinks, _isHeader;
    private readonly int _pageNumber, _pageCount, _pageSize, _totalItems;

    public KMLLinkHeaderFooterTemplate(bool hasLinks, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader)
    {
        _hasLinks = hasLinks;
        _pageNumber = pageNum;
        _pageCount = pageCount;
        _pageSize = pageSize;
        _totalItems = totalItems;
        _isHeader = isHeader;
    }

    public void InstantiateIn(Control container)
    {
        if (!_hasLinks)
            return;
        TableCell pager = new TableCell();
        pager.ColumnSpan = 2;
        pager.HorizontalAlign = HorizontalAlign.Right;
        pager.Controls.Add(PageLink("<<", _pageNumber - 1, _pageNumber == 0));
        // Start and end are one-based item positions. For example, page 2 with page size 10 and 25
        // items gives start 21 and end min(30, 25) = 25, shown as "21 - 25", then the Of text,
        // then 25.
        int start = _pageNumber * _pageSize + 1;
        int end = System.Math.Min(start + _pageSize - 1, _totalItems);
        pager.Controls.Add(new LiteralControl(string.Format(" {0} - {1} {3} {2} ", start, end, _totalItems, Resources.ManagerResources.Of)));
        // Next is disabled on the last page, which is pageCount - 1 because pages count from zero.
        pager.Controls.Add(PageLink(">>", _pageNumber + 1, _pageNumber >= _pageCount - 1));
        TableRow pagerRow = new TableRow();
        pagerRow.Cells.Add(pager);
        container.Controls.Add(pagerRow);
        if (_isHeader)
        {
            TableHeaderRow header = new TableHeaderRow();
            header.Cells.Add(new TableHeaderCell { CssClass = "list-header", Width = Unit.Pixel(30) });
            header.Cells.Add(new TableHeaderCell { CssClass = "list-header", Text = Resources.ManagerResources.Name });
            container.Controls.Add(header);
        }
    }

    private static HyperLink PageLink(string text, int page, bool disabled)
    {
        HyperLink link = new HyperLink();
        // Encoded so that the "<<" and ">>" arrows render as text rather than as markup.
        link.Text = HttpUtility.HtmlEncode(text);
        link.Enabled = !disabled;
        // A disabled link gets no click handler; an enabled one returns false from its handler, so
        // the browser does not navigate.
        if (!disabled)
            link.Attributes["onclick"] = string.Format("KMLLinksUIManager.GoToPage({0});return false;", page);
        return link;
    }
}
