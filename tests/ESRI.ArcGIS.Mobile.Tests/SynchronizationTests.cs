/*
 * Sends three requests at once against one new cache: the Countries features of a European extent,
 * a count of large Cities, and the Relief raster tiles of that extent. It then waits for one
 * RequestCompleted per request. The count comes from the server without storing any Cities
 * features, while the feature and tile requests fill the cache and report progress steps through
 * RequestProgressChanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>Getting data: the features of an extent, raster tiles and a feature count, with their events.</summary>
    public class SynchronizationTests
    {
        [Fact]
        public void FeaturesTilesAndCountsComeFromTheServer()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = server.Service();
                service.Open(CacheOpenMode.Create);
                FeatureLayer cities = (FeatureLayer)service.Layers[0], countries = (FeatureLayer)service.Layers[1];
                List<RequestProgressStep> steps = new List<RequestProgressStep>();
                List<RequestCompletedEventArgs> completed = new List<RequestCompletedEventArgs>();
                // Three completions are awaited, one each for the features, count and tiles
                // requests.
                CountdownEvent done = new CountdownEvent(3);
                // The handlers run on request threads, so both lists are locked on each add and
                // read.
                service.RequestProgressChanged += (sender, e) => { lock (steps) steps.Add(e.Step); };
                service.RequestCompleted += (sender, e) => { lock (completed) completed.Add(e); done.Signal(); };

                Envelope europe = new Envelope(new Coordinate(-20, 30), new Coordinate(40, 60));
                service.GetFeatureDataAsync(countries, europe, null, null, "features");
                GetFeatureCountRequest count = service.GetFeatureCountAsync(cities, new QueryFilter("POP > 3000000", true), "count");
                IList<Request> tiles = service.GetRasterDataAsync(europe, 0, 0, false, "tiles", service.Layers[2] as RasterLayer);
                Assert.True(done.Wait(30000));

                Assert.All(completed, e => Assert.Null(e.Error));
                // Two cities have a population over 3,000,000. The cache's Cities layer stays
                // empty, as asserted below, because a count stores no features.
                Assert.Equal(2, count.FeatureCount);
                Assert.Equal(1, countries.GetFeatureCount(null));
                Assert.True(countries.IsDataCached(europe));
                Assert.Equal(0, cities.GetFeatureCount(null));
                // Raster tiles are kept as files in the cache folder, matched here by their name
                // pattern.
                Assert.NotEmpty(Directory.GetFiles(service.CacheStoragePath, "Tile_2_*.bin"));
                Assert.True(tiles[0].Statistics.ResponseBytes > 0);
                // Progress events can arrive after completion, so Processing is polled for up to 5
                // seconds before the steps are checked.
                Assert.True(SpinWait.SpinUntil(() => { lock (steps) return steps.Contains(RequestProgressStep.Processing); }, 5000));
                Assert.Contains(RequestProgressStep.StartProcessing, steps);
                service.Close();
            }
        }
    }
}
