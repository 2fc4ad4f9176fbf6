/*
 * Builds the rows of a services grid. Each InstantiateIn call takes the next service from the list
 * by an internal counter and adds two rows. The summary row holds the expand toggle, a selection
 * checkbox, the type icon with the name link, the type, status, instance counts, a permissions
 * lock and an edit link. The second row is a hidden detail row with a preview image and a table of
 * description, source, capabilities, pooling and startup type. Element ids and names embed the
 * counter or the service name and type so client script can find them. Security state is read
 * once, at construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.IO;

using ESRI.ArcGIS.Server;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// Base item template for formatting the tables and controls for a grid of services
/// </summary>
public class ServicesInfoItemTemplate : ITemplate
{
    /// <summary>
    /// Services in display order, indexed by ctr, one service per InstantiateIn call.
    /// </summary>
    List<IServiceInfo> _Services;

	public ServicesInfoItemTemplate(List<IServiceInfo> services, string folderName,
        List<IServerObjectType> serverObjectTypes, string inputDirectory)
	{
        _Services = services;
        ctr = 0;
        _folderName = folderName;
        _serverObjectTypes = serverObjectTypes;

        // Read once here, so every row of this template uses the same security state for the lock
        // icon and for the flag passed to the permissions dialog.
        _isSecurityEnabled = SecurityHelper.IsSecurityEnabled();

        _inputDirectoryPath = inputDirectory;
	}

    /// <summary>
    /// Position of the next service to render. It also suffixes element ids, so the toggle script,
    /// the detail div and the preview image of one row refer to each other.
    /// </summary>
    int ctr;
    string _folderName;
    List<IServerObjectType> _serverObjectTypes;
    bool _isSecurityEnabled = false;
    string _inputDirectoryPath = String.Empty;

    #region ITemplate Members

    public void InstantiateIn(Control container)
    {
        // The counter indexes the list directly, so the template must be instantiated once per
        // service and no more.
        IServiceInfo info = _Services[ctr];
        // Example: service "Roads" of type MapServer at position 3 gives Roads_MapServer_3, which
        // is used in the name attributes of this row's controls.
        string name = string.Format("{0}_{1}_{2}", info.Name, info.TypeName, ctr);
        string navLink = String.Empty;

        // Built first because it also yields the wizard URL that both the name link and the edit
        // link use.
        HtmlGenericControl detailsRowCtrl = CreateDetailRowControls(info, out navLink);

        TableRow row = new TableRow();
        row.ID = string.Format("ServiceRow_{0}_{1}", info.Name, info.TypeName);

        // This is so that the pop-up context menu works in this row. 
        row.Attributes["oncontextmenu"] = "ServicesManager.ShowContextMenu(event);return false;";

        row.VerticalAlign = VerticalAlign.Middle;

        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        Image image = new Image();
        image.ImageUrl = "~/Framework/images/expand.gif";
        image.Style["cursor"] = "pointer";
        // These ids match the ones CreateDetailRowControls assigns to the detail div and the
        // preview image, since both use the same counter value.
        string detailRowId = string.Format("ServiceInfo_DetailRow_{0}", ctr);
        string imageId = string.Format("ServiceInfo_PreviewImage_{0}", ctr);
        // The preview URL goes through JsEncode because it is placed inside a single-quoted script
        // argument.
        image.Attributes["onclick"] = string.Format("ServicesManager.ToggleDetail(this,'{0}','{1}','{2}')"
            , detailRowId, imageId, JsEncode(GetPreviewImageUrl(info)));
        image.Attributes["name"] = string.Format("ToggleButton_{0}", name);
        cell.Controls.Add(image);
        cell.Style[HtmlTextWriterStyle.Width] = "25px";
        row.Cells.Add(cell);

        cell = new TableCell();
        cell.CssClass = "list-item";
        CheckBox selectCheckBox = new CheckBox();
        selectCheckBox.ID = string.Format("ServiceInfo_CheckBox_{0}", info.Name);
        selectCheckBox.Attributes["name"] = string.Format("ServiceCheckBox_{0}", name);
        selectCheckBox.Attributes["onclick"] = "ServicesManager._onCheckBoxClick(this);";
        cell.Controls.Add(selectCheckBox);
        cell.Style[HtmlTextWriterStyle.Width] = "25px";
        row.Cells.Add(cell);

        cell = new TableCell();
        cell.CssClass = "list-item";
        image = new Image();
        image.ImageUrl = getServiceTypeImage(info.TypeName);
        cell.Controls.Add(image);
        HyperLink link = new HyperLink();
        link.NavigateUrl = navLink;
        // Only the part after the last slash is shown; for example, "Base/Roads" displays as
        // "Roads".
        link.Text = HttpUtility.HtmlEncode(stripName(info.Name));
        link.Attributes["name"] = string.Format("ServiceName_{0}", name);
        link.Style[HtmlTextWriterStyle.PaddingLeft] = "5px";
        link.Style[HtmlTextWriterStyle.PaddingBottom] = "2px";
        cell.Controls.Add(link);
        cell.Wrap = false;
        row.Controls.Add(cell);
        // Type
        cell = new TableCell();
        cell.CssClass = "list-item";
        // The type's display name is looked up in the server object type list given to the
        // constructor.
        cell.Text = HttpUtility.HtmlEncode(GetTypeDisplayName(info.TypeName));
        row.Cells.Add(cell);

        // Status
        cell = new TableCell();
        cell.CssClass = "list-item";
        // Not HTML-encoded. The text comes from resources, and a status with no matching case
        // shows an empty cell.
        cell.Text = GetStatusDisplayText(info.Status);
        cell.Attributes["name"] = string.Format("ServiceStatus_{0}", name);
        row.Cells.Add(cell);

        // Instances
        cell = new TableCell();
        cell.CssClass = "list-item-center";
        // Example: 2 instances in use out of 5 shows "2/5".
        cell.Text = string.Format("{0}/{1}", info.InstanceInUseCount, info.InstanceCount);
        cell.Attributes["name"] = string.Format("ServiceInstances_{0}", name);
        row.Cells.Add(cell);

        // Permissions/lock
        cell = new TableCell();
        cell.CssClass = "list-item";
        cell.HorizontalAlign = HorizontalAlign.Center;
        cell.Style["text-align"] = "center";
        image = new Image();
        image.ImageUrl = getLockImage(info.Name, info.TypeName);
        image.Attributes["id"] = string.Format("ServiceRow_EditPermissions_{0}_{1}", info.Name, info.TypeName);
        image.ToolTip = Resources.ManagerResources.Permissions;
        // Name and type are script-escaped for the single-quoted arguments. The last argument is 1
        // when security is enabled and 0 otherwise.
        image.Attributes["onclick"] = string.Format("showPermissionsModalDialog('{0}', '{1}', 'true', '{2}');", JsEncode(info.Name), JsEncode(info.TypeName),
            _isSecurityEnabled ? 1 : 0);
        image.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        cell.Controls.Add(image);
        row.Cells.Add(cell);

        // Edit
        cell = new TableCell();
        cell.CssClass = "list-item";
        cell.HorizontalAlign = HorizontalAlign.Center;
        cell.Style["text-align"] = "center";
        HyperLink editLink = new HyperLink();
        editLink.Attributes["id"] = string.Format("ServiceRow_EditServiceLink_{0}_{1}", info.Name, info.TypeName);
        editLink.NavigateUrl = navLink;
        image = new Image();
        image.ImageUrl = "~/Framework/images/edit_16x16.gif";
        image.Attributes["name"] = string.Format("ServiceEdit_{0}", name);
        image.Attributes["id"] = string.Format("ServiceRow_EditService_{0}_{1}", info.Name, info.TypeName);
        editLink.Controls.Add(image);
        cell.Controls.Add(editLink);
        row.Cells.Add(cell);

        container.Controls.Add(row);

        // Second row of the pair. An empty cell spans the two toggle and checkbox columns, and the
        // details div spans the five columns after them.
        row = new TableRow();
        row.ID = string.Format("DetailRow_ServiceRow_{0}_{1}", info.Name, info.TypeName);

        // This is so that the pop-up context menu works in this row. 
        row.Attributes["oncontextmenu"] = "ServicesManager.ShowContextMenu(event);return false;";

        cell = new TableCell();
        cell.ColumnSpan = 2;
        row.Cells.Add(cell);
        cell = new TableCell();
        cell.ColumnSpan = 5;
        cell.Controls.Add(detailsRowCtrl);
        row.Cells.Add(cell);

        container.Controls.Add(row);

        // Advanced only after both rows are built, so every id above uses the same value.
        ctr++;
    }

    /// <summary>
    /// Maps a service status to localized text. Any status without a case yields an empty string.
    /// </summary>
    private string GetStatusDisplayText(ServiceStatusEnum status)
    {
        switch (status)
        {
            case ServiceStatusEnum.Deleted:
                return Resources.ManagerResources.ServiceStatusDeleted;
            case ServiceStatusEnum.Paused:
                return Resources.ManagerResources.ServiceStatusPaused;
            case ServiceStatusEnum.Started:
                return Resources.ManagerResources.ServiceStatusStarted;
            case ServiceStatusEnum.Starting:
                return Resources.ManagerResources.ServiceStatusStarting;
            case ServiceStatusEnum.Stopped:
                return Resources.ManagerResources.ServiceStatusStopped;
            case ServiceStatusEnum.Stopping:
                return Resources.ManagerResources.ServiceStatusStopping;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only Automatic and Manual have text; any other startup type leaves the Startup row blank.
    /// </summary>
    private string GetStartupTypeDisplayText(StartupTypeEnum start)
    {
        switch (start)
        {
            case StartupTypeEnum.Automatic:
                return Resources.ManagerResources.StartupTypeAutomatic;
            case StartupTypeEnum.Manual:
                return Resources.ManagerResources.StartupTypeManual;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Both the siteName and path query values are set to the service name.
    /// </summary>
    private string GetPermissionsUrl(IServiceInfo info)
    {
        return string.Format("~/Modules/Security/Permissions.aspx?services=true&siteName={0}&path={1}",
            info.Name, info.Name);
    }

    /// <summary>
    /// A started MapServer or ImageServer service gets a 102x72 preview from the preview handler. A
    /// stopped one, or any other type, gets the static no-preview image. The URL is built from the
    /// application path rather than "~" because it is returned as a plain string instead of being
    /// set on a server control.
    /// </summary>
    private string GetPreviewImageUrl(IServiceInfo info)
    {
        string imageUrl = string.Empty;
        string appPath = HttpContext.Current.Request.ApplicationPath;

        switch (info.TypeName)
        {
            case "MapServer":
                if (info.Status == ServiceStatusEnum.Started)
                {
                    imageUrl = string.Format("{0}/Modules/Services/preview.ashx?service={1}&serviceType={2}&width=102&height=72",
                        appPath, HttpUtility.UrlEncode(info.Name), HttpUtility.UrlEncode(info.TypeName));
                }
                else
                    imageUrl = string.Format("{0}/Modules/Services/images/no_preview.gif", appPath);
                break;
            case "ImageServer":
                if (info.Status == ServiceStatusEnum.Started)
                {
                    imageUrl = string.Format("{0}/Modules/Services/preview.ashx?service={1}&serviceType={2}&width=102&height=72",
                        appPath, HttpUtility.UrlEncode(info.Name), HttpUtility.UrlEncode(info.TypeName));
                }
                else
                    imageUrl = string.Format("{0}/Modules/Services/images/no_preview.gif", appPath);
                break;
            default:
                imageUrl = string.Format("{0}/Modules/Services/images/no_preview.gif", appPath);
                break;
        }
        return imageUrl;
    }

    private HtmlGenericControl CreateDetailRowControls(IServiceInfo info, out string navigateUrl)
    {
        // Starts hidden. Its id matches the detailRowId passed to ToggleDetail for the same row.
        HtmlGenericControl div = new HtmlGenericControl("div");
        div.Attributes["id"] = string.Format("ServiceInfo_DetailRow_{0}", ctr);
        div.Style["display"] = "none";

        Table nestedTable = new Table();
        TableRow nestedRow = new TableRow();

        TableCell nestedCell = new TableCell();
        Table nestedTable2 = new Table();
        TableRow nestedRow2 = new TableRow();
        TableCell nestedCell2 = new TableCell();
        nestedCell2.Attributes["style"] = "border-right: #ccc 1px solid; padding-right: 2px; border-top: #ccc 1px solid; padding-left: 2px; padding-bottom: 2px; vertical-align: middle; border-left: #ccc 1px solid; width: 104px; padding-top: 2px; border-bottom: #ccc 1px solid; height: 72px; text-align: center;";

        HyperLink imageLink = new HyperLink();
        // Example: service "Roads", type MapServer, folder "Base" yields
        // ServiceWizard.aspx?Service=Roads&Type=MapServer&Folder=Base. Folder is left off when no
        // folder name is set.
        navigateUrl = "~/Modules/Services/ServiceWizard.aspx?Service=" + HttpUtility.UrlEncode(info.Name) + "&Type=" + HttpUtility.UrlEncode(info.TypeName);
        if (!string.IsNullOrEmpty(_folderName))
            navigateUrl += string.Format("&Folder={0}", HttpUtility.UrlEncode(_folderName));
        imageLink.NavigateUrl = navigateUrl;
        Image previewImage = new Image();
        previewImage.Width = new Unit(102);
        previewImage.Height = new Unit(72);
        // Starts as a loading image sized like the preview. Its id matches the imageId passed to
        // ToggleDetail for this row.
        previewImage.ImageUrl = "~/Modules/Services/images/loading.gif";
        previewImage.Attributes["id"] = string.Format("ServiceInfo_PreviewImage_{0}", ctr);
        imageLink.Controls.Add(previewImage);
        nestedCell2.Controls.Add(imageLink);
        nestedRow2.Cells.Add(nestedCell2);

        nestedTable2.Rows.Add(nestedRow2);

        nestedCell.Controls.Add(nestedTable2);
        nestedRow.Cells.Add(nestedCell);

        nestedCell = new TableCell();
        nestedTable2 = new Table();
        nestedRow2 = new TableRow();
        nestedCell2 = new TableCell();
        nestedCell2.Text = Resources.ManagerResources.DescriptionPrompt;
        nestedRow2.Cells.Add(nestedCell2);
        nestedCell2 = new TableCell();
        nestedCell2.Text = HttpUtility.HtmlEncode(info.Description);
        nestedRow2.Cells.Add(nestedCell2);
        nestedTable2.Rows.Add(nestedRow2);

        nestedRow2 = new TableRow();
        nestedCell2 = new TableCell();
        nestedCell2.Text = Resources.ManagerResources.SourcePrompt;
        nestedRow2.Cells.Add(nestedCell2);
        nestedCell2 = new TableCell();
        if (info is IMapServiceInfo)
        {
            IMapServiceInfo mapInfo = (IMapServiceInfo)info;
            // For a map service with no stored file path but a file name ending exactly in ".msd",
            // the source is built as input directory, then Name.TypeName, then FileName. Example:
            // input D:\in, service Roads, type MapServer, file Roads.msd gives
            // D:\in\Roads.MapServer\Roads.msd. In every other case the service's own Source is
            // shown.
            if (string.IsNullOrEmpty(mapInfo.FilePath) &&
                !string.IsNullOrEmpty(mapInfo.FileName) && !string.IsNullOrEmpty(mapInfo.Name) &&
                !string.IsNullOrEmpty(mapInfo.TypeName) &&
                !string.IsNullOrEmpty(_inputDirectoryPath) &&
                Path.GetExtension(mapInfo.FileName).Equals(".msd"))
            {
                nestedCell2.Text = HttpUtility.HtmlEncode(Path.Combine(_inputDirectoryPath, Path.Combine(
                    mapInfo.Name + @"." + mapInfo.TypeName, mapInfo.FileName)));
            }
            else
                nestedCell2.Text = HttpUtility.HtmlEncode(info.Source);
        }
        else
            nestedCell2.Text = HttpUtility.HtmlEncode(info.Source);

        nestedRow2.Cells.Add(nestedCell2);

        nestedTable2.Rows.Add(nestedRow2);

        nestedRow2 = new TableRow();
        nestedCell2 = new TableCell();
        nestedCell2.Text = Resources.ManagerResources.CapabilitiesPrompt;
        nestedRow2.Cells.Add(nestedCell2);
        nestedCell2 = new TableCell();
        // Encoded because extension display names come from service data rather than resources.
        nestedCell2.Text = HttpUtility.HtmlEncode(GetEnabledCapabilitiesForService(info));
        nestedRow2.Cells.Add(nestedCell2);
        nestedTable2.Rows.Add(nestedRow2);

        nestedRow2 = new TableRow();
        nestedCell2 = new TableCell();
        nestedCell2.Text = Resources.ManagerResources.PoolingPrompt;
        nestedRow2.Cells.Add(nestedCell2);
        nestedCell2 = new TableCell();
        // Pooling shows one of two resource strings, depending on IsPooled.
        nestedCell2.Text = info.IsPooled ? Resources.ManagerResources.Pooled : Resources.ManagerResources.NotPooled;
        nestedRow2.Cells.Add(nestedCell2);
        nestedTable2.Rows.Add(nestedRow2);

        nestedRow2 = new TableRow();
        nestedCell2 = new TableCell();
        nestedCell2.Text = Resources.ManagerResources.Startup;
        nestedRow2.Cells.Add(nestedCell2);
        nestedCell2 = new TableCell();
        nestedCell2.Text = GetStartupTypeDisplayText(info.StartupType);
        nestedRow2.Cells.Add(nestedCell2);
        nestedTable2.Rows.Add(nestedRow2);

        nestedCell.Controls.Add(nestedTable2);
        nestedRow.Cells.Add(nestedCell);

        nestedTable.Rows.Add(nestedRow);

        div.Controls.Add(nestedTable);

        return div;
    }

    /// <summary>
    /// Joins with ", " the names of enabled extensions, using the display name or the type name
    /// when the display name is empty. The first extension is always included, enabled or not.
    /// Example: A (disabled), B (enabled), C (disabled) gives "A, B". No extensions gives an empty
    /// string.
    /// </summary>
    private string GetEnabledCapabilitiesForService(IServiceInfo info)
    {
        StringBuilder sb = new StringBuilder();

        int count = info.Extensions.Count;

        for (int i = 0; i < count; i++)
        {
            IExtensionInfo extInfo = info.Extensions[i];
            if (extInfo.Enabled || i == 0)
            {
                if (sb.Length > 0)
                    sb.Append(", ");
                if (!string.IsNullOrEmpty(extInfo.DisplayName))
                    sb.Append(extInfo.DisplayName);
                else
                    sb.Append(extInfo.TypeName);
            }
        }
        return sb.ToString();
    }

    private static string JsEncode(string value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.' || c == '/')
                sb.Append(c);
            else
                sb.AppendFormat("\\u{0:x4}", (int)c);
        }
        return sb.ToString();
    }

    protected string stripName(string name)
    {
        // Without a slash, the name is returned unchanged.
        int idx = name.LastIndexOf('/');
        if (idx > -1)
        {
            return name.Substring(idx + 1);
        }
        else
        {
            return name;
        }
    }

    private string getServiceTypeImage(string serviceType)
    {
        // Looks on disk for a gif named after the type, such as MapServer.gif, and falls back to
        // unknown.gif when that file does not exist.
        string relativeURL = string.Format("~/Framework/images/ServiceTypes/{0}.gif", serviceType);
        if (File.Exists(HttpContext.Current.Server.MapPath(relativeURL)))
        {
            return relativeURL;
        }
        else
            return "~/Framework/images/ServiceTypes/unknown.gif";
    }

    private string GetTypeDisplayName(string name)
    {
        // Takes the DisplayName of the first type whose Name matches exactly, including case, so
        // the service's type name must be present in the list.
        return _serverObjectTypes.Find(delegate(IServerObjectType o)
        {
            return o.Name.Equals(name);
        }).DisplayName;
    }

    private string getLockImage(string serviceName, string serviceType)
    {
        // Shows the unlocked icon when security is off. With security on, it shows the locked icon
        // if SecurityHelper reports permissions for the service, and the problem icon if not.
        if (!_isSecurityEnabled)
            return "~/Modules/Security/images/service-unlocked_16x16.gif";
        if (SecurityHelper.HasPermissions(serviceName, serviceType))
            return "~/Modules/Security/images/service-locked_16x16.gif";
        else
            return "~/Modules/Security/images/service-problem_16x16.gif";
    }

    #endregion
}
