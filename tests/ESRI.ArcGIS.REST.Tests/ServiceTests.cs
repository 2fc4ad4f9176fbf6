/*
 * Runs HTTP GET requests through an in-process ASP.NET host, mounted at "/rest" over the shared
 * web root, against a sample data folder. It covers the geometry, geoprocessing, geocode, geodata,
 * globe, image and network services. xUnit builds a new instance for each Fact, so every test gets
 * its own store and host, and Dispose releases both afterwards. Most checks look for substrings of
 * the JSON body. The rest read the status code, headers, decoded image pixels, or KML taken out of
 * a KMZ by RestTests.KmlOf.
 */
using System;
using System.IO;
using System.Threading;
using TestSupport;
using Xunit;

namespace ESRI.ArcGIS.REST.Tests
{
    /// <summary>The jobs of the geometry, geoprocessing, geocode, geodata, globe, image and network services, through
    /// the web root web/rest against the sample store.</summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Get prepends this prefix. Tests that call host.Get directly add it themselves.
        /// </summary>
        private const string Services = "/rest/services/";
        /// <summary>
        /// The first point (5,5) lies inside Square and the second (50,5) lies outside. That is why
        /// the within relation in Geometry reports only the pair with geometry1Index 0.
        /// </summary>
        private const string Points = "{\"geometryType\":\"esriGeometryPoint\",\"geometries\":[{\"x\":5,\"y\":5},{\"x\":50,\"y\":5}]}";
        /// <summary>
        /// This is a closed ring 20 wide and 10 high. Its area 20*10=200, its perimeter
        /// 2*(20+10)=60 and its center (10,5) are the values Geometry checks. It is put into query
        /// strings unescaped.
        /// </summary>
        private const string Square = "[{\"rings\":[[[0,0],[0,10],[20,10],[20,0],[0,0]]]}]";
        /// <summary>
        /// Tests write extra files into store.Folder. Because each test has its own instance, those
        /// files never reach another test.
        /// </summary>
        private readonly SampleStore store = new SampleStore();
        private readonly AspNetHost host = new AspNetHost(RestTests.WebRoot, "/rest");

        /// <summary>
        /// The host is disposed before the store it was set up against.
        /// </summary>
        public void Dispose()
        {
            host.Dispose();
            store.Dispose();
        }

        /// <summary>
        /// Only the body comes back. Tests that need the status, headers or raw bytes call host.Get
        /// with the Services prefix instead.
        /// </summary>
        private string Get(string path)
        {
            return host.Get(Services + path).Body;
        }

        [Fact]
        public void Geometry()
        {
            Assert.Contains("\"x\":-13024380.42", Get("Geometry/GeometryServer/project?inSR=4326&outSR=102113&geometries=-117,34&f=json"));
            Assert.Contains("[-115.916", Get("Geometry/GeometryServer/buffer?inSR=4326&distances=100&unit=9036&geometries=-117,34&f=json"));
            // This is the same buffer request with an unknown unit code, and it is refused by
            // parameter name.
            Assert.Contains("Parameter 'unit' is invalid", Get("Geometry/GeometryServer/buffer?inSR=4326&distances=100&unit=12345&geometries=-117,34&f=json"));
            Assert.Contains("{\"areas\":[200],\"lengths\":[60]}", Get("Geometry/GeometryServer/areasAndLengths?sr=102113&polygons=" + Square + "&f=json"));
            Assert.Contains("\"x\":10,\"y\":5", Get("Geometry/GeometryServer/labelPoints?sr=4326&polygons=" + Square + "&f=json"));
            string within = Get("Geometry/GeometryServer/relation?sr=4326&relation=esriSpatialRelWithin&geometries1=" + Points +
                "&geometries2={\"geometryType\":\"esriGeometryPolygon\",\"geometries\":" + Square + "}&f=json");
            Assert.Equal("{\"relations\":[{\"geometry1Index\":0,\"geometry2Index\":0}]}", within);
        }

        /// <summary>A server whose culture writes a decimal comma reads the request's numbers and writes KML's with a point.</summary>
        [Fact]
        public void DecimalComma()
        {
            // The third argument is a callback that receives the root folder. It edits web.config
            // to put a de-DE globalization element right after <system.web>, so this host formats
            // numbers with a comma.
            using (AspNetHost german = new AspNetHost(RestTests.WebRoot, "/rest", root => File.WriteAllText(Path.Combine(root, "web.config"),
                File.ReadAllText(Path.Combine(root, "web.config")).Replace("<system.web>", "<system.web><globalization culture=\"de-DE\" />"))))
            {
                // A ring starting at -116.9 = -117 + 0.1 shows that the distance "0.1" was parsed
                // with a point despite the culture.
                Assert.Contains("[[[-116.9,34]", german.Get(Services + "Geometry/GeometryServer/buffer?inSR=4326&distances=0.1&geometries=-117,34&f=json").Body);
                // The KML bound 36.5 must be written with a point, not "36,5".
                Assert.Contains("<north>36.5</north>", RestTests.KmlOf(german.Get(Services + "Samples/Elevation/ImageServer/exportImage?bbox=-120,32,-114,36.5&size=6,4&f=kmz").BodyBytes));
            }
        }

        /// <summary>How the geometry handlers read their parameters: a geometry type of no kind, an odd list of
        /// coordinates, a spatial reference that is not a number and geometries given by a URL that is no web address
        /// are refused as the code words it.</summary>
        [Fact]
        public void GeometryParameters()
        {
            Assert.Contains("Invalid geometry type: esriGeometryCircle",
                Get("Geometry/GeometryServer/project?inSR=4326&outSR=102113&geometries={\"geometryType\":\"esriGeometryCircle\",\"geometries\":[]}&f=json"));
            // Three numbers cannot form x,y pairs.
            Assert.Contains("The geometry is not in a valid format.", Get("Geometry/GeometryServer/project?inSR=4326&outSR=102113&geometries=1,2,3&f=json"));
            // "4326.0" is refused because inSR must be a whole number.
            Assert.Contains("Parameter 'inSR' is invalid", Get("Geometry/GeometryServer/project?inSR=4326.0&outSR=102113&geometries=1,2&f=json"));
            Assert.Contains("\"The relation parameter has no nine-character intersection pattern: bogus\"]",
                Get("Geometry/GeometryServer/relation?sr=4326&relation=esriSpatialRelRelation&relationParam=bogus&geometries1=" + Points + "&geometries2=" + Points + "&f=json"));
            File.WriteAllText(Path.Combine(store.Folder, "points.json"), Points);
            File.WriteAllText(Path.Combine(store.Folder, "square.json"), Square);
            File.WriteAllText(Path.Combine(store.Folder, "line.json"), "[{\"paths\":[[[0,0],[3,4]]]}]");
            // new Uri on the absolute folder path gives a file URI. The trailing slash lets file
            // names be appended, and the closing quote and brace are added at each call.
            string file = "{\"url\":\"" + new Uri(store.Folder + "/");
            // The project, areasAndLengths and lengths operations are each checked, and each one
            // refuses a URL of this kind with the same message.
            Assert.Contains("Unable to read from the URL", Get("Geometry/GeometryServer/project?inSR=4326&outSR=102113&geometries=" + file + "points.json\"}&f=json"));
            Assert.Contains("Unable to read from the URL", Get("Geometry/GeometryServer/areasAndLengths?sr=102113&polygons=" + file + "square.json\"}&f=json"));
            Assert.Contains("Unable to read from the URL", Get("Geometry/GeometryServer/lengths?sr=102113&polylines=" + file + "line.json\"}&f=json"));
        }

        /// <summary>An operation that the geometry service fails (a spatial reference of no kind, a ring or path of one
        /// point) answers with its error, not with an empty result.</summary>
        [Fact]
        public void GeometryFailures()
        {
            // A ring with a single point, which the polygon operations below cannot measure.
            const string Dot = "[{\"rings\":[[[0,0]]]}]";
            // The input is valid, but outSR 99999 makes the projection fail.
            Assert.Contains("Error projecting geometries", Get("Geometry/GeometryServer/project?inSR=4326&outSR=99999&geometries=-117,34&f=json"));
            Assert.Contains("The areas and lengths of the geometries could not be computed.", Get("Geometry/GeometryServer/areasAndLengths?sr=4326&polygons=" + Dot + "&f=json"));
            Assert.Contains("The label points of the polygons could not be computed.", Get("Geometry/GeometryServer/labelPoints?sr=4326&polygons=" + Dot + "&f=json"));
            Assert.Contains("The lengths of the polylines could not be computed.", Get("Geometry/GeometryServer/lengths?sr=4326&polylines=[{\"paths\":[[[0,0]]]}]&f=json"));
            Assert.Contains("The geometries could not be simplified.",
                Get("Geometry/GeometryServer/simplify?sr=4326&geometries={\"geometryType\":\"esriGeometryPolyline\",\"geometries\":[{\"paths\":[[[0,0]]]}]}&f=json"));
        }

        [Fact]
        public void Geoprocessing()
        {
            // The input points get a date field, for the date attribute given as a number below.
            string toolbox = Path.Combine(store.Folder, "input", "Buffer.toolbox.xml"), tools = File.ReadAllText(toolbox);
            // The field goes before the first Shape field. If the toolbox had none, IndexOf would
            // return -1 and Insert would throw.
            File.WriteAllText(toolbox, tools.Insert(tools.IndexOf("<field name=\"Shape\""), "<field name=\"Visited\" type=\"Date\" />"));
            string points = "{\"geometryType\":\"esriGeometryPoint\",\"features\":[{\"geometry\":{\"x\":-117.18,\"y\":34.06},\"attributes\":{\"NAME\":\"Redlands\"}}]}";
            // The JSON values are escaped, since their quotes, braces and commas would otherwise
            // break the query string.
            string inputs = "Input_Points=" + Uri.EscapeDataString(points) + "&Distance=" + Uri.EscapeDataString("{\"distance\":10,\"units\":\"esriKilometers\"}");
            string executed = Get("Samples/Buffer/GPServer/BufferPoints/execute?" + inputs + "&f=json");
            Assert.Contains("\"rings\":[[[-117.0715669", executed);
            // The Distance parameter is echoed into the output attributes as the string "10".
            Assert.Contains("\"Name\":\"Redlands\",\"Distance\":\"10\"", executed);
            Assert.Contains("Parameter 'Distance' is not specified", Get("Samples/Buffer/GPServer/BufferPoints/execute?Input_Points=" + Uri.EscapeDataString(points) + "&f=json"));
            File.WriteAllText(Path.Combine(store.Folder, "points.json"), points);
            // A file URL given as the input points is refused.
            Assert.Contains("Unable to from URL", Get("Samples/Buffer/GPServer/BufferPoints/execute?Input_Points=" +
                Uri.EscapeDataString("{\"url\":\"" + new Uri(Path.Combine(store.Folder, "points.json")) + "\"}") + "&Distance=1&f=json"));
            Assert.Contains("Service 'NoSuch' of type GPServer is not available.", Get("NoSuch/GPServer/BufferPoints?f=json"));
            // The date as milliseconds since 1970, the form the server writes dates in.
            Assert.Contains("\"rings\":[[[-117.0715669", Get("Samples/Buffer/GPServer/BufferPoints/execute?" +
                inputs.Replace(Uri.EscapeDataString("\"Redlands\""), Uri.EscapeDataString("\"Redlands\",\"Visited\":1230768000000")) + "&f=json"));
            // The asynchronous service checks its parameters on submit and answers the missing
            // Distance directly.
            Assert.Contains("Parameter 'Distance' is not specified", Get("Samples/BufferJobs/GPServer/BufferPoints/submitJob?Input_Points=" + Uri.EscapeDataString(points) + "&f=json"));

            // submitJob answers with a 302 whose Location is the job's status URL. host.Get does
            // not follow it, so the status and header stay visible.
            WebResponse submitted = host.Get(Services + "Samples/BufferJobs/GPServer/BufferPoints/submitJob?" + inputs + "&f=json");
            string job = submitted.Headers["Location"];
            Assert.Equal(302, submitted.Status);
            // This polls up to 50 times at 100 ms, about five seconds, for esriJobSucceeded. On
            // timeout the loop just ends, and the later asserts fail instead.
            for (int i = 0; i < 50 && !host.Get(job).Body.Contains("esriJobSucceeded"); i++)
                Thread.Sleep(100);
            // The job id is the last path segment of Location with its query cut off. For
            // ".../jobs/abc?f=json" it is "abc", which must exist as a folder under
            // directories/jobs.
            Assert.True(Directory.Exists(Path.Combine(store.Folder, "directories/jobs", job.Substring(job.LastIndexOf('/') + 1).Split('?')[0])));
            // The result URL puts /results/Output_Polygons before the query and keeps f=json.
            string result = job.Replace("?", "/results/Output_Polygons?");
            Assert.Contains("\"rings\":[[[-117.0715669", host.Get(result + "&returnType=data").Body);
            // With returnType=data the result gives the features. With bbox the extent follows the
            // given box. With neither it gives a map image link and a whole-world extent.
            Assert.Contains("\"extent\":{\"xmin\":1,\"ymin\":2,", host.Get(result + "&bbox=1,2,3,4").Body);
            string map = host.Get(result).Body;
            Assert.Contains("\"mapImage\":{\"href\":\"/output/_ags_map", map);
            Assert.Contains("\"extent\":{\"xmin\":-180,", map);
            // Swapping to f=image makes the same result URL serve the PNG itself.
            Assert.Equal("image/png", host.Get(result.Replace("f=json", "f=image")).Headers["Content-Type"]);
            Assert.Contains("jobs/", RestTests.KmlOf(host.Get(job.Replace("?f=json", "/kml/job.kmz")).BodyBytes));
        }

        [Fact]
        public void Geocode()
        {
            // outFields=Zip limits the candidate's attributes to Zip alone.
            string found = Get("Samples/Addresses/GeocodeServer/findAddressCandidates?Address=380+New+York+Street&City=Redlands&outFields=Zip&f=json");
            Assert.Equal("{\"candidates\":[{\"address\":\"380 New York St, Redlands, 92373\",\"location\":{\"x\":-117.1956,\"y\":34.0572," +
                "\"spatialReference\":{\"wkid\":4326}},\"score\":80,\"attributes\":{\"Zip\":\"92373\"}}]}", found);
            // Leaving out the Address parameter is reported as the missing Street field.
            Assert.Contains("The field Street is required.", Get("Samples/Addresses/GeocodeServer/findAddressCandidates?City=Redlands&f=json"));
            // The location is given as x,y, so 36.82 is the x value here.
            Assert.Contains("\"Address\":\"1 Kenyatta Avenue\"", Get("Samples/Addresses/GeocodeServer/reverseGeocode?location=36.82,-1.29&distance=1000&f=json"));
        }

        [Fact]
        public void GeoData()
        {
            Assert.Contains("\"versions\":[\"sde.DEFAULT\",\"gis.Edits\",\"gis.Review\"]", Get("Samples/Parcels/GeoDataServer?f=json"));
            // The ancestors are listed from the nearest parent up to the root version.
            Assert.Contains("\"ancestorVersions\":[\"gis.Edits\",\"sde.DEFAULT\"]", Get("Samples/Parcels/GeoDataServer/versions/gis.Review?f=json"));
            Assert.Contains("\"sibGenerationNumber\":2", Get("Samples/Parcels/GeoDataServer/replicas/gis.FieldCrew?f=json"));
        }

        [Fact]
        public void Globe()
        {
            Assert.Contains("\"layers\":[{\"id\":0,\"name\":\"Cities\"},{\"id\":1,\"name\":\"Countries\"}]", Get("Samples/Globe/GlobeServer?f=json"));
            // Layer 1 is addressed by its id in the path.
            Assert.Contains("\"extent\":{\"xmin\":-125,\"ymin\":30,\"xmax\":10,\"ymax\":52", Get("Samples/Globe/GlobeServer/1?f=json"));
        }

        [Fact]
        public void Image()
        {
            Assert.Contains("\"minValues\":[0],\"maxValues\":[2100]", Get("Samples/Elevation/ImageServer?f=json"));
            // This asks for a 6 by 4 pixel image over the box, so (5,0) is the top-right pixel and
            // (0,3) and (5,3) are the bottom corners.
            WebResponse image = host.Get(Services + "Samples/Elevation/ImageServer/exportImage?bbox=-120,32,-114,36&size=6,4&f=image");
            using (var bitmap = new System.Drawing.Bitmap(new MemoryStream(image.BodyBytes)))
            {
                Assert.Equal(255, bitmap.GetPixel(5, 0).R);
                Assert.Equal(0, bitmap.GetPixel(0, 3).R);
                // An alpha of 0 means the bottom-right pixel is fully transparent.
                Assert.Equal(0, bitmap.GetPixel(5, 3).A);
            }
        }

        [Fact]
        public void Network()
        {
            // The stops are taken from the service's layer named Stops rather than given as
            // coordinates.
            string route = Get("Samples/Network/NAServer/Route/solve?stops={\"type\":\"layer\",\"layerName\":\"Stops\"}&f=json");
            Assert.Contains("\"routeName\":\"Depot - Park\"", route);
            Assert.Contains("\"text\":\"Turn left on Elm St\"", route);
            Assert.Contains("[-117.18,34.05],[-117.18,34.07]", route);
            // The stops are x,y pairs separated by semicolons, and the barrier is one more point.
            // The blocked route must then run along x -117.2 rather than -117.18.
            string blocked = Get("Samples/Network/NAServer/Route/solve?stops=-117.219,34.0503;-117.1602,34.06&barriers=-117.19,34.05&f=json");
            Assert.Contains("[-117.2,34.05],[-117.2,34.07]", blocked);
            // The ClosestFacility layer refuses solve with its own message.
            Assert.Contains("This layer does not support the solve operation.", Get("Samples/Network/NAServer/ClosestFacility/solve?stops=-117.219,34.0503&f=json"));
        }
    }
}
