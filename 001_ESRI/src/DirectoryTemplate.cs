using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Builds one row of the input directories list per call, taking directories from the list in order: a check box to
/// select it with its path, and the edit button (columns of DirectoryHeaderTemplate).
/// </summary>
public class DirectoryTemplate : ITemplate
{
    private readonly List<IDirectoryInfo> _directories;
    private int _ctr;

    public DirectoryTemplate(List<IDirectoryInfo> directories)
    {
        _directories = directories;
        _ctr = 0;
    }

    public void InstantiateIn(Control container)
    {
        IDirectoryInfo directory = _directories[_ctr];
        TableRow row = new TableRow();
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        CheckBox select = new CheckBox();
        select.Attributes["name"] = string.Format("CheckBox_{0}", _ctr);
        cell.Controls.Add(select);
        cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(directory.Path)));
        cell.Attributes["name"] = string.Format("DirectoryPath_{0}", _ctr);
        row.Cells.Add(cell);
        row.Cells.Add(ServerDirectoryItemTemplate.EditCell(_ctr));
        container.Controls.Add(row);
        _ctr++;
    }
}
