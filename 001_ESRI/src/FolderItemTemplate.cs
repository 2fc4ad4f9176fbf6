using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Builds one row of the folders list (the drop-down of the services page) per call, taking folders from the list in
/// order: the folder's name, which shows the folder's services when clicked.
/// </summary>
public class FolderItemTemplate : ITemplate
{
    private readonly List<IFolderInfo> _folders;
    private int _ctr;

    public FolderItemTemplate(List<IFolderInfo> folders)
    {
        _folders = folders;
        _ctr = 0;
    }

    public void InstantiateIn(Control container)
    {
        IFolderInfo folder = _folders[_ctr];
        TableRow row = new TableRow();
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        HyperLink link = new HyperLink();
        link.Text = HttpUtility.HtmlEncode(folder.FolderName);
        link.Attributes["name"] = string.Format("Folder_{0}", _ctr);
        link.Attributes["onclick"] = string.Format("ServicesManager.ShowServicesInFolder('{0}');return false;", Utility.MakeStringJavascriptSafe(folder.FolderName));
        link.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        cell.Controls.Add(link);
        row.Cells.Add(cell);
        container.Controls.Add(row);
        _ctr++;
    }
}
