/*
 * Start-up tests, each of which prepares the device's project folder and then starts its own
 * AppHost instead of using the shared Town fixture. One test lets the only project open by itself,
 * drives its task list, About page, closing and exit, and then checks the .amp file written back.
 * Another passes a project file on the command line and checks that it is moved into the project
 * folder. A third downloads a project from a catalog served over HTTP by CatalogServer, which
 * forwards every request to the web/mobile application through AspNetHost. The folder has to be
 * prepared before AppHost is constructed, because the application reads it at start-up.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.MobileProject;
using Xunit;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Tests
{
    /// <summary>
    /// Not in the "Town" collection: each test starts the application and exits it again.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheOnlyProjectOpensByItself_About_CloseSavesIt_AndExit()
        {
            // Keeps the .amp path so the saved file can be read after the application exits.
            string amp = AppHost.PrepareProjects("Town");
            using (AppHost app = new AppHost())
            {
                // WaitFor checks the condition on the UI thread until it holds, or fails the test
                // after 30 seconds.
                app.WaitFor(() => ProjectManager.Project != null && ProjectManager.Project.IsInitialized && ProjectManager.Project.TasksPage.Visible);
                // The four tasks of TownProject.
                Assert.Equal(4, app.Run(() => ProjectManager.Project.Tasks.Count));
                // Hydrants is the first layer, in the order of the FeatureLayers element.
                Assert.Equal("Hydrants", app.Run(() => ProjectManager.Project.MapPage.Map.MapLayers[0].Name));

                // A tap on the task list as the start draws it (the list without the focus, the first task selected but
                // not expanded) opens the task of the tapped row: the third, the work list.
                TasksPage tasks = app.Run(() => ProjectManager.Project.TasksPage);
                app.Run(() =>
                {
                    EsriListView list = AppHost.Field<EsriListView>(tasks, "ListView");
                    // The row height the test takes: the font height plus twice the list's
                    // vertical spacing. For example, a font height of 13 and a spacing of 4 give a
                    // row of 21 pixels.
                    int row = list.Font.Height + 2 * list.UsableVerticleSpace;
                    // The click point packs y into the high 16 bits and x = 50 into the low ones.
                    // Here y = 2*row + row/2 is the middle of the third row; with a row of 21 that
                    // is 42 + 10 = 52.
                    IntPtr point = (IntPtr)((2 * row + row / 2) << 16 | 50);
                    // WndProc is not public, so Call finds it by reflection. Two messages go in
                    // turn to the same point to make the tap.
                    AppHost.Call(list, "WndProc", System.Windows.Forms.Message.Create(list.Handle, 0x201, (IntPtr)1, point));
                    AppHost.Call(list, "WndProc", System.Windows.Forms.Message.Create(list.Handle, 0x202, IntPtr.Zero, point));
                });
                // Top is the last visible open form, here the page that the tap opened.
                Assert.IsType<Editor.FeatureListPage>(app.Top);
                app.Run(() => Flow.GoBack());

                // About, from the task list's menu: the product and its version.
                app.Run(() => AppHost.Call(tasks, "AboutMenuItem_Click", null, EventArgs.Empty));
                // Texts puts each visible control's text in brackets, so this matches one whole
                // label.
                Assert.Contains("[Mobile field application 9.3.0.0]", app.Run(() => AppHost.Texts(app.Top)));
                // The About page's left soft key leads back to the very same task list instance.
                app.Run(() => AppHost.Call(app.Top, "LeftSoftKeyClick", null, EventArgs.Empty));
                Assert.Same(tasks, app.Top);

                // Close the project, from the project list (menu Open project).
                app.Run(() =>
                {
                    // Both handlers run in one UI-thread call, one right after the other.
                    AppHost.Call(tasks, "OpenProjectMenuItemClick", null, EventArgs.Empty);
                    AppHost.Call(ApplicationManager.ChooseProjectPage, "CloseProjectMenuItemClick", null, EventArgs.Empty);
                });
                Assert.Null(app.Run(() => ProjectManager.Project));

                // Exit, from the project list's menu.
                app.Run(() => AppHost.Call(ApplicationManager.ChooseProjectPage, "ExitApplicationMenuItemClick", null, EventArgs.Empty));
            }
            // The project file is written back whole, with the map's extent and each task's settings.
            XmlDocument saved = new XmlDocument();
            // Read after the using block, once Dispose has joined the application thread, so the
            // file has been written back by then.
            saved.Load(amp);
            Assert.NotNull(saved.SelectSingleNode("/Project/SavedExtent/Envelope/MinX"));
            Assert.Equal(4, saved.SelectNodes("/Project/Tasks/Task").Count);
            // The GpsAveraging setting of Hydrants survives the save.
            Assert.NotNull(saved.SelectSingleNode("/Project/DataSources/MobileService/FeatureLayers/FeatureLayer[@name='Hydrants']/GpsAveraging[@minimumPositions='2']"));
        }

        [Fact]
        public void AProjectFileGivenAtTheStart_IsMovedToTheChosenStorage_AndOpens()
        {
            string amp = AppHost.PrepareProjects("Town");
            string given = Path.Combine(Path.GetTempPath(), "Town.amp");
            // File.Move throws if the destination already exists, so any copy left from an earlier
            // run is removed first.
            File.Delete(given);
            File.Move(amp, given);
            // The file's path is the application's command line.
            using (AppHost app = new AppHost(given))
            {
                app.WaitFor(() => app.Top is ListViewDialog);
                // Activating the dialog's selected item makes the choice, and the project then
                // opens.
                app.Run(() => AppHost.Call(app.Top, "ListViewItemActivated", null, EventArgs.Empty));
                app.WaitFor(() => ProjectManager.Project != null && ProjectManager.Project.IsInitialized && ProjectManager.Project.TasksPage.Visible);
                // The project opens from the path in the project folder that PrepareProjects
                // returned, not from the temporary folder.
                Assert.Equal(amp, app.Run(() => ProjectManager.Project.ProjectFileInfo.ProjectFile.FullName));
            }
            // The file was moved, not copied.
            Assert.False(File.Exists(given));
        }

        [Fact]
        public void WithoutProjects_AProjectIsDownloadedFromTheServersCatalog()
        {
            // null leaves the project folder empty, so the project list offers a download.
            AppHost.PrepareProjects(null);
            // The server starts before the application; the two are disposed in reverse order.
            using (CatalogServer server = new CatalogServer())
            using (AppHost app = new AppHost())
            {
                app.WaitFor(() => ApplicationManager.ChooseProjectPage.Visible);
                Assert.Contains("Download project", app.Run(() => AppHost.Texts(ApplicationManager.ChooseProjectPage)));

                app.Run(() => AppHost.Call(ApplicationManager.ChooseProjectPage, "DownloadProjectMenuItemClick", null, EventArgs.Empty));
                EnterServerPage page = (EnterServerPage)app.Top;
                FileInfo file = app.Run(() =>
                {
                    // Points the page at the local catalog server's host:port.
                    page.Host = server.Host;
                    Assert.True(page.ReadCatalog());
                    // Downloads the first project in the catalog.
                    return page.DownloadProject((ProjectSummary)page.ProjectListView.Items[0]);
                });

                // The download goes to a folder named after the project under the device's
                // projects folder.
                Assert.Equal(Path.Combine(AppHost.Projects, "World", "World.amp"), file.FullName);
                XmlDocument project = new XmlDocument();
                project.Load(file.FullName);
                // The saved project records the host it came from.
                Assert.Equal(server.Host, project.DocumentElement.GetAttribute("host"));
                // Back on the project list, the downloaded project is offered.
                app.Run(() => Flow.GoBack());
                // m_projects is private, so Field reads it by reflection.
                Assert.Equal("World", app.Run(() => AppHost.Field<System.Collections.Generic.List<ProjectFileInfo>>(ApplicationManager.ChooseProjectPage, "m_projects")[0].Name));
            }
        }

        /// <summary>The catalog web root (web/mobile, at /Mobile) over HTTP: requests are handed to it through the ASP.NET pipeline.</summary>
        private sealed class CatalogServer : IDisposable
        {
            /// <summary>
            /// The catalog's web application, found five folders above the test binaries and served
            /// at /Mobile.
            /// </summary>
            private readonly TestSupport.AspNetHost m_web = new TestSupport.AspNetHost(Path.Combine(AppHost.Bin, "../../../../../web/mobile"), "/Mobile");
            private readonly HttpListener m_listener = new HttpListener();
            public string Host { get; private set; }

            public CatalogServer()
            {
                // A random port from 20000 to 39999; Random.Next excludes its upper bound.
                Host = "127.0.0.1:" + new Random().Next(20000, 40000);
                m_listener.Prefixes.Add("http://" + Host + "/");
                m_listener.Start();
                // A background thread does not keep the test process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, and that ends the
                    // thread.
                    try { context = m_listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // Only the method, the raw URL, the body and the Content-Type and SOAPAction
                    // headers are passed on.
                    TestSupport.WebResponse response = m_web.Send(context.Request.HttpMethod, context.Request.RawUrl, body,
                        new[] { "Content-Type: " + context.Request.ContentType, "SOAPAction: " + context.Request.Headers["SOAPAction"] });
                    context.Response.StatusCode = response.Status;
                    context.Response.ContentType = response.Headers["Content-Type"];
                    context.Response.OutputStream.Write(response.BodyBytes, 0, response.BodyBytes.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                // The listener closes first, which ends the Serve loop, and then the web host is
                // disposed.
                m_listener.Close();
                m_web.Dispose();
            }
        }
    }
}
