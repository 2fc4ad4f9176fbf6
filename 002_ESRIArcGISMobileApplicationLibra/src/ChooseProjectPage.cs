/*
 * Lists the projects found on the device and opens one, either on its own during load or when the
 * user activates a list entry. SetupFormToShow rediscovers projects into m_projects and shows
 * either the list or a panel with a download link. OnLoad needs that list first, because it then
 * opens a startup project given by ApplicationManager or the only discovered project. A startup
 * project whose folder does not sit in a known ArcGIS directory is first moved into one on a
 * storage location the user picks, and any failure there exits the application. OpenProject hands
 * the project to ProjectManager and starts the flow at its first page, whose Load handler ends the
 * splash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;

using System.Threading;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class ChooseProjectPage : ListViewPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuItem ExitApplicationMenuItem;
        private System.Windows.Forms.MenuItem DownloadProjectMenuItem;
        private System.Windows.Forms.MenuItem AboutMenuItem;
        private DynamicPanel NoProjectsPanel;
        private FormNavigation FormNavigation;
        /// <summary>
        /// Project opened during OnLoad: either the startup project, rebuilt after a move, or the
        /// single discovered project.
        /// </summary>
        private ProjectFileInfo m_startupProject;
        /// <summary>
        /// Result of the latest DiscoverProjects call, replaced on every SetupFormToShow and bound
        /// as the list's data source.
        /// </summary>
        private List<ProjectFileInfo> m_projects;
        /// <summary>
        /// Created on first use by the EnterServerPage property and kept for later download
        /// requests.
        /// </summary>
        private EnterServerPage m_enterServerPage;

        private EsriLinkLabel m_downloadProjectsLinkLabel;
        private MenuItem m_closeProjectMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseProjectPage));
            this.ExitApplicationMenuItem = new System.Windows.Forms.MenuItem();
            this.DownloadProjectMenuItem = new System.Windows.Forms.MenuItem();
            this.AboutMenuItem = new System.Windows.Forms.MenuItem();
            this.NoProjectsPanel = new DynamicPanel();
            this.FormNavigation = new FormNavigation(this.components);
            this.SuspendLayout();
            // 
            // ListView
            // 
            resources.ApplyResources(this.m_listView, "m_listView");
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.DownloadProjectMenuItem);
            this.RightSoftKey.MenuItems.Add(this.AboutMenuItem);
            this.RightSoftKey.MenuItems.Add(this.ExitApplicationMenuItem);
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // ExitApplicationMenuItem
            // 
            this.ExitApplicationMenuItem.Click += new System.EventHandler(this.ExitApplicationMenuItemClick);
            resources.ApplyResources(this.ExitApplicationMenuItem, "ExitApplicationMenuItem");
            // 
            // DownloadProjectMenuItem
            // 
            this.DownloadProjectMenuItem.Click += new System.EventHandler(this.DownloadProjectMenuItemClick);
            resources.ApplyResources(this.DownloadProjectMenuItem, "DownloadProjectMenuItem");
            // 
            // AboutMenuItem
            // 
            this.AboutMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
            resources.ApplyResources(this.AboutMenuItem, "AboutMenuItem");
            // 
            // NoProjectsPanel
            // 
            resources.ApplyResources(this.NoProjectsPanel, "NoProjectsPanel");
            this.NoProjectsPanel.FormNavigation = null;
            this.NoProjectsPanel.Name = "NoProjectsPanel";
            // 
            // FormNavigation
            // 
            this.FormNavigation.Form = this;
            // 
            // ChooseProjectPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.NoProjectsPanel);
            this.Name = "ChooseProjectPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.ListView, 0);
            this.Controls.SetChildIndex(this.NoProjectsPanel, 0);
            this.ResumeLayout(false);

        }

        #endregion

        public ChooseProjectPage()
        {
            InitializeComponent();

            // The page starts disabled; OnLoad's finally block enables it again on every path,
            // including early exits.
            Enabled = false;
            Visible = false;

            //do not show left soft key
            HideLeftMenuItem();

            this.ListView.ItemActivated += ListViewItemActivated;
            // Each entry shows the project's Name, with its StorageLocation as a second line.
            this.ListView.DisplayMember = "Name";
            this.ListView.SecondaryDisplayMembers.Add("StorageLocation");

            //For Can not open project found
            NoProjectsPanel.FormNavigation = FormNavigation;
            NoProjectsPanel.TabStop = false;
            // This panel replaces the list when discovery finds no projects; its link label starts
            // the same download path as the menu item.
            NoProjectsPanel.AddLabel(Properties.Resources.NoProjectsFoundOnThisDeviceBlahBlahBlah);
            m_downloadProjectsLinkLabel = new EsriLinkLabel(Properties.Resources.DownloadProject);
            m_downloadProjectsLinkLabel.TabStop = true;
            m_downloadProjectsLinkLabel.LinkActivated += DownloadProjectsLinkLabelClick;
            NoProjectsPanel.AddControl(m_downloadProjectsLinkLabel);

            // Closes the open project; offered while this page is shown over a project.
            m_closeProjectMenuItem = new MenuItem();
            m_closeProjectMenuItem.Text = Properties.Resources.CloseProject;
            // Stays disabled until ActivateModule finds an open project.
            m_closeProjectMenuItem.Enabled = false;
            m_closeProjectMenuItem.Click += new System.EventHandler(this.CloseProjectMenuItemClick);
            // Inserted at index 1, so the menu reads Download, Close Project, About, Exit after
            // the three items added by InitializeComponent.
            this.RightSoftKey.MenuItems.Add(1, m_closeProjectMenuItem);
        }


        void DownloadProjectsLinkLabelClick(object sender, EventArgs e)
        {
            DownloadProjectMenuItemClick(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Built once and cached, so every download request goes forward to the same page instance;
        /// WorkFlowDisposable is cleared on it as it is created.
        /// </summary>
        private EnterServerPage EnterServerPage
        {
            get
            {
                if (m_enterServerPage == null)
                {
                    m_enterServerPage = new EnterServerPage();
                    m_enterServerPage.WorkFlowDisposable = false;
                }
                return m_enterServerPage;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // Must run before the single-project check below, which reads m_projects.Count.
                SetupFormToShow();

                //Handles StartupProject
                if (ApplicationManager.StartupProject != null)
                {
                    ProjectFileInfo startUpProject = ApplicationManager.StartupProject;

                    DirectoryInfo startUpProjectDirectory = new DirectoryInfo(ApplicationManager.StartupProject.DirectoryName);

                    // The project counts as in place only if its folder's parent matches an ArcGIS
                    // directory by exact full-path string, e.g. a file in X\Proj is in place only
                    // when X is in ArcGisDirectories.
                    bool isStartupProjextInGcsDirectory = false;
                    foreach (DirectoryInfo dir in ProjectManager.ArcGisDirectories)
                        if (dir.FullName == startUpProjectDirectory.Parent.FullName)
                            isStartupProjextInGcsDirectory = true;

                    //Startup project is not in gcs directory
                    if (!isStartupProjextInGcsDirectory)
                    {
                        // The user picks the storage root to move the project into; cancelling the
                        // dialog exits the application.
                        StorageLocationInfo storageLocation = null;
                        using (ListViewDialog lvd = new ListViewDialog(this))
                        {
                            lvd.DataSource = ProjectManager.RootDirectories;
                            lvd.DisplayMember = "DisplayName";
                            lvd.ValueMember = "FullName";
                            lvd.Title = Properties.Resources.SelectStorageLocation;
                            if (lvd.ActivateModuleDialog() == DialogResult.OK)
                                storageLocation = lvd.SelectedItem as StorageLocationInfo;
                            else
                            {
                                ApplicationManager.ExitApplication();
                                return;
                            }
                        }

                        //check gcs data directory - if doesnt exist create it
                        string gcsDirectory = ProjectManager.GetArcGisDirectoryName(storageLocation.FullName);

                        // Target folder is named after the project and sits inside the ArcGIS
                        // directory of the chosen storage location; it is created if missing.
                        DirectoryInfo ProjectDirectory = new DirectoryInfo(
                            Path.Combine(gcsDirectory, ApplicationManager.StartupProject.Name));
                        if (!ProjectDirectory.Exists)
                        {
                            try
                            {
                                ProjectDirectory.Create();
                            }
                            catch (IOException)
                            {
                                MessageBox.Show(Properties.Resources.ErrorCreatingProjectDir,
                                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                ApplicationManager.ExitApplication();
                                return;
                            }
                        }

                        //check if project already exists 
                        string containingFileNewFileName = Path.Combine(ProjectDirectory.FullName, 
                            ApplicationManager.StartupProject.ProjectFile.Name);
                        // A file of the same name already in the target folder is replaced only
                        // after the user confirms; Cancel exits the application.
                        if (File.Exists(containingFileNewFileName))
                        {
                            //override message - if no just exit
                            DialogResult dr = MessageBox.Show(Properties.Resources.ProjectWillBeOverwritten, Properties.Resources.Warning,
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

                            if (dr == DialogResult.Cancel)
                            {
                                ApplicationManager.ExitApplication();
                                return;
                            }

                            //delete containgFile
                            try
                            {
                                // The old file is removed first because FileInfo.MoveTo throws
                                // when the destination already exists.
                                File.Delete(containingFileNewFileName);
                            }
                            catch (IOException)
                            {
                                MessageBox.Show(Properties.Resources.ErrorReplacingFile,
                                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                ApplicationManager.ExitApplication();
                                return;
                            }
                            catch (UnauthorizedAccessException)
                            {
                                MessageBox.Show(Properties.Resources.ErrorReplacingFile,
                                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                ApplicationManager.ExitApplication();
                                return;
                            }
                        }


                        //Move file to project dir
                        try
                        {
                            // Only the project file itself is moved, not other files in its old
                            // folder; each failure type shows the same message and exits.
                            ApplicationManager.StartupProject.ProjectFile.MoveTo(containingFileNewFileName);
                        }
                        catch (IOException)
                        {
                            MessageBox.Show(Properties.Resources.ErrorMovingFile,
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            ApplicationManager.ExitApplication();
                            return;
                        }
                        catch (System.Security.SecurityException)
                        {
                            MessageBox.Show(Properties.Resources.ErrorMovingFile,
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            ApplicationManager.ExitApplication();
                            return;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            MessageBox.Show(Properties.Resources.ErrorMovingFile,
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            ApplicationManager.ExitApplication();
                            return;
                        }
                        catch (NotSupportedException)
                        {
                            MessageBox.Show(Properties.Resources.ErrorMovingFile,
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            ApplicationManager.ExitApplication();
                            return;
                        }
                        // Rebuilt so the opened project carries its new path and the chosen
                        // storage location.
                        startUpProject = new ProjectFileInfo(new FileInfo(containingFileNewFileName), storageLocation);
                    }

                    //Register and open project
                    m_startupProject = startUpProject;

                    // On success the page hides itself behind the project's first page; on failure
                    // the splash closes and the project list stays.
                    if (OpenProject(m_startupProject))
                        HideDuringLoad();
                    else
                        SplashPage.CloseSplash(this);
                }
                else if (m_projects.Count == 1) //Single project
                {
                    // With exactly one project found and no startup project, it opens without
                    // asking.
                    m_startupProject = m_projects[0];

                    if (OpenProject(m_startupProject))
                        HideDuringLoad();
                    else
                        SplashPage.CloseSplash(this);
                }
                else
                    SplashPage.CloseSplash(this);
            }
            finally
            {
                // Runs even after ExitApplication paths return early, so base load handling always
                // happens.
                this.Enabled = true;
                base.OnLoad(e);
            }
        }

        private void HideDuringLoad()
        {
            // BeginInvoke posts the Hide to the message queue, so it runs after the current load
            // handling returns rather than during it.
            this.BeginInvoke(new ThreadStart(() => this.Hide()));
        }

        /// <summary>
        /// Refreshes the page whenever it becomes active: the left key shows only when there is a
        /// page to go back to, and Close Project is enabled only while a project is open.
        /// </summary>
        public override void ActivateModule()
        {
            if (PreviousModule == null)
                HideLeftMenuItem();
            else
                ShowLeftMenuItem();

            m_closeProjectMenuItem.Enabled = ProjectManager.Project != null;
            SetupFormToShow();
            base.ActivateModule();
        }

        private void SetupFormToShow()
        {
            // Both are removed so that exactly one of them is added back below.
            Controls.Remove(ListView);
            Controls.Remove(NoProjectsPanel);

            m_projects = ProjectManager.DiscoverProjects();
            ListView.DataSource = m_projects;

            // Items reflects the new data source, so zero discovered projects selects the
            // empty-panel branch.
            if (ListView.Items.Count > 0)
            {
                // Add the ListView
                Controls.Add(ListView);
                Controls.SetChildIndex(ListView, 0);

                //The first item participates in the tab order
                ListView.Dock = DockStyle.Fill;
                ListView.TabIndex = 0;
                ListView.Focus();
                // The first project is focused and selected, so a single key press opens it.
                ListView.SelectFirstItem();
                ListView.Visible = true;
            }
            else
            {
                //else add the noProjectsPanel 
                Controls.Add(NoProjectsPanel);
                Controls.SetChildIndex(NoProjectsPanel, 0);

                NoProjectsPanel.Dock = DockStyle.Fill;
                NoProjectsPanel.Visible = true;

                //The first item participates in the tab order
                NoProjectsPanel.TabIndex = 0;
                m_downloadProjectsLinkLabel.TabIndex = 0;

                NoProjectsPanel.Focus();
                // Focus lands on the download link, the only action the empty panel offers.
                m_downloadProjectsLinkLabel.Focus();
            }
        }

        private void ListViewItemActivated(object sender, EventArgs e)
        {
            // The wait cursor is reset by OpenProject only when opening fails; on success the
            // project's pages take over.
            Cursor.Current = Cursors.WaitCursor;
            HideLeftMenuItem();

            OpenProject(SelectedProject);
        }

        #region ProjectOperations
        
        /// <summary>
        /// Returns false after showing the message of a ProjectOpenException or
        /// ProjectInitializationException; other exceptions propagate. Returns true once the
        /// project's first page has been started.
        /// </summary>
        internal bool OpenProject(ProjectFileInfo pfi)
        {
            //Open and Initialize Project
            try
            {
                ProjectManager.Open(pfi);

            }
            catch (ProjectOpenException ex)
            {
                Cursor.Current = Cursors.Default;

                MessageBox.Show(ex.Message,
                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }
            catch (ProjectInitializationException ex)
            {
                Cursor.Current = Cursors.Default;

                MessageBox.Show(ex.Message,
                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            ShowProjectFirstPage();
            return true;
        }

        private void ShowProjectFirstPage()
        {
            //Show data page if we have something to synchronize
            if (ProjectManager.Project.CreatedMobileServiceCache
                && ProjectManager.Project.SynchronizePage != null)
            {
                DialogResult dr = MessageBox.Show(Properties.Resources.WouldYouLikeToGetData, Properties.Resources.WouldYouLikeToGetDataCaption, 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes)
                {
                    GetDataLayersPage g = new GetDataLayersPage();
                    // Back from the data page leads to the home page; the home and synchronize
                    // pages are passed to Flow.Start along with it.
                    g.PreviousModule = ProjectManager.Project.HomePage; //Set back page to home page
                    // The first page starts disabled; ProjectFirstPageLoad enables it or closes
                    // the splash over it once it loads.
                    g.Enabled = false;
                    g.Load += ProjectFirstPageLoad;

                    Flow.Start(g, new IModule[] { ProjectManager.Project.HomePage, ProjectManager.Project.SynchronizePage });
                    return;
                }
            }

            PageBase homePage = ProjectManager.Project.HomePage;
            homePage.Enabled = false;
            homePage.Load += ProjectFirstPageLoad;
            // An empty module array is passed when the home page is the start.
            Flow.Start(homePage, new IModule[0]);
        }

        /// <summary>
        /// Static handler shared by both first-page paths; it detaches itself so a later Load of
        /// the same page is ignored, then either closes the splash over the page or makes it
        /// visible and enabled.
        /// </summary>
        private static void ProjectFirstPageLoad(object sender, EventArgs e)
        {
            PageBase pb = sender as PageBase;
            pb.Load -= ProjectFirstPageLoad; //This is only processed once
            if (SplashPage.SplashShown)
                SplashPage.CloseSplash(pb);
            else
            {
                pb.Visible = true;
                pb.Enabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Null when nothing is selected; otherwise the selected item cast to ProjectFileInfo.
        /// </summary>
        private ProjectFileInfo SelectedProject
        {
            get
            {
                if (ListView.SelectedItem == null)
                    return null;
                return (ProjectFileInfo)ListView.SelectedItem;
            }
        }

        private List<ProjectFileInfo> Projects
        {
            get
            {
                return m_projects;
            }
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            base.LeftSoftKeyClick(sender, e);
        }

        private void ExitApplicationMenuItemClick(object sender, EventArgs e)
        {
            ApplicationManager.ExitApplication();
        }

        private void DownloadProjectMenuItemClick(object sender, EventArgs e)
        {
            // Goes forward to the cached server page, shared by the menu item and the empty-panel
            // link.
            Flow.GoForward(EnterServerPage);
        }

        #region IModule Members

        public override Bitmap SmallIcon
        {
            get
            {
                // Both icons come from the "ProjectFile" resource, differing only in size.
                return ApplicationManager.GetResourceIcon("ProjectFile", IconSize.Small);
            }
        }

        public override Bitmap LargeIcon
        {
            get
            {
                return ApplicationManager.GetResourceIcon("ProjectFile", IconSize.Large);
            }
        }

        #endregion

        private void AboutMenuItem_Click(object sender, EventArgs e)
        {
            // A new about page is built on each click.
            AboutPage aboutPage = new AboutPage();
            Flow.GoForward(aboutPage);
        }

        private void CloseProjectMenuItemClick(object sender, EventArgs e)
        {
            // The flow is reset to this page and the back link cleared before the project closes,
            // so the next ActivateModule hides the left key and disables Close Project.
            Flow.ResetRoot(this);
            this.PreviousModule = null;
            ProjectManager.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            m_downloadProjectsLinkLabel.Click -= DownloadProjectsLinkLabelClick;
            // The link label is created outside the components container, so it is disposed here
            // before base closing runs.
            m_downloadProjectsLinkLabel.Dispose();

            base.OnClosing(e);
        }

    }
}
