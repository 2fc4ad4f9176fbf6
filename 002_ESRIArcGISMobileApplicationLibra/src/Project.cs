/*
 * Loads a project definition from an XML file, builds the map page, tasks page and mobile service
 * connection from it, and writes it back out. Callers first call Open, which parses the file
 * through ReadXml and marks the project open. They then call Initialize, which finds or creates
 * the map page, creates the tasks page, opens the mobile service cache beside the project file,
 * applies the saved extent, adds an optional SDC layer and picks the home page. Save hands the
 * object to XmlSerializer, which calls WriteXml; WriteXml takes the current extent from
 * ProjectManager.Project's map. Feature add, change and delete notifications are relayed through
 * the Notify methods, and Dispose releases the service, tasks and helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.SdcData;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>Represents the information required for the application to function.</summary>
    [XmlRoot("Project")] public sealed class Project : IDisposable, IXmlSerializable
    {
        /// <summary>Indicates how a project should handle updates obtained from the web site.</summary>
        internal enum WebUpdateMode
        {
            /// <summary>Users can choose whether or not to install an update.</summary>
            Optional,

            /// <summary>Users are required to update when a newer version is available.</summary>
            Mandatory,

            /// <summary>Users cannot receive updates via the web site.</summary>
            Never
        }

        /// <summary>
        /// Subdirectory name that InitializeMobileService combines with the project file's
        /// directory to locate the mobile service cache.
        /// </summary>
        private const string m_cacheDirName = "MobileServiceCache";

        /// <summary>
        /// Stays 1 when the file has no schemaVersion attribute; WriteXml raises a value of 1 to 2
        /// before writing.
        /// </summary>
        private int m_schemaVersion = 1;
        private MapPage m_mapPage;
        private TasksPage m_tasksPage;
        private PageBase m_homePage;
        private MobileService m_mobileService;
        private ProjectFileInfo m_projectFileInfo;
        private SynchronizePage m_synchronizePage;
        private FeatureTypeHelper m_featureTypeHelper;
        /// <summary>
        /// Set only when InitializeMobileService finds no existing cache and switches the service
        /// to OpenOrCreate.
        /// </summary>
        private bool m_createdMobileServiceCache;
        private FeatureListPage m_featureListPage;
        /// <summary>
        /// Records that FeatureListPage has already searched, so a project with no feature list
        /// page is searched only once and then returns null.
        /// </summary>
        private bool m_searchedForFeatureList;
        private bool m_isOpen;
        private bool m_isInitialized;
        /// <summary>
        /// Backing delegates for the three feature events; their add and remove accessors are
        /// synchronized on the instance.
        /// </summary>
        private EventHandler<FeatureChangedEventArgs> m_featureChangedHandler = null;
        private EventHandler<FeatureDeletedEventArgs> m_featureDeletedHandler = null;
        private EventHandler<FeatureAddedEventArgs> m_featureAddedHandler = null;
        private MobileServiceInfo m_mobileServiceInfo;
        private SdcMapLayerInfo m_sdcMapLayerInfo;
        /// <summary>
        /// Raw homePage attribute text; Initialize compares it to "Map" exactly, and any other
        /// value, including null, selects the tasks page.
        /// </summary>
        private string m_homePageString;
        private Envelope m_savedExtent;
        private TaskCollection m_tasks;
        private int m_version;
        private string m_host;
        /// <summary>
        /// Keeps the first member, Optional, when the file has no updateMode attribute.
        /// </summary>
        private WebUpdateMode m_updateMode;
        private bool m_disposed;

        internal Project()
        {
        }

        #region Public and Internal Members

        /// <summary>
        /// Reads the project file into this instance; IsOpen becomes true only if the whole file
        /// was parsed without an exception, and every failure reaches the caller as a
        /// ProjectOpenException.
        /// </summary>
        internal void Open(ProjectFileInfo projectFileInfo)
        {
            // The status text is shown before the argument check, so it also appears when
            // projectFileInfo is null.
            SplashPage.UpdateStatus(Resources.OpeningProjectEllipsis);
            if (projectFileInfo == null)
            {
                throw new ArgumentNullException("projectFileInfo");
            }

            if (!File.Exists(projectFileInfo.ProjectFile.FullName))
            {
                throw new ProjectOpenException(Resources.ProjectFileDoesNotExist);
            }

            // Stored before parsing, so ProjectFileInfo is set even when the read later fails and
            // IsOpen stays false.
            m_projectFileInfo = projectFileInfo;
            XmlReader xmlReader = null;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // Fragment conformance lets the reader parse input without requiring a single
                // well-formed document root.
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                xmlReader = XmlReader.Create(projectFileInfo.ProjectFile.FullName, settings);

                try
                {
                    // Skips the declaration and any leading non-content nodes so the reader sits
                    // on the Project element, whose attributes ReadXml reads first.
                    xmlReader.MoveToContent();
                    ReadXml(xmlReader);
                }
                catch (XmlException e)
                {
                    throw new ProjectOpenException(Resources.InvalidProjectFile, e);
                }
                catch (Exception e)
                {
                    throw new ProjectOpenException(Resources.InvalidProjectFile, e);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                throw new ProjectOpenException(Resources.ErrorOpeningProjectFile, ex);
            }
            catch (IOException ex)
            {
                throw new ProjectOpenException(Resources.ErrorOpeningProjectFile, ex);
            }
            finally
            {
                // The reader is closed on success and on every failure path.
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }

            m_isOpen = true;
        }

        internal int SchemaVersion
        {
            get { return m_schemaVersion; }
        }

        internal ProjectFileInfo ProjectFileInfo
        {
            get { return m_projectFileInfo; }
        }

        /// <summary>Gets a value indicating whether the project is open.</summary>
        public bool IsOpen
        {
            get { return m_isOpen; }
        }

        /// <summary>Gets a value indicating whether the project has been initialized.</summary>
        public bool IsInitialized
        {
            get { return m_isInitialized; }
        }

        internal bool CreatedMobileServiceCache
        {
            get { return m_createdMobileServiceCache; }
        }

        /// <summary>Gets the map page.</summary>
        public MapPage MapPage
        {
            get { return m_mapPage; }
        }

        public TasksPage TasksPage
        {
            get { return m_tasksPage; }
        }

        internal PageBase HomePage
        {
            get { return m_homePage; }
            private set { m_homePage = value; }
        }

        /// <summary>Gets the synchronization page.  Returns <see langword="null"></see> if no <see cref="SynchronizePage"></see> is found.</summary>
        public SynchronizePage SynchronizePage
        {
            get
            {
                // The cached reference is reused once found, but while no SynchronizePage exists
                // the task list is scanned again on every call.
                if (m_synchronizePage == null)
                {
                    foreach (ITask task in Tasks)
                    {
                        if (task is SynchronizePage)
                        {
                            m_synchronizePage = (SynchronizePage) task;
                            break;
                        }
                    }

                    //assign the home page
                    if (m_synchronizePage != null)
                    {
                        // HomePage is assigned in Initialize, so the synchronize page takes
                        // whatever home page is set at the time of the first successful lookup.
                        m_synchronizePage.PreviousModule = HomePage;
                    }
                }
                return m_synchronizePage;
            }
        }

        /// <summary>Gets the first <see cref="FeatureListTask">feature list task</see> object.</summary>
        public FeatureListPage FeatureListPage
        {
            get
            {
                if (!m_searchedForFeatureList)
                {
                    // The flag is set before the search, so the result, found or null, is fixed
                    // after the first call.
                    m_searchedForFeatureList = true;
                    // Takes the first FeatureListPage in the task order of ProjectManager.Project.
                    foreach (IModule module in ProjectManager.Project.Tasks)
                    {
                        FeatureListPage featureListPage = module as FeatureListPage;
                        if (featureListPage != null)
                        {
                            m_featureListPage = featureListPage;
                            break;
                        }
                    }
                }
                return m_featureListPage;
            }
        }

        /// <summary>Gets the feature type helper for this project.</summary>
        public FeatureTypeHelper FeatureTypeHelper
        {
            get
            {
                // Created on first access; Dispose disposes and clears it, so a later access
                // creates a new helper.
                if (m_featureTypeHelper == null)
                {
                    m_featureTypeHelper = new FeatureTypeHelper();
                }

                return m_featureTypeHelper;
            }
        }

        /// <summary>Gets the name and settings of the mobile web service used for data synchronization.</summary>
        public MobileService MobileService
        {
            get { return m_mobileService; }
        }

        /// <summary>Gets the spatial reference associated with the map.</summary>
        public SpatialReference SpatialReference
        {
            // Reads through the map page, which Initialize assigns, so this needs Initialize to
            // have run.
            get { return MapPage.SpatialReference; }
        }

        internal CultureInfo MobileServerCulture
        {
            // Returns the current thread's culture.
            get { return CultureInfo.CurrentCulture; }
        }

        #endregion

        #region Public Helpers

        /// <summary>Enumerates mobile server layers in the mobile data source that support feature operations.</summary>
        /// <returns>An enumeration of mobile server feature layers.</returns>
        public IEnumerable<FeatureLayer> EnumerateFeatureLayers()
        {
            if (MobileService.Layers != null)
            {
                foreach (MobileServiceLayer aMobileServiceLayer in MobileService.Layers)
                {
                    FeatureLayer aFeatureLayer = aMobileServiceLayer as FeatureLayer;
                    if (aFeatureLayer != null)
                    {
                        yield return aFeatureLayer;
                    }
                }
            }
        }

        /// <summary>Enumerates mobile server layers in the mobile data source that support annotation operations.</summary>
        /// <returns>An enumeration of mobile server annotation layers.</returns>
        public IEnumerable<AnnotationLayer> EnumerateAnnotationLayers()
        {
            if (MobileService.Layers != null)
            {
                foreach (MobileServiceLayer aMobileServiceLayer in MobileService.Layers)
                {
                    AnnotationLayer aFeatureLayer = aMobileServiceLayer as AnnotationLayer;
                    if (aFeatureLayer != null)
                    {
                        yield return aFeatureLayer;
                    }
                }
            }
        }

        /// <summary>Enumerates mobile server layers in the mobile data source that support raster operations.</summary>
        /// <returns>An enumeration of mobile server raster layers.</returns>
        public IEnumerable<RasterLayer> EnumerateRasterLayers()
        {
            if (MobileService.Layers != null)
            {
                foreach (MobileServiceLayer aMobileServiceLayer in MobileService.Layers)
                {
                    RasterLayer aRasterLayer = aMobileServiceLayer as RasterLayer;
                    if (aRasterLayer != null)
                    {
                        yield return aRasterLayer;
                    }
                }
            }
        }

        /// <summary>Returns the first feature layer that matches the provided name.</summary>
        /// <param name="name">String representing the name of the feature layer.</param>
        /// <returns>The <see cref="FeatureLayer"></see> corresponding to the provided name.  Returns <see langword="null"></see> if not found.</returns>
        public FeatureLayer FindFeatureLayer(string name)
        {
            // A null or empty name returns null without touching the mobile service.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (MobileService.Layers == null)
            {
                return null;
            }

            // Looks the layer up by name; the cast returns null when the layer with that name is
            // not a feature layer.
            FeatureLayer layer = MobileService.Layers[name] as FeatureLayer;
            return layer;
        }

        #endregion

        #region private methods

        /// <summary>Used to handle mobile service exceptions.</summary>
        private class MobileServiceInitializationException : Exception
        {
            internal MobileServiceInitializationException(string message) : base(message)
            {
            }

            internal MobileServiceInitializationException(string message, Exception innerException) : base(
                message, innerException)
            {
            }
        }

        /// <summary>
        /// Builds the runtime pages and data connection from the values ReadXml loaded; Open must
        /// have succeeded first. IsInitialized becomes true only if every step completes, and
        /// exceptions from the SDC step propagate unwrapped.
        /// </summary>
        internal void Initialize()
        {
            SplashPage.UpdateStatus(Resources.InitializingProjectEllipsis);
            m_mapPage = null;
            // Uses the first MapPage in task order, so a second map page in the file is never made
            // current.
            foreach (ITask task in m_tasks)
            {
                if (task is MapPage)
                {
                    m_mapPage = (MapPage) task;
                    break;
                }
            }

            // With no map page in the file, one is created and put first in the task list, with
            // the same non-disposable flag ReadXml gives loaded tasks.
            if (m_mapPage == null)
            {
                m_mapPage = new MapPage();
                m_mapPage.WorkFlowDisposable = false;
                m_tasks.Insert(0, m_mapPage);
            }

            // A new tasks page is created on each call; it is kept separate from the task
            // collection.
            m_tasksPage = new TasksPage();
            m_tasksPage.WorkFlowDisposable = false;

            //Initialize web services
            try
            {
                // Must run after the map page exists, because it adds the service to that map's
                // data sources and hides layers on it.
                InitializeMobileService();
            }
            catch (MobileServiceInitializationException ex)
            {
                throw new ProjectInitializationException(ex.Message, ex);
            }

            // The saved extent is applied after the mobile service has been added to the map.
            if (SavedExtent != null)
            {
                m_mapPage.Map.SetExtent(SavedExtent);
            }

            //add SDC Layer
            if (SdcMapLayerInfo != null && !string.IsNullOrEmpty(SdcMapLayerInfo.Folder))
            {
                string navmapFile = ProjectManager.FindNavmapFile(SdcMapLayerInfo.Folder);
                if (!string.IsNullOrEmpty(navmapFile))
                {
                    SdcMapLayer sdcMapLayer = new SdcMapLayer(navmapFile);
                    ProjectManager.Project.MapPage.Map.MapLayers.Add(sdcMapLayer);
                }
            }
            //end SDC layer
            if (m_homePageString == "Map")
            {
                HomePage = MapPage;
            }
            else
            {
                HomePage = TasksPage;
            }

            m_isInitialized = true;
        }

        /// <summary>
        /// Creates the cache directory if needed, builds the MobileService from the saved URL and
        /// protocol type, opens it, adds it to the map and applies the saved layer visibility.
        /// </summary>
        private void InitializeMobileService()
        {
            // Without a MobileService element in the project file there is nothing to connect to,
            // so initialization stops here.
            if (m_mobileServiceInfo == null)
            {
                throw new MobileServiceInitializationException(Resources.NoMobileServiceSettingsFound);
            }

            // For a project file in \Projects\Parcels, the cache directory is
            // \Projects\Parcels\MobileServiceCache.
            string mobileServiceCacheDirectory = Path.Combine(ProjectFileInfo.ProjectFile.DirectoryName, m_cacheDirName);
            if (!Directory.Exists(mobileServiceCacheDirectory))
            {
                try
                {
                    Directory.CreateDirectory(mobileServiceCacheDirectory);
                }
                catch (Exception ex)
                {
                    throw new MobileServiceInitializationException(Resources.ErrorCreatingMobileServiceCacheDirectory,
                                                                   ex);
                }
            }

            // Starts in Open mode so an existing cache is reused rather than recreated.
            m_mobileService = new MobileService(mobileServiceCacheDirectory, m_mobileServiceInfo.Url.AbsoluteUri,
                                                CacheOpenMode.Open,
                                                m_mobileServiceInfo.WebClientProtocolType);

            // When no cache exists yet, the mode is widened to OpenOrCreate so Open can build one,
            // and the fact is recorded in CreatedMobileServiceCache.
            if (!m_mobileService.CacheExists)
            {
                m_createdMobileServiceCache = true;
                m_mobileService.CacheOpenMode = CacheOpenMode.OpenOrCreate;
            }

            // May show credential dialogs and retry before returning or throwing.
            TryToOpenMobileService();

            MapPage.Map.DataSources.Add(m_mobileService);

            // Only layers marked not visible are changed; the others keep their default
            // visibility. Each is looked up on the map by its saved name.
            foreach (FeatureLayerInfo info in MobileServiceInfo.FeatureLayerInfoCollection)
            {
                if (!info.Visible)
                {
                    MapPage.Map.MapLayers[info.Name].Visible = false;
                }
            }
        }

        ///<summary>Try to open the mobile service cache.
        ///Will throw MobileServiceInitializationException if the process fails.</summary>
        private void TryToOpenMobileService()
        {
            try
            {
                m_mobileService.Open();
            }
            catch (FileNotFoundException ex)
            {
                throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
            }
            catch (IOException ex)
            {
                throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
            }
            catch (WebException ex)
            {
                // Web service security is checked before token security, so a failure matching
                // both shows only the web service settings page.
                if (ProjectManager.CheckForWebServiceSecurity(ex))
                {
                    WebServiceSettingsPage settingsTask =
                        new WebServiceSettingsPage(ApplicationManager.ChooseProjectPage,
                                                   Resources.ConnectionFailedPleaseEnterCredentials);
                    // The cursor is reset so the dialog is shown with the default pointer, and the
                    // wait cursor is restored once the dialog closes.
                    Cursor.Current = Cursors.Default;
                    DialogResult dr = settingsTask.ActivateModuleDialog();
                    Cursor.Current = Cursors.WaitCursor;
                    if (dr == DialogResult.OK)
                    {
                        // The retry goes through the same handlers, so a new failure can prompt
                        // again.
                        TryToOpenMobileService();
                    }
                    else
                    {
                        throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
                    }
                }
                else if (ProjectManager.CheckForTokenSecurity(ex))
                {
                    TokenSecuritySettingsPage settingsTask =
                        new TokenSecuritySettingsPage(ApplicationManager.ChooseProjectPage,
                                                      Resources.ConnectionFailedPleaseEnterCredentials);
                    Cursor.Current = Cursors.Default;
                    DialogResult dr = settingsTask.ActivateModuleDialog();
                    Cursor.Current = Cursors.WaitCursor;
                    if (dr == DialogResult.OK)
                    {
                        TryToOpenMobileService();
                    }
                    else
                    {
                        throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
                    }
                }
                else
                {
                    // Maps the connection status to a message: a connect failure means the server
                    // is unreachable, a 404 protocol error means the service does not exist or is
                    // down, and everything else gets the generic message.
                    if (ex.Status == WebExceptionStatus.ConnectFailure)
                    {
                        throw new MobileServiceInitializationException(Resources.CannotConnectToServer, ex);
                    }
                    else if (ex.Status == WebExceptionStatus.ProtocolError &&
                             ((HttpWebResponse) ex.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new MobileServiceInitializationException(
                            Resources.CannotConnectServiceDoesNotExistOrIsDown, ex);
                    }

                    throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
            }
            catch (Exception ex)
            {
                throw new MobileServiceInitializationException(Resources.ErrorOpeningMobileService, ex);
            }
        }

        #endregion

        #region methods for loading and saving project xml
        #region Event Delegation
        #region FeatureChanged

        /// <summary>Fires when a change is made to a feature.</summary>
        public event EventHandler<FeatureChangedEventArgs> FeatureChanged
        {
            // Synchronized accessors lock on the Project instance, so concurrent subscribe and
            // unsubscribe calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_featureChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_featureChangedHandler -= value; }
        }

        /// <summary>Notifies the system of a change made to a feature.</summary>
        /// <param name="e"></param>
        public void NotifyFeatureChanged(FeatureChangedEventArgs e)
        {
            // Handlers run synchronously on the caller's thread with this project as sender; with
            // no subscribers nothing happens.
            if (m_featureChangedHandler != null)
            {
                m_featureChangedHandler(this, e);
            }
        }

        #endregion

        #region FeatureDeleted

        /// <summary>Fires when a feature is deleted.</summary>
        public event EventHandler<FeatureDeletedEventArgs> FeatureDeleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_featureDeletedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_featureDeletedHandler -= value; }
        }

        /// <summary>Notifies the system of a feature deletion.</summary>
        /// <param name="e"></param>
        public void NotifyFeatureDeleted(FeatureDeletedEventArgs e)
        {
            // Same pattern as NotifyFeatureChanged, for deletions.
            if (m_featureDeletedHandler != null)
            {
                m_featureDeletedHandler(this, e);
            }
        }

        #endregion

        #region FeatureAdded

        /// <summary>Fires when a feature is added.</summary>
        public event EventHandler<FeatureAddedEventArgs> FeatureAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_featureAddedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_featureAddedHandler -= value; }
        }

        /// <summary>Notifies the system that a feature was added.</summary>
        /// <param name="e"></param>
        public void NotifyFeatureAdded(FeatureAddedEventArgs e)
        {
            // Same pattern as NotifyFeatureChanged, for additions.
            if (m_featureAddedHandler != null)
            {
                m_featureAddedHandler(this, e);
            }
        }

        #endregion
        #endregion
        /// <summary>Gets the project version.</summary>
        internal int Version
        {
            // Zero when the file has no version attribute.
            get { return m_version; }
        }

        /// <summary>Gets the original web site.  Ignored for projects that are not obtained via web update.</summary>
        internal string Host
        {
            get { return m_host; }
        }

        /// <summary>Gets how to handle updates from the web site.</summary>
        internal WebUpdateMode UpdateMode
        {
            get { return m_updateMode; }
        }

        /// <summary>Gets the saved extent.</summary>
        internal Envelope SavedExtent
        {
            // Null unless the file contained a non-empty SavedExtent element.
            get { return m_savedExtent; }
        }

        internal MobileServiceInfo MobileServiceInfo
        {
            get { return m_mobileServiceInfo; }
        }

        internal SdcMapLayerInfo SdcMapLayerInfo
        {
            get { return m_sdcMapLayerInfo; }
        }

        /// <summary>Returns the tasks associated with the project.</summary>
        public TaskCollection Tasks
        {
            get { return m_tasks; }
        }

        /// <summary>Returns <see langword="null"></see>.  Reference the <see cref="Project.ReadXml"></see> method.</summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>Reads a project XML element and sets appropriate properties.</summary>
        /// <param name="reader">An XmlReader object pointing to a project XML element.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader.GetAttribute("schemaVersion") != null)
            {
                // Parsed with the fixed US number format so the file reads the same whatever the
                // device culture is.
                m_schemaVersion = Convert.ToInt32(reader.GetAttribute("schemaVersion"),
                                                  ApplicationManager.EnglishUSCulture.NumberFormat);
            }
            m_homePageString = reader.GetAttribute("homePage");

            if (reader.GetAttribute("version") != null)
            {
                m_version = Convert.ToInt32(reader.GetAttribute("version"), ApplicationManager.EnglishUSCulture.NumberFormat);
            }

            if (reader.GetAttribute("updateMode") != null)
            {
                // Case-insensitive, so "mandatory" becomes Mandatory; text that names no member
                // throws an ArgumentException.
                m_updateMode = (WebUpdateMode) Enum.Parse(typeof (WebUpdateMode), reader.GetAttribute("updateMode"), true);
            }
            m_host = reader.GetAttribute("host");

            // An empty Project element is consumed and the method returns with no data sources,
            // tasks or extent read.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read(); //move past the opening element

            // Each branch must move the reader forward, otherwise the loop would see the same node
            // again.
            while (true)
            {
                if (reader.Name == "DataSources")
                {
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        while (true)
                        {
                            // Each child's ReadXml is expected to leave the reader past its
                            // element; a second MobileService or SdcMapLayer element replaces the
                            // first.
                            if (reader.Name == "MobileService")
                            {
                                m_mobileServiceInfo = new MobileServiceInfo();
                                m_mobileServiceInfo.ReadXml(reader);
                            }
                            else if (reader.Name == "SdcMapLayer")
                            {
                                m_sdcMapLayerInfo = new SdcMapLayerInfo();
                                m_sdcMapLayerInfo.ReadXml(reader);
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                reader.Read(); //move past end element
                                break;
                            }
                            else if (reader.EOF)
                            {
                                break;
                            }
                            else
                            {
                                // Skip consumes the unknown element together with its subtree.
                                reader.Skip();
                            }
                        }
                    }
                    else
                    {
                        reader.Read(); //move past empty element, no children
                    }
                }
                else if (reader.Name == "Tasks")
                {
                    // The serializer reads the whole Tasks element and leaves the reader after it.
                    XmlSerializer serializer = new XmlSerializer(typeof (TaskCollection));
                    m_tasks = (TaskCollection) serializer.Deserialize(reader);

                    //set WorkFlowDisposable so that previous modules are not disposed
                    if (m_tasks != null)
                    {
                        // The MapPage that Initialize may create later gets the same flag, so
                        // every task in the list is treated alike.
                        foreach (ITask task in m_tasks)
                        {
                            task.WorkFlowDisposable = false;
                        }
                    }
                }
                else if (reader.Name == "SavedExtent")
                {
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                    }
                    else
                    {
                        // SavedExtent is a wrapper: its start and end tags are consumed here and
                        // the Envelope element inside is read by the serializer.
                        reader.ReadStartElement("SavedExtent");
                        XmlSerializer serializer = new XmlSerializer(typeof (Envelope));
                        m_savedExtent = (Envelope) serializer.Deserialize(reader);
                        reader.ReadEndElement();
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Consumes the Project end tag so the caller's reader is positioned after this
                    // element.
                    reader.Read(); //move past end element
                    break;
                }
                else if (reader.EOF)
                {
                    break;
                }
                else
                {
                    reader.Skip();
                }
            }

            // Gives a project whose Tasks element is absent an empty collection, so Initialize can
            // insert its map page.
            if (m_tasks == null)
            {
                m_tasks = new TaskCollection();
            }
        }


        /// <summary>Saves the XML for this project.</summary>
        /// <param name="writer">The XmlWriter to use to write the Xml.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (m_schemaVersion == 1)
            {
                // This also changes the in-memory SchemaVersion, so after a save the property
                // reports 2 for a file that was read as version 1.
                m_schemaVersion = 2; //schema version must be at least two to save properly
            }
            writer.WriteAttributeString("schemaVersion",
                                        m_schemaVersion.ToString(ApplicationManager.EnglishUSCulture.NumberFormat));
            writer.WriteAttributeString("homePage", m_homePageString);
            writer.WriteAttributeString("version", (m_version).ToString(ApplicationManager.EnglishUSCulture.NumberFormat));
            // Written as the member name, for example "Never", which ReadXml parses back.
            writer.WriteAttributeString("updateMode", m_updateMode.ToString());
            writer.WriteAttributeString("host", m_host);

            writer.WriteStartElement("SavedExtent");
            XmlSerializer serializer = new XmlSerializer(typeof (Envelope));
            // The extent comes from the live map, not from SavedExtent, so a save records the
            // current view and needs an initialized map page.
            serializer.Serialize(writer, ProjectManager.Project.MapPage.Map.GetExtent());
            writer.WriteEndElement();

            // DataSources is always written, even when both infos are null, and ReadXml accepts
            // the resulting empty element.
            writer.WriteStartElement("DataSources");
            if (m_mobileServiceInfo != null)
            {
                serializer = new XmlSerializer(typeof (MobileServiceInfo));
                serializer.Serialize(writer, m_mobileServiceInfo);
            }
            if (m_sdcMapLayerInfo != null)
            {
                serializer = new XmlSerializer(typeof (SdcMapLayerInfo));
                serializer.Serialize(writer, m_sdcMapLayerInfo);
            }
            writer.WriteEndElement();

            // The task collection, including any MapPage that Initialize inserted, is written back
            // to the file.
            serializer = new XmlSerializer(typeof (TaskCollection));
            serializer.Serialize(writer, m_tasks);
        }

        /// <summary>
        /// Rewrites the project file from the current state. Only InvalidOperationException from
        /// serialization is shown to the user; IO errors from opening the file propagate to the
        /// caller.
        /// </summary>
        internal void Save()
        {
            FileStream fileStream = null;
            try
            {
                // Serializing typeof(Project) uses the XmlRoot name "Project" and delegates the
                // content to WriteXml.
                XmlSerializer serializer = new XmlSerializer(typeof (Project));

                // The project is serialized into memory first, so FileMode.Create truncates the
                // existing file only after serialization has succeeded.
                MemoryStream memoryStream = new MemoryStream();
                serializer.Serialize(memoryStream, this);
                fileStream = new FileStream(ProjectFileInfo.ProjectFile.FullName, FileMode.Create);
                // Copies the whole buffered document into the file in one write.
                memoryStream.WriteTo(fileStream);
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show(Resources.ErrorSavingProjectFile, Resources.Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        #endregion methods for loading and saving project xml

        #region IDisposable Members

        ///<summary>Releases the memory, file handles and other resources used by an instance of the class.</summary>
        ~Project()
        {
            Dispose(false);
        }

        ///<summary>Releases the memory, file handles and other resources used by an instance of the class.</summary>
        public void Dispose()
        {
            // Suppresses the finalizer because the managed resources have already been released
            // here.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ///<summary>Releases the memory, file handles and other resources used by an instance of the class.</summary>
        public void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    if (m_mobileService != null)
                    {
                        m_mobileService.Dispose();
                    }

                    if (TasksPage != null)
                    {
                        TasksPage.Close(false);
                    }

                    if (m_tasks != null)
                    {
                        m_tasks.Dispose();
                        m_tasks = null;
                    }

                    if (m_featureTypeHelper != null)
                    {
                        m_featureTypeHelper.Dispose();
                        m_featureTypeHelper = null;
                    }

                    // Clearing these makes the page, service and file properties return null after
                    // disposal; because the searched flag stays set, FeatureListPage also returns
                    // null.
                    m_homePage = null;
                    m_mapPage = null;
                    m_tasksPage = null;
                    m_synchronizePage = null;
                    m_featureListPage = null;
                    m_mobileService = null;
                    m_projectFileInfo = null;
                }
            }
            finally
            {
                m_disposed = true;
            }
        }

        #endregion
    }
}
