/*
 * Builds the header or footer rows of a paged directory list. A header with directories gets a
 * pager row followed by a five-column header row. A header without directories gets only a bold
 * red message row, and a footer gets a pager row only when directories exist. The pager shows back
 * and forward links that call the client-side ServerDirectoriesUIManager.GoToPage script, plus a
 * range count. That count is computed from the zero-based page number, the page size and the total
 * item count passed to the constructor.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

/// <summary>
/// Header and Footer templates for Details View
/// </summary>
/// 
public class ServerDirectoryHeaderFooterTemplate : ITemplate
{
    #region private members
    private bool _hasDirectories;
    /// <summary>
    /// Zero-based: 0 is the first page, which is why the back link is disabled at 0.
    /// </summary>
    private int _PageNumber;
    private int _PageCount;
    private int _PageSize;
    private int _TotalItems;
    private bool _isHeader;
    #endregion
    #region Constructors & Destructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public ServerDirectoryHeaderFooterTemplate(
        bool hasDirectories,
        int pageNum,
        int pageCount,
        int pageSize,
        int totalItems,
        bool isHeader)
    {
        _hasDirectories = hasDirectories;
        _PageNumber = pageNum;
        _PageCount = pageCount;
        _PageSize = pageSize;
        _TotalItems = totalItems;
        _isHeader = isHeader;
    }
    #endregion
    #region ITemplate Members
    /// <summary>
    /// Method needed to implement ITemplate interface.
    /// </summary>
    public void InstantiateIn(Control container)
    {
        if (_isHeader)
        {
            if (_hasDirectories)
            {
                container.Controls.Add(CreatePagerRow());
                container.Controls.Add(CreateHeaderRow());
            }
            else
                container.Controls.Add(CreateNoDirectoriesRow());
        }
        else
        {
            if (_hasDirectories)
                container.Controls.Add(CreatePagerRow());
        }
    }

    private TableRow CreateNoDirectoriesRow()
    {
        TableHeaderRow emptyHeaderRow = new TableHeaderRow();
        TableHeaderCell emptyCell = new TableHeaderCell();
        emptyCell.HorizontalAlign = HorizontalAlign.Center;
        HtmlGenericControl genCtrl = new HtmlGenericControl("div");
        genCtrl.Attributes["style"] = "font-weight:bold; color:Red";
        Label lbl1 = new Label();
        lbl1.Text = Resources.ManagerResources.DirectoriesLabel1;
        genCtrl.Controls.Add(lbl1);
        Label lbl2 = new Label();
        lbl2.Text = Resources.ManagerResources.DirectoriesLabel2;
        genCtrl.Controls.Add(new LiteralControl("<br />"));
        genCtrl.Controls.Add(lbl2);
        emptyCell.Controls.Add(genCtrl);
        emptyHeaderRow.Cells.Add(emptyCell);
        return emptyHeaderRow;
    }

    private TableRow CreateHeaderRow()
    {
        TableHeaderRow headerRow = new TableHeaderRow();
        TableHeaderCell hdrcell;
        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        // A narrow, unlabelled first column. Together with Name, URL, Description and Edit, it
        // makes up the five columns that the pager's ColumnSpan of 5 covers.
        hdrcell.Width = new Unit(5);
        hdrcell.Text = string.Empty;
        headerRow.Cells.Add(hdrcell);
        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Width = new Unit(160);
        hdrcell.Text = Resources.ManagerResources.Name;
        headerRow.Cells.Add(hdrcell);

        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Text = Resources.ManagerResources.URL;
        hdrcell.Width = new Unit(200);
        headerRow.Cells.Add(hdrcell);

        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Width = new Unit(300);
        hdrcell.Text = Resources.ManagerResources.Description;
        headerRow.Cells.Add(hdrcell);

        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Width = new Unit(70);
        hdrcell.Text = Resources.ManagerResources.Edit;
        headerRow.Cells.Add(hdrcell);

        return headerRow;

    }

    private TableRow CreatePagerRow()
    {

        TableRow pagerRow = new TableRow();
        pagerRow.HorizontalAlign = HorizontalAlign.Right;
        TableCell cell = new TableCell();
        cell.ColumnSpan = 5;

        // create back arrow
        HyperLink previousLink = new HyperLink();
        // HtmlEncode turns the arrows into &lt;&lt;, so the HyperLink text is shown as text
        // instead of being read as markup.
        previousLink.Text = HttpUtility.HtmlEncode("<<");
        if (_PageNumber == 0)
        {
            previousLink.Enabled = false;
            previousLink.Attributes["style"] = "cursor:default";
        }
        else
        {
            // The onclick handler passes the target page and the link itself to the client script;
            // return false stops the browser from following the link.
            previousLink.Attributes["onclick"] = string.Format("ServerDirectoriesUIManager.GoToPage({0}, this);return false;", _PageNumber - 1);
            previousLink.Attributes["style"] = "cursor:pointer";
        }
        cell.Controls.Add(previousLink);

        // create info
        Label counterLabel = new Label();
        // For example, page 1 with a page size of 10 and 15 items gives start 11 and end 20. End
        // is then clamped down to 15, and the label reads 11 - 15, the localized word for of, then
        // 15.
        int start = (_PageNumber * _PageSize) + 1;
        int end = start + _PageSize - 1;

        // Make sure the end points at the last "row" in the results.
        end = end > _TotalItems ? _TotalItems : end;
        // The placeholders are out of order so that the localized Of text ({3}) sits between the
        // end ({1}) and the total ({2}).
        counterLabel.Text = string.Format("{0} - {1} {3} {2}", start, end, _TotalItems, Resources.ManagerResources.Of);
        cell.Controls.Add(counterLabel);
   
        // create forward arrow
        HyperLink nextLink = new HyperLink();
        nextLink.Text = HttpUtility.HtmlEncode(">>");
        // The last page is pageCount - 1. A pageCount of 0 or 1 also disables the forward link,
        // because page 0 is then at or past that limit.
        if (_PageNumber >= (_PageCount - 1))
        {
            nextLink.Enabled = false;
            nextLink.Attributes["style"] = "cursor:default";
        }
        else
        {
            nextLink.Attributes["onclick"] = string.Format("ServerDirectoriesUIManager.GoToPage({0}, this);return false;", _PageNumber + 1);
            nextLink.Attributes["style"] = "cursor:pointer";
        }
        cell.Controls.Add(nextLink);

        // Add Cell and row
        pagerRow.Cells.Add(cell);

        return pagerRow;
    }
    #endregion
}
