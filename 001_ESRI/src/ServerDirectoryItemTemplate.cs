using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Builds one row of the server directories list (output, cache, jobs) per call, taking directories from the list in
/// order: a check box to select it, its path, URL and description, and the edit button (the columns of
/// ServerDirectoryHeaderFooterTemplate).
/// </summary>
public class ServerDirectoryItemTemplate : ITemplate
{
    private readonly List<IServerDirectoryInfo> _directories;
    private int _ctr;

    public ServerDirectoryItemTemplate(List<IServerDirectoryInfo> directories)
    {
        _directories = directories;
        _ctr = 0;
    }

    public void InstantiateIn(Control container)
    {
        IServerDirectoryInfo directory = _directories[_ctr];
        TableRow row = new TableRow();
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        CheckBox select = new CheckBox();
        select.Attributes["name"] = string.Format("CheckBox_{0}", _ctr);
        cell.Controls.Add(select);
        row.Cells.Add(cell);
        row.Cells.Add(TextCell(directory.Path, "DirectoryPath"));
        row.Cells.Add(TextCell(directory.Url, "DirectoryUrl"));
        row.Cells.Add(TextCell(directory.Description, "DirectoryDescription"));
        row.Cells.Add(EditCell(_ctr));
        container.Controls.Add(row);
        _ctr++;
    }

    private TableCell TextCell(string text, string name)
    {
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Text = string.IsNullOrEmpty(text) ? "&nbsp;" : HttpUtility.HtmlEncode(text);
        cell.Attributes["name"] = string.Format("{0}_{1}", name, _ctr);
        return cell;
    }

    /// <summary>The edit button of the directory at the given row, for the directories page's script.</summary>
    internal static TableCell EditCell(int row)
    {
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        Image image = new Image();
        image.ImageUrl = "~/Framework/images/edit_16x16.gif";
        image.ToolTip = Resources.ManagerResources.Edit;
        image.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        image.Attributes["onclick"] = string.Format("ServerDirectoriesUIManager.EditDirectory('{0}')", row);
        cell.Controls.Add(image);
        return cell;
    }
}
