using System.Web.UI;

/// <summary>
/// The header (pager and column titles, or a notice when the folder has no services) and the footer (pager) of the
/// services list; its columns are those of ServicesInfoItemTemplate.
/// </summary>
public class ServicesInfoHeaderFooterTemplate : ITemplate
{
    private const int Columns = 8;
    private readonly bool _showing;
    private readonly int _currentPageNumber;
    private readonly int _numberOfPages;
    private readonly int _pageSize;
    private readonly int _numItems;
    private readonly bool _showHeader;

    public ServicesInfoHeaderFooterTemplate(bool showing, int currentPageNumber, int numberOfPages, int pageSize, int numItems, bool showHeader)
    {
        _showing = showing;
        _currentPageNumber = currentPageNumber;
        _numberOfPages = numberOfPages;
        _pageSize = pageSize;
        _numItems = numItems;
        _showHeader = showHeader;
    }

    public void InstantiateIn(Control container)
    {
        if (!_showing)
        {
            if (_showHeader)
                container.Controls.Add(PagedListHeader.NoticeRow(Resources.ManagerResources.NoServices, Columns));
            return;
        }
        container.Controls.Add(PagedListHeader.PagerRow(_currentPageNumber, _numberOfPages, _pageSize, _numItems, Columns, "ServicesManager.GoToPage"));
        if (_showHeader)
            container.Controls.Add(PagedListHeader.TitlesRow(string.Empty, string.Empty, Resources.ManagerResources.Name,
                Resources.ManagerResources.Type, Resources.ManagerResources.Status, Resources.ManagerResources.Instances,
                Resources.ManagerResources.Permissions, Resources.ManagerResources.Edit));
    }
}
