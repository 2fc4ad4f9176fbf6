using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.MobileProject;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Downloads a project from a server: the user enters the server's host name, the right soft key
    /// lists the server's project catalog, and activating a project saves its file into a folder of
    /// its name in the device's project directory, where the project list finds it. The host is
    /// written into the saved project, so opening it later checks the server for a newer version.
    /// </summary>
    [DesignerCategory("code")]
    internal class EnterServerPage : PageBase
    {
        private readonly EsriTextBox m_hostTextBox;
        private readonly EsriListView m_projectListView;
        private readonly FormNavigation m_formNavigation;
        private string m_catalogHost;

        public EnterServerPage()
        {
            TitlePanel.Text = Resources.DownloadProject;
            LeftSoftKey.Text = Resources.Back;
            RightSoftKey.Text = Resources.GetProjects;
            RightSoftKey.Click += new EventHandler(RightSoftKeyClick);

            m_hostTextBox = new EsriTextBox();
            m_hostTextBox.Name = "HostTextBox";
            m_hostTextBox.Dock = DockStyle.Top;
            m_hostTextBox.TipText = Resources.EnterServerNameEllipsis;

            m_projectListView = new EsriListView();
            m_projectListView.Name = "ProjectListView";
            m_projectListView.Dock = DockStyle.Fill;
            m_projectListView.DisplayMember = "Name";
            m_projectListView.SecondaryDisplayMembers.Add("Description");
            m_projectListView.AlwaysShowSecondaryItems = true;
            m_projectListView.ItemActivated += new EventHandler(ProjectListViewItemActivated);

            // Docked below the title: the host box, then the list filling the rest.
            Controls.Add(m_hostTextBox);
            Controls.SetChildIndex(m_hostTextBox, 0);
            Controls.Add(m_projectListView);
            Controls.SetChildIndex(m_projectListView, 0);

            m_formNavigation = new FormNavigation();
            m_formNavigation.Form = this;
        }

        /// <summary>The host name the user entered, for example "gisserver" or "gisserver:8080".</summary>
        internal string Host
        {
            get { return m_hostTextBox.Text.Trim(); }
            set { m_hostTextBox.Text = value; }
        }

        /// <summary>The projects of the last catalog that was read.</summary>
        internal EsriListView ProjectListView
        {
            get { return m_projectListView; }
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            m_hostTextBox.Focus();
        }

        /// <summary>Reads the server's project catalog into the list; a failure is shown to the user.</summary>
        internal bool ReadCatalog()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                m_catalogHost = Host;
                m_projectListView.DataSource = ProjectManager.GetProjectCatalog(m_catalogHost);
                m_projectListView.Focus();
                m_projectListView.SelectFirstItem();
                return true;
            }
            catch (WebException ex)
            {
                ShowError(Utility.GetErrorMessage(ex));
            }
            catch (SoapException)
            {
                ShowError(Resources.ErrorInProjectWebServiceMethod);
            }
            catch (UriFormatException ex)
            {
                ShowError(ex.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            m_projectListView.DataSource = null;
            return false;
        }

        /// <summary>
        /// Downloads the project and saves it as &lt;project directory&gt;/&lt;name&gt;/&lt;name&gt;.amp.
        /// Returns the saved file, or null if the download failed or the user kept an existing
        /// project of the same name.
        /// </summary>
        internal FileInfo DownloadProject(ProjectSummary project)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            string projectXml;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                projectXml = ProjectManager.GetMobileProject(m_catalogHost, project.Name);
            }
            catch (WebException ex)
            {
                ShowError(Utility.GetErrorMessage(ex));
                return null;
            }
            catch (SoapException)
            {
                ShowError(Resources.ErrorInProjectWebServiceMethod);
                return null;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(projectXml);
            }
            catch (XmlException)
            {
                ShowError(Resources.InvalidProjectFile);
                return null;
            }
            document.DocumentElement.SetAttribute("host", m_catalogHost);

            string directory = Path.Combine(ProjectManager.GetArcGisDirectoryName(StorageLocationInfo.MainMemory.FullName), project.Name);
            FileInfo file = new FileInfo(Path.Combine(directory, project.Name + ProjectFileInfo.ProjectFileExtension));
            if (file.Exists && MessageBox.Show(Resources.ProjectWillBeOverwritten, Resources.Warning,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) != DialogResult.OK)
            {
                return null;
            }

            try
            {
                Directory.CreateDirectory(directory);
                document.Save(file.FullName);
            }
            catch (IOException)
            {
                ShowError(Resources.ErrorCreatingProjectDir);
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                ShowError(Resources.ErrorCreatingProjectDir);
                return null;
            }
            file.Refresh();
            return file;
        }

        private void RightSoftKeyClick(object sender, EventArgs e)
        {
            ReadCatalog();
        }

        private void ProjectListViewItemActivated(object sender, EventArgs e)
        {
            ProjectSummary project = m_projectListView.SelectedItem as ProjectSummary;
            if (project != null && DownloadProject(project) != null)
            {
                // The project list discovers the new project when it shows again.
                Flow.GoBack();
            }
        }

        private static void ShowError(string message)
        {
            MessageBox.Show(message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
    }
}
