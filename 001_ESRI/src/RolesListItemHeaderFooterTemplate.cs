/*
 * Builds either the header or the footer of the roles list, depending on _isHeader. When there are
 * roles, both get the pager row from ListPager and only the header adds the title row. When there
 * are none, the header shows the no-items notice and the footer stays empty.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Header and footer of the roles list: the pager and, in the header, the column titles (with Windows groups
/// only the name), or a note when no role matches.
/// </summary>
public class RolesListItemHeaderFooterTemplate : ITemplate
{
    private bool _hasRoles;
    private int _PageNumber;
    private int _PageCount;
    private int _PageSize;
    private int _TotalItems;
    private bool _isHeader;
    /// <summary>
    /// The field initializer runs for each instance, so every template checks the security web
    /// application's role setting when it is constructed.
    /// </summary>
    private bool _useWindowsRoles = SecurityHelper.UseWindowsRoles();

    public RolesListItemHeaderFooterTemplate(bool hasRoles, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader)
    {
        _hasRoles = hasRoles;
        _PageNumber = pageNum;
        _PageCount = pageCount;
        _PageSize = pageSize;
        _TotalItems = totalItems;
        _isHeader = isHeader;
    }

    public void InstantiateIn(Control container)
    {
        if (_hasRoles)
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
        // The Edit and Delete columns, each 30px wide, are added only when Windows roles are not
        // used. Otherwise the title row has just the Name column.
        if (!_useWindowsRoles)
        {
            headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.Edit, "30px"));
            headerRow.Cells.Add(ListPager.CreateHeaderCell(Resources.ManagerResources.Delete, "30px"));
        }
        return headerRow;
    }
}
