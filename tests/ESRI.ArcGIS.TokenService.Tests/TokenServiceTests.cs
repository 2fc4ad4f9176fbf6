using System;
using System.IO;
using TestSupport;
using Xunit;

namespace ESRI.ArcGIS.TokenService.Tests
{
    public class TokenServiceTests : IDisposable
    {
        private static readonly string WebRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web/tokens");
        private readonly AspNetHost host = new AspNetHost(WebRoot, "/tokens");

        public void Dispose() { host.Dispose(); }

        [Fact]
        public void GetTokenByGet()
        {
            WebResponse r = host.Get("/tokens?request=getToken&username=viewer&password=viewer.1&clientid=requestip");
            Assert.True(r.Status == 200, r.Body);
            string plain = AesEncryptor.Decrypt(Utility.UrlDecodeToken(r.Body), "change-this-shared-key");
            Assert.StartsWith("viewer:", plain);
            Assert.EndsWith(": :ip.10.1.2.3", plain);
        }
    }
}
