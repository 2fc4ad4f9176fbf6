/*
 * Builds the header or footer rows for a paged list of directories, as an ASP.NET template that
 * the list instantiates into its container. The constructor fixes the page state (zero-based page
 * number, page count, page size and total item count) and whether this instance is the header, and
 * InstantiateIn uses those to pick which rows to add. The header and the footer share the same
 * pager row. Its back and forward links call a client-side GoToPage function instead of posting
 * back, so script drives paging and the template only renders the current state.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;


public class DirectoryHeaderTemplate : ITemplate
{
	#region member variables
    /// <summary>
    /// When false, the header shows only a warning message and the footer renders nothing.
    /// </summary>
    private bool _hasDirectories;
    /// <summary>
    /// Zero-based: page 0 disables the back link, and the first item shown is _PageNumber *
    /// _PageSize + 1.
    /// </summary>
    private int _PageNumber;
    private int _PageCount;
    private int _PageSize;
    private int _TotalItems;
    private bool _isHeader;
    #endregion


	#region Constructors
     public DirectoryHeaderTemplate( bool hasDirectories, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader )
	{
        _hasDirectories = hasDirectories;
        _PageNumber = pageNum;
        _PageCount = pageCount;
        _PageSize = pageSize;
        _TotalItems = totalItems;
        _isHeader = isHeader; 
    }
	#endregion
	
	#region public, ITemplate interface methods
    /// <summary>
    /// With directories, the header gets the pager above the column captions. Without directories,
    /// it gets only the red message. The footer adds the pager when there are directories and
    /// otherwise leaves the container empty.
    /// </summary>
    public void InstantiateIn( Control container )
    {
        if (_isHeader)
        {
            if (_hasDirectories)
            {
                container.Controls.Add(CreatePagerRow());
                container.Controls.Add(CreateHeaderRow());
            }
            else
            {
                container.Controls.Add(CreateNoDirectoriesRow());
            }
        }
        else
        {       
            if (_hasDirectories)
            {
                container.Controls.Add(CreatePagerRow());
            }
        }
    }
	#endregion

	#region private helper functions
    /// <summary>
    /// One centered header cell holding two resource strings on separate lines, in bold red.
    /// </summary>
    private TableRow CreateNoDirectoriesRow()
    {
        TableHeaderRow row = new TableHeaderRow();

        TableHeaderCell cell = new TableHeaderCell();
        cell.HorizontalAlign = HorizontalAlign.Center;

        HtmlGenericControl div = new HtmlGenericControl("div");
        div.Attributes["style"] = "font-weight:bold; color:Red";

        Label label = new Label();
        label.Text = Resources.ManagerResources.DirectoriesLabel1;
        div.Controls.Add(label);
        label = new Label();
        label.Text = Resources.ManagerResources.DirectoriesLabel2;
        div.Controls.Add(new LiteralControl("<br />"));
        div.Controls.Add(label);

        cell.Controls.Add(div);
        row.Cells.Add(cell);

        return row;
    }

    /// <summary>
    /// Two captions: the name column, and an edit column fixed at 70 pixels.
    /// </summary>
    private TableRow CreateHeaderRow()
    {
        TableHeaderRow row = new TableHeaderRow();
        
        TableHeaderCell cell = new TableHeaderCell();

        cell = new TableHeaderCell();
        cell.CssClass = "list-header";
        cell.Text = Resources.ManagerResources.Name;
        row.Cells.Add(cell);

        cell = new TableHeaderCell();
        cell.CssClass = "list-header";
        cell.Width = new Unit(70);
        cell.Text = Resources.ManagerResources.Edit;
        row.Cells.Add(cell);

        return row;
    }

    private TableRow CreatePagerRow()
    {
        TableRow pagerRow = new TableRow();
        pagerRow.HorizontalAlign = HorizontalAlign.Right;

        TableCell cell = new TableCell();
        cell.ColumnSpan = 5;

        // pager backward
        HyperLink pagerLink = new HyperLink();
        // HtmlEncode turns the angle brackets into entities, so the link text shows as literal
        // chevrons.
        pagerLink.Text = HttpUtility.HtmlEncode("<<");
        // On the first page the back link is disabled and given a default cursor, so it does not
        // look clickable.
        if (_PageNumber == 0)
        {
            pagerLink.Enabled = false;
            pagerLink.Attributes["style"] = "cursor:default";
        }
        else
        {
            // The handler passes the previous page index to the client script and returns false,
            // so the browser does not follow the link.
            pagerLink.Attributes["onclick"] = string.Format("ServerDirectoriesUIManager.GoToPage({0}, this);return false;", _PageNumber - 1);
            pagerLink.Attributes["style"] = "cursor:pointer";
        }
        cell.Controls.Add(pagerLink);

        // pager label
        Label pagerLbl = new Label();

        // Example: page 2 with page size 10 and 25 items gives start 21 and end 30, clamped to 25,
        // so the label shows 21 - 25, the localized word, then 25.
        int start = _PageNumber * _PageSize + 1;
        int end = start + _PageSize - 1;
        end = end > _TotalItems ? _TotalItems : end;

        // Placing {3} before {2} puts the localized word between the range and the total.
        pagerLbl.Text = string.Format("{0} - {1} {3} {2}", start, end, _TotalItems, Resources.ManagerResources.Of);
        cell.Controls.Add(pagerLbl);

        // pager forward
        HyperLink pagerLink2 = new HyperLink();
        pagerLink2.Text = HttpUtility.HtmlEncode(">>");
        // Forward is disabled from page index PageCount - 1 onward. With a page count of 0 or 1,
        // it is disabled on page 0 as well.
        if (_PageNumber >= _PageCount-1)
        {
            pagerLink2.Enabled = false;
            pagerLink2.Attributes["style"] = "cursor:default";
        }
        else
        {
            pagerLink2.Attributes["onclick"] = string.Format("ServerDirectoriesUIManager.GoToPage({0}, this);return false;", _PageNumber + 1);
            pagerLink2.Attributes["style"] = "cursor:pointer";
        }

        cell.Controls.Add(pagerLink2);

        pagerRow.Cells.Add(cell);
        return pagerRow;
     }
    #endregion
}
