/*
 * Starts the token service's web root in an AspNetHost and asks it for tokens by GET and POST,
 * decrypting each answer with the shared key to read its fields. Other cases check the status and
 * text sent for wrong, locked, incomplete or malformed requests, and that plain HTTP is refused
 * when RequireSSL is set. CheckTokenTests first mints a token inside the application through
 * AspNetHost.Run. A second Run then validates it on a request carrying it in the query, so both
 * steps use the application's Token class.
 */
using System;
using System.IO;
using System.Web;
using TestSupport;
using Xunit;

namespace ESRI.ArcGIS.TokenService.Tests
{
    /// <summary>Getting a token: requests through the token service's web root (module, handler, membership).</summary>
    public class GetTokenTests : IDisposable
    {
        /// <summary>
        /// Five levels up from the test's bin folder to the checkout, then into web/tokens.
        /// </summary>
        internal static readonly string WebRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web/tokens");
        /// <summary>
        /// Must equal the key the service encrypts with, or Decrypt yields nothing readable.
        /// </summary>
        internal const string Key = "change-this-shared-key";
        private readonly AspNetHost host = new AspNetHost(WebRoot, "/tokens");

        public void Dispose() { host.Dispose(); }

        /// <summary>
        /// Tokens reach the client URL-encoded, so they are decoded before the AES decryption.
        /// </summary>
        private static string Decrypt(string token)
        {
            return AesEncryptor.Decrypt(Utility.UrlDecodeToken(token), Key);
        }

        [Fact]
        public void GetTokenByGet()
        {
            // With clientid=requestip the token is bound to the caller's address, which the test
            // host always reports as 10.1.2.3.
            WebResponse r = host.Get("/tokens/?request=getToken&username=viewer&password=viewer.1&clientid=requestip");
            Assert.True(r.Status == 200, r.Body);
            string plain = Decrypt(r.Body);
            Assert.StartsWith("viewer:", plain);
            // The plain token is colon-separated: user first, client last.
            Assert.EndsWith(": :ip.10.1.2.3", plain);
        }

        [Fact]
        public void GetTokenByPostWithExpiration()
        {
            WebResponse r = host.Post("/tokens/gettoken.html", "request=getToken&username=viewer&password=viewer.1&clientid=ref.example.com&expiration=30");
            Assert.True(r.Status == 200, r.Body);
            // Field 1 is the expiry in milliseconds since 1970 UTC and field 3 the client id.
            string[] parts = Decrypt(r.Body).Split(':');
            long expires = Convert.ToInt64(parts[1]);
            // Example: expiration=30 gives now plus 1,800,000 ms; the one-minute margin on each
            // side covers the time between request and check.
            long inThirty = (long)(DateTime.UtcNow.AddMinutes(30) - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Assert.InRange(expires, inThirty - 60000, inThirty + 60000);
            Assert.Equal("ref.example.com", parts[3]);
        }

        [Fact]
        public void WrongPasswordAndLockedAccountAreRefused()
        {
            WebResponse wrong = host.Get("/tokens/?request=getToken&username=viewer&password=wrong");
            // Both refusals are 403; only the body tells a wrong password from a locked account.
            Assert.Equal(403, wrong.Status);
            Assert.Equal("Invalid credentials specified.", wrong.Body);
            WebResponse locked = host.Get("/tokens/?request=getToken&username=locked&password=locked.1");
            Assert.Equal(403, locked.Status);
            Assert.StartsWith("Account has been locked.", locked.Body);
        }

        [Fact]
        public void MissingPasswordIsInvalidParameters()
        {
            WebResponse r = host.Get("/tokens/?request=getToken&username=viewer");
            Assert.Equal(400, r.Status);
            Assert.Equal("Invalid parameters", r.Body);
        }

        [Fact]
        public void NonNumericExpirationIsAnError()
        {
            WebResponse r = host.Get("/tokens/?request=getToken&username=viewer&password=viewer.1&clientid=requestip&expiration=abc");
            // A non-number expiration is not checked first, so its FormatException reaches the
            // error page with status 500.
            Assert.Equal(500, r.Status);
            Assert.Contains("FormatException", r.Body);
        }
    }

    /// <summary>
    /// Needs its own host, because RequireSSL has to be changed in web.config before the
    /// application starts.
    /// </summary>
    public class RequireSslTests
    {
        [Fact]
        public void PlainHttpIsRefusedWhenSslIsRequired()
        {
            // The prepare callback edits the host's scratch copy of web.config, not the source web
            // root.
            using (AspNetHost host = new AspNetHost(GetTokenTests.WebRoot, "/tokens", root =>
                File.WriteAllText(Path.Combine(root, "web.config"), File.ReadAllText(Path.Combine(root, "web.config"))
                    .Replace("key=\"RequireSSL\" value=\"false\"", "key=\"RequireSSL\" value=\"true\""))))
            {
                string query = "/tokens/?request=getToken&username=viewer&password=viewer.1";
                WebResponse plain = host.Get(query);
                Assert.Equal(403, plain.Status);
                Assert.Equal("SSL is required to request a token.", plain.Body);
                // The same query succeeds once the request counts as secure, which the test header
                // alone decides.
                Assert.Equal(200, host.Get(query, "X-Test-Https: on").Status);
            }
        }
    }

    /// <summary>Checking a token: the Token class as the REST security filter uses it, on a request of the web application.</summary>
    public class CheckTokenTests : IDisposable
    {
        private readonly AspNetHost host = new AspNetHost(GetTokenTests.WebRoot, "/tokens");

        public void Dispose() { host.Dispose(); }

        /// <summary>Runs in the application: a token as the token service issues it.</summary>
        public static string Mint(string user, string clientId, string minutes)
        {
            // Runs in the application's domain and returns a string, so the token crosses back to
            // the test as plain text.
            return new Token(user, "", clientId, minutes).ToString();
        }

        /// <summary>Runs in the application: checks the request's token as the REST security filter does; "valid|user|roles".</summary>
        public static string CheckRequest(string referer)
        {
            // The token is read from the current request (here its token query value); Referer is
            // set before Validate so the client check can use it.
            Token token = new Token(false);
            token.Referer = referer;
            token.Validate();
            return token.IsValid() + "|" + token.UserName + "|" + (token.IsValid() ? token.Roles : "");
        }

        /// <summary>
        /// Mints and checks in two separate Run calls, each on its own request, just as a client
        /// would carry the token from one to the other.
        /// </summary>
        private string Check(string user, string clientId, string minutes, bool tamper, string referer)
        {
            string token = (string)host.Run("/tokens/", typeof(CheckTokenTests), "Mint", user, clientId, minutes);
            // Changes only the first character (A to B, anything else to A), which must be enough
            // to make the token fail validation.
            if (tamper)
                token = (token[0] == 'A' ? "B" : "A") + token.Substring(1);
            return (string)host.Run("/tokens/services?token=" + token, typeof(CheckTokenTests), "CheckRequest", referer);
        }

        [Fact]
        public void ValidTokenGivesItsUserAndRoles()
        {
            // The roles come from membership for gisadmin, joined with commas.
            Assert.Equal("True|gisadmin|agsadmin,Editors", Check("gisadmin", "ref.example.com", "30", false, "http://example.com/app"));
        }

        [Fact]
        public void ExpiredOrTamperedTokenIsInvalid()
        {
            // A lifetime of -1 minutes gives a token that has already expired.
            Assert.StartsWith("False", Check("viewer", "ref.example.com", "-1", false, "http://example.com/"));
            Assert.StartsWith("False", Check("viewer", "ref.example.com", "30", true, "http://example.com/"));
        }

        [Fact]
        public void RefererMustHoldTheWholeClientName()
        {
            // Client id ref.referer.com is accepted from a referer on referer.com and refused from
            // other.com.
            Assert.StartsWith("True", Check("viewer", "ref.referer.com", "30", false, "http://referer.com/page"));
            Assert.StartsWith("False", Check("viewer", "ref.referer.com", "30", false, "http://other.com/page"));
        }
    }
}
