/*
 * Runs the services module's pages against a private site folder that the constructor builds: a
 * copy of services.config and of the security tree, a ManagerHost on that folder, and an admin
 * log-in. Tests load a page with Get, then send callbacks or posts that carry that page's state.
 * Each test checks both the answer text and the files written to the sample store or to the site
 * copy. xUnit makes a new instance for each test, so each test starts from freshly copied files,
 * and Dispose stops the host before it deletes the folder.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using TestSupport;
using Xunit;

namespace App_Code.Tests
{
    /// <summary>The Services module's jobs through its pages (web root web/manager) on a fresh sample store.</summary>
    public class ServicesTests : IDisposable
    {
        private const string Services = "/manager/Modules/Services/";
        /// <summary>
        /// A Guid gives each instance its own folder, so the File.Copy calls below, which never
        /// overwrite, never meet an existing file.
        /// </summary>
        private readonly string site = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
        private readonly ManagerHost manager;

        /// <summary>The instance's services config and security application are copies that the pages may write.</summary>
        public ServicesTests()
        {
            Directory.CreateDirectory(Path.Combine(site, "services"));
            // Only services.config is copied into the services folder; the settings test later
            // reads this copy to find the saved account.
            File.Copy(Path.Combine(ManagerHost.Web, "services/services.config"), Path.Combine(site, "services/services.config"));
            Copy(Path.Combine(ManagerHost.Web, "security"), Path.Combine(site, "security"));
            // The host is built only after the copies exist, since it is pointed at this folder.
            manager = new ManagerHost(site);
            // Every request below runs in this logged-in session; direct Host.Post calls pass
            // manager.Cookie to stay in it.
            manager.LogIn("gisadmin", "gisadmin.1");
        }

        public void Dispose()
        {
            manager.Dispose();
            // The host is disposed first; Directory.Delete with recursion throws IOException if a
            // file under the folder is still open.
            Directory.Delete(site, true);
        }

        /// <summary>
        /// Copies files first, then recurses into each subfolder under the same name; File.Copy
        /// here throws if a target file already exists.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>
        /// Reads from the sample store's folder, not the site copy; service definitions and caches
        /// are written there.
        /// </summary>
        private string StoreFile(string path) { return File.ReadAllText(Path.Combine(manager.Store.Folder, path)); }

        [Fact]
        public void FoldersAndServicesAreListedCreatedStoppedStartedAndDeleted()
        {
            string path = Services + "OrganizeServices.aspx";
            string page = manager.Get(path).Body;
            Assert.Contains(">Samples</a>", page);
            Assert.Contains("WorldTiles", manager.Callback(path, page, "btnShowServicesInFolder", "foldername=Samples"));

            // A colon is refused with a message that begins with the spaces rule; only the start
            // of the message is matched.
            Assert.Contains("DisplayFolderCreationError(\\u0027A folder name cannot contain spaces", manager.Callback(path, page, "btnNewFolderOkCallback", "newfolder=bad:name"));
            Assert.Contains("FolderName\\\":\\\"Maps\\\"", manager.Callback(path, page, "btnNewFolderOkCallback", "newfolder=Maps"));
            // A second create with the same name is refused, so the folder from the step before
            // must still exist.
            Assert.Contains("The folder already exists: Maps", manager.Callback(path, page, "btnNewFolderOkCallback", "newfolder=Maps"));
            // After the delete, the folder list in the answer no longer holds Maps.
            Assert.DoesNotContain("FolderName\\\":\\\"Maps\\\"", manager.Callback(path, page, "btnDeleteCurrentSelectedFolder", "foldername=Maps"));

            // An empty foldername means the root, page 0, and one service named as Name_Type; each
            // call appends its own operation.
            string command = "foldername=&pagenumber=0&names=World_MapServer&operation=";
            // Each command is checked twice: in the first row's status cell of the answer and in
            // the status attribute of the service's XML in the store.
            Assert.Contains("ServiceStatus_World_MapServer_1\\\"\\u003eStopped\\u003c", manager.Callback(path, page, "btnExecuteCommandOnServices", command + "stop"));
            Assert.Contains("status=\"Stopped\"", StoreFile("services/World.MapServer.xml"));
            Assert.Contains("ServiceStatus_World_MapServer_1\\\"\\u003eStarted\\u003c", manager.Callback(path, page, "btnExecuteCommandOnServices", command + "start"));
            Assert.Contains("status=\"Started\"", StoreFile("services/World.MapServer.xml"));
            // Delete removes both the row from the list and the definition file from the store.
            Assert.DoesNotContain("ServiceName_World_MapServer", manager.Callback(path, page, "btnExecuteCommandOnServices", command + "delete"));
            Assert.False(File.Exists(Path.Combine(manager.Store.Folder, "services/World.MapServer.xml")));
        }

        [Fact]
        public void WizardRefusesTakenOrInvalidNamesAddsAServiceAndEditsIt()
        {
            string path = Services + "ServiceWizard.aspx";
            string page = manager.Get(path).Body;
            // The name checks are tested in order: empty, a space, a name already used at the root
            // (World), then a Folder/Name that passes and moves the wizard on.
            Assert.Contains("DisplayServiceNameError(\\u0027Enter a name.", manager.Callback(path, page, "btnValidateServiceName", "name="));
            Assert.Contains("DisplayServiceNameError(\\u0027A service name may contain only letters, digits and underscores", manager.Callback(path, page, "btnValidateServiceName", "name=bad name"));
            Assert.Contains("DisplayServiceNameError(\\u0027A service with this name already exists in the folder.", manager.Callback(path, page, "btnValidateServiceName", "name=World"));
            Assert.Contains("GoToNextStepWithDelay", manager.Callback(path, page, "btnValidateServiceName", "name=Samples/NewMap"));
            string document = Path.Combine(manager.Store.Folder, "input", "World.mxd");
            // Adding .none gives a path with no file, so resource validation fails for a
            // MapServer.
            Assert.Contains("ValidationError(DisplayResourcePathError)", manager.Callback(path, page, "btnValidateResourceBeforeNext",
                "resourceFileName=" + document + ".none&currentServiceType=MapServer"));
            // A valid map document answers with its data frames; the sample has one named Layers.
            Assert.Contains("AddMapLayerDataFrames(\\u0027Layers\\u0027)", manager.Callback(path, page, "btnRetrieveMapDataFrames", "mappath=" + document));

            // The page embeds the service's defaults as a JSON literal assigned to
            // ServiceWizard.ServiceInfo. The greedy match runs to the last "});" on that line, and
            // the new service's null name and empty path are filled in.
            string service = Regex.Match(page, "ServiceWizard.ServiceInfo = (\\{.*\\});").Groups[1].Value
                .Replace("\"Name\":null", "\"Name\":\"NewMap\"").Replace("\"FilePath\":\"\"", "\"FilePath\":\"" + document + "\"");
            // With isEdit=false and currentFolder=Samples, the service is created under Samples,
            // which gives the file path checked next.
            Assert.Contains("OnSuccessfulPublish", manager.Callback(path, page, "btnFinishWizard",
                "service=" + Uri.EscapeDataString(service) + "&serviceType=MapServer&isEdit=false&start=true&currentFolder=Samples"));
            Assert.Contains("FilePath\" value=\"" + document, StoreFile("services/Samples/NewMap.MapServer.xml"));

            // Opening the wizard with Service and Type loads the stored definition for editing.
            string edit = path + "?Service=Samples/NewMap&Type=MapServer";
            page = manager.Get(edit).Body;
            // The Replace only works if the stored MaxInstances is exactly 2; otherwise the JSON
            // is sent unchanged and the check after the save fails.
            service = Regex.Match(page, "ServiceWizard.ServiceInfo = (\\{.*\\});").Groups[1].Value.Replace("\"MaxInstances\":2", "\"MaxInstances\":5");
            // currentFolder is empty, yet the save lands in Samples/NewMap, since the service's
            // folder comes from the edited definition.
            Assert.Contains("OnSuccessfulPublish", manager.Callback(edit, page, "btnFinishWizard",
                "service=" + Uri.EscapeDataString(service) + "&serviceType=MapServer&isEdit=true&start=true&currentFolder="));
            Assert.Contains("maxInstances=\"5\" ", StoreFile("services/Samples/NewMap.MapServer.xml"));
        }

        [Fact]
        public void CachingStepShowsTheSchemeSuggestsScalesAndWritesANewScheme()
        {
            // World at the root is opened for editing, while the tiling scheme is read from
            // Samples/WorldTiles.
            string edit = Services + "ServiceWizard.aspx?Service=World&Type=MapServer";
            string page = manager.Get(edit).Body;
            Assert.Contains("TileOriginX\\\":-180", manager.Callback(edit, page, "btnGetTilingSchemeInfo", "servicename=Samples/WorldTiles"));
            // Three levels are asked for, and each scale is half the one before it: 500000000,
            // 250000000, 125000000.
            Assert.Contains("OnSuggestedScaleLevelsLoad([500000000,250000000,125000000])",
                manager.Callback(edit, page, "btnGetSuggestedScaleLevels", "servicename=World&numlevels=3"));
            // Controls inside the wizard's tabs are addressed by their full UniqueID, with $
            // between naming containers.
            Assert.Contains("WellKnownTilingScheme_OnValidate(true,\\\"ArcGISOnline\\\"", manager.Callback(edit, page,
                "ServiceWizardTabContainer$Caching$ServiceCachingUC$btnCheckProjectionForWellKnownTilingScheme", "serviceName=World&schemeType=ArcGISOnline"));

            // Two scales at 96 dpi, origin (-400, 400), 256-pixel tiles, PNG24 with no compression
            // setting.
            string scheme = "{\"ScaleLevels\":[500000000,250000000],\"HasSingleFusedMapCache\":true,\"TileImageInfo\":{\"ImageFormat\":\"PNG24\"," +
                "\"CompressionQuality\":0},\"TileCacheInfo\":{\"Dpi\":96,\"TileOriginX\":-400,\"TileOriginY\":400,\"TileCols\":256,\"TileRows\":256}}";
            // The stored definition has an empty CacheDir; replacing it sets the cache folder and
            // inserts the tiling scheme right after it.
            string service = Regex.Match(page, "ServiceWizard.ServiceInfo = (\\{.*\\});").Groups[1].Value
                .Replace("\"CacheDir\":\"\"", "\"CacheDir\":\"directories/cache/World\",\"TilingScheme\":" + scheme);
            // A count of 1 limits the change to the first Properties object, which gains IsCached.
            service = new Regex("\"Properties\":\\{").Replace(service, "\"Properties\":{\"IsCached\":\"true\",", 1);
            Assert.Contains("OnSuccessfulPublish", manager.Callback(edit, page, "btnFinishWizard",
                "service=" + Uri.EscapeDataString(service) + "&serviceType=MapServer&isEdit=true&start=true&currentFolder="));
            // Level 1 is the second scale: at 96 dpi, 1:250000000 is 250000000 × 0.0254 / 96 ≈
            // 66145.8 m per pixel, and at about 111319.5 m per degree that is 0.5942 degrees.
            Assert.Contains("<lod level=\"1\" resolution=\"0.594", StoreFile("directories/cache/World/Layers/conf.xml"));
        }

        [Fact]
        public void PublishingAResourceFileUsesTheDefaultsAndRefusesATakenName()
        {
            string path = Services + "PublishGISResource.aspx";
            string page = manager.Get(path).Body;
            // The path is escaped once here and then placed in the form data as is.
            string document = Uri.EscapeDataString(Path.Combine(manager.Store.Folder, "input", "World.mxd"));
            string resource = "path=" + document + "&folder=Samples&isNewFolder=false&isRDS=false&isToolbox=false&serviceJSON=&name=";
            // WorldTiles already exists in Samples, so validation refuses that name.
            Assert.Contains("DisplayResourceError(\\u0027A service with this name already exists in the folder.", manager.Callback(path, page, "PublishWizard$btnValidateGISResource", resource + "WorldTiles"));
            string validated = manager.Callback(path, page, "PublishWizard$btnValidateGISResource", resource + "Published");
            // The answer is unescaped so that the quotes of the OnValidationSuccess call can be
            // matched; group 1 is the service JSON with its defaults, sent back unchanged at
            // finish.
            string service = Regex.Match(Regex.Unescape(validated), "OnValidationSuccess\\('MapServer',(\\{.*\\}), '").Groups[1].Value;
            Assert.Contains("OnSuccessfulPublish", manager.Callback(path, page, "PublishWizard$btnFinishWizard", "path=" + document +
                "&folder=Samples&name=Published&isNewFolder=false&isRDS=false&serviceType=MapServer&serviceJSON=" + Uri.EscapeDataString(service)));
            // A service published with the defaults is started and writes its output to
            // directories/output.
            string published = StoreFile("services/Samples/Published.MapServer.xml");
            Assert.Contains("status=\"Started\"", published);
            Assert.Contains("\"OutputDir\" value=\"directories/output\"", published);
        }

        [Fact]
        public void PreviewIsAnImageOfTheAskedSizeAndTheServicesAccountIsSaved()
        {
            // The handler has no session: it uses the server manager that the services page (which shows the previews) made.
            manager.Get(Services + "OrganizeServices.aspx");
            // The width and height asked for here are checked against the decoded PNG.
            WebResponse preview = manager.Get(Services + "preview.ashx?service=World&serviceType=MapServer&width=120&height=80");
            Assert.Equal("image/png", preview.Headers["Content-Type"]);
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(new MemoryStream(preview.BodyBytes)))
            {
                Assert.Equal(new System.Drawing.Size(120, 80), image.Size);
                // The map's features are drawn: some pixel is neither blank nor white.
                bool drawn = false;
                // Every pixel is read, with no early exit; an image that is fully transparent or
                // all white leaves drawn false.
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        drawn |= image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).ToArgb() != System.Drawing.Color.White.ToArgb();
                Assert.True(drawn);
            }
            // An unknown service and a geometry service both redirect to the placeholder image
            // instead of returning a PNG.
            Assert.EndsWith("images/no_preview.gif", manager.Get(Services + "preview.ashx?service=None&serviceType=MapServer").Headers["Location"]);
            Assert.EndsWith("images/no_preview.gif", manager.Get(Services + "preview.ashx?service=Geometry&serviceType=GeometryServer").Headers["Location"]);

            string path = Services + "Settings.aspx";
            string page = manager.Get(path).Body;
            // Posting with __EVENTTARGET=btnChange raises that button's postback, and the returned
            // page holds the account form that the next posts fill in.
            page = manager.Host.Post(path, ManagerHost.Form(page) + "&__EVENTTARGET=btnChange", "Cookie: " + manager.Cookie).Body;
            // %5C is the backslash between domain and user; each attempt below appends its own
            // password.
            string account = ManagerHost.Form(page) + "&txtUserName=GISHOST%5Cviewer&btnOK=Save&txtPassword=";
            // A wrong password stays on the page with the message.
            Assert.Contains("The user name or password is not valid.", manager.Host.Post(path, account + "wrong", "Cookie: " + manager.Cookie).Body);
            // The right password redirects back to the services list.
            Assert.EndsWith("OrganizeServices.aspx", manager.Host.Post(path, account + "viewer.1", "Cookie: " + manager.Cookie).Headers["Location"]);
            // The account is stored encoded in the site's services.config; the test matches the
            // stored string exactly.
            Assert.Contains("dmlld2VyCnZpZXdlci4xCkdJU0hPU1Q=", File.ReadAllText(Path.Combine(site, "services", "services.config")));
        }

        [Fact]
        public void FolderAndServicePermissionsAllowAndDenyRoles()
        {
            string path = Services + "OrganizeServices.aspx";
            string page = manager.Get(path).Body;
            // For a folder, sitename and siteid are both the folder's name, and listbox2 is the
            // comma list of allowed roles.
            string folder = "sitename=Samples&siteid=Samples&isservice=true&enableappsecurity=false&updatedescendants=false&listbox2=";
            manager.Callback(path, page, "permissionsDialog$btnSavePermissions", folder + "Editors,Viewers");
            // The second save drops Viewers, so each save replaces the allowed roles instead of
            // adding to them.
            manager.Callback(path, page, "permissionsDialog$btnSavePermissions", folder + "Editors");
            Assert.Matches("AllowedRolesPanel.*Editors.*AvailableRolesPanel.*Viewers", manager.Callback(path, page, "permissionsDialog$loadPermissions",
                "sitename=Samples&siteid=Samples&isservice=true&domain=false"));
            // A separate server manager reads the permissions, which shows that the saves reached
            // the server and not only the dialog.
            IPermissionsManager permissions = new ESRI.ArcGIS.ServerManager.ArcGISServerManager("localhost");
            // Services without their own permissions follow their folder: Viewers lost WorldTiles
            // in Samples but keeps World at the root.
            Assert.True(permissions.CheckPermission("Editors", "Samples/WorldTiles.MapServer", "*"));
            Assert.False(permissions.CheckPermission("Viewers", "Samples/WorldTiles.MapServer", "*"));
            Assert.True(permissions.CheckPermission("Viewers", "World.MapServer", "*"));

            // For a service, sitename is Folder/Name and siteid is its type.
            manager.Callback(path, page, "permissionsDialog$btnSavePermissions",
                "sitename=Samples/WorldTiles&siteid=MapServer&isservice=true&enableappsecurity=false&updatedescendants=false&listbox2=Viewers");
            Assert.True(permissions.CheckPermission("Viewers", "Samples/WorldTiles.MapServer", "*"));
            // Allowing a role on the folder again asks first, as one of its services holds its own permission for it.
            Assert.Contains("showWarningModalDialog", manager.Callback(path, page, "permissionsDialog$btnSavePermissions", folder + "Editors,Viewers"));
            // Even after the warning, the folder still has no permission for Viewers.
            Assert.False(permissions.CheckPermission("Viewers", "Samples", "*"));
            // Nothing is written before the user answers the warning, not even the roles ahead of the one it asks about.
            Assert.Contains("showWarningModalDialog", manager.Callback(path, page, "permissionsDialog$btnSavePermissions", folder + "Mappers,Viewers"));
            // Mappers stands ahead of Viewers in the list and is still not written.
            Assert.DoesNotContain("Mappers", permissions.GetPrincipalsWithPermissionOnResource("Samples", "*"));
        }

        [Fact]
        public void ServiceAndFolderNamesFollowTheServersRules()
        {
            // A name may hold at most one folder level and may not start with a slash; a folder
            // name may not hold a slash, and 121 characters is too long.
            Assert.True(ServiceNameValidator.isValidServiceName("Samples/World_2"));
            Assert.False(ServiceNameValidator.isValidServiceName("World Map"));
            Assert.False(ServiceNameValidator.isValidServiceName("a/b/c"));
            Assert.False(ServiceNameValidator.isValidServiceName("/World"));
            Assert.True(ServiceNameValidator.isValidFolderName("Maps"));
            Assert.False(ServiceNameValidator.isValidFolderName("Maps/Old"));
            Assert.False(ServiceNameValidator.isValidFolderName(new string('a', 121)));
        }
    }
}
