/*
 * Builds the markup for each repeater item: a table row with a label for the field name, a text
 * box for the alias and three check boxes. Each control hooks its DataBinding event. When the
 * repeater binds, the handler gets the RepeaterItem through NamingContainer and reads a named
 * property from its DataItem. The fixed IDs are unique within each RepeaterItem, so code can find
 * the controls per item.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

public class MobileFieldConfigurationItemTemplate : ITemplate
{
    public MobileFieldConfigurationItemTemplate()
    {
    }

    #region ITemplate Members

    /// <summary>
    /// Called once per repeater item with that item as the container. The table, row and cells are
    /// not naming containers, so the controls' NamingContainer is the item itself.
    /// </summary>
    public void InstantiateIn(System.Web.UI.Control container)
    {
        Table table = new Table();
        table.Style["font-family"] = "verdana";
        table.Style["font-size"] = "8pt";
        TableRow row = new TableRow();

        // Create the Field Name column.
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(100);
        Label name = new Label();
        name.Style[HtmlTextWriterStyle.Overflow] = "hidden";
        name.Width = Unit.Pixel(100);
        name.ID = "labelFieldName";
        name.DataBinding += new EventHandler(labelRepeater_DataBinding);
        cell.Controls.Add(name);
        row.Controls.Add(cell);
        
        // Create the Alias Name column
        cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(100);
        TextBox alias = new TextBox();
        alias.Width = Unit.Pixel(100);
        alias.ID = "textboxAliasName";
        alias.DataBinding += new EventHandler(textboxRepeater_DataBinding);
        cell.Controls.Add(alias);
        row.Controls.Add(cell);
        
        
        // Create the View Column.
        cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(50);
        CheckBox view = new CheckBox();
        view.ID = "checkboxView";
        view.DataBinding += new EventHandler(checkboxRepeaterView_DataBinding);
        cell.Controls.Add(view);
        row.Controls.Add(cell);
        
        // Create the Collect Column.
        cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(50);
        CheckBox collect = new CheckBox();
        collect.ID = "checkboxCollect";
        collect.DataBinding += new EventHandler(checkboxRepeaterCollect_DataBinding);
        cell.Controls.Add(collect);
        row.Controls.Add(cell);

        // Create the Update Column.
        cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(50);
        CheckBox update = new CheckBox();
        update.ID = "checkboxUpdate";
        update.DataBinding += new EventHandler(checkboxRepeaterUpdate_DataBinding);
        cell.Controls.Add(update);
        row.Controls.Add(cell);

        table.Controls.Add(row);
        container.Controls.Add(table);
    }

    /// <summary>
    /// The property value is turned into text, lowercased and parsed, so a bool true becomes "true"
    /// and then true. A null value fails in ToString, and text that is not a Boolean makes
    /// Convert.ToBoolean throw.
    /// </summary>
    private void checkboxRepeaterUpdate_DataBinding(object sender, EventArgs e)
    {
        CheckBox chk = (CheckBox)sender;
        // This cast requires the template to be used inside a Repeater.
        RepeaterItem ri = (RepeaterItem)chk.NamingContainer;

        // Initialize the check box.
        chk.Checked = Convert.ToBoolean(DataBinder.GetPropertyValue(ri.DataItem, "Update").ToString().ToLower());
    }

    /// <summary>
    /// Same steps as the Update handler, reading the "Collect" property.
    /// </summary>
    private void checkboxRepeaterCollect_DataBinding(object sender, EventArgs e)
    {
        CheckBox chk = (CheckBox)sender;
        RepeaterItem ri = (RepeaterItem)chk.NamingContainer;

        // Initialize the check box.
        chk.Checked = Convert.ToBoolean(DataBinder.GetPropertyValue(ri.DataItem, "Collect").ToString().ToLower());
    }

    /// <summary>
    /// Same steps as the Update handler, reading the "View" property.
    /// </summary>
    private void checkboxRepeaterView_DataBinding(object sender, EventArgs e)
    {
        CheckBox chk = (CheckBox)sender;
        RepeaterItem ri = (RepeaterItem)chk.NamingContainer;

        // Initialize the check box.
        chk.Checked = Convert.ToBoolean(DataBinder.GetPropertyValue(ri.DataItem, "View").ToString().ToLower());
    }

    /// <summary>
    /// Copies the item's "Alias" value into the text box; a null value fails in ToString.
    /// </summary>
    private void textboxRepeater_DataBinding(object sender, EventArgs e)
    {
        TextBox txtBox = (TextBox)sender;
        RepeaterItem ri = (RepeaterItem)txtBox.NamingContainer;

        ((TextBox)sender).Text = DataBinder.GetPropertyValue(ri.DataItem, "Alias").ToString();
    }

    /// <summary>
    /// Copies the item's "Name" value into the label; a null value fails in ToString.
    /// </summary>
    private void labelRepeater_DataBinding(object sender, EventArgs e)
    {
        Label label = (Label)sender;
        RepeaterItem ri = (RepeaterItem)label.NamingContainer;

        ((Label)sender).Text = DataBinder.GetPropertyValue(ri.DataItem, "Name").ToString();
    }
    #endregion
}
