/*
 * Reads the geocode and geoprocessing resource managers and the children of the task panel into
 * TaskInfos, and writes them back on save. Each child element whose local name matches an
 * installed task in TaskConfiguration becomes a clone of that task, given the tag's ID, Title and
 * NavigationPath, with its whole opening tag kept as text in Tag. On save the panel is emptied and
 * filled again from TaskInfos by parsing each Tag, so the list's order becomes the markup's order.
 * LoadTasks runs after LoadMap, so every manager exists by the time GetResourceItemsEnumerator or
 * GetADFControlsCollection is called.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Xml;
using ESRI.ArcGIS.ADF.ApplicationBuilder;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>The page's tasks (the controls inside its element of ID "TaskPanel", each an installed task of
/// App_Data/tasks.xml, its markup tag kept as the task's Tag) and the supporting services they use (the geocode and
/// geoprocessing resource managers).</summary>
public partial class ADFWebPage
{
    private const string TaskPanelID = "TaskPanel";

    public GeocodeResourceManager GeocodeResourceManager { get; set; }
    public GeoprocessingResourceManager GeoprocessingResourceManager { get; set; }
    public List<TaskInfo> TaskInfos { get; set; }

    /// <summary>The page's resource managers, as the task configurators look for their resources.</summary>
    public ControlCollection GetADFControlsCollection()
    {
        // ControlCollection needs an owner control, and a new empty Control serves as that owner.
        ControlCollection controls = new ControlCollection(new Control());
        foreach (MapResourceManager manager in _mapResourceManagers)
            controls.Add(manager);
        controls.Add(GeocodeResourceManager);
        controls.Add(GeoprocessingResourceManager);
        return controls;
    }

    /// <summary>Whether a task of the page uses the user control task at the path (relative to the application).</summary>
    public bool IsTaskControlInUse(string destinationRelativePath)
    {
        // Only tasks that have a TaskControl are compared, and the path comparison ignores case.
        foreach (TaskInfo task in TaskInfos)
            if (!string.IsNullOrEmpty(task.TaskControl) && string.Equals(task.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath), destinationRelativePath, System.StringComparison.OrdinalIgnoreCase))
                return true;
        return false;
    }

    private void LoadTasks()
    {
        XmlElement geocode = FirstNode("GeocodeResourceManager");
        // Without a node, the manager gets the ID "GeocodeResourceManager1" and no items;
        // SaveTasks writes it only once it has items.
        GeocodeResourceManager = geocode == null ? new GeocodeResourceManager { ID = "GeocodeResourceManager1" } : CreateControl<GeocodeResourceManager>(geocode, 0);
        if (geocode != null)
            LoadResourceItems(geocode, GeocodeResourceManager);
        XmlElement geoprocessing = FirstNode("GeoprocessingResourceManager");
        GeoprocessingResourceManager = geoprocessing == null ? new GeoprocessingResourceManager { ID = "GeoprocessingResourceManager1" } : CreateControl<GeoprocessingResourceManager>(geoprocessing, 0);
        if (geoprocessing != null)
            LoadResourceItems(geoprocessing, GeoprocessingResourceManager);

        TaskInfos = new List<TaskInfo>();
        // The panel is found either by a server control's ID or by the lower-case id of a plain
        // HTML element.
        XmlElement panel = FindControlNode(TaskPanelID) ?? _document.SelectSingleNode(string.Format("//*[@id='{0}']", TaskPanelID)) as XmlElement;
        if (panel == null)
            return;
        foreach (XmlNode node in panel.ChildNodes)
        {
            XmlElement tag = node as XmlElement;
            // Text, comments and tags that match no installed task are skipped; because SaveTasks
            // empties the panel, they are left out of the saved page.
            TaskInfo installed = tag == null ? null : TaskConfiguration.FindTask(tag.LocalName, null);
            if (installed == null)
                continue;
            // Values are set on the clone, not on the entry that FindTask returned.
            TaskInfo task = installed.Clone();
            task.ID = tag.GetAttribute("ID");
            task.Title = tag.GetAttribute("Title");
            task.Path = tag.GetAttribute("NavigationPath");
            System.Text.StringBuilder text = new System.Text.StringBuilder("<" + tag.Name);
            // Namespace declarations are dropped, because SaveTasks wraps the tag in an element
            // that declares its prefix. Values are escaped, so Title="A & B" is stored as Title="A
            // &amp; B".
            foreach (XmlAttribute attribute in tag.Attributes)
                if (attribute.Prefix != "xmlns" && attribute.Name != "xmlns")
                    text.AppendFormat(" {0}=\"{1}\"", attribute.Name, System.Security.SecurityElement.Escape(attribute.Value));
            // Tag is always self-closing, so any child content of the task element is not kept.
            task.Tag = text.Append(" />").ToString();
            TaskInfos.Add(task);
        }
    }

    private void SaveTasks()
    {
        XmlElement map = FirstNode("Map");
        // A manager is written when it has items or already has a node. A new node goes after the
        // Map node, or at the end of the form when there is no map.
        if (GeocodeResourceManager.ResourceItems.Count > 0 || FirstNode("GeocodeResourceManager") != null)
            SaveResourceManager(FirstNode("GeocodeResourceManager") ?? NewControlNode("GeocodeResourceManager", GeocodeResourceManager.ID, map), GeocodeResourceManager, 0);
        if (GeoprocessingResourceManager.ResourceItems.Count > 0 || FirstNode("GeoprocessingResourceManager") != null)
            SaveResourceManager(FirstNode("GeoprocessingResourceManager") ?? NewControlNode("GeoprocessingResourceManager", GeoprocessingResourceManager.ID, map), GeoprocessingResourceManager, 0);

        XmlElement panel = FindControlNode(TaskPanelID) ?? _document.SelectSingleNode(string.Format("//*[@id='{0}']", TaskPanelID)) as XmlElement;
        if (panel == null)
        {
            // With no panel and no tasks nothing is written. Otherwise a div with id "TaskPanel"
            // is appended to the form, which requires a form node to exist.
            if (TaskInfos.Count == 0)
                return;
            panel = (XmlElement)FirstNode("form").AppendChild(_document.CreateElement("div", AspxXmlHelper.DefaultNamespace));
            panel.SetAttribute("id", TaskPanelID);
        }
        panel.RemoveAll();
        // RemoveAll also removes attributes, so the id has to be set again.
        panel.SetAttribute("id", TaskPanelID);
        foreach (TaskInfo task in TaskInfos)
        {
            // A task without a Tag gets one built from its fields. For example, prefix "esri",
            // name "T", ID "Task1" and title "Find" give <esri:T ID="Task1" runat="server"
            // Title="Find" />.
            string tag = !string.IsNullOrEmpty(task.Tag) ? task.Tag : string.Format("<{0}:{1} ID=\"{2}\" runat=\"server\" Title=\"{3}\" />",
                task.TagPrefix, task.Name, task.ID, System.Security.SecurityElement.Escape(task.Title));
            XmlDocument fragment = new XmlDocument();
            // The wrapper declares the task's prefix with the namespace the page's root gives it,
            // so the tag parses and the imported node lands in the page's own namespace.
            fragment.LoadXml(string.Format("<tasks xmlns:{0}=\"{1}\">{2}</tasks>", task.TagPrefix, _document.DocumentElement.GetNamespaceOfPrefix(task.TagPrefix), tag));
            panel.AppendChild(_document.CreateTextNode("\n"));
            // FirstChild of the wrapper is the task element itself, and it is imported with all
            // its children.
            panel.AppendChild(_document.ImportNode(fragment.DocumentElement.FirstChild, true));
        }
        panel.AppendChild(_document.CreateTextNode("\n"));
    }
}
