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
        private readonly string applications = Path.Combine(Path.GetTempPath(), "webapps-" + Guid.NewGuid().ToString("N"));
        private readonly ManagerHost manager;

        public ApplicationsTests()
        {
            Directory.CreateDirectory(Path.Combine(applications, "kml"));
            Environment.SetEnvironmentVariable("IIS_APPLICATIONS_ROOT", applications);
            manager = new ManagerHost();
            // A web start's applications list, if the web root has one, is not this test's.
            File.Delete(Path.Combine(manager.Host.PhysicalPath, "App_Data/Sites.xml"));
            manager.LogIn("gisadmin", "gisadmin.1");
        }

        public void Dispose()
        {
            manager.Dispose();
            Directory.Delete(applications, true);
        }

        private const string Applications = "/manager/Modules/Applications/";

        /// <summary>Sends a callback of a page's callback button, with the page's state.</summary>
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
            Assert.Contains("OGCServicesUIManager.Services = [{\"ServiceName\":\"World\",\"ServiceType\":\"mapserver\",\"OGCCapabilityType\":\"WMSServer\"}];", page.Body);
        }

        [Fact]
        public void KmlNetworkLinksAreCreatedListedUploadedAndDeleted()
        {
            string kml = Path.Combine(applications, "kml");
            string create = Applications + "NonSiteBuilder/CreateKML.aspx";
            WebResponse wizard = manager.Get(create);
            Assert.Contains("<option selected=\"selected\" value=\"World\">World</option>", wizard.Body);
            string link = "{\"Name\":\"WorldLink\",\"LongDescription\":\"Cities\",\"ShortDescription\":\"\",\"HRef\":\"\",\"Longitude\":\"0\",\"Latitude\":\"0\"," +
                "\"Range\":\"1000\",\"Heading\":\"0\",\"Tilt\":\"0\",\"RefreshMode\":\"onChange\",\"RefreshInterval\":\"4\",\"ViewRefreshMode\":\"onStop\",\"ViewRefreshTime\":\"2\"," +
                "\"ViewBoundScale\":\"1\",\"SupressSnippet\":\"true\",\"ExternalHostName\":\"gis.example.com\",\"FlyToViewOnRefresh\":\"false\"}";
            Callback(create, wizard.Body, "btnFinishWizard", "kmllink=" + WebUtility.UrlEncode(link) + "&drawoption=0&servicename=0");
            using (ZipArchive kmz = ZipFile.OpenRead(Path.Combine(kml, "WorldLink.kmz")))
            using (StreamReader doc = new StreamReader(kmz.GetEntry("doc.kml").Open()))
            {
                string text = doc.ReadToEnd();
                Assert.Contains("<name>WorldLink</name>", text);
                Assert.Contains("<href>http://gis.example.com/services/World/MapServer/KmlServer?Composite=true</href>", text);
            }

            string manage = Applications + "NonSiteBuilder/ManageKMLNetworkLinks.aspx";
            string upload = Applications + "NonSiteBuilder/KMLFileUpload.aspx";
            WebResponse form = manager.Get(upload);
            const string boundary = "----kmz";
            string body = "";
            foreach (Match field in Regex.Matches(form.Body, "id=\"(__VIEWSTATE|__EVENTVALIDATION)\" value=\"([^\"]*)\""))
                body += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Groups[1].Value + "\"\r\n\r\n" + WebUtility.HtmlDecode(field.Groups[2].Value) + "\r\n";
            body += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"uploadKMZ\"; filename=\"Uploaded.kmz\"\r\nContent-Type: application/octet-stream\r\n\r\n<kml/>\r\n" +
                "--" + boundary + "\r\nContent-Disposition: form-data; name=\"btnUpload\"\r\n\r\nUpload\r\n--" + boundary + "--\r\n";
            WebResponse uploaded = manager.Host.Post(upload, body, "Cookie: " + manager.Cookie, "Content-Type: multipart/form-data; boundary=" + boundary);
            Assert.Contains("UploadSuccess(", uploaded.Body);

            WebResponse list = manager.Get(manage);
            Assert.Contains("KMLLinksUIManager.Links = [\\\"Uploaded\\\",\\\"WorldLink\\\"]", Callback(manage, list.Body, "btnSwitchPageNumber", "pagenum=0"));
            Assert.Contains("KMLLinksUIManager.Links = [\\\"WorldLink\\\"]", Callback(manage, list.Body, "btnDeleteKMLFiles", "pagenum=0&names=Uploaded"));
            Assert.False(File.Exists(Path.Combine(kml, "Uploaded.kmz")));
        }
        [Fact]
        public void WebApplicationIsMadeByTheWizardThenCopiedRenamedAndDeleted()
        {
            WebResponse wizard = manager.Get(Applications + "WebApplicationWizard.aspx");
            WebResponse step = manager.Get(Applications + "Wizard/NewWebSiteStep.aspx");
            string validate = "hostName=localhost&portNum=8088&templateLanguage=MapViewer&templateLoaded=false&virtualDir=";
            Assert.Contains("appNameError::", Callback(Applications + "Wizard/NewWebSiteStep.aspx", step.Body, "btnIsValidWebApplication", validate + "con"));
            string valid = Callback(Applications + "Wizard/NewWebSiteStep.aspx", step.Body, "btnIsValidWebApplication", validate + "MyApp");
            string template = Regex.Match(valid, "success::[^:]*::([^\\\\]*)\\\\u0027").Groups[1].Value;
            string site = "{\"Name\":\"MyApp\",\"HttpScheme\":\"http://\",\"Host\":\"localhost\",\"Port\":8088,\"Path\":\"MyApp\",\"PhysicalPath\":\"\",\"InternetHost\":\"gis.example.com\"}";
            Assert.Contains("OnSuccessfulPublish", Callback(Applications + "WebApplicationWizard.aspx", wizard.Body, "btnFinishWizardCallbackButton",
                "opensite=false&website=" + WebUtility.UrlEncode(site) + "&templateDir=" + WebUtility.UrlEncode(template)));
            string folder = Path.Combine(applications, "MyApp");
            Assert.Contains("<esri:Map ID=\"Map1\"", File.ReadAllText(Path.Combine(folder, "Default.aspx")));
            Assert.True(File.Exists(Path.Combine(folder, "web.config")));

            string manage = Applications + "ManageWebApplications.aspx";
            WebResponse list = manager.Get(manage);
            string id = Regex.Match(File.ReadAllText(Path.Combine(manager.Host.PhysicalPath, "App_Data/Sites.xml")), "<ID>(\\w+)</ID>").Groups[1].Value;
            string copied = Callback(manage, list.Body, "btnCopySite", "siteID=" + id + "&newname=MyCopy&pagenumber=0");
            Assert.True(copied.Contains("CopyWebApplication_OnSuccess"), copied);
            Assert.Contains("CopyWebApplication_OnError", Callback(manage, list.Body, "btnCopySite", "siteID=" + id + "&newname=MyCopy&pagenumber=0"));
            Assert.Contains("SiteManager.UpdateSiteDetails", Callback(manage, list.Body, "btnRenameSite", "siteID=" + id + "&newname=MyMap"));
            Assert.True(Directory.Exists(Path.Combine(applications, "MyMap")) && Directory.Exists(Path.Combine(applications, "MyCopy")));
            Callback(manage, list.Body, "btnDeleteSite", "siteID=" + id + "&pageNumber=0");
            Assert.False(Directory.Exists(Path.Combine(applications, "MyMap")));
        }
    }
}
