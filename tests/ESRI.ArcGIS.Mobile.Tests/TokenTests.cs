using System.Net;
using ESRI.ArcGIS.Mobile.CatalogServices;
using ESRI.ArcGIS.Mobile.MobileServices;
using GisServer;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>A server whose catalog requires tokens: a connection with credentials gets one from the token service
    /// and uses it (and gets a new one when the server refuses it); without one, or with a wrong password, it fails.</summary>
    public class TokenTests
    {
        [Fact]
        public void AServiceThatRequiresTokensIsReachedWithOne()
        {
            using (StandInServer server = new StandInServer(true))
            {
                ServerStore.Open().UpdateState(state => NameValue.Set(state.Properties, "TokenServiceUrl", "/tokens/"));
                WebException refused = Assert.Throws<WebException>(() => server.Service().Open(CacheOpenMode.Create));
                Assert.Equal(499, (int)((HttpWebResponse)refused.Response).StatusCode);

                MobileService service = server.Service();
                service.ServiceConnection.TokenCredential = new TokenCredential("viewer", "viewer.1");
                service.Open(CacheOpenMode.Create);
                service.ServiceConnection.WebClientProtocol.Url = TokenGenerator.ApplyToken(service.Url, "expired");
                GetFeaturesRequest request = service.GetFeatureDataAsync((FeatureLayer)service.Layers[0], null, null, null, null);
                Assert.True(request.AsyncWaitHandle.WaitOne(20000));
                Assert.Null(request.Exception);
                Assert.Equal(4, ((FeatureLayer)service.Layers[0]).GetFeatureCount(null));
                service.Close();

                MobileService wrong = server.Service();
                wrong.ServiceConnection.TokenCredential = new TokenCredential("viewer", "wrong");
                WebException forbidden = Assert.Throws<WebException>(() => wrong.Open(CacheOpenMode.Create));
                Assert.Equal(HttpStatusCode.Forbidden, ((HttpWebResponse)forbidden.Response).StatusCode);
            }
        }
    }
}
