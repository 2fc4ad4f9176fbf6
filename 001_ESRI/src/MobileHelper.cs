/*
 * Static helpers for pages that configure a mobile service. They build an editable table of field
 * aliases, count the fields it can show, make tree nodes for data sources, layers, tasks and
 * fields, clear session entries and remove a service's cache. BuildAliasTable and
 * DetermineFieldCount skip the same system columns through IsSystemColumn, so the count matches
 * the table rows except for fields with an empty name, which only the table drops. The node
 * builders return null for input they do not handle, so callers must check before adding the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.Mobile.MobileServices;

using Resources;

using TreeViewPlusNode = ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNode;
using TreeViewPlusNodeClickBehavior = ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeClickBehavior;

public static class MobileHelper
{
    /// <summary>
    /// Shared by all four border sides and all padding sides of each header cell.
    /// </summary>
    private const string HeaderBorderColor = "#f0f0f0";
    private const string HeaderPadding = "2px";

    public static Table BuildAliasTable(FeatureLayerSettings featureLayerSettings)
    {
        if (featureLayerSettings == null)
            return null;

        Table aliasTable = new Table();
        aliasTable.ID = "aliasTable";
        aliasTable.Style["font-family"] = "verdana";
        aliasTable.Style["font-size"] = "8pt";
        // Integer sizes convert to pixel units, so the table is set to 100 by 100 pixels.
        aliasTable.Width = 100;
        aliasTable.Height = 100;

        TableRow headerRow = new TableRow();
        string[] headerTexts = new string[]
        {
            MobileModuleResources.AliasPanelFieldHeader,
            MobileModuleResources.AliasPanelFieldAliasHeader
        };
        foreach (string headerText in headerTexts)
        {
            TableHeaderCell headerCell = new TableHeaderCell();
            headerCell.Style["background-color"] = "silver";
            headerCell.Style["border-bottom-color"] = HeaderBorderColor;
            headerCell.Style["border-color"] = HeaderBorderColor;
            headerCell.Style["border-left-color"] = HeaderBorderColor;
            headerCell.Style["border-right-color"] = HeaderBorderColor;
            headerCell.Style["border-top-color"] = HeaderBorderColor;
            headerCell.Style["font-weight"] = "bold";
            headerCell.Style["padding"] = HeaderPadding;
            headerCell.Style["padding-bottom"] = HeaderPadding;
            headerCell.Style["padding-top"] = HeaderPadding;
            headerCell.Style["padding-left"] = HeaderPadding;
            headerCell.Style["padding-right"] = HeaderPadding;
            headerCell.Style["text-align"] = "center";
            headerCell.Text = headerText;
            headerRow.Controls.Add(headerCell);
        }
        aliasTable.Controls.Add(headerRow);

        // The loop keeps the index because system columns are identified by position in the list,
        // not by anything in the field itself.
        List<FieldSettings> fields = featureLayerSettings.Fields;
        for (int index = 0; index < fields.Count; index++)
        {
            FieldSettings field = fields[index];
            // A field is left out when it is null, sits at the FID, geometry or global-id
            // position, or has no name; with FidColumnIndex 0 and GeometryColumnIndex 1, four
            // named fields yield two rows below the header.
            if (field == null || IsSystemColumn(featureLayerSettings, index) || string.IsNullOrEmpty(field.Name))
                continue;

            TableRow fieldRow = new TableRow();

            TableCell nameCell = new TableCell();
            Label nameLabel = new Label();
            nameLabel.Attributes.Add("customTag", "Server");
            nameLabel.Text = field.Name;
            nameCell.Controls.Add(nameLabel);
            fieldRow.Controls.Add(nameCell);

            TableCell aliasCell = new TableCell();
            TextBox aliasTextBox = new TextBox();
            aliasTextBox.Attributes.Add("customTag", "Client");
            // An empty alias leaves the box blank rather than copying the field name.
            if (!string.IsNullOrEmpty(field.Alias))
                aliasTextBox.Text = field.Alias;
            aliasCell.Controls.Add(aliasTextBox);
            fieldRow.Controls.Add(aliasCell);

            aliasTable.Controls.Add(fieldRow);
        }

        return aliasTable;
    }

    public static int DetermineFieldCount(FeatureLayerSettings featureLayerSettings)
    {
        if (featureLayerSettings == null)
            return 0;

        int fieldCount = 0;
        for (int index = 0; index < featureLayerSettings.Fields.Count; index++)
        {
            if (featureLayerSettings.Fields[index] != null && !IsSystemColumn(featureLayerSettings, index))
                fieldCount++;
        }
        return fieldCount;
    }

    private static bool IsSystemColumn(FeatureLayerSettings featureLayerSettings, int index)
    {
        // Compares positions only: if two of the indexes are equal, fewer than three columns are
        // skipped, and an index of -1 or past the end matches no field.
        return featureLayerSettings.FidColumnIndex == index
            || featureLayerSettings.GeometryColumnIndex == index
            || featureLayerSettings.GlobalIdColumnIndex == index;
    }

    public static void ReleaseSessionState(Page page)
    {
        if (page == null)
            return;

        // Assigns null rather than removing the keys; later reads of these names return null.
        page.Session["MobileServiceLayers"] = null;
        page.Session["MobileServiceName"] = null;
        page.Session["MobileServiceUrl"] = null;
        page.Session["ApplicationSettings"] = null;
        page.Session["ApplicationSettingsOrig"] = null;
        page.Session["MapCacheName"] = null;
    }

    public static void ReleaseMobileService(MobileService mobileService)
    {
        // Nothing happens when there is no cache; an open service is closed before its cache is
        // deleted.
        if (mobileService == null || !mobileService.CacheExists)
            return;

        if (mobileService.IsOpen)
            mobileService.Close();
        mobileService.DeleteCache();
    }

    public static TreeViewPlusNode CreateDataSourceNode(DataSourceSettings dataSourceSettings)
    {
        if (dataSourceSettings == null)
            return null;

        TreeViewPlusNode node = new TreeViewPlusNode(dataSourceSettings.Name);
        node.Data = dataSourceSettings;

        // MobileServiceSettings is tested first: such a node gets one child per non-null feature
        // layer, while an SdcServiceSettings node has no children. Any other type returns null and
        // the node built above is dropped.
        MobileServiceSettings mobileServiceSettings = dataSourceSettings as MobileServiceSettings;
        if (mobileServiceSettings != null)
        {
            node.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
            node.ShowCheckBox = false;
            // Image paths are relative URLs resolved against the requesting page, two folders up.
            node.LegendCollapsedImage = "../../Wizard/images/LayerGroup.gif";
            foreach (FeatureLayerSettings featureLayerSettings in mobileServiceSettings.FeaturelayerSettings)
            {
                if (featureLayerSettings != null)
                    node.Nodes.Add(CreateFeatureLayerNode(featureLayerSettings));
            }
            return node;
        }

        if (dataSourceSettings is SdcServiceSettings)
        {
            node.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
            node.ShowCheckBox = false;
            node.LegendCollapsedImage = "../../Wizard/images/DataFrame.gif";
            return node;
        }

        return null;
    }

    public static TreeViewPlusNode CreateFeatureLayerNode(FeatureLayerSettings featureLayerSettings)
    {
        if (featureLayerSettings == null)
            return null;

        TreeViewPlusNode node = new TreeViewPlusNode(featureLayerSettings.Name);
        node.Data = featureLayerSettings;
        node.ShowCheckBox = false;
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        node.LegendCollapsedImage = "../../Wizard/images/Layer.gif";
        return node;
    }

    public static TreeViewPlusNode CreateTaskNode(TaskSettings taskSettings)
    {
        if (taskSettings == null)
            return null;

        // Task types without an image get no node; the null image stops creation here.
        string taskImage = GetTaskImage(taskSettings);
        if (taskImage == null)
            return null;

        TreeViewPlusNode node = new TreeViewPlusNode(taskSettings.Name);
        node.Data = taskSettings;
        node.ShowCheckBox = false;
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        node.LegendCollapsedImage = taskImage;
        return node;
    }

    private static string GetTaskImage(TaskSettings taskSettings)
    {
        // The first matching test wins, which matters only if one of these settings types derives
        // from another.
        if (taskSettings is MapPageTaskSettings)
            return "../../images/Tasks/View_Map16.gif";
        if (taskSettings is CollectTaskSettings)
            return "../../images/Tasks/Collect-Features16.gif";
        if (taskSettings is SearchTaskSettings)
            return "../../images/Tasks/Search-Feature16.gif";
        if (taskSettings is SynchronizeTaskSettings)
            return "../../images/Tasks/Synchronize16.gif";
        if (taskSettings is StatusTaskSettings)
            return "../../images/Tasks/Status16.gif";
        if (taskSettings is FeatureListTaskSettings)
            return "../../images/Tasks/View-Work_List16.gif";
        return null;
    }

    public static TreeViewPlusNode CreateFieldNode(FieldSettings fieldSettings)
    {
        if (fieldSettings == null)
            return null;

        TreeViewPlusNode node = new TreeViewPlusNode(fieldSettings.Name);
        node.Data = fieldSettings;
        node.ShowCheckBox = false;
        node.Checked = false;
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        return node;
    }

    public static string StopPagePopup()
    {
        // Returns script text for the caller to emit; it calls StopModalPopUp on the
        // ManagerApplication object of the top window.
        return "top.ManagerApplication.StopModalPopUp();";
    }

    public static bool ValidateDataType(FieldSettings fieldSettings)
    {
        if (fieldSettings == null)
            return false;

        // Type.GetTypeCode maps a null DataType to TypeCode.Empty, so a field without a type
        // fails, and any class other than string, arrays included, is TypeCode.Object and fails
        // too; Int32, String or DateTime pass, Byte and byte[] do not.
        switch (Type.GetTypeCode(fieldSettings.DataType))
        {
            case TypeCode.Byte:
            case TypeCode.Char:
            case TypeCode.DBNull:
            case TypeCode.Empty:
            case TypeCode.Object:
            case TypeCode.SByte:
                return false;
            default:
                return true;
        }
    }
}
