/*
 * Holds one project's settings: its identity, its data sources and its tasks. It saves and loads
 * them as a Project XML document, passing each DataSources and Tasks child element to the settings
 * class that matches it. InitializeProject creates the project in two steps. BuildProjectSite
 * resolves the web site's physical folder, creates or clears Projects/Name, writes the .amp,
 * preview.png and .mmb files, and updates MobileProjects.xml. CreateProjectEntry then updates the
 * MobileSites table, which is cached in application state and saved under App_Data. DeleteProject
 * undoes both steps. The static m_fileLock makes requests take turns when they touch the shared
 * catalog files and the application-wide table.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Threading;
using System.Data;
using System.ComponentModel;
using System.Web;
using System.Security;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.ArcGISServer;

/// <summary>
/// Serializable lets BinaryFormatter write the whole object graph to the .mmb file, and
/// IXmlSerializable supplies the .amp format; every object the lists reference must also be
/// serializable, or SerializationException is raised.
/// </summary>
[Serializable()]
public class ApplicationSettings : IXmlSerializable
{
    // Schema revision of the .amp file, written as the schemaVersion attribute
    // of the Project element.
    // This MUST be increased by one every time the project file format changes.
    private const int m_schemaVersion = 2;

    /// <summary>
    /// Name is also the project folder name, the base name of the .amp and .mmb files, the key of
    /// the catalog entry and the key of the MobileSites row, so renaming a project changes every
    /// one of these.
    /// </summary>
    private string m_name = string.Empty;
    private string m_host = string.Empty;
    private string m_description = string.Empty;
    private string m_path = string.Empty;
    /// <summary>
    /// Written as the Project version attribute and started at 1 by the constructor; ReadXml does
    /// not read it back, so a loaded object keeps whatever value it already had.
    /// </summary>
    private int m_projectVersion;

    /// <summary>
    /// Written in list order; WriteXml skips null entries and any subclass it does not recognise.
    /// </summary>
    private List<DataSourceSettings> m_dataSourceSettings;
    /// <summary>
    /// The constructor fills this with six default tasks, and ReadXml replaces the whole list only
    /// when a Tasks element is present.
    /// </summary>
    private List<TaskSettings> m_taskSettings;    

    // Lock for use with file operations via the global app variables, which are
    // shared by the entire app
    static object m_fileLock = new object();

    public ApplicationSettings()
    {
        m_dataSourceSettings = new List<DataSourceSettings>();
        // Defaults come from resources, so a project that never reads a Tasks element still writes
        // all six tasks.
        m_taskSettings = InitializeTaskSettings();
        m_projectVersion = 1;
    }

    #region Public Properties for project

    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    public string Host
    {
        get { return m_host; }
        set { m_host = value; }
    }

    public string Description
    {
        get { return m_description; }
        set { m_description = value; }
    }

    public string Path
    {
        get { return m_path; }
        set { m_path = value; }
    }

    public int ProjectVersion
    {
        get { return m_projectVersion; }
        set { m_projectVersion = value; }
    }

    public List<DataSourceSettings> DataSourcesSettings
    {
        get { return m_dataSourceSettings; }
        set { m_dataSourceSettings = value; }
    }

    public List<TaskSettings> TaskSettings
    {
        get { return m_taskSettings; }
        set { m_taskSettings = value; }
    }

    #endregion

    #region Implementation of IXmlSerializable

    /// <summary>
    /// Returning null is allowed for IXmlSerializable; the XML layout is defined only by ReadXml
    /// and WriteXml.
    /// </summary>
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Expects the reader on the Project start element, because the attributes are read before the
    /// first Read. Each pass of the loop looks at the current node: known containers are consumed,
    /// other elements are skipped, and the Project end element stops the loop. Every child ReadXml
    /// must leave the reader on the node after its own element, or this loop loses its place.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        // Project attributes
        m_host = reader.GetAttribute("host");
        m_name = reader.GetAttribute("name");
        m_description = reader.GetAttribute("description");
        m_path = reader.GetAttribute("path");

        // Move to next child
        reader.Read();

        // Read through the data sources
        while (true)
        {
            // Data sources are appended to the existing list rather than replacing it, so reading
            // into an object that already holds sources keeps them.
            if (reader.Name == "DataSources")
            {
                if (m_dataSourceSettings == null)
                    m_dataSourceSettings = new List<DataSourceSettings>();

                // Move to next child
                reader.Read();

                // Read all the the services
                while (true)
                {
                    // Each settings object is built with an empty name; its own ReadXml fills in
                    // the name from the element's attributes and moves the reader past the
                    // element.
                    if (reader.Name == "MobileService")			// ArcGIS Server 9.3 Local Data, ArcIMS, User Basemap
                    {
                        MobileServiceSettings serviceSettings = new MobileServiceSettings(string.Empty);
                        serviceSettings.ReadXml(reader);
                        m_dataSourceSettings.Add(serviceSettings);
                    }
                    else if (reader.Name == "TileService")		// ArcGIS Server 9.3 Cached Data
                    {
                        TileServiceSettings serviceSettings = new TileServiceSettings(string.Empty);
                        serviceSettings.ReadXml(reader);
                        m_dataSourceSettings.Add(serviceSettings);
                    }
                    else if (reader.Name == "SdcMapLayer")		// ArcGIS Server 9.3 Local Data
                    {
                        SdcServiceSettings serviceSettings = new SdcServiceSettings(string.Empty);
                        serviceSettings.ReadXml(reader);
                        m_dataSourceSettings.Add(serviceSettings);
                    }
                    else if (reader.Name == "RasterService")	// ArcGIS Server 9.3 Raster
                    {
                        RasterServiceSettings serviceSettings = new RasterServiceSettings(string.Empty);
                        serviceSettings.ReadXml(reader);
                        m_dataSourceSettings.Add(serviceSettings);
                    }
                    else
                    {
                        // Exit read if no more elements
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Exit remaining child nodes
                            reader.Read();
                            // Leaving the inner loop puts control back in the outer loop, which
                            // then examines the sibling that follows DataSources.
                            break;
                        }

                        // Move to next element
                        reader.Skip();
                    }
                }
            }
            else if (reader.Name == "Tasks")
            {
                // The project's tasks replace the default ones
                m_taskSettings = new List<TaskSettings>();

                // Move to next child
                reader.Read();

                // Reads Task elements until the Tasks end element; anything that is not a Task is
                // skipped.
                while (true)
                {
                    // Which class reads the task depends on its type attribute; a type that
                    // matches none of the six names is skipped, so it is lost on the next save.
                    if (reader.Name == "Task")
                    {
                        {
                            // Task attributes
                            string taskTypeName = reader.GetAttribute("type");
                            if (taskTypeName == "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeaturesModule")
                            {
                                CollectTaskSettings taskSetting = new CollectTaskSettings(string.Empty);
                                taskSetting.ReadXml(reader);
                                m_taskSettings.Add(taskSetting);

                            }
                            else if (taskTypeName == "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SearchFeaturesModule")
                            {
                                SearchTaskSettings taskSetting = new SearchTaskSettings(string.Empty);
                                taskSetting.ReadXml(reader);
                                m_taskSettings.Add(taskSetting);
                            }
                            else if (taskTypeName == "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.FeatureListPage")
                            {
                                FeatureListTaskSettings taskSetting = new FeatureListTaskSettings(string.Empty);
                                taskSetting.ReadXml(reader);
                                m_taskSettings.Add(taskSetting);
                            }
                            else if (taskTypeName == "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizePage")
                            {
                                SynchronizeTaskSettings taskSetting = new SynchronizeTaskSettings(string.Empty);
                                taskSetting.ReadXml(reader);
                                m_taskSettings.Add(taskSetting);
                            }
                            else if (taskTypeName == "ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.StatusMenuPage")
                            {
                                StatusTaskSettings taskSetting = new StatusTaskSettings(string.Empty);
                                taskSetting.ReadXml(reader);
                                m_taskSettings.Add(taskSetting);
                            }
                            else if (taskTypeName == "ESRI.ArcGIS.Mobile.ApplicationLibrary.MapPage")
                            {
                                MapPageTaskSettings taskSetting = new MapPageTaskSettings(string.Empty);
                                taskSetting.ReadXml(reader);
                                m_taskSettings.Add(taskSetting);
                            }
                            else
                            {
                                // Not supported in this version
                                reader.Skip();
                            }
                        }
                        // Goes straight back to the loop top, because the task reader has already
                        // moved on and the new current node must be checked by name before the
                        // end-element test.
                        continue;
                    }


                    // Exit read if no more elements
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        // Exit remaining child nodes
                        reader.Read();
                        break;
                    }

                    // Skip on next element
                    reader.Skip();
                }
            }
            else if (reader.Name == "GpsSettings")
            {
                // The GPS settings are skipped whole; WriteXml never writes them, so saving drops
                // them.
                reader.Skip();
            }
            else
            {
                // Exit read if no more elements
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Exit remaining child nodes
                    reader.Read();
                    // Reached on the Project end element; the Read before it leaves the reader
                    // just after the project.
                    break;
                }

                // Move to next element
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Writes a complete document including the XML declaration, so the writer must be at the start
    /// of a document; WriteProjectToXml gives it a new file writer. homePage and updateMode are
    /// always the same fixed values.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        // Write the start document element.
        writer.WriteStartDocument();

        // Write the Project element.
        writer.WriteStartElement("Project");

        // Write Project attributes
        writer.WriteAttributeString("homePage", "Tasks");
        writer.WriteAttributeString("version", m_projectVersion.ToString());
        writer.WriteAttributeString("updateMode", "Optional");
        // Comes from the constant, not from anything read, so a project that is loaded and saved
        // again is always stamped with the current schema revision.
        writer.WriteAttributeString("schemaVersion", m_schemaVersion.ToString());
        writer.WriteAttributeString("host", m_host);
        writer.WriteAttributeString("name", m_name);
        writer.WriteAttributeString("description", m_description);

        // Write out data-sources
        if ((m_dataSourceSettings != null) && (m_dataSourceSettings.Count > 0))
        {
            writer.WriteStartElement("DataSources");
            for (int i = 0; i < m_dataSourceSettings.Count; i++)
            {
                DataSourceSettings serviceSetting = m_dataSourceSettings[i];
                if (serviceSetting == null) continue;

                // The first type test that matches decides which WriteXml runs; a subclass that is
                // not listed is left out without any error.
                if (serviceSetting is MobileServiceSettings)
                {
                    // ArcGIS Server 9.3 Local Data, ArcIMS, User Basemap
                    MobileServiceSettings setting = (MobileServiceSettings)serviceSetting;
                    setting.WriteXml(writer);
                }
                else if (serviceSetting is SdcServiceSettings)
                {
                    // ArcGIS Server 9.3 Local Data
                    SdcServiceSettings setting = (SdcServiceSettings)serviceSetting;
                    setting.WriteXml(writer);
                }
                else if (serviceSetting is TileServiceSettings)
                {
                    // ArcGIS Server 9.3 Cached Data
                    TileServiceSettings setting = (TileServiceSettings)serviceSetting;
                    setting.WriteXml(writer);
                }
                else if (serviceSetting is RasterServiceSettings)
                {
                    // ArcGIS Server 9.3 Raster
                    RasterServiceSettings setting = (RasterServiceSettings)serviceSetting;
                    setting.WriteXml(writer);
                }
                else
                {
                    // Unknown data-source types are not written, so they do not survive a save
                    // followed by a reload.
                    continue;
                }
            }
            writer.WriteEndElement();
        }

        // Write out tasks
        if ((m_taskSettings != null) && (m_taskSettings.Count > 0))
        {
            writer.WriteStartElement("Tasks");
            for (int i = 0; i < m_taskSettings.Count; i++)
            {
                TaskSettings taskSetting = m_taskSettings[i];
                if (taskSetting == null) continue;

                if (taskSetting is CollectTaskSettings)
                {
                    CollectTaskSettings setting = (CollectTaskSettings)taskSetting;
                    setting.WriteXml(writer);
                }
                else if (taskSetting is SearchTaskSettings)
                {
                    SearchTaskSettings setting = (SearchTaskSettings)taskSetting;
                    setting.WriteXml(writer);
                }
                else if (taskSetting is FeatureListTaskSettings)
                {
                    FeatureListTaskSettings setting = (FeatureListTaskSettings)taskSetting;
                    setting.WriteXml(writer);
                }
                else if (taskSetting is SynchronizeTaskSettings)
                {
                    SynchronizeTaskSettings setting = (SynchronizeTaskSettings)taskSetting;
                    setting.WriteXml(writer);
                }
                else if (taskSetting is StatusTaskSettings)
                {
                    StatusTaskSettings setting = (StatusTaskSettings)taskSetting;
                    setting.WriteXml(writer);
                }
                else if (taskSetting is MapPageTaskSettings)
                {
                    MapPageTaskSettings setting = (MapPageTaskSettings)taskSetting;
                    setting.WriteXml(writer);
                }
                else
                {
                    continue;
                }
            }
            writer.WriteEndElement();
        }

        // Close out the Project element.
        writer.WriteEndElement();

        // End the document.
        writer.WriteEndDocument();
    }

    #endregion

    #region Methods used during creation wizard

    /// <summary>
    /// Builds the six default tasks in a fixed order: map, collect, search, feature list,
    /// synchronize, status. That is the order in which they appear under Tasks in a new project.
    /// Aliases and descriptions come from the resource strings.
    /// </summary>
    private List<TaskSettings> InitializeTaskSettings()
    {
        List<TaskSettings> taskSettings = new List<TaskSettings>();

        // (1) Add MapPageTask
        MapPageTaskSettings viewMapTaskSettings = new MapPageTaskSettings(Resources.MobileModuleResources.DefaultViewMapTaskAlias);
        viewMapTaskSettings.Description = Resources.MobileModuleResources.DefaultViewMapTaskDescription;
        taskSettings.Add(viewMapTaskSettings);

        // (2) Add CollectTask
        CollectTaskSettings collectTaskSettings = new CollectTaskSettings(Resources.MobileModuleResources.DefaultCollectTaskAlias);
        collectTaskSettings.Description = Resources.MobileModuleResources.DefaultCollectTaskDescription;
        taskSettings.Add(collectTaskSettings);

        // (3) Add SearchFeaturesTask
        SearchTaskSettings searchTaskSettings = new SearchTaskSettings(Resources.MobileModuleResources.DefaultSearchTaskAlias);
        searchTaskSettings.Description = Resources.MobileModuleResources.DefaultSearchTaskDescription;
        taskSettings.Add(searchTaskSettings);

        // (4) Add ViewListTask/FeatureListTask
        FeatureListTaskSettings viewListTaskSettings = new FeatureListTaskSettings(Resources.MobileModuleResources.DefaultViewListTaskAlias);
        viewListTaskSettings.Description = Resources.MobileModuleResources.DefaultViewListTaskDescription;
        taskSettings.Add(viewListTaskSettings);

        // (5) Add SynchronizeTask
        SynchronizeTaskSettings syncTaskSettings = new SynchronizeTaskSettings(Resources.MobileModuleResources.DefaultSyncTaskAlias);
        syncTaskSettings.Description = Resources.MobileModuleResources.DefaultSyncTaskDescription;
        taskSettings.Add(syncTaskSettings);

        // (6) Add StatusTask
        StatusTaskSettings statusTaskSettings = new StatusTaskSettings(Resources.MobileModuleResources.DefaultStatusTaskAlias);
        statusTaskSettings.Description = Resources.MobileModuleResources.DefaultStatusTaskDescription;
        taskSettings.Add(statusTaskSettings);

        return taskSettings;
    }

    /// <summary>
    /// The site step runs first; the MobileSites row is touched only if building the site left
    /// errorMessage empty.
    /// </summary>
    private void CreateProject(bool editing, out string errorMessage)
    {
        BuildProjectSite(editing, out errorMessage);

        if (string.IsNullOrEmpty(errorMessage))
            CreateProjectEntry(editing, out errorMessage);
    }

    /// <summary>
    /// Holds m_fileLock and impersonation while it reads or changes the application-wide
    /// MobileSites table. On first use it loads the table from App_Data into application state.
    /// When editing, it removes the first row whose Name matches and adds nothing; otherwise it
    /// appends a new row. The whole table is then written back to disk.
    /// </summary>
    private void CreateProjectEntry(bool editing, out string errorMessage)
    {
        errorMessage = string.Empty;

        // Lock so no other threads can modify the global var
        lock (m_fileLock)
        {
            // Impersonate the default account.
            WindowsVistaImpersonation vistaImpersonator = new WindowsVistaImpersonation();
            // File access below runs under the impersonated account; it is undone at the end of
            // the lock block.
            vistaImpersonator.Impersonate();

            // The table is cached for the whole application, so it is loaded from disk only once
            // per application lifetime.
            if (HttpContext.Current.Application["MobileSites"] == null)
            {
                if (HttpContext.Current.Application["MobileSitesFilePath"] == null)
                {
                    // A virtual path under App_Data, turned into a disk path with MapPath each
                    // time it is used.
                    HttpContext.Current.Application["MobileSitesFilePath"] = "~/App_Data/MobileSites.xml";
                }

                MobileSites ds = new MobileSites();
                ds.TableName = "MobileSites";

                // If the file does not exist yet, the table starts empty and is created on the
                // first write.
                if (File.Exists(HttpContext.Current.Server.MapPath((string)HttpContext.Current.Application["MobileSitesFilePath"])))
                {
                    ds.ReadXml(HttpContext.Current.Server.MapPath((string)HttpContext.Current.Application["MobileSitesFilePath"]));
                    // Marks the loaded rows as unchanged, so a later Delete followed by
                    // AcceptChanges removes them from Rows instead of leaving them flagged.
                    ds.AcceptChanges();
                }

                HttpContext.Current.Application["MobileSites"] = ds;
            }

            if (editing)
            {
                // Remove the row corresponding to this mobile site
                DataRow deleteRow = null;
                for (int i = 0; i < ((MobileSites)HttpContext.Current.Application["MobileSites"]).Rows.Count; i++)
                {
                    DataRow currentRow = ((MobileSites)HttpContext.Current.Application["MobileSites"]).Rows[i];
                    if (currentRow == null) continue;

                    // Exact, case-sensitive string match; only the first matching row is removed.
                    if (Name == currentRow["Name"].ToString())
                    {
                        deleteRow = currentRow;
                        break;
                    }
                }

                // Delete the row corresponding to this mobile site
                if (deleteRow != null)
                {
                    try
                    {
                        // Delete only flags the row; AcceptChanges then takes it out of the Rows
                        // collection.
                        deleteRow.Delete();
                        ((MobileSites)HttpContext.Current.Application["MobileSites"]).AcceptChanges();
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                        return;
                    }
                }
            }
            else
            {
                // If site is being created, add a new row corresponding to the new site
                DataRow row = ((MobileSites)HttpContext.Current.Application["MobileSites"]).NewRow();
                row["Name"] = Convert.ToString(Name);
                row["Host"] = Convert.ToString(Host);
                row["Path"] = Convert.ToString(HttpContext.Current.Request.Url.Scheme + "://" + Host + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + Name + "/" + Name + ".amp");
                row["Description"] = Description;
                // The author is the current Windows identity, which at this point is the
                // impersonated account.
                row["Author"] = Convert.ToString(System.Security.Principal.WindowsIdentity.GetCurrent().Name);
                row["LastModified"] = Convert.ToDateTime(System.DateTime.Now);
                // Each creation gets a new GUID, so creating the same name again produces a
                // different SiteId.
                row["SiteId"] = System.Guid.NewGuid().ToString();
                ((MobileSites)HttpContext.Current.Application["MobileSites"]).Rows.Add(row);
            }


            // Write this back to disk
            if (((MobileSites)HttpContext.Current.Application["MobileSites"]).Rows.Count > 0 || editing)
                ((MobileSites)HttpContext.Current.Application["MobileSites"]).WriteXml(HttpContext.Current.Server.MapPath((string)HttpContext.Current.Application["MobileSitesFilePath"]), true);

            // Ends the impersonation started at the top of the lock block.
            vistaImpersonator.UndoImpersonation();

        }
    }

    /// <summary>
    /// Returns with no error when Name or Host is empty. Otherwise it finds the site bound to the
    /// deploy port and gets its physical root. It then handles three cases: an existing folder
    /// while editing is deleted and its catalog entry removed; a missing folder is created and
    /// filled, then listed in the catalog; an existing folder while creating is reported as
    /// ProjectDirAlreadyExists.
    /// </summary>
    private void BuildProjectSite(bool editing, out string errorMessage)
    {
        errorMessage = string.Empty;
        string iisErrorMessage = string.Empty;

        if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Host))
            return;

        // Impersonate default account
        WindowsVistaImpersonation vistaImpersonator = new WindowsVistaImpersonation();
        vistaImpersonator.Impersonate();

        string iisLocation = string.Empty;
        // The binding string has the form ":port:", so a DeployPort of 80 gives ":80:".
        iisLocation = IISHelper.GetIISLocation(Host, ":" + AppSettings.DeployPort + ":", out iisErrorMessage);

        if (!string.IsNullOrEmpty(iisLocation))
        {
            string iisPhysicalPath = string.Empty;

            if (IISHelper.GetPhysicalPath(iisLocation + "/Root", out iisPhysicalPath, out iisErrorMessage))
            {
                // For example, with a physical root of C:\inetpub\wwwroot, a mobile virtual path
                // of /mobile/ and Name Roads, this gives C:\inetpub\wwwroot/mobile/Projects/Roads.
                string projectPath = iisPhysicalPath + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + Name;
                string mobilePath = iisPhysicalPath + AGSInstanceUtil.GetMobileVirtualPath();

                // A Name that resolves outside Projects, such as one that contains "..", is
                // rejected before any folder is created or deleted.
                if (!IsWithinFolder(mobilePath + "Projects", projectPath))
                {
                    errorMessage = Resources.MobileModuleResources.CatalogInvalidName;
                    if (vistaImpersonator != null)
                        vistaImpersonator.UndoImpersonation();
                    return;
                }

                // When editing, the folder is deleted and WriteProjectAspEntryXML is called with
                // editing set, which only removes the catalog entry; no project files are written
                // on this path.
                if (Directory.Exists(projectPath) && editing)
                {
                    Directory.Delete(projectPath, true);
                    WriteProjectAspEntryXML(projectPath, mobilePath, editing, out errorMessage);
                }
                else if (!Directory.Exists(projectPath))
                {
                    Directory.CreateDirectory(projectPath);
                    // The folder is listed in the catalog only if writing the project files
                    // returned no error.
                    WriteProjectToXml(projectPath, out errorMessage);
                    if (string.IsNullOrEmpty(errorMessage))
                        WriteProjectAspEntryXML(projectPath, mobilePath, editing, out errorMessage);
                    else
                    {
                        if (vistaImpersonator != null)
                            vistaImpersonator.UndoImpersonation();
                        return;
                    }
                }
                else
                {
                    errorMessage = Resources.MobileModuleResources.ProjectDirAlreadyExists;
                    if (vistaImpersonator != null)
                        vistaImpersonator.UndoImpersonation();
                    return;
                }
            }

            // An error from the physical-path lookup comes through here; if the site location
            // itself comes back empty, the method ends with no error.
            if (string.IsNullOrEmpty(errorMessage))
                errorMessage = iisErrorMessage;
        }

        if (vistaImpersonator != null)
            vistaImpersonator.UndoImpersonation();
    }

    /// <summary>
    /// Removes the folder and catalog entry first; the MobileSites row is removed, through
    /// CreateProjectEntry in editing mode, only if that worked.
    /// </summary>
    private void DeleteProjectEntry(out string errorMessage)
    {
        DeleteProjectSite(out errorMessage);

        if (!string.IsNullOrEmpty(errorMessage))
            return;

        CreateProjectEntry(true, out errorMessage);
    }

    /// <summary>
    /// Resolves the same project path as BuildProjectSite and uses the same check that the path
    /// stays inside Projects.
    /// </summary>
    private void DeleteProjectSite(out string errorMessage)
    {
        errorMessage = string.Empty;

        string iisLocation = string.Empty;
        string iisErrorMessage = string.Empty;
        iisLocation = IISHelper.GetIISLocation(Host, ":" + AppSettings.DeployPort + ":", out iisErrorMessage);

        if (!string.IsNullOrEmpty(iisLocation))
        {
            string iisPhysicalPath = string.Empty;

            if (IISHelper.GetPhysicalPath(iisLocation + "/Root", out iisPhysicalPath, out iisErrorMessage))
            {
                string projectPath = iisPhysicalPath + AGSInstanceUtil.GetMobileVirtualPath() + "Projects/" + Name;

                if (!IsWithinFolder(iisPhysicalPath + AGSInstanceUtil.GetMobileVirtualPath() + "Projects", projectPath))
                {
                    errorMessage = Resources.MobileModuleResources.CatalogInvalidName;
                    return;
                }

                // If the folder does not exist, nothing is removed, the catalog entry stays and
                // errorMessage stays empty.
                if (Directory.Exists(projectPath))
                {
                    try
                    {
                        Directory.Delete(projectPath, true);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                        return;
                    }
                    // The catalog entry is removed only after the folder itself has been deleted.
                    RemoveProjectAspEntryXML(iisPhysicalPath + AGSInstanceUtil.GetMobileVirtualPath(), Name, out errorMessage);
                }
            }
        }
    }

    // Returns true if path resolves to a location below baseFolder.
    private static bool IsWithinFolder(string baseFolder, string path)
    {
        try
        {
            // Both separator characters are trimmed, so "Projects/" and "Projects\" are treated
            // the same.
            char[] separators = new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            // The trailing separator makes a sibling such as Projects2 fail the prefix test;
            // "...\Projects\" is not a prefix of "...\Projects2".
            string baseFull = System.IO.Path.GetFullPath(baseFolder).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path).TrimEnd(separators);
            // The length test excludes baseFolder itself; only a path below it counts as inside.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && full.Length > baseFull.Length;
        }
        catch (Exception)
        {
            // GetFullPath throws on malformed paths; such a name is then treated as lying outside
            // the folder.
            return false;
        }
    }

    // Have to put lock around XML file operations, because these operations
    // are done in a global file. This removes a project entry from the
    // project list in MobileProjects.xml.
    private void RemoveProjectAspEntryXML(string mobilePath, string projectName, out string errorMessage)
    {
        errorMessage = string.Empty;
        // A missing catalog file is an error, and nothing is created.
        if (!File.Exists(mobilePath + @"/MobileProjects.xml"))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidXml;
            return;
        }

        if (string.IsNullOrEmpty(projectName))
        {
            errorMessage = Resources.MobileModuleResources.CatalogInvalidName;
            return;
        }

        XmlDocument doc = new XmlDocument();

        // Only allow access by one thread at a time
        lock (m_fileLock)
        {
            try
            {
                doc.Load(mobilePath + @"/MobileProjects.xml");
            }
            catch (XmlException e)
            {
                errorMessage = e.Message;
                return;
            }
            XmlElement projRoot = doc.DocumentElement;
            // The project list is expected to be the first child of the root element, with one
            // element per project holding a name attribute.
            XmlNode projList = projRoot.FirstChild;

            for (int i = 0; i < projList.ChildNodes.Count; ++i)
            {
                XmlNode child = projList.ChildNodes[i];
                if (child == null)
                    continue;

                if (child is XmlElement)
                {
                    XmlElement projEntry = (XmlElement)child;
                    string name = projEntry.GetAttribute("name");

                    // If the Project Name exists, remove the element
                    if (projectName.Equals(name))
                    {
                        try
                        {
                            // The loop stops right after the removal, so the shift in ChildNodes
                            // indexes does not matter.
                            projList.RemoveChild(projEntry);
                        }
                        catch (ArgumentException e)
                        {
                            errorMessage = e.Message;
                            return;
                        }
                        errorMessage = string.Empty;
                        break;

                    }
                    else
                    {
                        // Each element that does not match sets this message and a match clears
                        // it, so it remains set only when no element has the name; the document is
                        // still saved either way.
                        errorMessage = Resources.MobileModuleResources.CatalogInvalidProjectList;
                        continue;
                    }
                }
            }

            try
            {
                // The whole document is rewritten to the same file while the lock is still held.
                doc.Save(mobilePath + @"/MobileProjects.xml");
            }
            catch (XmlException e)
            {
                errorMessage = e.Message;
                return;
            }
        }
    }

    // Writes the project to (project name).amp in the project folder,
    // then writes the catalog image and the serialized project object.
    private void WriteProjectToXml(string filePath, out string errorMessage)
    {
        // Writes Name.amp into the folder, then preview.png, then Name.mmb, which also loads the
        // project into the session.
        errorMessage = string.Empty;

        if (string.IsNullOrEmpty(filePath))
        {
            errorMessage = Resources.MobileModuleResources.ProjectPathNonResolve;
            return;
        }

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        // An existing .amp is deleted first, so the new file never merges with old content.
        if (File.Exists(filePath + @"/" + Name + ".amp"))
        {
            try
            {
                File.Delete(filePath + @"/" + Name + ".amp");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        // Indent gives human-readable output; WriteXml supplies the declaration and the Project
        // root element.
        using (XmlWriter amp = XmlWriter.Create(filePath + @"/" + Name + ".amp", settings))
        {
            WriteXml(amp);
            amp.Flush();
            amp.Close();
        }

        WriteCatalogImage(filePath, out errorMessage);
        // Runs after the image step whatever that step returned, and sets errorMessage itself.
        WriteProjectToBinary(filePath, out errorMessage);
    }

    /// <summary>
    /// Goes through the data sources in order. For each MobileServiceSettings it saves that
    /// source's catalog image as preview.png, replacing the file left by an earlier source. The
    /// method stops at the first mobile service that has no image, and leaves errorMessage empty
    /// when it does.
    /// </summary>
    private void WriteCatalogImage(string filePath, out string errorMessage)
    {
        errorMessage = string.Empty;

        if (String.IsNullOrEmpty(filePath))
        {
            errorMessage = Resources.MobileModuleResources.ProjectPathNonResolve;
            return;
        }

        foreach (DataSourceSettings datasourceSettings in DataSourcesSettings)
        {
            if (datasourceSettings == null)
                continue;

            if (datasourceSettings is MobileServiceSettings)
            {
                if (((MobileServiceSettings)datasourceSettings).CatalogImage == null) return;

                if (File.Exists(filePath + @"/preview.png"))
                {
                    try
                    {
                        File.Delete(filePath + @"/preview.png");
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                        return;
                    }
                }

                // The image is cast to CartoImage; if it is another type, the cast throws and the
                // message becomes errorMessage.
                try
                {
                    ((CartoImage)((MobileServiceSettings)datasourceSettings).CatalogImage).GetImage().Save(filePath + @"/preview.png");
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    return;
                }
            }
        }
    }

    // This writes the project to MMB format, a serialized object,
    // and then reads it back into the session.
    private void WriteProjectToBinary(string filePath, out string errorMessage)
    {
        errorMessage = string.Empty;

        if (string.IsNullOrEmpty(filePath))
        {
            errorMessage = Resources.MobileModuleResources.ProjectPathNonResolve;
            return;
        }

        // An existing .mmb is deleted first; if that fails, the method stops with the exception
        // message.
        if (File.Exists(filePath + @"/" + Name + ".mmb"))
        {
            try
            {
                File.Delete(filePath + @"/" + Name + ".mmb");
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return;
            }
        }

        // FileMode.Create creates the file, or empties it if it exists.
        FileStream stream = new FileStream(filePath + @"/" + Name + ".mmb", System.IO.FileMode.Create);
        BinaryFormatter form = new BinaryFormatter();

        try
        {
            // Serializes this object and everything it references, including the data-source and
            // task lists and their images.
            form.Serialize(stream, this);
        }
        catch (SerializationException e)
        {
            errorMessage = e.Message;
        }
        finally
        {
            stream.Close();
        }

        // Deserializes the binary into the session
        if (string.IsNullOrEmpty(errorMessage))
            ReadProjectFromBinary(filePath, Name, false, out errorMessage);
    }

    /// <summary>
    /// Loads Name.mmb into the session: into "ApplicationSettingsOrig" when editing, otherwise into
    /// "ApplicationSettings". A missing file returns with no error and leaves the session
    /// unchanged. If the stored object is not an ApplicationSettings, the `as` cast stores null.
    /// </summary>
    public void ReadProjectFromBinary(string filePath, string projectName, bool editing, out string errorMessage)
    {
        errorMessage = string.Empty;

        // Make sure there's actually something to read
        if (string.IsNullOrEmpty(filePath))
        {
            errorMessage = Resources.MobileModuleResources.ProjectPathNoBinary;
            return;
        }
        if (string.IsNullOrEmpty(projectName))
        {
            errorMessage = Resources.MobileModuleResources.ProjectPathNoBinary;
            return;
        }
        if (!File.Exists(filePath + @"/" + projectName + ".mmb"))
        {
            return;
        }

        // Opens an existing file only; the File.Exists check above means a missing file never
        // reaches this line.
        FileStream stream = new FileStream(filePath + @"/" + projectName + ".mmb", System.IO.FileMode.Open);
        BinaryFormatter form = new BinaryFormatter();

        try
        {
            // Distinguish between two types of operation: Editing or Viewing
            if (editing)
                HttpContext.Current.Session["ApplicationSettingsOrig"] = form.Deserialize(stream) as ApplicationSettings;
            else
                HttpContext.Current.Session["ApplicationSettings"] = form.Deserialize(stream) as ApplicationSettings;

        }
        catch (SerializationException e)
        {
            errorMessage = e.Message;
        }
        catch (Exception e)
        {
            errorMessage = e.Message;
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Under m_fileLock, either removes the catalog entry named Name (editing) or appends a new
    /// MobileProject element with the name and description (creating). filePath is only checked for
    /// being non-empty.
    /// </summary>
    private void WriteProjectAspEntryXML(string filePath, string mobilePath, bool editing, out string errorMessage)
    {
        errorMessage = string.Empty;

        if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(mobilePath))
        {
            errorMessage = Resources.MobileModuleResources.ProjectPathWriteNonResolve;
            return;
        }

        if (!File.Exists(mobilePath + @"/MobileProjects.xml"))
        {
            errorMessage = Resources.MobileModuleResources.ProjectMissingXml;
            return;
        }

        XmlDocument doc = new XmlDocument();

        // Only allow access by one thread at a time
        lock (m_fileLock)
        {
            try
            {
                doc.Load(mobilePath + @"/MobileProjects.xml");
            }
            catch (XmlException e)
            {
                errorMessage = e.Message;
                return;
            }
            XmlElement projRoot = doc.DocumentElement;
            // Same layout assumption as RemoveProjectAspEntryXML: the root's first child holds the
            // project elements.
            XmlNode projList = projRoot.FirstChild;

            // This removes the existing entry for editing
            if (editing)
            {
                for (int i = 0; i < projList.ChildNodes.Count; ++i)
                {
                    XmlNode child = projList.ChildNodes[i];
                    if (child == null)
                        continue;

                    if (child is XmlElement)
                    {
                        XmlElement projEntry = (XmlElement)child;
                        string name = projEntry.GetAttribute("name");

                        // If the Project Name exists, remove the element
                        if (Name.Equals(name))
                        {
                            try
                            {
                                projList.RemoveChild(projEntry);
                            }
                            catch (ArgumentException e)
                            {
                                errorMessage = e.Message;
                                return;
                            }
                            errorMessage = string.Empty;
                            break;

                        }
                        else
                        {
                            // As in RemoveProjectAspEntryXML, this message stays set only if no
                            // element matches Name.
                            errorMessage = Resources.MobileModuleResources.CatalogInvalidProjectList;
                            continue;
                        }

                    }
                }
            }
                // This adds an element to the projList for new sites
            else
            {
                // Create a new entry and add it to the document
                XmlElement proj = doc.CreateElement("MobileProject");
                // Name is not checked for an existing entry here, so creating the same name twice
                // adds a second element.
                proj.SetAttribute("name", Name);
                proj.SetAttribute("description", Description);

                try
                {
                    projList.AppendChild(proj);
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                    return;
                }
            }

            // Write out to the file
            try
            {
                doc.Save(mobilePath + @"/MobileProjects.xml");
            }
            catch (XmlException e)
            {
                errorMessage = e.Message;
                return;
            }
        }
    }

    /// <summary> Creates the project and sets the session object
    /// </summary>
    public void InitializeProject(bool editing)
    {
        // Name and Host are both needed to build paths and URLs; an empty one throws before
        // anything on disk changes.
        if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Host))
            throw new ArgumentNullException(Resources.MobileModuleResources.InitMobileProjectError);

        // The project is created only if at least one data source is a MobileServiceSettings.
        for (int i = 0; i < DataSourcesSettings.Count; i++)
        {
            if (DataSourcesSettings[i] is MobileServiceSettings)
            {
                string errMessage = string.Empty;
                // Creation runs once at most, on the first mobile service found, whatever the
                // number of such sources.
                CreateProject(editing, out errMessage);

                if (!string.IsNullOrEmpty(errMessage))
                    throw new Exception(errMessage);

                // Returns after a single run; any error message is raised as an Exception just
                // above.
                return;
            }
        }

        // Reached only when no data source is a MobileServiceSettings.
        throw new ArgumentNullException(Resources.MobileModuleResources.InitMobileProjectNoDataSource);
    }

    /// <summary>
    /// Deletes the project folder, its catalog entry and its row in the site list.
    /// </summary>
    /// <returns>The error message, or an empty string on success.</returns>
    public string DeleteProject()
    {
        // Returns an empty string on success and the first error message otherwise.
        string errMsg = string.Empty;
        DeleteProjectEntry(out errMsg);

        if (string.IsNullOrEmpty(errMsg))
            return string.Empty;
        else
            return errMsg;
    }

    #endregion
}
