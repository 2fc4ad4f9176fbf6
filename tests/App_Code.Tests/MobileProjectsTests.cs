/*
 * Builds mobile projects inside a hosted copy of the web manager and checks the files that result.
 * MobileSite copies the services config and the mobile project catalog into a scratch folder and
 * starts the manager with its site root pointed there. Each fact passes the name of one of the
 * static methods to MobileSite.Run, which runs it during a manager request. Those methods build a
 * project with NewProject, then create, read, edit or delete it, and check the .amp file, the
 * MobileSites.xml rows and the MobileProjects.xml catalog. All facts share one fixture, so
 * projects made by one test are still present for the others.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using TestSupport;
using Xunit;

namespace App_Code.Tests
{
    /// <summary>The web manager with the web server's site on a scratch folder (the services config, and the mobile
    /// catalog's project list), where the mobile projects are written.</summary>
    public sealed class MobileSite : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format (32 hex digits, no hyphens) gives each fixture its own scratch
        /// folder under the temp path, so separate runs do not share project files.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "mobilesite-" + Guid.NewGuid().ToString("N"));
        public readonly AspNetHost Host;

        public MobileSite()
        {
            // The services and mobile folders are created first so that the two File.Copy calls
            // below have somewhere to go. Refused later moves the copied MobileProjects.xml away
            // and back, so that file must exist here.
            Directory.CreateDirectory(Path.Combine(Root, "services"));
            Directory.CreateDirectory(Path.Combine(Root, "mobile"));
            File.Copy(Path.Combine(ManagerHost.Web, "services", "services.config"), Path.Combine(Root, "services", "services.config"));
            File.Copy(Path.Combine(ManagerHost.Web, "mobile", "MobileProjects.xml"), Path.Combine(Root, "mobile", "MobileProjects.xml"));
            // The callback rewrites web.config under the given root, replacing the IISWebSiteRoot
            // value ".." with the scratch Root. If that exact text is not in the file, Replace
            // leaves it unchanged and the manager keeps "..".
            Host = new AspNetHost(Path.Combine(ManagerHost.Web, "manager"), "/manager", root =>
            {
                string config = Path.Combine(root, "web.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"IISWebSiteRoot\" value=\"..\"", "key=\"IISWebSiteRoot\" value=\"" + Root + "\""));
            });
        }

        /// <summary>Runs a static method of the tests in the manager, during a request of a user's session.</summary>
        public void Run(string method, params object[] args)
        {
            // The test class type and method name are passed to the host rather than the method
            // itself, so the body runs in the manager's request, where HttpContext.Current is set.
            Host.Run("/manager/Default.aspx", typeof(MobileProjectsTests), method, args);
        }

        public void Dispose()
        {
            Host.Dispose();
            // An IOException while deleting the scratch folder is swallowed, so a file still in
            // use does not fail the test run. The folder is then left in the temp path.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    /// <summary>The mobile projects' jobs through the project builder that the mobile pages call (the pages
    /// themselves are behind the licence check of their menu item).</summary>
    public class MobileProjectsTests : IClassFixture<MobileSite>
    {
        private readonly MobileSite site;

        /// <summary>
        /// Through IClassFixture, xUnit gives one MobileSite to all five facts of this class, so
        /// they share one host and one scratch folder.
        /// </summary>
        public MobileProjectsTests(MobileSite site) { this.site = site; }

        [Fact] public void CreateWritesTheProjectFileThatTheMobileApplicationReadsAndReadsItBack() { site.Run("Create"); }
        [Fact] public void ListShowsTheCreatedProjects() { site.Run("List"); }
        [Fact] public void EditRewritesTheProject() { site.Run("Edit"); }
        [Fact] public void DeleteRemovesTheProject() { site.Run("Delete"); }
        [Fact] public void AnExistingNameOrNoServiceIsRefused() { site.Run("Refused"); }

        // Inside the manager's application domain:

        private static HttpSessionStateContainer session;

        private static string MobileFolder
        {
            get { return Path.Combine(WindowsHost.DirectoryServices.DirectoryEntry.WebSiteRoot, "mobile"); }
        }

        /// <summary>A project as the wizard builds it: the World service's Cities layer with its fields (NAME
        /// viewed and edited, POP viewed; aliases), GPS settings, and the default tasks less one.</summary>
        private static ApplicationSettings NewProject(string name)
        {
            // The session container is built once and kept in a static field, so values stored in
            // Session by one call are still there for later calls in the same application domain.
            // The 20 is the timeout in minutes.
            if (session == null)
                session = new HttpSessionStateContainer("mobile", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                    20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            // The session is attached only when the current request has none, so an existing one
            // is never replaced.
            if (HttpContext.Current.Session == null)
                SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, session);
            ApplicationSettings project = new ApplicationSettings();
            project.Name = name;
            project.Description = "Cities of the world";
            project.Host = "localhost";
            MobileServiceSettings service = new MobileServiceSettings("World");
            service.Url = "http://localhost/services/World/MapServer/MobileServer";
            FeatureLayerSettings cities = new FeatureLayerSettings("Cities", true);
            cities.AttributeEditable = cities.Editable = true;
            // The fields get indexes 0 OBJECTID, 1 SHAPE, 2 NAME, 3 POP. Each alias equals the
            // field name except POP, which becomes "Population". Create checks that no alias entry
            // is written for OBJECTID.
            foreach (string field in new[] { "OBJECTID", "SHAPE", "NAME", "POP" })
                cities.Fields.Add(new FieldSettings(field) { Alias = field == "POP" ? "Population" : field, DataType = typeof(string) });
            // These indexes must match the order of the fields added above: 0 is OBJECTID and 1 is
            // SHAPE.
            cities.FidColumnIndex = 0;
            cities.GeometryColumnIndex = 1;
            cities.UseClientAliasValues = true;
            // Index 2 is NAME and 3 is POP, so both are viewed and only NAME is edited. Create
            // checks one edit field and two view fields.
            cities.ViewFields.AddRange(new[] { cities.Fields[2], cities.Fields[3] });
            cities.EditFields.Add(cities.Fields[2]);
            // "DGpsFix" is written to the .amp file as "DifferentialGpsFix" and read back as
            // "DGpsFix", as Create checks.
            cities.GpsSettings.FixType = "DGpsFix";
            cities.GpsSettings.MaximumPdop = 4;
            cities.GpsSettings.MinimumPositions = 10;
            service.FeaturelayerSettings.Add(cities);
            project.DataSourcesSettings.Add(service);
            // Removing the feature list tasks leaves the five tasks that Create counts, with the
            // collect task at index 1.
            project.TaskSettings.RemoveAll(task => task is FeatureListTaskSettings);
            project.TaskSettings[1].Name = "Collect cities";
            return project;
        }

        private static string ProjectFile(string name)
        {
            // For example, "Cities" gives mobile/Projects/Cities/Cities.amp under the mobile
            // folder.
            return Path.Combine(MobileFolder, "Projects", name, name + ".amp");
        }

        private static MobileSites Sites()
        {
            MobileSites sites = new MobileSites();
            sites.TableName = "MobileSites";
            // The table name has to be set before ReadXml so the rows in the manager's
            // App_Data/MobileSites.xml load into this table.
            sites.ReadXml(HttpContext.Current.Server.MapPath("~/App_Data/MobileSites.xml"));
            return sites;
        }

        public static void Create()
        {
            NewProject("Cities").InitializeProject(false);

            XmlDocument amp = new XmlDocument();
            amp.Load(ProjectFile("Cities"));
            Assert.Equal("Tasks", amp.DocumentElement.GetAttribute("homePage"));
            XmlElement service = (XmlElement)amp.SelectSingleNode("/Project/DataSources/MobileService");
            Assert.Equal("http://localhost/services/World/MapServer/MobileServer", service.GetAttribute("url"));
            Assert.Equal("soapWebService", service.GetAttribute("webClientProtocolType"));
            XmlElement layer = (XmlElement)service.SelectSingleNode("FeatureLayers/FeatureLayer[@name='Cities']");
            Assert.Equal("True", layer.GetAttribute("editable"));
            Assert.Equal("NAME", layer.SelectSingleNode("EditMode/Fields/Field/@name").Value);
            Assert.Equal(2, layer.SelectNodes("ViewMode/Fields/Field").Count);
            Assert.Equal("Population", layer.SelectSingleNode("FieldAliases/FieldAlias[@name='POP']/@alias").Value);
            Assert.Null(layer.SelectSingleNode("FieldAliases/FieldAlias[@name='OBJECTID']"));
            Assert.Equal("10", layer.SelectSingleNode("GpsAveraging/@minimumPositions").Value);
            // The fix type is stored under a different spelling from the setting, so this checks
            // the written form.
            Assert.Equal("DifferentialGpsFix", layer.SelectSingleNode("GpsQualityFilter/@fixStatus").Value);
            Assert.Equal("4", layer.SelectSingleNode("GpsQualityFilter/@maximumPdop").Value);
            XmlNodeList tasks = amp.SelectNodes("/Project/Tasks/Task");
            Assert.Equal(5, tasks.Count);
            Assert.Equal("ESRI.ArcGIS.Mobile.ApplicationLibrary.MapPage", ((XmlElement)tasks[0]).GetAttribute("type"));
            Assert.Equal("Collect cities", tasks[1].SelectSingleNode("CollectFeaturesModule/@name").Value);
            Assert.Equal("ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizePage", ((XmlElement)tasks[3]).GetAttribute("type"));
            Assert.Equal("ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.StatusMenuPage", ((XmlElement)tasks[4]).GetAttribute("type"));
            Assert.NotNull(tasks[4].SelectSingleNode("StatusMenuPage"));

            ApplicationSettings read = new ApplicationSettings();
            using (XmlReader reader = XmlReader.Create(ProjectFile("Cities")))
            {
                reader.MoveToContent();
                read.ReadXml(reader);
            }
            Assert.Equal("Cities", read.Name);
            MobileServiceSettings readService = (MobileServiceSettings)Assert.Single(read.DataSourcesSettings);
            Assert.Equal("World", readService.Name);
            FeatureLayerSettings readLayer = Assert.Single(readService.FeaturelayerSettings);
            Assert.Equal(new[] { "NAME", "POP" }, readLayer.ViewFields.ConvertAll(field => field.Name));
            Assert.Equal("Population", readLayer.Fields.Find(field => field.Name == "POP").Alias);
            Assert.Equal("DGpsFix", readLayer.GpsSettings.FixType);
            Assert.Equal(5, read.TaskSettings.Count);
            Assert.Equal("Collect cities", read.TaskSettings[1].Name);
            Assert.IsType<StatusTaskSettings>(read.TaskSettings[4]);

            // A binary service keeps its protocol, and project-wide GPS settings are passed over.
            read = new ApplicationSettings();
            using (XmlReader reader = XmlReader.Create(new StringReader("<Project name=\"Binary\"><GpsSettings /><DataSources>" +
                "<MobileService name=\"World\" url=\"u\" webClientProtocolType=\"binaryWebService\" /></DataSources></Project>")))
            {
                reader.MoveToContent();
                // ReadXml runs on a task that must finish within 10 seconds. A read that stalls on
                // the project-wide GpsSettings element then fails the test instead of hanging it.
                Assert.True(System.Threading.Tasks.Task.Run(() => read.ReadXml(reader)).Wait(10000));
            }
            Assert.Equal(ESRI.ArcGIS.ADF.ArcGISServer.esriServiceCatalogMessageFormat.esriSCMFBin,
                ((MobileServiceSettings)Assert.Single(read.DataSourcesSettings)).WebClientProtocolType);
        }

        public static void List()
        {
            NewProject("ListedA").InitializeProject(false);
            NewProject("ListedB").InitializeProject(false);
            // Only the two projects made here are selected, because other tests in the shared
            // fixture may have added rows of their own.
            DataRow[] rows = Sites().Select("Name IN ('ListedA', 'ListedB')");
            Assert.Equal(2, rows.Length);
            Assert.Equal("Cities of the world", rows[0]["Description"]);
            Assert.EndsWith("/mobile/Projects/ListedA/ListedA.amp", (string)rows[0]["Path"]);
            XmlDocument list = new XmlDocument();
            list.Load(Path.Combine(MobileFolder, "MobileProjects.xml"));
            // Exactly one catalog entry is expected, so creating a project must not add it twice.
            Assert.Equal(1, list.SelectNodes("/MobileProjects/Projects/MobileProject[@name='ListedB']").Count);
        }

        public static void Edit()
        {
            NewProject("Edited").InitializeProject(false);
            // The list page's edit: the project read back from its folder, as the edited and the original settings.
            string projectFolder = Path.GetDirectoryName(ProjectFile("Edited"));
            string error;
            // The project is read twice, once with false and once with true. Afterwards the shared
            // session holds both ApplicationSettings and ApplicationSettingsOrig, which are read
            // below. Only the second call's error is checked.
            new ApplicationSettings().ReadProjectFromBinary(projectFolder, "Edited", false, out error);
            new ApplicationSettings().ReadProjectFromBinary(projectFolder, "Edited", true, out error);
            Assert.Equal("", error);
            ApplicationSettings edited = (ApplicationSettings)HttpContext.Current.Session["ApplicationSettings"];
            ApplicationSettings original = (ApplicationSettings)HttpContext.Current.Session["ApplicationSettingsOrig"];
            // Each step: the description, the layer's GPS settings and a task's name; then finish.
            edited.Description = "Edited cities";
            ((MobileServiceSettings)edited.DataSourcesSettings[0]).FeaturelayerSettings[0].GpsSettings.AllowUserOverrides = true;
            edited.TaskSettings[0].Name = "Map";
            // The .amp check for version "2" means the version read back here was 1.
            edited.ProjectVersion += 1;
            // The original is initialized with true before the edited copy is initialized with
            // false, following the steps of the list page's edit.
            original.InitializeProject(true);
            edited.InitializeProject(false);

            XmlDocument amp = new XmlDocument();
            amp.Load(ProjectFile("Edited"));
            Assert.Equal("2", amp.DocumentElement.GetAttribute("version"));
            Assert.Equal("Edited cities", amp.DocumentElement.GetAttribute("description"));
            Assert.Equal("True", amp.SelectSingleNode("//GpsQualityFilter/@allowOverride").Value);
            Assert.Equal("Map", amp.SelectSingleNode("//MapPage/@name").Value);
            DataRow row = Assert.Single(Sites().Select("Name = 'Edited'"));
            Assert.Equal("Edited cities", row["Description"]);
        }

        public static void Delete()
        {
            ApplicationSettings project = NewProject("Deleted");
            project.InitializeProject(false);
            // DeleteProject returns an empty string when it succeeds, and its folder, row and
            // catalog entry must all be gone afterwards.
            Assert.Equal("", project.DeleteProject());
            Assert.False(Directory.Exists(Path.GetDirectoryName(ProjectFile("Deleted"))));
            Assert.Empty(Sites().Select("Name = 'Deleted'"));
            XmlDocument list = new XmlDocument();
            list.Load(Path.Combine(MobileFolder, "MobileProjects.xml"));
            Assert.Null(list.SelectSingleNode("//MobileProject[@name='Deleted']"));

            // Deleting the last project empties the list.
            foreach (DataRow row in Sites().Select())
                Assert.Equal("", new ApplicationSettings { Name = (string)row["Name"], Host = "localhost" }.DeleteProject());
            Assert.Empty(Sites().Select());
        }

        public static void Refused()
        {
            NewProject("Twice").InitializeProject(false);
            // Creating a second project with the same name throws a plain Exception whose message
            // is the resource text.
            Exception exists = Assert.Throws<Exception>(() => NewProject("Twice").InitializeProject(false));
            Assert.Equal(Resources.MobileModuleResources.ProjectDirAlreadyExists, exists.Message);

            ApplicationSettings noService = NewProject("NoService");
            noService.DataSourcesSettings.Clear();
            // The resource text is carried in ParamName, not Message. The check below confirms
            // that no project folder is left behind.
            ArgumentNullException refused = Assert.Throws<ArgumentNullException>(() => noService.InitializeProject(false));
            Assert.Equal(Resources.MobileModuleResources.InitMobileProjectNoDataSource, refused.ParamName);
            Assert.False(Directory.Exists(Path.GetDirectoryName(ProjectFile("NoService"))));

            string catalog = Path.Combine(MobileFolder, "MobileProjects.xml");
            // The catalog is moved away to force the missing-file error. The finally block moves
            // it back so later tests on the shared fixture still find it.
            File.Move(catalog, catalog + ".moved");
            try
            {
                Exception missing = Assert.Throws<Exception>(() => NewProject("NoCatalog").InitializeProject(false));
                Assert.Equal(Resources.MobileModuleResources.ProjectMissingXml, missing.Message);
                Assert.Empty(Sites().Select("Name = 'NoCatalog'"));
            }
            finally
            {
                File.Move(catalog + ".moved", catalog);
            }
        }
    }
}
