using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Provides functionality to the UI to open and save project files.
    /// </summary>
    public static class ProjectManager
    {
        #region Member Variables
        private const string m_arcgisDirName = "ArcGIS Mobile";
        private static Project m_project;
        private static DirectoryInfo m_deviceArcgisDirectory;

        private static List<DirectoryInfo> m_arcgisDirectories = new List<DirectoryInfo>();
        private static List<StorageLocationInfo> m_rootDirectories = new List<StorageLocationInfo>();
        #endregion

        #region Public Properties

        /// <summary>
        /// The open project.
        /// </summary>
        public static Project Project
        {
            get
            {
                return m_project;
            }
        }


        #endregion

        #region Public functions

        /// <summary>
        /// Closes the open project.
        /// </summary>
        internal static void Close()
        {
            if (m_project != null)
            {
                try
                {
                    // Save runs before Dispose, and m_project is cleared only after both succeed.
                    // If Save throws, m_project stays set and the exception propagates. The
                    // finally still restores the cursor.
                    Cursor.Current = Cursors.WaitCursor;
                    //first save off any last minute changes in the session.
                    m_project.Save();
                    m_project.Dispose();
                    m_project = null;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Opens the specified project.
        /// </summary>
        /// <param name="projectFileInfo">A ProjectFileInfo structure specifying which project file to open.</param>
        internal static void Open(ProjectFileInfo projectFileInfo)
        {
            // Close up any existing project.
            Close();
            // If opening or initializing fails, Close runs before the exception is rethrown, so
            // m_project is not left holding a half-opened project.
            try
            {
                OpenAndUpdate(projectFileInfo);
                // Tell the project to initialize itself.  Since the project could
                // use the map service, this may launch the datasources and such.
                m_project.Initialize();
            }
            catch (Exception ex)
            {
                Close();
                throw ex;
            }
        }


        #endregion

        #region Non-Public Functions

        /// <summary>
        /// Opens the specified project.  If it is a web project (i.e. has a value
        /// for its host property), then it will check for an update, and if one is
        /// available and the project is set to check for a web update at startup, 
        /// the project will be updated.
        /// </summary>
        /// <param name="projectFile">A ProjectFileInfo structure specifying which project file to open. </param>
        private static void OpenAndUpdate(ProjectFileInfo projectFile)
        {
            m_project = new Project();

            m_project.Open(projectFile);

            // if it is a web project, it will have a host on it
            if (!string.IsNullOrEmpty(m_project.Host) &&
                (m_project.UpdateMode != Project.WebUpdateMode.Never))
            {
                // This stays false when the version lookup fails, so an unreachable host opens the
                // local project without a warning. Once the host has answered, a later update
                // failure is reported to the user.
                bool connected = false;
                try
                {
                    int newVersion = -1;

                    try
                    {
                        newVersion = ProjectManager.GetVersionNumber(m_project.Host,
                            projectFile.Name);
                        connected = true;
                    }
                    catch (WebException ex)
                    {                        
                        throw new ProjectUpdateException(string.Format("{0}: {1}", Resources.ErrorGettingProjectVersionNumber, Utility.GetErrorMessage(ex)), ex);
                    }
                    catch (SoapException ex)
                    {
                        throw new ProjectUpdateException(string.Format("{0}: {1}", Resources.ErrorGettingProjectVersionNumber, Resources.ErrorInProjectWebServiceMethod), ex);
                    }

                    // there is a new version available for the project on the web, download and replace local project file.
                    if (newVersion > m_project.Version)
                    {
                        bool doUpdate = false;
                        // In Optional mode the user is asked, and Yes is the default button. In
                        // Mandatory mode the update happens without asking.
                        if (m_project.UpdateMode == Project.WebUpdateMode.Optional)
                        {
                            DialogResult result = MessageBox.Show(
                                            Resources.UpdateProjectQuestion,
                                            Resources.Question,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button1);

                            if (result == DialogResult.Yes)
                            {
                                doUpdate = true;
                            }
                        }
                        else if (m_project.UpdateMode == Project.WebUpdateMode.Mandatory)
                        {
                            doUpdate = true;
                        }

                        if (doUpdate)
                        {
                            string updatedProject = null;

                            try
                            {
                                //download project file and save to temporary location
                                updatedProject = ProjectManager.GetMobileProject(m_project.Host, projectFile.Name);
                            }
                            catch (WebException ex)
                            {
                                throw new ProjectUpdateException(string.Format("{0}: {1}", Resources.ErrorDownloadingProjectUpdate, Utility.GetErrorMessage(ex)), ex);
                            }
                            catch (SoapException ex)
                            {
                                throw new ProjectUpdateException(string.Format("{0}: {1}", Resources.ErrorDownloadingProjectUpdate, Resources.ErrorInProjectWebServiceMethod), ex);
                            }
                            // The download is written next to the project file, so "a.x" becomes
                            // "a.x.tmp". It only replaces the project file after the write has
                            // succeeded.
                            string tempProjectFile = projectFile.ProjectFile.FullName + ".tmp";
                            StreamWriter writer = null;
                            try
                            {
                                writer = new StreamWriter(tempProjectFile);
                                writer.Write(updatedProject);
                            }
                            catch (UnauthorizedAccessException ua)
                            {
                                throw new ProjectUpdateException(Resources.ErrorWritingOutUpdatedProjectFile, ua);
                            }
                            catch (IOException io)
                            {
                                throw new ProjectUpdateException(Resources.ErrorWritingOutUpdatedProjectFile, io);
                            }
                            catch (System.Security.SecurityException s)
                            {
                                throw new ProjectUpdateException(Resources.ErrorWritingOutUpdatedProjectFile, s);
                            }
                            finally
                            {
                                // The writer is closed here even when the write fails, so the temp
                                // file is released before File.Move touches it.
                                if (writer != null)
                                {
                                    writer.Close();
                                }
                            }

                            try
                            {
                                // replace old file by first deleting off the local project file, and then moving the updated project file into place.
                                File.Delete(projectFile.ProjectFile.FullName);
                                File.Move(tempProjectFile, projectFile.ProjectFile.FullName);
                            }
                            catch (IOException io)
                            {
                                throw new ProjectUpdateException(Resources.ErrorDeletingOldProjectFile, io);
                            }
                            catch (UnauthorizedAccessException ua)
                            {
                                throw new ProjectUpdateException(Resources.ErrorDeletingOldProjectFile, ua);
                            }

                            // open up the new project :)
                            m_project.Dispose();
                            m_project = new Project();
                            m_project.Open(projectFile);
                        }
                    }
                }
                // This is the just in case something fails while trying to update the project, the project will open anyway.
                catch (ProjectUpdateException e)
                {
                    if (connected)
                    {
                        const string statement = "{0}: {1}";

                        MessageBox.Show(string.Format(statement, Resources.ErrorUpdatingProject, e.Message),
                            Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the WebException is a result of 
        /// the web service requiring a username and password to access.
        /// </summary>
        /// <param name="ex">A WebException.</param>
        /// <returns>True if the service requires authentication, otherwise false.</returns>
        internal static bool CheckForWebServiceSecurity(WebException ex)
        {
            // Only a ProtocolError carries an HTTP response. A 401 status means the service wants
            // a user name and password.
            return ex != null && ex.Status == WebExceptionStatus.ProtocolError &&
            ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Unauthorized;
        }

        /// <summary>
        /// Returns true if the WebException is a result of 
        /// the web service expecting a token to be exchanged to access it.
        /// </summary>
        /// <param name="ex">A WebException.</param>
        /// <returns>True if the service requires token exchange, false otherwise.</returns>
        internal static bool CheckForTokenSecurity(WebException ex)
        {

            if (ex == null) return false;
            // Errors that carry no HTTP response, such as a failed connection, are never reported
            // as token security.
            if (ex.Status != WebExceptionStatus.ProtocolError) return false;
            HttpWebResponse response = ex.Response as System.Net.HttpWebResponse;
            int statusCode = (int)response.StatusCode;
            // Windows Live ID security
            if (statusCode == 498) return true;
            // Reserved for Cookie-based security
            if (statusCode == 499) return true;
            return false;
        }

        internal static List<DirectoryInfo> ArcGisDirectories
        { get { return m_arcgisDirectories; } }

        internal static List<StorageLocationInfo> RootDirectories
        { get { return m_rootDirectories; } }

        internal static List<ProjectFileInfo> DiscoverProjects()
        {

            List<ProjectFileInfo> retVal = new List<ProjectFileInfo>();

            StorageLocationInfo storage;

            // Both lists are rebuilt on every call, and main memory always comes first. That order
            // decides which folder FindNavmapFile searches first.
            m_rootDirectories.Clear();
            m_arcgisDirectories.Clear();

            // Main memory, always there
            m_rootDirectories.Add(StorageLocationInfo.MainMemory);

            // Directories get passed around and used with File objects either to get a child directory
            // or to create files in the directory.  Some of the devices require the trailing "\" for
            // these to work.  Other devices BARF when the trailing "\" is there.
            // The Directory.FullName property has returned several different variations of the path.
            // With Compact framework on pocket PC, the path was returned with no trailing "\" unless it
            // was the root.
            // With Compact framework on smartphone, the path is returned with a trailing "\" unless it
            // is the root.
            DirectoryInfo personal = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

            // This must be set before GetArcGisDirectoryName is called, because that method
            // appends this path to a card root.
            m_deviceArcgisDirectory = new DirectoryInfo(Path.Combine(personal.FullName, m_arcgisDirName));

            if (m_deviceArcgisDirectory.Exists)
            {
                m_arcgisDirectories.Add(m_deviceArcgisDirectory);
                // Only files directly inside each child folder of "ArcGIS Mobile" are found.
                // Project files in "ArcGIS Mobile" itself, or nested deeper, are not listed.
                foreach (DirectoryInfo child in m_deviceArcgisDirectory.GetDirectories())
                {
                    FileInfo[] files = child.GetFiles("*" + ProjectFileInfo.ProjectFileExtension);
                    if (files != null)
                    {
                        foreach (FileInfo file in files)
                        {
                            retVal.Add(new ProjectFileInfo(file, StorageLocationInfo.MainMemory));
                        }
                    }
                }
            }           

            // Now find removable storage and tap into it.

            // First look for the typical root directory of each card
            // CompactFramework has an issue with the directories.  If you use GetDirectories of the root,
            // which returns the trailing "\" on each directory name, the same as the typical "\" at the
            // root, then Directory.GetDirectories will NOT work for any of those.  If you call the first
            // GetDirectories on the current executable's root directory, though, which does NOT end in a "\",
            // it seems to work fine.
            // STEVA-1134 -- we need to look for the "Temporary" attribute of any child directory and consider it
            // a storage card
            {
                // The root of the file system that holds the personal folder (\ on the device).
                DirectoryInfo cd = new DirectoryInfo(Path.GetPathRoot(personal.FullName)); // the root!
                foreach (DirectoryInfo child in cd.GetDirectories())
                {
                    // look for "Temporary", then we know its a memory card.
                    if ((child.Attributes & FileAttributes.Temporary) != 0)
                    {
                        storage = new StorageLocationInfo(child);
                        m_rootDirectories.Add(storage);
                        DirectoryInfo arcgis = new DirectoryInfo(GetArcGisDirectoryName(child.FullName));                            
                        if (arcgis.Exists)
                        {
                            m_arcgisDirectories.Add(arcgis);
                            foreach (DirectoryInfo sub in arcgis.GetDirectories())
                            {
                                FileInfo[] files = sub.GetFiles("*" + ProjectFileInfo.ProjectFileExtension);
                                if (files != null)
                                {
                                    foreach (FileInfo file in files)
                                    {
                                        retVal.Add(new ProjectFileInfo(file, storage));
                                    }
                                }
                            }
                        }
                    }
                }
                return retVal;
            }
        }

        internal static string GetArcGisDirectoryName(string root)
        {
            if (root == null) throw new ArgumentNullException("root");

            // The trailing backslash is dropped because the appended device path starts with one.
            // For example, "\Storage Card\" plus "\My Documents\ArcGIS Mobile" gives "\Storage
            // Card\My Documents\ArcGIS Mobile".
            if (root.EndsWith("\\"))
            {
                root = root.Remove(root.Length - 1, 1);
            }
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat,
                "{0}{1}", root, m_deviceArcgisDirectory.FullName);
        }

        /// <summary>
        /// Returns the first .navmap file that GetFiles lists for sdcFolder, checking the ArcGIS
        /// folders in discovery order. Returns null when none has one, or before DiscoverProjects
        /// has run.
        /// </summary>
        internal static string FindNavmapFile(string sdcFolder)
        {
            foreach (DirectoryInfo dir in m_arcgisDirectories)
            {
                string fullSdcPath = Path.Combine(dir.FullName, sdcFolder);
                if (Directory.Exists(fullSdcPath))
                {
                    DirectoryInfo sdc = new DirectoryInfo(fullSdcPath);
                    FileInfo[] navmaps = sdc.GetFiles("*.navmap");
                    if ((navmaps != null) && (navmaps.Length > 0))
                    {
                        return navmaps[0].FullName;
                    }
                }
            }

            return null;
        }

        private static string ConstructUrl(string host)
        {
            const string httpProtocol = "http";

            return string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat,
                "{0}://{1}/Mobile/Projects.asmx",
                httpProtocol, host);
        }

        internal static MobileProject.ProjectSummary[] GetProjectCatalog(string host)
        {
            MobileProject.Projects project = null;
            try
            {
                project = new MobileProject.Projects();
                project.Url = ConstructUrl(host);
                return project.GetProjectCatalog();
            }
            finally
            {
                if (project != null)
                {
                    project.Dispose();
                }
            }
        }

        internal static string GetMobileProject(string host, string project)
        {
            MobileProject.Projects proxy = null;
            try
            {
                proxy = new MobileProject.Projects();
                proxy.Url = ConstructUrl(host);
                return proxy.GetMobileProject(project);
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        internal static int GetVersionNumber(string host, string project)
        {
            MobileProject.Projects proxy = null;
            try
            {
                proxy = new MobileProject.Projects();
                proxy.Url = ConstructUrl(host);
                return proxy.GetVersionNumber(project);
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// Unlike Close, this disposes the project without saving it and without changing the
        /// cursor.
        /// </summary>
        internal static void Dispose()
        {
            if (m_project != null)
            {
                m_project.Dispose();
                m_project = null;
            }
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// This type marks failures during a web update. OpenAndUpdate catches it so the local
        /// project still opens.
        /// </summary>
        private class ProjectUpdateException : Exception
        {
            internal ProjectUpdateException(string message, System.Exception innerException) : base(message, innerException) { }
        }

        #endregion
    }
}
