using System.IO;
using System.Threading;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>Requests that do not end well: one cancelled while the server works on it, and one to a service
    /// that the server does not have.</summary>
    public class RequestTests
    {
        [Fact]
        public void ARunningRequestIsCancelled()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = server.Service();
                service.Open(CacheOpenMode.Create);
                FeatureLayer cities = (FeatureLayer)service.Layers[0];
                RequestCompletedEventArgs completed = null;
                service.RequestCompleted += (sender, e) => completed = e;
                // Any request whose path contains this text waits inside the server until Release
                // is set. Held signals its arrival, so Cancel runs while the request is in
                // progress.
                server.Hold = "/MobileServer";
                GetFeaturesRequest request = service.GetFeatureDataAsync(cities, null, null, null, null);
                Assert.True(server.Held.WaitOne(10000));
                request.Cancel();
                Assert.True(request.Cancelled);
                Assert.True(SpinWait.SpinUntil(() => completed != null, 5000));
                Assert.True(completed.Cancelled);
                // Release lets the held server thread answer. The half-second sleep gives that
                // late response time to arrive, and a count of 0 shows it was not stored.
                server.Release.Set();
                Thread.Sleep(500);
                Assert.Equal(0, cities.GetFeatureCount(null));
                service.Close();
            }
        }

        [Fact]
        public void ARequestToAMissingServiceFails()
        {
            using (StandInServer server = new StandInServer())
            {
                // Create has to fetch the schema from the server, so a missing service fails
                // already in Open.
                Assert.Throws<IOException>(() => server.Service("Nowhere").Open(CacheOpenMode.Create));
                MobileService service = server.Service();
                service.Open(CacheOpenMode.Create);
                // Only the Url changes; the cache built from World stays open, so the count
                // request itself is what fails.
                service.Url = server.Url + "/services/Nowhere/MapServer/MobileServer";
                GetFeatureCountRequest request = service.GetFeatureCountAsync((FeatureLayer)service.Layers[0], new QueryFilter(), null);
                Assert.True(request.AsyncWaitHandle.WaitOne(20000));
                Assert.Equal(RequestErrorCode.FatalServerError, Assert.IsType<RequestException>(request.Exception).ErrorCode);
                Assert.Contains("Nowhere", request.Exception.Message);
                service.Close();
            }
        }
    }
}
