/*
 * Builds one table row per call for a list of machines, with a checkbox, the name, the capacity,
 * the description and an edit icon. The _ctr field is shared across calls and picks the machine,
 * so InstantiateIn must run once per list item, in list order. A call made after the list is used
 * up indexes past its end.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System;

public class MachineInfoItemTemplate : ITemplate
{
    private List<IMachineInfo> _machines;
    /// <summary>
    /// Position of the machine the next InstantiateIn call renders; it starts at zero and only
    /// moves forward.
    /// </summary>
    private int _ctr;

    public MachineInfoItemTemplate(List<IMachineInfo> machines)
    {
        _machines = machines;
        _ctr = 0;
    }

    public void InstantiateIn(Control container)
    {
        IMachineInfo machineInfo = _machines[_ctr];
        // Adding the counter keeps element names distinct even when machine names repeat; the
        // third call for machine "gis1" gives "gis1_2".
        string id = string.Format("{0}_{1}", machineInfo.Name, _ctr);

        TableRow tableRow = new TableRow();

        TableCell checkboxCell = new TableCell();
        CheckBox chkBox = new CheckBox();
        checkboxCell.Controls.Add(chkBox);
        checkboxCell.CssClass = "list-item";
        checkboxCell.Width = new Unit(10);
        checkboxCell.Attributes["name"] = string.Format("CheckBox_{0}", id);
        tableRow.Cells.Add(checkboxCell);

        TableCell tableCell = new TableCell();
        tableCell.CssClass = "list-item";
        Label lbl = new Label();
        lbl.Text = machineInfo.Name;
        tableCell.Controls.Add(lbl);
        tableCell.Width = new Unit(160);
        tableCell.Attributes["name"] = string.Format("MachineName_{0}", id);
        tableRow.Cells.Add(tableCell);

        tableCell = new TableCell();
        tableCell.CssClass = "list-item";
        lbl = new Label();
        // A capacity of -1 is shown as the localized Unlimited text, and any other value is shown
        // as its number.
        string capacity = (machineInfo.Capacity == -1 ? Resources.ManagerResources.Unlimited : Convert.ToString(machineInfo.Capacity));
        lbl.Text = capacity;
        tableCell.Controls.Add(lbl);
        tableCell.Width = new Unit(100);
        tableCell.Attributes["name"] = string.Format("MachineCapacity_{0}", id);
        tableRow.Cells.Add(tableCell);

        tableCell = new TableCell();
        tableCell.CssClass = "list-item";
        lbl = new Label();
        // The description is HTML-encoded because the Label writes its text as markup. An empty
        // description becomes a non-breaking space so the cell still has content.
        string desc = (string.IsNullOrEmpty(machineInfo.Description) ? "&nbsp;" : System.Web.HttpUtility.HtmlEncode(machineInfo.Description));
        lbl.Text = desc;
        tableCell.Controls.Add(lbl);
        tableCell.Width = new Unit(300);
        tableCell.Attributes["name"] = string.Format("MachineDescription_{0}", id);
        tableRow.Cells.Add(tableCell);

        tableCell = new TableCell();
        tableCell.CssClass = "list-item";
        Image img = new Image();
        img.ImageUrl = "~/Framework/images/edit_16x16.gif";
        img.ToolTip = Resources.ManagerResources.Edit;
        img.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        // The client script receives the machine's list position, not its name, so the client-side
        // list must be in the same order as _machines.
        img.Attributes["onclick"] = string.Format("HostMachinesUIManager.EditMachineDetails('{0}')", _ctr);
        img.Attributes["name"] = string.Format("MachineEdit_{0}", id);
        tableCell.Controls.Add(img);
        tableCell.Width = new Unit(40);
        tableRow.Cells.Add(tableCell);

        container.Controls.Add(tableRow);

        // Advancing here makes the next call render the next machine.
        _ctr++;
    }
}
