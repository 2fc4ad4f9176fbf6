/*
 * Builds the header for a field-configuration list as a one-row table with five bold labelled
 * cells: field name, field alias, View, Collect and Update. Each cell is built the same way, with
 * a list-header CSS class, a fixed pixel width and a label of equal width carrying a constant ID,
 * and is appended to the row in display order. The row goes into the table and the table into the
 * container passed in by the templated control.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

public class MobileFieldConfigurationHeaderTemplate : ITemplate
{
    public MobileFieldConfigurationHeaderTemplate()
    {
   
    }


    /// <summary>
    /// Builds the template User Interface used for the header using dynamically
    /// created child controls.
    /// </summary>
    /// <param name="container">Owning control that holds the template used for the header</param>

    public void InstantiateIn(System.Web.UI.Control container)
    {
        // Inline font styles on the table are inherited by every label, so the header text needs
        // no per-label font settings apart from bold.
        Table headerTable = new Table();
        headerTable.Style["font-family"] = "verdana";
        headerTable.Style["font-size"] = "8pt";

        TableRow rowHeader = new TableRow();

        //----- field name -------------
        TableCell cellFieldName = new TableCell();
        cellFieldName.CssClass = "list-header";
        // An int converts to a pixel Unit, and the label width is set to match so each label fills
        // its cell.
        cellFieldName.Width = 100;

        // the header label
        Label labelHeaderFieldName = new Label();
        labelHeaderFieldName.Width = 100;
        labelHeaderFieldName.Font.Bold = true;
        labelHeaderFieldName.ID = "labelFieldNameHeader";
        labelHeaderFieldName.Text = "Field Name";

        cellFieldName.Controls.Add(labelHeaderFieldName);
        rowHeader.Controls.Add(cellFieldName);

        //----- field alias -------------
        TableCell cellFieldAlias = new TableCell();
        cellFieldAlias.CssClass = "list-header";
        cellFieldAlias.Width = 100;

        // the header label
        Label labelHeaderFieldAlias = new Label();
        labelHeaderFieldAlias.Width = 100;
        labelHeaderFieldAlias.Font.Bold = true;
        labelHeaderFieldAlias.ID = "labelFieldAliasHeader";
        labelHeaderFieldAlias.Text = "Field Alias";

        cellFieldAlias.Controls.Add(labelHeaderFieldAlias);
        rowHeader.Controls.Add(cellFieldAlias);

        //----- editable ------------
        TableCell cellFieldEditable = new TableCell();
        cellFieldEditable.CssClass = "list-header";
        // The View, Collect and Update columns are each 50 pixels, half the width of the two name
        // columns.
        cellFieldEditable.Width = 50;

        // the header label
        Label labelHeaderFieldEditable = new Label();
        labelHeaderFieldEditable.Width = 50;
        labelHeaderFieldEditable.Font.Bold = true;
        // The ID and text refer to viewing even though the variables are named for editing; code
        // looking the label up by ID must use this string.
        labelHeaderFieldEditable.ID = "labelFieldViewable";
        labelHeaderFieldEditable.Text = "View";

        cellFieldEditable.Controls.Add(labelHeaderFieldEditable);
        rowHeader.Controls.Add(cellFieldEditable);

        //----- creatable ------------
        TableCell cellFieldCreatable = new TableCell();
        cellFieldCreatable.CssClass = "list-header";
        cellFieldCreatable.Width = 50;

        // the header label
        Label labelHeaderFieldCreatable = new Label();
        labelHeaderFieldCreatable.Width = 50;
        labelHeaderFieldCreatable.Font.Bold = true;
        // Likewise the Collect label sits in the cell whose variables are named creatable.
        labelHeaderFieldCreatable.ID = "labelFieldCollectable";
        labelHeaderFieldCreatable.Text = "Collect";

        cellFieldCreatable.Controls.Add(labelHeaderFieldCreatable);
        rowHeader.Controls.Add(cellFieldCreatable);

        //----- updatable ------------
        TableCell cellFieldUpdatable = new TableCell();
        cellFieldUpdatable.CssClass = "list-header";
        cellFieldUpdatable.Width = 50;

        // the header label
        Label labelHeaderFieldUpdatable = new Label();
        labelHeaderFieldUpdatable.Width = 50;
        labelHeaderFieldUpdatable.Font.Bold = true;
        labelHeaderFieldUpdatable.ID = "labelFieldUpdateable";
        labelHeaderFieldUpdatable.Text = "Update";

        cellFieldUpdatable.Controls.Add(labelHeaderFieldUpdatable);
        rowHeader.Controls.Add(cellFieldUpdatable);

        //----
        headerTable.Controls.Add(rowHeader);
        container.Controls.Add(headerTable);

    }
}
