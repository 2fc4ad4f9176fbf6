/*
 * Exercises the REST handler's web root hosted in-process by an AspNetHost under /rest, each test
 * against its own SampleStore. Tests send HTTP requests through the host and check status, headers
 * and body, sometimes editing the store's files or the host's config first to shape the answer.
 * KmlOf unzips a KMZ reply into its first entry's name and text, and Names pulls the NAME
 * attributes out of query JSON in order. The fields are created per test and disposed in Dispose,
 * host first and then store.
 */
using System;
using System.IO;
using System.IO.Compression;
using TestSupport;
using Xunit;

// Each test names its own store in the process's environment (SampleStore), so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ESRI.ArcGIS.REST.Tests
{
    /// <summary>The jobs of the REST handler, through the web root web/rest as the local start serves it.</summary>
    public class RestTests : IDisposable
    {
        /// <summary>
        /// The web root relative to the test binaries, five folders up.
        /// </summary>
        internal static readonly string WebRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web/rest");
        /// <summary>
        /// Field initializers run before the constructor body, so the store exists before the host
        /// is started over it.
        /// </summary>
        private readonly SampleStore store = new SampleStore();
        private readonly AspNetHost host;

        public RestTests()
        {
            host = new AspNetHost(WebRoot, "/rest");
        }

        public void Dispose()
        {
            // The host is stopped before the store is disposed, so the application is gone before
            // its store is.
            host.Dispose();
            store.Dispose();
        }

        [Fact]
        public void Catalog()
        {
            // An empty folder created in the store shows up in the catalog, listed before Samples.
            Directory.CreateDirectory(Path.Combine(store.Folder, "services/2009"));
            Assert.Contains("\"folders\":[\"2009\",\"Samples\"]", host.Get("/rest/services?f=json").Body);
            // With a callback the reply is JSONP, wrapped in the callback call with a leading
            // empty comment.
            WebResponse root = host.Get("/rest/services?f=pjson&callback=cb");
            Assert.StartsWith("/**/cb(", root.Body);
            Assert.Contains("\"Samples\"", root.Body);
            Assert.Contains("\"World\"", root.Body);
            Assert.Contains("Samples/WorldTiles", host.Get("/rest/services/Samples?f=json").Body);
            Assert.Contains("<a href=\"/rest/services/World/MapServer\">World</a>", host.Get("/rest/services").Body);
            Assert.Contains("Samples/WorldTiles/MapServer", host.Get("/rest/services?f=sitemap").Body);
            Assert.Contains("Invalid URL", host.Get("/rest/services/Geometry/GeometryServer/nosuchoperation").Body);
            // A missing folder gives 404 inside the JSON body for f=json, but as the HTTP status
            // for kmz.
            Assert.Contains("\"code\":404", host.Get("/rest/services/NoFolder?f=json").Body);
            Assert.Equal(404, host.Get("/rest/services/NoFolder?f=kmz").Status);
            // The bare root redirects to the services catalog.
            WebResponse empty = host.Get("/rest/");
            Assert.Equal(302, empty.Status);
            Assert.Equal("/rest/services", empty.Headers["Location"]);
        }

        [Fact]
        public void CatalogStaticETag()
        {
            WebResponse first = host.Get("/rest/services?f=json");
            string etag = first.Headers["ETag"];
            Assert.NotNull(etag);
            // The same request with its ETag in If-None-Match is answered 304 with no body.
            Assert.Equal(304, host.Get("/rest/services?f=json", "If-None-Match: " + etag).Status);
        }

        [Fact]
        public void MapService()
        {
            Assert.Contains("\"mapName\":\"Layers\"", host.Get("/rest/services/World/MapServer?f=json").Body);
            Assert.Contains("\"geometryType\":\"esriGeometryPolygon\"", host.Get("/rest/services/World/MapServer/1?f=json").Body);
            // KmlOf puts the entry name first, so this checks that the archive's entry is
            // World.kml.
            Assert.Contains("World.kml", KmlOf(host.Get("/rest/services/World/MapServer?f=kmz").BodyBytes));

            WebResponse image = host.Get("/rest/services/World/MapServer/export?bbox=-180,-90,180,90&size=400,200&f=image");
            Assert.Equal("image/png", image.Headers["Content-Type"]);
            using (var bitmap = new System.Drawing.Bitmap(new MemoryStream(image.BodyBytes)))
                Assert.Equal(400, bitmap.Width);
            // With f=json the export returns a link to the output image instead of the image.
            Assert.Contains("\"href\":\"/output/_ags_map", host.Get("/rest/services/World/MapServer/export?bbox=-180,-90,180,90&f=json").Body);

            // A 3-pixel tolerance on a 400-pixel image spanning 360 degrees is 3 × 0.9 = 2.7
            // degrees, enough to reach Paris and Eastland but not Nairobi.
            string identify = host.Get("/rest/services/World/MapServer/identify?geometry=2.3,48.8&geometryType=esriGeometryPoint" +
                "&tolerance=3&mapExtent=-180,-90,180,90&imageDisplay=400,200,96&layers=all&f=json").Body;
            Assert.Contains("\"value\":\"Paris\"", identify);
            Assert.Contains("\"value\":\"Eastland\"", identify);
            Assert.DoesNotContain("Nairobi", identify);

            // Only layer 1 is searched, so a city containing "land" would not be found.
            string find = host.Get("/rest/services/World/MapServer/find?searchText=land&layers=1&f=json").Body;
            Assert.Contains("Westland", find);
            Assert.DoesNotContain("Paris", find);

            // The where clause is POP>3000000 URL-encoded; Names keeps the reply's order.
            string where = host.Get("/rest/services/World/MapServer/0/query?where=POP%3E3000000&outFields=NAME&returnGeometry=false&f=json").Body;
            Assert.Equal(new[] { "Nairobi", "Sydney" }, Names(where));
            // The envelope runs from -10,30 to 40,60 and holds only Paris.
            string box = host.Get("/rest/services/World/MapServer/0/query?geometry=-10,30,40,60&geometryType=esriGeometryEnvelope&outFields=NAME&f=json").Body;
            Assert.Equal(new[] { "Paris" }, Names(box));

            // A layer id that does not exist gives a 400 error in the JSON body.
            Assert.Contains("\"error\":{\"code\":400", host.Get("/rest/services/World/MapServer/7?f=json").Body);
        }

        [Fact]
        public void Tiles()
        {
            // Tile URLs give level, row and column; tile/0/0/1 is read from
            // L00/R00000000/C00000001.png under this folder.
            string cache = Path.Combine(store.Folder, "directories/cache/Samples_WorldTiles/Layers/_alllayers/");
            WebResponse tile = host.Get("/rest/services/Samples/WorldTiles/MapServer/tile/0/0/1");
            Assert.Equal(File.ReadAllBytes(cache + "L00/R00000000/C00000001.png"), tile.BodyBytes);
            // Found tiles are cached for a day, 86400 seconds.
            Assert.Equal("max-age=86400", tile.Headers["Cache-Control"]);
            Assert.Equal(304, host.Get("/rest/services/Samples/WorldTiles/MapServer/tile/0/0/1", "If-None-Match: " + tile.Headers["ETag"]).Status);

            // A tile with no file gets blank.png with max-age=0, so clients keep no copy of it.
            WebResponse missing = host.Get("/rest/services/Samples/WorldTiles/MapServer/tile/1/1/3");
            Assert.Equal(File.ReadAllBytes(cache + "blank.png"), missing.BodyBytes);
            Assert.Equal("max-age=0", missing.Headers["Cache-Control"]);

            Assert.Equal(File.ReadAllBytes(cache + "L01/R00000000/C00000001.png"),
                host.Get("/rest/services/Samples/WorldTiles/MapServer/vetile/1").BodyBytes);
        }

        [Fact]
        public void Kml()
        {
            Assert.Contains("<NetworkLink>", KmlOf(host.Get("/rest/services/World/MapServer/generatekml?docName=world&layers=0,1&layerOptions=composite&f=kmz").BodyBytes));
            Assert.Contains("<NetworkLink>", KmlOf(host.Get("/rest/services/World/MapServer/kml/mapImage.kmz").BodyBytes));
            Assert.Contains("<NetworkLink>", KmlOf(host.Get("/rest/services/World/MapServer/kml/mapVectors.kmz").BodyBytes));
            // Region 0-0-1 links to the level-1 tile 1/0/2.
            string regions = KmlOf(host.Get("/rest/services/Samples/WorldTiles/MapServer/kml/regions/0-0-1.kmz").BodyBytes);
            Assert.Contains("/rest/services/Samples/WorldTiles/MapServer/tile/1/0/2.png", regions);

            string world = Path.Combine(store.Folder, "input/World.mxd");
            // Redlands' population is replaced by an empty value; the KMZ query still names the
            // city.
            File.WriteAllText(world, File.ReadAllText(world).Replace("<value>Redlands</value><value>71000</value>", "<value>Redlands</value><value />"));
            Assert.Contains("<name>Redlands</name>", KmlOf(host.Get("/rest/services/World/MapServer/0/query?where=OBJECTID%3D1&outFields=NAME,POP&returnGeometry=false&f=kmz").BodyBytes));
        }

        /// <summary>KML numbers are written with a decimal point whatever the server's culture.</summary>
        [Fact]
        public void KmlUnderCommaCulture()
        {
            string service = Path.Combine(store.Folder, "services/Samples/Network.MapServer.xml");
            // The Network service gets an enabled KmlServer extension so its KML endpoints answer.
            File.WriteAllText(service, File.ReadAllText(service).Replace("</extensions>", "<extension typeName=\"KmlServer\" enabled=\"true\" /></extensions>"));
            // UseCulture runs inside the application, so its request threads format numbers with a
            // comma as decimal separator unless the KML code fixes the culture.
            host.Run("/rest/services", typeof(RestTests), "UseCulture", "de-DE");
            string vectors = KmlOf(host.Get("/rest/services/Samples/Network/MapServer/kml/mapVectors.kmz").BodyBytes);
            Assert.Contains("<longitude>-117.19</longitude>", vectors);
            Assert.Contains("<north>34.08</north>", vectors);
            Assert.Contains("<west>-117.23</west>", KmlOf(host.Get("/rest/services/Samples/Network/MapServer/kml/mapImage.kmz").BodyBytes));
        }

        /// <summary>Runs in the application (host.Run): the culture of its request threads.</summary>
        public static void UseCulture(string name)
        {
            // DefaultThreadCurrentCulture applies to threads that have not set a culture of their
            // own.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo(name);
        }

        [Fact]
        public void Admin()
        {
            // Without a session cookie the admin page redirects.
            Assert.Equal(302, host.Get("/rest/admin").Status);
            // A wrong password sets no cookie.
            Assert.False(host.Post("/rest/admin/login", "username=gisadmin&password=wrong").Headers.ContainsKey("Set-Cookie"));
            WebResponse login = host.Post("/rest/admin/login", "username=gisadmin&password=gisadmin.1");
            // Only the name=value part before the first ";" of Set-Cookie is sent back.
            string cookie = "Cookie: " + login.Headers["Set-Cookie"].Split(';')[0];
            Assert.Contains("/rest/admin/cache", host.Get("/rest/admin", cookie).Body);
            Assert.Contains("The cache was cleared.", host.Get("/rest/admin/cache/clear", cookie).Body);

            // Policy and services-directory changes are written to rest.config in the host's
            // physical folder.
            string config = Path.Combine(host.PhysicalPath, "rest.config");
            host.Get("/rest/admin/cache/policy?mode=periodic&delay=30", cookie);
            Assert.Contains("<Cache mode=\"periodic\">", File.ReadAllText(config));
            host.Get("/rest/admin/cache/policy?mode=scheduled&time=12:30", cookie);
            Assert.Contains("<Time>12:30</Time>", File.ReadAllText(config));
            host.Get("/rest/admin/cache/policy?mode=manual", cookie);
            Assert.Contains("<Cache mode=\"manual\">", File.ReadAllText(config));

            host.Get("/rest/admin/sd/disable", cookie);
            Assert.Contains("<ServicesDirectory enabled=\"false\" />", File.ReadAllText(config));
            // With the services directory disabled the catalog answers 403; enabling it restores
            // 200.
            Assert.Equal(403, host.Get("/rest/services").Status);
            host.Get("/rest/admin/sd/enable", cookie);
            Assert.Equal(200, host.Get("/rest/services").Status);

            // Logout answers with an expiring cookie.
            Assert.Contains("expires=", host.Get("/rest/admin/logout", cookie).Headers["Set-Cookie"]);
        }

        [Fact]
        public void OfflineServer()
        {
            // A server.xml marked offline makes the catalog answer 500.
            File.WriteAllText(Path.Combine(store.Folder, "server.xml"), "<server online=\"false\" />");
            Assert.Equal(500, host.Get("/rest/services?f=json").Status);
        }

        internal static string KmlOf(byte[] kmz)
        {
            // Only the archive's first entry is read.
            using (ZipArchive zip = new ZipArchive(new MemoryStream(kmz)))
            using (StreamReader reader = new StreamReader(zip.Entries[0].Open()))
                return zip.Entries[0].Name + reader.ReadToEnd();
        }

        private static string[] Names(string json)
        {
            // Matches only attributes objects whose first key is NAME, in the order they appear in
            // the reply.
            var matches = System.Text.RegularExpressions.Regex.Matches(json, "\"attributes\":{\"NAME\":\"([^\"]*)\"");
            string[] names = new string[matches.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = matches[i].Groups[1].Value;
            return names;
        }
    }
}
