/*
 * Starts a copy of the REST web root with RequireToken turned on, in front of a fresh sample store
 * whose permissions file is written before the host starts. Login posts a form and turns the
 * answer into header lines that AspNetHost.Get sends again. The tests then check how requests
 * behave for anonymous callers, viewers, editors and administrators. xUnit builds a new instance
 * for each test, so each gets its own store, web root and application, and Dispose removes them in
 * reverse order.
 */
using System;
using System.IO;
using TestSupport;
using Xunit;

namespace ESRI.ArcGIS.REST.Tests
{
    /// <summary>The security filter with RequireToken on and a GIS server whose permissions are not open to everyone:
    /// Viewers may use everything but the World map, Editors only the cached map of the Samples folder.</summary>
    public class SecurityTests : IDisposable
    {
        /// <summary>
        /// Built first, as a field initializer, so GIS_SERVER_STORE already names this store's
        /// folder when the constructor writes permissions.xml and starts the host.
        /// </summary>
        private readonly SampleStore store = new SampleStore();
        /// <summary>
        /// A staging copy of the web root; AspNetHost copies it again into its own scratch folder,
        /// so this one is only read when the host starts.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "restroot-" + Guid.NewGuid().ToString("N"));
        private readonly AspNetHost host;

        public SecurityTests()
        {
            // Written into the store before the application starts, so the server reads these
            // rules for every request in the test.
            File.WriteAllText(Path.Combine(store.Folder, "permissions.xml"),
                "<permissions><permission object=\"\" principal=\"everyone\" allowed=\"false\" />" +
                "<permission object=\"\" principal=\"Viewers\" allowed=\"true\" />" +
                "<permission object=\"World.MapServer\" principal=\"Viewers\" allowed=\"false\" />" +
                "<permission object=\"Samples/WorldTiles.MapServer\" principal=\"Editors\" allowed=\"true\" /></permissions>");
            Copy(RestTests.WebRoot, root);
            string config = Path.Combine(root, "web.config");
            // Plain text replacement: if web.config does not hold exactly this attribute text,
            // nothing changes and the filter keeps its own setting.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"RequireToken\" value=\"false\"", "key=\"RequireToken\" value=\"true\""));
            host = new AspNetHost(root, "/rest");
        }

        public void Dispose()
        {
            // The host deletes only its own scratch copy; the staging root and the store are
            // removed after it.
            host.Dispose();
            Directory.Delete(root, true);
            store.Dispose();
        }

        private string[] Login(string user, string password)
        {
            WebResponse login = host.Post("/rest/login", "username=" + user + "&password=" + password);
            // A 302 is the success case; a refused login is checked by the missing Set-Cookie
            // header instead.
            Assert.Equal(302, login.Status);
            // The plain-HTTP token cookie (agstoken) is the first; its client is the services path it redirects to.
            return new[] { "Cookie: " + login.Headers["Set-Cookie"].Split(';')[0], "Referer: " + login.Headers["Location"] };
        }

        [Fact]
        public void TokenLoginAndRoles()
        {
            // Without a token, a JSON request gets an error body, while the HTML page below is
            // sent on to the login page.
            Assert.Contains("Unauthorized access", host.Get("/rest/services?f=json").Body);
            Assert.StartsWith("/rest/login?redirect=", host.Get("/rest/services").Headers["Location"]);
            Assert.False(host.Post("/rest/login", "username=viewer&password=wrong").Headers.ContainsKey("Set-Cookie"));

            string[] viewer = Login("viewer", "viewer.1");
            Assert.Contains("\"Samples\"", host.Get("/rest/services?f=json", viewer).Body);
            Assert.Contains("\"mapName\"", host.Get("/rest/services/Samples/WorldTiles/MapServer?f=json", viewer).Body);

            // A token that cannot be read is answered with code 498 in the body, not with the
            // login page.
            Assert.Contains("\"code\":498", host.Get("/rest/services?f=json&token=not-a-token").Body);
            // Logging out sends the cookie again with an expiry, which clears it in a browser.
            Assert.Contains("expires=", host.Get("/rest/logout", viewer).Headers["Set-Cookie"]);
        }

        [Fact]
        public void NearestPermissionDecides()
        {
            string[] viewer = Login("viewer", "viewer.1");
            // Viewers are allowed in general but refused World.MapServer, so the more specific
            // rule wins over the general one.
            Assert.Contains("Unauthorized access", host.Get("/rest/services/World/MapServer?f=json", viewer).Body);
            Assert.DoesNotContain("\"World\"", host.Get("/rest/services?f=json", viewer).Body);

            string[] editor = Login("editor", "editor.1");
            Assert.Contains("Unauthorized access", host.Get("/rest/services/World/MapServer?f=json", editor).Body);
            // Editors are allowed only WorldTiles, so the Samples listing shows it and hides the
            // folder's other services.
            string folder = host.Get("/rest/services/Samples?f=json", editor).Body;
            Assert.Contains("Samples/WorldTiles", folder);
            Assert.DoesNotContain("Samples/Buffer", folder);
            Assert.Contains("\"mapName\"", host.Get("/rest/services/Samples/WorldTiles/MapServer?f=json", editor).Body);
        }

        [Fact]
        public void AdminNeedsAdminToken()
        {
            // Admin answers with HTTP status 401 itself, unlike the service pages, whose errors
            // come in the body.
            Assert.Equal(401, host.Get("/rest/admin?f=json").Status);
            Assert.Equal(401, host.Get("/rest/admin?f=json", "Cookie: a=forged").Status);
            Assert.False(host.Post("/rest/admin/login", "username=viewer&password=viewer.1").Headers.ContainsKey("Set-Cookie"));
            string cookie = "Cookie: " + host.Post("/rest/admin/login", "username=gisadmin&password=gisadmin.1").Headers["Set-Cookie"].Split(';')[0];
            Assert.Equal(200, host.Get("/rest/admin", cookie).Status);
            // The same admin cookie sent with a Referer from another site is refused with 498.
            Assert.Equal(498, host.Get("/rest/admin?f=json", cookie, "Referer: http://elsewhere.example/").Status);
        }

        /// <summary>
        /// File.Copy without overwrite throws if a file exists; root is a new GUID-named folder, so
        /// it never does here.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
