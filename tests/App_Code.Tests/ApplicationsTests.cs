using System;
using System.IO;
using System.IO.Compression;
using WebUtility = System.Net.WebUtility;
using System.Text.RegularExpressions;
using TestSupport;
using Xunit;

// Each manager host names its GIS server store and web applications folder through the process's environment: the
// test classes run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App_Code.Tests
{
    /// <summary>The Applications module's jobs through its pages (web root web/manager), with the web server stand-in's
    /// writable site root (web applications, the KML folder) in a folder of its own.</summary>
    public class ApplicationsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, and
        /// applications, KMZ files and uploads from one test are not seen by another.
        /// </summary>
        private readonly string applications = Path.Combine(Path.GetTempPath(), "webapps-" + Guid.NewGuid().ToString("N"));
        private readonly ManagerHost manager;

        public ApplicationsTests()
        {
            Directory.CreateDirectory(Path.Combine(applications, "kml"));
            Environment.SetEnvironmentVariable("IIS_APPLICATIONS_ROOT", applications);
            manager = new ManagerHost();
            // A web start's applications list, if the web root has one, is not this test's.
            File.Delete(Path.Combine(manager.Host.PhysicalPath, "App_Data/Sites.xml"));
            // The requests below send manager.Cookie, the session that this logon opens.
            manager.LogIn("gisadmin", "gisadmin.1");
        }

        public void Dispose()
        {
            // The host is disposed first, so the hosted application is stopped before its output
            // folder is deleted recursively.
            manager.Dispose();
            Directory.Delete(applications, true);
        }

        /// <summary>
        /// This is the virtual path prefix of the module's pages under the manager web root; the
        /// paths below are built on it.
        /// </summary>
        private const string Applications = "/manager/Modules/Applications/";

        /// <summary>Sends a callback of a page's callback button, with the form fields a browser's callback posts.</summary>
        private string Callback(string path, string page, string button, string argument)
        {
            return manager.Callback(path, page, button, argument);
        }

        [Fact]
        public void ApplicationBuilderDefaultsAreSavedAndReadBack()
        {
            string path = Applications + "Settings.aspx";
            WebResponse page = manager.Get(path);
            WebResponse saved = manager.Host.Post(path, ManagerHost.Form(page.Body) +
                "&txtHostName=gishost&txtPortNum=8088&httpScheme=https%3A%2F%2F&txtInternetHostName=maps.example.com&lstAvailableTemplates=MapViewer&btnOkActual=x",
                "Cookie: " + manager.Cookie);
            // A successful save answers with a redirect to the applications list, so only the
            // Location header is checked.
            Assert.EndsWith("ManageWebApplications.aspx", saved.Headers["Location"]);
            page = manager.Get(path);
            Assert.Contains("value=\"gishost\" name=\"txtHostName\"", page.Body);
            Assert.Contains("value=\"8088\" name=\"txtPortNum\"", page.Body);
            Assert.Contains("value=\"maps.example.com\" name=\"txtInternetHostName\"", page.Body);
            Assert.Contains("<option selected=\"selected\" value=\"https://\">", page.Body);
        }

        [Fact]
        public void OgcServicesListsTheServicesWithOgcCapabilities()
        {
            WebResponse page = manager.Get(Applications + "NonSiteBuilder/OGCServices.aspx");
            // The page embeds the service list as a script assignment. The exact string fixes both
            // the property order and that World, with its WMSServer capability, is the only entry.
            Assert.Contains("OGCServicesUIManager.Services = [{\"ServiceName\":\"World\",\"ServiceType\":\"mapserver\",\"OGCCapabilityType\":\"WMSServer\"}];", page.Body);
        }

        [Fact]
        public void KmlNetworkLinksAreCreatedListedUploadedAndDeleted()
        {
            string kml = Path.Combine(applications, "kml");
            string create = Applications + "NonSiteBuilder/CreateKML.aspx";
            WebResponse wizard = manager.Get(create);
            Assert.Contains("<option selected=\"selected\" value=\"World\">World</option>", wizard.Body);
            // The link is the JSON that the wizard's script posts. ExternalHostName becomes the
            // host of the href written into the KML, and Name becomes the KMZ file's name.
            string link = "{\"Name\":\"WorldLink\",\"LongDescription\":\"Cities\",\"ShortDescription\":\"\",\"HRef\":\"\",\"Longitude\":\"0\",\"Latitude\":\"0\"," +
                "\"Range\":\"1000\",\"Heading\":\"0\",\"Tilt\":\"0\",\"RefreshMode\":\"onChange\",\"RefreshInterval\":\"4\",\"ViewRefreshMode\":\"onStop\",\"ViewRefreshTime\":\"2\"," +
                "\"ViewBoundScale\":\"1\",\"SupressSnippet\":\"true\",\"ExternalHostName\":\"gis.example.com\",\"FlyToViewOnRefresh\":\"false\"}";
            // The callback argument is itself a query string, so the JSON is URL-encoded to keep
            // its "&" and "=" from splitting it.
            Callback(create, wizard.Body, "btnFinishWizard", "kmllink=" + WebUtility.UrlEncode(link) + "&drawoption=0&servicename=0");
            // The KMZ is a zip archive whose doc.kml entry holds the KML text.
            using (ZipArchive kmz = ZipFile.OpenRead(Path.Combine(kml, "WorldLink.kmz")))
            using (StreamReader doc = new StreamReader(kmz.GetEntry("doc.kml").Open()))
            {
                string text = doc.ReadToEnd();
                Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", text);
                Assert.Contains("<name>WorldLink</name>", text);
                Assert.Contains("<href>http://gis.example.com/services/World/MapServer/KmlServer?Composite=true</href>", text);
            }

            string manage = Applications + "NonSiteBuilder/ManageKMLNetworkLinks.aspx";
            string upload = Applications + "NonSiteBuilder/KMLFileUpload.aspx";
            WebResponse form = manager.Get(upload);
            const string boundary = "----kmz";
            string body = "";
            // The multipart body is built by hand. The regex copies __VIEWSTATE and
            // __EVENTVALIDATION from the form so that the postback carries the page state, and
            // their values are HTML-decoded because the attributes hold them encoded.
            foreach (Match field in Regex.Matches(form.Body, "id=\"(__VIEWSTATE|__EVENTVALIDATION)\" value=\"([^\"]*)\""))
                body += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Groups[1].Value + "\"\r\n\r\n" + WebUtility.HtmlDecode(field.Groups[2].Value) + "\r\n";
            // The file part, Uploaded.kmz, holds only "<kml/>". Its file name gives the link name
            // "Uploaded" that is listed later, and the btnUpload part names the button that
            // posted.
            body += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"uploadKMZ\"; filename=\"Uploaded.kmz\"\r\nContent-Type: application/octet-stream\r\n\r\n<kml/>\r\n" +
                "--" + boundary + "\r\nContent-Disposition: form-data; name=\"btnUpload\"\r\n\r\nUpload\r\n--" + boundary + "--\r\n";
            // The Content-Type header names the same boundary that separates the parts; the body
            // ends with the closing --boundary-- line.
            WebResponse uploaded = manager.Host.Post(upload, body, "Cookie: " + manager.Cookie, "Content-Type: multipart/form-data; boundary=" + boundary);
            Assert.Contains("UploadSuccess(", uploaded.Body);

            WebResponse list = manager.Get(manage);
            // The list comes back as a JSON array escaped inside the callback's answer, hence the
            // backslashes; page 0 holds both links, Uploaded before WorldLink.
            Assert.Contains("KMLLinksUIManager.Links = [\\\"Uploaded\\\",\\\"WorldLink\\\"]", Callback(manage, list.Body, "btnSwitchPageNumber", "pagenum=0"));
            // Deleting by name answers with the refreshed list and removes the file from the kml
            // folder.
            Assert.Contains("KMLLinksUIManager.Links = [\\\"WorldLink\\\"]", Callback(manage, list.Body, "btnDeleteKMLFiles", "pagenum=0&names=Uploaded"));
            Assert.False(File.Exists(Path.Combine(kml, "Uploaded.kmz")));
        }

        [Fact]
        public void KmzFileKeepsTheKmlText()
        {
            string file = Path.Combine(applications, "kml", "Places.kmz");
            ESRI.ArcGIS.ADF.Manager.KmzFile kmz = new ESRI.ArcGIS.ADF.Manager.KmzFile(file);
            // The u00fc character checks that non-ASCII text survives the archive. StreamReader
            // decodes UTF-8 and drops any byte-order mark, so the entry must hold exactly the text
            // given, with no XML declaration added, unlike the wizard's KML above.
            kmz.Kml = "<name>Z\u00fcrich</name>";
            kmz.WriteFile();
            using (ZipArchive archive = ZipFile.OpenRead(file))
            using (StreamReader doc = new StreamReader(archive.GetEntry("doc.kml").Open()))
                Assert.Equal("<name>Z\u00fcrich</name>", doc.ReadToEnd());
        }
        /// <summary>Calls a page's page method (as its browser script does); its JSON answer.</summary>
        private string PageMethod(string path, string method, string arguments)
        {
            // A page method is posted to the page path plus "/" plus the method name, with a JSON
            // body and a JSON content type. The raw JSON answer is returned.
            return manager.Host.Post(path + "/" + method, arguments, "Cookie: " + manager.Cookie, "Content-Type: application/json; charset=utf-8").Body;
        }

        /// <summary>Finishes the wizard with the web site as the new site step gave it (or, editing, the wizard page).</summary>
        private string Finish(string wizard, string site, string template)
        {
            // When editing, site is null and the site JSON is taken from the wizard page's
            // ApplicationBuilderWizard.WebSite assignment. The regex stops at the first newline,
            // so the object has to be on one line.
            site = site ?? Regex.Match(wizard, "ApplicationBuilderWizard.WebSite = (\\{[^\\n]*\\});").Groups[1].Value;
            // opensite=false is sent, and the template folder is URL-encoded; the edit below
            // passes an empty template.
            return Callback(Applications + "WebApplicationWizard.aspx", wizard, "btnFinishWizardCallbackButton",
                "opensite=false&website=" + WebUtility.UrlEncode(site) + "&templateDir=" + WebUtility.UrlEncode(template));
        }

        [Fact]
        public void WebApplicationIsMadeByTheWizardEditedThenCopiedRenamedAndDeleted()
        {
            string wizardPath = Applications + "WebApplicationWizard.aspx", steps = Applications + "Wizard/";
            WebResponse wizard = manager.Get(wizardPath);
            WebResponse step = manager.Get(steps + "NewWebSiteStep.aspx");
            // The string ends with virtualDir=, so the candidate name is appended to it.
            string validate = "hostName=localhost&portNum=8088&templateLanguage=MapViewer&templateLoaded=false&virtualDir=";
            // "con" is a reserved device name, so validation answers with appNameError.
            Assert.Contains("appNameError::", Callback(steps + "NewWebSiteStep.aspx", step.Body, "btnIsValidWebApplication", validate + "con"));
            string valid = Callback(steps + "NewWebSiteStep.aspx", step.Body, "btnIsValidWebApplication", validate + "MyApp");
            string template = Regex.Match(valid, "success::[^:]*::([^\\\\]*)\\\\u0027").Groups[1].Value;

            // Layers: the GIS server (local) added as a data source, its map service World picked; the service's map gives its layers.
            string layers = steps + "SelectLayersStep.aspx";
            string page = manager.Get(layers).Body;
            const string browser = "dataSourceDiscovery$ServicesBrowser";
            // The data source is added, services of source index 0 are listed, and then World is
            // picked from that source; the pick answer calls onMapResourceAdded.
            Callback(layers, page, browser, "EventArg=add&type=ArcGIS Server Local&definition=localhost");
            Assert.Contains("World (MapServer)", Callback(layers, page, browser, "EventArg=services&index=0"));
            Assert.Contains("onMapResourceAdded", Callback(layers, page, browser, "EventArg=pick&index=0&service=World&type=MapServer"));
            // The service renamed twice, back to its own name: the application's resource follows each rename.
            Callback(layers, page, "SelectedMapServicesTree", "node=0");
            Callback(layers, page, "MapServicesPropertiesPanel", "EventArg=propertyChange&propertyID=Name&oldValue=World&newValue=Cities");
            Callback(layers, page, "MapServicesPropertiesPanel", "EventArg=propertyChange&propertyID=Name&oldValue=Cities&newValue=World");
            // Expanding the service's node lists its map layers, Cities before Countries, which
            // shows that the resource still points at World after both renames.
            Assert.Matches("Cities.*Countries", Callback(layers, page, "SelectedMapServicesTree", "expand=0"));
            // This is asserted later as PrimaryMapResource="World" in the written page.
            Callback(layers, page, "btnSetPrimaryMapResource", "primarymapresource=World");

            // Tasks: Search Attributes added, then configured (its configurator posts back) to search World.
            string tasks = steps + "SelectTasksStep.aspx";
            page = manager.Get(tasks).Body;
            Callback(tasks, page, "AvailableTasks", "node=0");
            Callback(tasks, page, "btnAddTask", "");
            // The configurator is opened by a full postback of btnConfigure2. Its own form is then
            // posted with the title and resource; %24 is the "$" of the fields' naming container.
            string configurator = manager.Host.Post(tasks, ManagerHost.Form(page) + "&btnConfigure2=Configure", "Cookie: " + manager.Cookie).Body;
            manager.Host.Post(tasks, ManagerHost.Form(configurator) + "&taskConfigurator%24txtTitle=Find+Cities&taskConfigurator%24lstResource=World&taskConfigurator%24btnOk=OK",
                "Cookie: " + manager.Cookie);

            // Map elements: a scale bar in metric units, no table of contents. Page properties: title, theme, a link.
            string elements = steps + "SelectMapElementsStep.aspx", properties = steps + "SelectPagePropertiesStep.aspx";
            page = manager.Get(elements).Body;
            PageMethod(elements, "ToggleMapElementVisibility", "{\"mapElementName\":\"ScaleBar\",\"isVisible\":true,\"randomNumber\":\"1\"}");
            // A map element turned off is kept in the page as a MAP_ELEMENT_COMMENT server
            // comment, as the assertion after publishing checks.
            PageMethod(elements, "ToggleMapElementVisibility", "{\"mapElementName\":\"Toc\",\"isVisible\":false,\"randomNumber\":\"1\"}");
            // An overview map of a service of its own: it gets a resource manager of its own.
            PageMethod(elements, "ToggleMapElementVisibility", "{\"mapElementName\":\"OverviewMap\",\"isVisible\":true,\"randomNumber\":\"1\"}");
            // The overview map's service is written with the name WorldTiles, without its Samples
            // folder, in a second resource manager, MapResourceManager2.
            Callback(elements, page, browser, "EventArg=pick&index=0&service=Samples/WorldTiles&type=MapServer");
            Callback(elements, page, "ScaleBarConfigurator", "EventArg=unitConversionGroupChanged&ScaleBarUnitConversionGroup=Metric");
            manager.Get(properties);
            PageMethod(properties, "SetWebApplicationPageTitle", "{\"titleText\":\"World Viewer\",\"randomNumber\":\"1\"}");
            PageMethod(properties, "SetWebApplicationTheme", "{\"themeName\":\"Default\",\"randomNumber\":\"1\"}");
            PageMethod(properties, "UpdateWebSiteLink", "{\"index\":0,\"newText\":\"Data\",\"newUrl\":\"http://example.com/data\",\"randomNumber\":\"1\"}");
            PageMethod(properties, "UpdateWebSiteLink", "{\"index\":1,\"newText\":\"Home\",\"newUrl\":\"http://example.com/\",\"randomNumber\":\"1\"}");
            // Link 1 (Home) is moved above link 0 (Data), so the written menu lists Home first.
            PageMethod(properties, "MoveWebSiteLinkUp", "{\"index\":1,\"randomNumber\":\"1\"}");
            manager.Get(steps + "SummaryStep.aspx");
            // The wizard's state check must answer "valid" before finishing.
            Assert.Contains("\"valid\"", PageMethod(wizardPath, "IsWebApplicationInValidState", "{\"randomNumber\":\"1\"}"));
            // Path MyApp becomes the folder MyApp under the applications root that this test set,
            // and Host and Port give the URL checked on the management page.
            string site = "{\"Name\":\"MyApp\",\"HttpScheme\":\"http://\",\"Host\":\"localhost\",\"Port\":8088,\"Path\":\"MyApp\",\"PhysicalPath\":\"\",\"InternetHost\":\"gis.example.com\"}";
            Assert.Contains("OnSuccessfulPublish", Finish(wizard.Body, site, template));

            string folder = Path.Combine(applications, "MyApp");
            string app = File.ReadAllText(Path.Combine(folder, "Default.aspx"));
            Assert.Contains("<title>World Viewer</title>", app);
            // The resource definition is written as key=value pairs joined by ";", with "+" for
            // spaces and %40 for "@".
            Assert.Contains("Name=\"World\" Definition=\"DataSourceType=ArcGIS+Server+Local;DataSourceDefinition=localhost;Identity=;ResourceDefinition=(default)%40World\"", app);
            Assert.Contains("PrimaryMapResource=\"World\"", app);
            Assert.Matches("<esri:MapResourceManager ID=\"MapResourceManager2\"[^>]*>\\s*<ResourceItems>\\s*<esri:MapResourceItem [^>]*Name=\"WorldTiles\"", app);
            // The task's ID is generated, so the pattern matches any word.
            Assert.Matches("<esri:SearchAttributesTask ID=\"\\w+\" runat=\"server\" Title=\"Find Cities\" Resource=\"World\" />", app);
            Assert.Contains("ScaleBarUnitConversionGroup=\"Metric\"", app);
            Assert.Contains("<%--MAP_ELEMENT_COMMENT<esri:Toc", app);
            Assert.Matches("<asp:MenuItem Text=\"Home\" NavigateUrl=\"http://example.com/\".*\\n<asp:MenuItem Text=\"Data\" NavigateUrl=\"http://example.com/data\"", app);
            Assert.Contains("<pages theme=\"Default\">", File.ReadAllText(Path.Combine(folder, "web.config")));
            Assert.True(File.Exists(Path.Combine(folder, "App_Themes/Default/Default.css")));

            // Edit: the wizard reads the application back; the table of contents comes back and the title changes.
            string id = Regex.Match(File.ReadAllText(Path.Combine(manager.Host.PhysicalPath, "App_Data/Sites.xml")), "<ID>(\\w+)</ID>").Groups[1].Value;
            // The siteID query opens the wizard in edit mode, reading the application back from
            // its files.
            wizard = manager.Get(wizardPath + "?siteID=" + id);
            Assert.Contains(">World</a>", manager.Get(layers).Body);
            Assert.Contains("title=\"Find Cities\"", manager.Get(tasks).Body);
            // A task added into a folder and removed again stays removed when the tasks are rearranged.
            page = manager.Get(tasks).Body;
            // A folder is added, a task is added and deleted again, and then the tasks are moved.
            // Exactly one SearchAttributesTask must be written afterwards.
            Callback(tasks, page, "SelectedTasks", "node=0");
            Callback(tasks, page, "btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=addFolder");
            Callback(tasks, page, "AvailableTasks", "node=0");
            Callback(tasks, page, "btnAddTask", "");
            Callback(tasks, page, "btnDeleteTask", "");
            Callback(tasks, page, "btnReArrangeSelectedTasks", "reArrangeSelectedTaskType=moveUp");
            PageMethod(elements, "ToggleMapElementVisibility", "{\"mapElementName\":\"Toc\",\"isVisible\":true,\"randomNumber\":\"1\"}");
            PageMethod(properties, "SetWebApplicationPageTitle", "{\"titleText\":\"World Viewer 2\",\"randomNumber\":\"1\"}");
            // A null site makes Finish read the site from the edit wizard page.
            Assert.Contains("OnSuccessfulPublish", Finish(wizard.Body, null, ""));
            app = File.ReadAllText(Path.Combine(folder, "Default.aspx"));
            Assert.Contains("<title>World Viewer 2</title>", app);
            Assert.Contains("<esri:Toc ID=\"Toc1\"", app);
            // With the Toc turned back on, its commented-out form is gone entirely rather than
            // left beside it.
            Assert.DoesNotContain("MAP_ELEMENT_COMMENT", app);
            Assert.Contains("Title=\"Find Cities\"", app);
            Assert.Single(Regex.Matches(app, "<esri:SearchAttributesTask "));

            string manage = Applications + "ManageWebApplications.aspx";
            WebResponse list = manager.Get(manage);
            // The list's link is escaped inside the callback answer and is built from the site's
            // scheme, host, port and path.
            Assert.Contains("href=\\\"http://localhost:8088/MyApp\\\"", Callback(manage, list.Body, "btnSwitchPageNumber", "pagenum=0"));
            // The first copy to MyCopy succeeds; repeating it with the same new name reports an
            // error, because MyCopy now exists.
            string copied = Callback(manage, list.Body, "btnCopySite", "siteID=" + id + "&newname=MyCopy&pagenumber=0");
            Assert.True(copied.Contains("CopyWebApplication_OnSuccess"), copied);
            Assert.Contains("CopyWebApplication_OnError", Callback(manage, list.Body, "btnCopySite", "siteID=" + id + "&newname=MyCopy&pagenumber=0"));
            // The rename moves the application's folder to MyMap, which the next line checks along
            // with the copy's theme file.
            Assert.Contains("SiteManager.UpdateSiteDetails", Callback(manage, list.Body, "btnRenameSite", "siteID=" + id + "&newname=MyMap"));
            Assert.True(Directory.Exists(Path.Combine(applications, "MyMap")) && File.Exists(Path.Combine(applications, "MyCopy/App_Themes/Default/Default.css")));
            // The copy is an application of its own: it stays listed when the original is deleted.
            Assert.Contains("MyCopy", Callback(manage, list.Body, "btnDeleteSite", "siteID=" + id + "&pageNumber=0"));
            // Deleting the renamed original removes its MyMap folder.
            Assert.False(Directory.Exists(Path.Combine(applications, "MyMap")));
        }

        /// <summary>A page in the form the application builder writes: server controls (a resource item, a map, a map
        /// element turned off), resource, code and data binding expressions, a comment.</summary>
        private const string BuilderPage = "<%@ Page Language=\"C#\" %>\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\n<body>\n<form id=\"form1\" runat=\"server\">\n" +
            "<asp:Label ID=\"PageTitle\" runat=\"server\" Text=\"<%$ Resources:ManagerResources, Yes %>\" />\n<%-- a note --%>\n" +
            "<esri:MapResourceManager ID=\"MapResourceManager1\" runat=\"server\"><ResourceItems>\n<esri:MapResourceItem DisplaySettings=\"Visible=True;Transparency=0;" +
            "ImageFormat=PNG24;TransparentBackground=False;TransparentColor=;EnableDynamicTiling=\" Name=\"World\" Definition=\"DataSourceType=ArcGIS+Server+Local;" +
            "DataSourceDefinition=localhost;Identity=;ResourceDefinition=(default)%40World\" />\n</ResourceItems></esri:MapResourceManager>\n" +
            "<esri:Map ID=\"Map1\" runat=\"server\" MapResourceManager=\"MapResourceManager1\" />\n<%--MAP_ELEMENT_COMMENT<esri:Toc ID=\"Toc1\" runat=\"server\" />--%>\n" +
            "<p><%= DateTime.Now %> <%# Eval(\"Name\") %></p>\n</form>\n</body>\n</html>\n";

        /// <summary>Reads a page into its XML form and writes it back, as the wizard's model does (inside the manager).</summary>
        public static string ReadAndWriteBack(string text)
        {
            // The file gets a unique temp name, and the finally block deletes it even when Load or
            // Save throws.
            string page = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".aspx");
            File.WriteAllText(page, text);
            try
            {
                // This runs inside the hosted application, because it needs HttpContext.Current to
                // map the MapViewer template's web.config, which is passed to Load. The page is
                // saved over the same file.
                ADFWebPage.Load(page, System.Web.HttpContext.Current.Server.MapPath("~/Templates/MapViewer/web.config")).Save(page);
                // A byte-order mark left at the start is dropped, so the comparison is on the page
                // text alone.
                return File.ReadAllText(page).TrimStart('\uFEFF');
            }
            finally
            {
                File.Delete(page);
            }
        }

        [Fact]
        public void PageReadIntoXmlAndWrittenBackIsUnchanged()
        {
            // Run calls ReadAndWriteBack inside the host, with a request for the logon page as its
            // context.
            string written = (string)manager.Host.Run("/manager/Login.aspx", typeof(ApplicationsTests), "ReadAndWriteBack", BuilderPage);
            Assert.Equal(BuilderPage, written);
            // A second round trip of the written text must also give the same page, so the form is
            // stable.
            Assert.Equal(BuilderPage, (string)manager.Host.Run("/manager/Login.aspx", typeof(ApplicationsTests), "ReadAndWriteBack", written));
            // Code blocks that open and close around markup, as in <p><% if (true) { %> ... <% }
            // %></p>, must also come back unchanged.
            string code = BuilderPage.Replace("<p>", "<p><% if (true) { %>").Replace("</p>", "<% } %></p>");
            Assert.Equal(code, (string)manager.Host.Run("/manager/Login.aspx", typeof(ApplicationsTests), "ReadAndWriteBack", code));
        }

        [Fact]
        public void WebApplicationNamesFollowTheWebServersRules()
        {
            // These names are accepted: plain letters, a "/" between folders, a hyphen and an
            // underscore.
            foreach (string name in new[] { "MyMap", "Maps/World", "Map-2_b" })
                Assert.True(WebsiteNameValidator.IsValidSiteName(name), name);
            // These names are rejected: reserved device names in any case, "..", a dot, "&", "%",
            // "#" and a tab.
            foreach (string name in new[] { "con", "AUX", "Prn", "..", "my.map", "a&b", "50%", "#1", "tab\there" })
                Assert.False(WebsiteNameValidator.IsValidSiteName(name), name);
        }
    }
}
