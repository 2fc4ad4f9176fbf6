// Test helper: the web manager served (at /) from a copy of web/manager, with the instance's other web applications
// (security, tokens, REST, services) copied beside it into a site folder that the web server stand-in names (not
// inside it: a web.config written below an application restarts it), and a session logged in through the manager's
// log in page; pages are requested, forms posted and callbacks sent as a browser would (cookies, hidden fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using TestSupport;

namespace App_Web.Tests
{
    public sealed class ManagerSite : IDisposable
    {
        private static readonly string Web = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web");
        private readonly SampleStore store = new SampleStore();
        private readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
        public readonly AspNetHost Host;
        /// <summary>The folder of the instance's web applications (security, tokens, rest, services).</summary>
        public string Site { get; private set; }

        public ManagerSite()
        {
            Host = new AspNetHost(Path.Combine(Web, "manager"), "/", root =>
            {
                Site = root + "-site";
                foreach (string app in new[] { "security", "tokens", "rest", "services" })
                    CopyTree(Path.Combine(Web, app), Path.Combine(Site, app));
                string config = Path.Combine(root, "web.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"IISWebSiteRoot\" value=\"..\"",
                    "key=\"IISWebSiteRoot\" value=\"../" + Path.GetFileName(Site) + "\"").Replace("<appSettings>",
                    "<appSettings><add key=\"DefaultPassword\" value=\"gis'admin.1\" />"));
            });
            Post("Login.aspx", "Login1%24UserName=gisadmin&Login1%24Password=gisadmin.1&Login1%24txtAGS=localhost&Login1%24LoginButton=Log+In");
        }

        public string Get(string page)
        {
            return Keep(Host.Get("/" + page, CookieHeader)).Body;
        }

        /// <summary>Posts the page's form: its hidden fields (from a fresh GET) and the given fields.</summary>
        public WebResponse Post(string page, string fields)
        {
            string hidden = Hidden(Get(page));
            return Keep(Host.Post("/" + page, hidden + "&" + fields, CookieHeader));
        }

        /// <summary>Sends a client callback to a control of the page; the callback's answer (its JSON unescaped).</summary>
        public string Callback(string page, string control, string argument)
        {
            string hidden = Hidden(Get(page));
            return Regex.Unescape(Keep(Host.Post("/" + page, hidden + "&__CALLBACKID=" + HttpUtility.UrlEncode(control) +
                "&__CALLBACKPARAM=" + HttpUtility.UrlEncode(argument), CookieHeader)).Body);
        }

        public string WebConfig(string app)
        {
            return File.ReadAllText(Path.Combine(Site, app, "web.config"));
        }

        private string CookieHeader
        {
            get
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> cookie in cookies)
                    pairs.Add(cookie.Key + "=" + cookie.Value);
                return "Cookie: " + string.Join("; ", pairs.ToArray());
            }
        }

        private WebResponse Keep(WebResponse response)
        {
            string setCookies;
            if (response.Headers.TryGetValue("Set-Cookie", out setCookies))
                foreach (string line in setCookies.Split('\n'))
                {
                    string pair = line.Split(';')[0];
                    cookies[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
                }
            return response;
        }

        private static string Hidden(string html)
        {
            List<string> fields = new List<string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                Match name = Regex.Match(input.Value, "name=\"(__[^\"]*)\"");
                Match value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
                if (name.Success)
                    fields.Add(name.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(value.Groups[1].Value)));
            }
            return string.Join("&", fields.ToArray());
        }

        private static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Dispose()
        {
            Host.Dispose();
            try { Directory.Delete(Site, true); } catch (IOException) { }
            store.Dispose();
        }
    }
}
