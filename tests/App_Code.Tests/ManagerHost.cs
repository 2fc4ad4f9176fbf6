using System;
using System.IO;
using WebUtility = System.Net.WebUtility;
using System.Text.RegularExpressions;
using TestSupport;

namespace App_Code.Tests
{
    /// <summary>The web manager (web/manager) on a fresh copy of the sample GIS server store, with a user logged in
    /// through its log in page (gisadmin, an agsadmin member, unless another is given).</summary>
    public sealed class ManagerHost : IDisposable
    {
        public static readonly string Web = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web"));
        public readonly SampleStore Store = new SampleStore();
        public readonly AspNetHost Host;
        public string Cookie = "";

        /// <param name="siteRoot">The web site's root (the instance's applications, with its services config); by default
        /// the repository's web folder.</param>
        public ManagerHost(string siteRoot = null)
        {
            Host = new AspNetHost(Path.Combine(Web, "manager"), "/manager", root =>
            {
                string config = Path.Combine(root, "web.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"IISWebSiteRoot\" value=\"..\"", "key=\"IISWebSiteRoot\" value=\"" + (siteRoot ?? Web) + "\""));
            });
        }

        /// <summary>Posts the log in form; keeps the cookies it sets.</summary>
        public WebResponse LogIn(string user, string password)
        {
            WebResponse page = Get("/manager/Login.aspx");
            WebResponse response = Host.Post("/manager/Login.aspx", Form(page.Body) +
                "&Login1%24UserName=" + user + "&Login1%24Password=" + WebUtility.UrlEncode(password) + "&Login1%24LoginButton=Log+In",
                "Cookie: " + Cookie);
            Keep(response);
            return response;
        }

        public WebResponse Get(string path, params string[] headers)
        {
            string[] all = new string[headers.Length + 1];
            headers.CopyTo(all, 0);
            all[headers.Length] = "Cookie: " + Cookie;
            WebResponse response = Host.Get(path, all);
            Keep(response);
            return response;
        }

        /// <summary>The page's view state and event validation, as form fields.</summary>
        public static string Form(string page)
        {
            string form = "";
            foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
            {
                Match m = Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success)
                    form += (form.Length > 0 ? "&" : "") + name + "=" + WebUtility.UrlEncode(m.Groups[1].Value);
            }
            return form;
        }

        /// <summary>The page's form fields that a browser posts with a callback, but the text boxes: hidden inputs,
        /// checked boxes and radio buttons, each list's selected (else first) option.</summary>
        public static string CallbackForm(string page)
        {
            string form = "";
            foreach (Match input in Regex.Matches(page, "<input [^>]*>"))
            {
                string type = Attribute(input.Value, "type") ?? "text", name = Attribute(input.Value, "name");
                if (name != null && (type == "hidden" ||
                    ((type == "checkbox" || type == "radio") && input.Value.Contains("checked=\"checked\""))))
                    form += (form.Length > 0 ? "&" : "") + WebUtility.UrlEncode(name) + "=" + WebUtility.UrlEncode(WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "on"));
            }
            foreach (Match select in Regex.Matches(page, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success && !select.Value.Contains("multiple"))
                    option = Regex.Match(select.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"");
                if (option.Success)
                    form += "&" + WebUtility.UrlEncode(select.Groups[1].Value) + "=" + WebUtility.UrlEncode(WebUtility.HtmlDecode(option.Groups[1].Value));
            }
            return form;
        }

        /// <summary>Sends a callback of a page's callback button (its unique id), with the page's state; the callback's answer.</summary>
        public string Callback(string path, string page, string button, string argument)
        {
            return Host.Post(path, CallbackForm(page) + "&__CALLBACKID=" + WebUtility.UrlEncode(button) + "&__CALLBACKPARAM=" +
                WebUtility.UrlEncode(argument), "Cookie: " + Cookie).Body;
        }

        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        private void Keep(WebResponse response)
        {
            string setCookie;
            if (response.Headers.TryGetValue("Set-Cookie", out setCookie))
                foreach (string cookie in setCookie.Split('\n'))
                {
                    string pair = cookie.Split(';')[0].Trim();
                    string name = pair.Split('=')[0];
                    Cookie = Regex.Replace(Cookie, "(^|; )" + Regex.Escape(name) + "=[^;]*", "").Trim(';', ' ');
                    Cookie = (Cookie.Length > 0 ? Cookie + "; " : "") + pair;
                }
        }

        public void SetOnline(bool online)
        {
            string file = Path.Combine(Store.Folder, "server.xml");
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "online=\"\\w+\"", "online=\"" + (online ? "true" : "false") + "\""));
        }

        public void Dispose()
        {
            Host.Dispose();
            Store.Dispose();
        }
    }
}
