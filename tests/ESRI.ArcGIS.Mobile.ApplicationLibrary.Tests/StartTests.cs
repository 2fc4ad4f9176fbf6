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
    public class StartTests
    {
        [Fact]
        public void TheOnlyProjectOpensByItself_AndExitSavesAndClosesIt()
        {
            string amp = AppHost.PrepareProjects("Town");
            using (AppHost app = new AppHost())
            {
                app.WaitFor(() => ProjectManager.Project != null && ProjectManager.Project.IsInitialized && ProjectManager.Project.TasksPage.Visible);
                Assert.Equal(4, app.Run(() => ProjectManager.Project.Tasks.Count));
                Assert.Equal("Hydrants", app.Run(() => ProjectManager.Project.MapPage.Map.MapLayers[0].Name));
            }
            Assert.Null(ProjectManager.Project);
            // The project file is written back whole, with the map's extent and each task's settings.
            XmlDocument saved = new XmlDocument();
            saved.Load(amp);
            Assert.NotNull(saved.SelectSingleNode("/Project/SavedExtent/Envelope/MinX"));
            Assert.Equal(4, saved.SelectNodes("/Project/Tasks/Task").Count);
            Assert.NotNull(saved.SelectSingleNode("/Project/DataSources/MobileService/FeatureLayers/FeatureLayer[@name='Hydrants']/GpsAveraging[@minimumPositions='2']"));
        }

        [Fact]
        public void WithoutProjects_AProjectIsDownloadedFromTheServersCatalog()
        {
            AppHost.PrepareProjects(null);
            using (CatalogServer server = new CatalogServer())
            using (AppHost app = new AppHost())
            {
                app.WaitFor(() => ApplicationManager.ChooseProjectPage.Visible);
                Assert.Contains("Download project", app.Run(() => AppHost.Texts(ApplicationManager.ChooseProjectPage)));

                app.Run(() => AppHost.Call(ApplicationManager.ChooseProjectPage, "DownloadProjectMenuItemClick", null, EventArgs.Empty));
                EnterServerPage page = (EnterServerPage)app.Top;
                FileInfo file = app.Run(() =>
                {
                    page.Host = server.Host;
                    Assert.True(page.ReadCatalog());
                    return page.DownloadProject((ProjectSummary)page.ProjectListView.Items[0]);
                });

                Assert.Equal(Path.Combine(AppHost.Projects, "World", "World.amp"), file.FullName);
                XmlDocument project = new XmlDocument();
                project.Load(file.FullName);
                Assert.Equal(server.Host, project.DocumentElement.GetAttribute("host"));
                // Back on the project list, the downloaded project is offered.
                app.Run(() => Flow.GoBack());
                Assert.Equal("World", app.Run(() => AppHost.Field<System.Collections.Generic.List<ProjectFileInfo>>(ApplicationManager.ChooseProjectPage, "m_projects")[0].Name));
            }
        }

        /// <summary>The catalog web root (web/mobile, at /Mobile) over HTTP: requests are handed to it through the ASP.NET pipeline.</summary>
        private sealed class CatalogServer : IDisposable
        {
            private readonly TestSupport.AspNetHost m_web = new TestSupport.AspNetHost(Path.Combine(AppHost.Bin, "../../../../../web/mobile"), "/Mobile");
            private readonly HttpListener m_listener = new HttpListener();
            public string Host { get; private set; }

            public CatalogServer()
            {
                Host = "127.0.0.1:" + new Random().Next(20000, 40000);
                m_listener.Prefixes.Add("http://" + Host + "/");
                m_listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = m_listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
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
                m_listener.Close();
                m_web.Dispose();
            }
        }
    }
}
