using System.Web.UI;

/// <summary>
/// The header (pager and column titles, or a notice when there are no host machines) and the footer (pager) of the
/// host machines list; its columns are those of MachineInfoItemTemplate.
/// </summary>
public class MachineInfoHeaderFooterTemplate : ITemplate
{
    private const int Columns = 5;
    private readonly bool _hasMachines;
    private readonly int _pageNumber;
    private readonly int _pageCount;
    private readonly int _pageSize;
    private readonly int _totalItems;
    private readonly bool _isHeader;

    public MachineInfoHeaderFooterTemplate(bool hasMachines, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader)
    {
        _hasMachines = hasMachines;
        _pageNumber = pageNum;
        _pageCount = pageCount;
        _pageSize = pageSize;
        _totalItems = totalItems;
        _isHeader = isHeader;
    }

    public void InstantiateIn(Control container)
    {
        if (!_hasMachines)
        {
            if (_isHeader)
                container.Controls.Add(PagedListHeader.NoticeRow(Resources.ManagerResources.NoHostMachines, Columns));
            return;
        }
        container.Controls.Add(PagedListHeader.PagerRow(_pageNumber, _pageCount, _pageSize, _totalItems, Columns, "HostMachinesUIManager.GoToPage"));
        if (_isHeader)
            container.Controls.Add(PagedListHeader.TitlesRow(string.Empty, Resources.ManagerResources.Name, Resources.ManagerResources.Capacity,
                Resources.ManagerResources.Description, Resources.ManagerResources.Edit));
    }
}
