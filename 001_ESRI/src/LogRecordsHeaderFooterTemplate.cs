using System.Collections.Generic;
using System.Web;
using System.Web.UI;

/// <summary>
/// The header (pager and the titles of the columns the mask shows, or a notice when no record matches; a notice too
/// when the records were read from the log files of a server the manager is not connected to) and the footer (pager)
/// of the log records list; its columns are those of LogRecordsItemTemplate.
/// </summary>
public class LogRecordsHeaderFooterTemplate : ITemplate
{
    private readonly bool _hasRecords;
    private readonly int _pageNumber;
    private readonly int _pageCount;
    private readonly int _pageSize;
    private readonly int _totalItems;
    private readonly bool _isHeader;
    private readonly string _logColumnsMask;
    private readonly bool _disconnectedSOM;

    public LogRecordsHeaderFooterTemplate(bool hasRecords, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader,
        string logColumnMask, bool disconnectedSOM)
    {
        _hasRecords = hasRecords;
        _pageNumber = pageNum;
        _pageCount = pageCount;
        _pageSize = pageSize;
        _totalItems = totalItems;
        _isHeader = isHeader;
        _logColumnsMask = logColumnMask;
        _disconnectedSOM = disconnectedSOM;
    }

    public void InstantiateIn(Control container)
    {
        List<string> titles = new List<string>();
        for (int i = 0; i < Constants.GetLogColumnHeaders().Length && i < _logColumnsMask.Length; i++)
            if (_logColumnsMask[i] == '1')
                titles.Add(HttpContext.GetGlobalResourceObject("ManagerResources", "LogColumn" + i) as string);
        int columns = System.Math.Max(titles.Count, 1);
        if (_isHeader && _disconnectedSOM)
            container.Controls.Add(PagedListHeader.NoticeRow(Resources.ManagerResources.LogPropertiesDisconnectedSOMErrorMsg, columns));
        if (!_hasRecords)
        {
            if (_isHeader)
                container.Controls.Add(PagedListHeader.NoticeRow(Resources.ManagerResources.NoLogRecords, columns));
            return;
        }
        container.Controls.Add(PagedListHeader.PagerRow(_pageNumber, _pageCount, _pageSize, _totalItems, columns, "LogRecordsUIManager.GoToPage"));
        if (_isHeader)
            container.Controls.Add(PagedListHeader.TitlesRow(titles.ToArray()));
    }
}
