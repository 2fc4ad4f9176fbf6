/*
 * Builds one table row per call for a log grid, reading records in list order and showing only the
 * columns whose mask character is '1'. Each InstantiateIn call consumes the next record, so it
 * must be called once per record, in order, and no more times than the list holds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ServerManager;

/// <summary>
/// TemplateField templates for GridView row templates.
/// </summary>
/// 
public class LogRecordsItemTemplate : ITemplate
{
    #region private members
    private List<LogRecord> _records;
    private string _logColumnsMask;
    /// <summary>
    /// Index of the record that the next InstantiateIn call renders; it advances after each row.
    /// </summary>
    private int _ctr = 0;
    #endregion
    #region Constructors & Destructors
    public LogRecordsItemTemplate(List<LogRecord> records, string logColumnMask)
    {
        _records = records;
        _logColumnsMask = logColumnMask;
        _ctr = 0;
    }
    #endregion
    #region ITemplate Members
    /// <summary>
    /// Method needed to implement ITemplate interface.
    /// </summary>
    public void InstantiateIn(Control container)
    {
        TableRow row = new TableRow();
        LogRecord record = _records[_ctr];
        int[] columnWidths = Constants.GetLogColumnWidths();
        // The loop stops at the shorter of the header list and the mask, so a mask such as "11"
        // shows at most the first two columns.
        for (int i = 0; i < Constants.GetLogColumnHeaders().Length && i < _logColumnsMask.Length; i++)
        {
            if (_logColumnsMask[i] == '1')
            {
                TableCell cell = new TableCell();
                cell.CssClass = "list-item";
                Label lbl = new Label();
                string text = record.LogRecordFields[i];
                lbl.Text = (string.IsNullOrEmpty(text)) ? "&nbsp;" : HttpUtility.HtmlEncode(text);
                if (i != 1)
                {
                    lbl.CssClass = "log-list-item";
                }
                // Every 'T' in the time column text becomes a space, not only one used as a
                // separator.
                if (i == 2)
                    lbl.Text = lbl.Text.Replace('T', ' ');
                
                cell.Controls.Add(lbl);
                cell.Width = new Unit(columnWidths[i]);
                row.Cells.Add(cell);
            }
        }
        container.Controls.Add(row);
        _ctr++;
    }
    #endregion
}
