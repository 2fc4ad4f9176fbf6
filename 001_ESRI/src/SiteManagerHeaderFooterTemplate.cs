/*
 * Builds the header or footer rows of a paged site list. A header with sites gets a pager row
 * followed by a column header row, and a header without sites gets a left-aligned message row. A
 * footer gets a pager row only when sites exist. The Permissions column is left out when
 * AppSettings.IsArcIMSWebManager is true, a setting read once in the constructor. The pager links
 * call the client-side SiteManager.GoToPage script with the target page.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

/// <summary>
/// Header and Footer templates for Details View
/// </summary>
public class SiteManagerHeaderFooterTemplate : ITemplate
{
    #region private members
    private bool _hasSites;
    private int _PageNumber;
    private int _PageCount;
    private int _PageSize;
    private int _TotalItems;
    private bool _isHeader;
    /// <summary>
    /// Copied from AppSettings.IsArcIMSWebManager at construction, so the header layout of a
    /// template that has already been built stays fixed.
    /// </summary>
    private bool isArcIMSManager = false;
    #endregion
    #region Constructors & Destructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public SiteManagerHeaderFooterTemplate(
        bool hasSites,
        int pageNum,
        int pageCount,
        int pageSize,
        int totalItems,
        bool isHeader)
    {
        _hasSites = hasSites;
        _PageNumber = pageNum;
        _PageCount = pageCount;
        _PageSize = pageSize;
        _TotalItems = totalItems;
        _isHeader = isHeader;
        isArcIMSManager = AppSettings.IsArcIMSWebManager;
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
            if (_hasSites)
            {
                container.Controls.Add(CreatePagerRow());
                container.Controls.Add(CreateHeaderRow());
            }
            else
                container.Controls.Add(CreateNoSitesRow());
        }
        else
        {
            if (_hasSites)
                container.Controls.Add(CreatePagerRow());
        }
    }

    private TableRow CreateNoSitesRow()
    {
        TableHeaderRow emptyHeaderRow = new TableHeaderRow();
        TableHeaderCell emptyCell = new TableHeaderCell();
        // The message is left-aligned with normal-weight text, unlike the bold red, centered
        // message of the directory template.
        emptyCell.HorizontalAlign = HorizontalAlign.Left;
        HtmlGenericControl genCtrl = new HtmlGenericControl("div");
        genCtrl.Style[HtmlTextWriterStyle.FontWeight] = "normal";
        Label lbl1 = new Label();
        lbl1.Text = Resources.ManagerResources.NoAppsLabel1;
        genCtrl.Controls.Add(lbl1);
        Label lbl2 = new Label();
        lbl2.Text = Resources.ManagerResources.NoAppsLabel2;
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
        hdrcell.Style["width"] = "150px";
        hdrcell.Text = Resources.ManagerResources.Name;
        headerRow.Cells.Add(hdrcell);

        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Text = Resources.ManagerResources.URL;
        headerRow.Cells.Add(hdrcell);
        
        // The Permissions header is added only when isArcIMSManager is false. That gives five
        // header cells, or four when the flag is true.
        if (!isArcIMSManager)
        {
            hdrcell = new TableHeaderCell();
            hdrcell.CssClass = "list-header";
            hdrcell.Style["width"] = "30px";
            hdrcell.Text = Resources.ManagerResources.Permissions;
            headerRow.Cells.Add(hdrcell);
        }

        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Style["width"] = "30px";
        hdrcell.Text = Resources.ManagerResources.Edit;
        headerRow.Cells.Add(hdrcell);

        hdrcell = new TableHeaderCell();
        hdrcell.CssClass = "list-header";
        hdrcell.Style["width"] = "30px";
        hdrcell.Text = Resources.ManagerResources.Delete;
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
        // Encoded to &lt;&lt; so the arrows are shown as text rather than parsed as HTML.
        previousLink.Text = HttpUtility.HtmlEncode("<<");
        if (_PageNumber == 0)
        {
            previousLink.Enabled = false;
            previousLink.Attributes["style"] = "cursor:default";
        }
        else
        {
            // Unlike the directory pager, this call passes only the target page and not the link
            // element; return false keeps the browser from following the link.
            previousLink.Attributes["onclick"] = string.Format("SiteManager.GoToPage({0});return false;", _PageNumber - 1);
            previousLink.Attributes["style"] = "cursor:pointer";
        }
        cell.Controls.Add(previousLink);

        // create info
        Label counterLabel = new Label();
        // Example: page 2 with a page size of 25 and 60 items gives start 51 and end 75. End is
        // clamped to 60, and the label reads 51 - 60, the localized of text, then 60.
        int start = (_PageNumber * _PageSize) + 1;
        int end = start + _PageSize - 1;

        // Make sure the end points at the last "row" in the results.
        end = end > _TotalItems ? _TotalItems : end;
        counterLabel.Text = string.Format("{0} - {1} {3} {2}", start, end, _TotalItems, Resources.ManagerResources.Of);
        cell.Controls.Add(counterLabel);
        

        // create forward arrow
        HyperLink nextLink = new HyperLink();
        nextLink.Text = HttpUtility.HtmlEncode(">>");
        // The forward link stays disabled on the last zero-based page, pageCount - 1, and also
        // when pageCount is 0.
        if (_PageNumber >= (_PageCount - 1))
        {
            nextLink.Enabled = false;
            nextLink.Attributes["style"] = "cursor:default";
        }
        else
        {
            nextLink.Attributes["onclick"] = string.Format("SiteManager.GoToPage({0});return false;", _PageNumber + 1);
            nextLink.Attributes["style"] = "cursor:pointer";
        }
        cell.Controls.Add(nextLink);

        //Add Cell and row
        pagerRow.Cells.Add(cell);

        return pagerRow;
    }
    #endregion        
}
