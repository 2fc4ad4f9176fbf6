using System;
using System.Data;
using System.Threading;
using GisServer;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>Posting edits: the server's store holds them and other caches get them; a dedicated version keeps its
    /// edits apart until it is closed.</summary>
    public class PostTests
    {
        /// <summary>
        /// Reads straight from the server's store, without HTTP. It finds the feature of layer 0 in
        /// World's map document whose second value is the city name and returns its third value. It
        /// returns null when no feature matches, which is how the deletion of Sydney is detected.
        /// </summary>
        private static string PopulationOf(string city)
        {
            ServerStore store = ServerStore.Open();
            GisServer.Layer layer = store.GetDocument(store.GetService("World", "MapServer")).FindLayer(0);
            GisServer.Feature feature = layer.Features.Find(f => f.Values[1] == city);
            return feature == null ? null : feature.Values[2];
        }

        /// <summary>
        /// Waits up to 20 seconds for the request and then requires that it has no exception, so a
        /// timeout and a failed request both fail the test.
        /// </summary>
        private static void Wait(Request request)
        {
            Assert.True(request.AsyncWaitHandle.WaitOne(20000));
            Assert.Null(request.Exception);
        }

        [Fact]
        public void PostedEditsReachTheStoreAndAnotherCache()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = FeatureReadTests.Download(server);
                FeatureLayer cities = (FeatureLayer)service.Layers[0];
                FeatureDataTable table = cities.GetDataTable(null);
                FeatureDataRow lima = table.NewRow();
                lima["NAME"] = "Lima";
                lima["POP"] = 9700000;
                lima.Geometry = new Point(-77.04, -12.05);
                table.Rows.Add(lima);
                // Paris and Sydney are existing rows; the assertions after the post expect them as
                // feature ids 2 and 4.
                table.Select("NAME = 'Paris'")[0]["POP"] = 2200000;
                table.Select("NAME = 'Sydney'")[0].Delete();
                // Only here are the table's rows written into the layer. The post below sends the
                // layer's edits, and HasEdits is false once it has succeeded.
                table.SaveInFeatureLayer();

                PostFeaturesRequest post = service.PostFeaturesAsync(null);
                Wait(post);
                Assert.False(cities.HasEdits);
                // AddedFeatures maps the new row's local Fid to the id the server assigned, 5
                // here. The count on the next line shows the local layer now holds a feature with
                // that id.
                Assert.Equal(5, post.AddedFeatures["Cities"][lima.Fid]);
                Assert.Equal(new[] { 2 }, post.ModifiedFeatures["Cities"]);
                Assert.Equal(new[] { 4 }, post.Deletedfeatures["Cities"]);
                Assert.Equal(1, cities.GetFeatureCount(new QueryFilter(new[] { 5 })));
                Assert.Equal("2200000", PopulationOf("Paris"));
                Assert.Equal("9700000", PopulationOf("Lima"));
                Assert.Null(PopulationOf("Sydney"));

                // A cache downloaded after the post has the new point and no Sydney, so the edits
                // reached the server and not only the first cache.
                MobileService other = FeatureReadTests.Download(server);
                FeatureLayer otherCities = (FeatureLayer)other.Layers[0];
                // The last argument, 5, is the number of decimal places compared for the
                // longitude.
                Assert.Equal(-77.04, ((Point)otherCities.GetDataTable(new QueryFilter("NAME = 'Lima'", true)).Rows[0]["Shape"]).Coordinate.X, 5);
                Assert.Equal(0, otherCities.GetFeatureCount(new QueryFilter("NAME = 'Sydney'", true)));
                other.Close();
                service.Close();
            }
        }

        [Fact]
        public void AFailedPostIsResubmitted()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = FeatureReadTests.Download(server);
                FeatureDataTable table = ((FeatureLayer)service.Layers[0]).GetDataTable(new QueryFilter("NAME = 'Paris'", true));
                table.Rows[0]["POP"] = 2200000;
                table.SaveInFeatureLayer();
                string url = service.Url;
                // Pointing the Url at a service the server does not have makes the post fail.
                // RequestCompleted fires on the failure, and the request keeps the exception.
                service.Url = server.Url + "/services/Nowhere/MapServer/MobileServer";
                ManualResetEvent failed = new ManualResetEvent(false);
                service.RequestCompleted += (sender, e) => failed.Set();
                PostFeaturesRequest post = service.PostFeaturesAsync(null);
                Assert.True(failed.WaitOne(20000));
                Assert.NotNull(post.Exception);

                service.Url = url;
                // Resubmit sends the same request again once the Url is restored, and on success
                // its result maps are filled as on a first post.
                post.Resubmit();
                Wait(post);
                Assert.Equal(new[] { 2 }, post.ModifiedFeatures["Cities"]);
                Assert.Equal("2200000", PopulationOf("Paris"));
                service.Close();
            }
        }

        [Fact]
        public void ADedicatedVersionKeepsItsEditsUntilItIsClosed()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = FeatureReadTests.Download(server);
                FeatureLayer cities = (FeatureLayer)service.Layers[0];
                Workspace workspace = cities.Workspace;
                // Creates the version on the server for the layer's workspace before the layer is
                // switched to it.
                Wait(service.CreateDedicatedVersionAsync(workspace, "Survey", null));
                cities.ChangeVersionName("Survey");
                // After the switch the local layer has no features, so the data is fetched again,
                // this time for the version.
                Assert.Equal(0, cities.GetFeatureCount(null));
                Wait(service.GetFeatureDataAsync(cities, null, null, null, null));
                FeatureDataTable table = cities.GetDataTable(new QueryFilter("NAME = 'Paris'", true));
                table.Rows[0]["POP"] = 2300000;
                table.SaveInFeatureLayer();
                Wait(service.PostFeaturesAsync(null));
                // The post went into the version, so the default data read from the store still
                // has the old population of 2,100,000.
                Assert.Equal("2100000", PopulationOf("Paris"));

                // Closing with Retain brings the version's edit into the store's default data. The
                // name still exists afterwards, which is why creating it again fails with
                // VersionAlreadyExists.
                Wait(service.CloseDedicatedVersionAsync(workspace, "Survey", CloseVersionActions.Retain, null));
                Assert.Equal("2300000", PopulationOf("Paris"));
                Request again = service.CreateDedicatedVersionAsync(workspace, "Survey", null);
                // The expected failures are awaited on the handle directly, because Wait would
                // reject their exceptions.
                Assert.True(again.AsyncWaitHandle.WaitOne(20000));
                Assert.Equal(RequestErrorCode.VersionAlreadyExists, Assert.IsType<RequestException>(again.Exception).ErrorCode);
                Wait(service.CloseDedicatedVersionAsync(workspace, "Survey", CloseVersionActions.Discard, null));
                // Discarding an already discarded version is answered with InvalidChildVersion.
                Request gone = service.CloseDedicatedVersionAsync(workspace, "Survey", CloseVersionActions.Discard, null);
                Assert.True(gone.AsyncWaitHandle.WaitOne(20000));
                Assert.Equal(RequestErrorCode.InvalidChildVersion, Assert.IsType<RequestException>(gone.Exception).ErrorCode);
                service.Close();
            }
        }
    }
}
