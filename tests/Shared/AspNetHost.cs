// Test helper: hosts a web root in an ASP.NET application domain of this process (System.Web.Hosting), so that
// a request runs through the real pipeline: web.config, HTTP modules, handlers, membership.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace TestSupport
{
    /// <summary>
    /// Returned by Worker across the application-domain boundary, so it must be serializable and is
    /// passed as a copy.
    /// </summary>
    [Serializable]
    public sealed class WebResponse
    {
        public int Status;
        public string Body;
        public byte[] BodyBytes;
        /// <summary>
        /// Case-insensitive, so tests can look up "Set-Cookie" or "Location" in any case.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class AspNetHost : IDisposable
    {
        /// <summary>
        /// CreateApplicationHost runs one at a time across all hosts in the process.
        /// </summary>
        private static readonly object Starting = new object();
        /// <summary>
        /// A proxy to the Worker inside the application's domain; every request and Run goes
        /// through it.
        /// </summary>
        private readonly Worker worker;
        public string PhysicalPath { get; private set; }

        /// <summary>Copies the web root (with the bin/ that the build filled) to a scratch folder, adds this test's
        /// assemblies to its bin/, and starts the application.</summary>
        /// <param name="prepare">Changes the copied web root (e.g. its web.config) before the application starts.</param>
        public AspNetHost(string webRoot, string virtualPath = "/", Action<string> prepare = null)
        {
            PhysicalPath = Path.Combine(Path.GetTempPath(), "aspnethost-" + Guid.NewGuid().ToString("N"));
            CopyTree(webRoot, PhysicalPath);
            if (prepare != null)
                prepare(PhysicalPath);
            string bin = Path.Combine(PhysicalPath, "bin");
            Directory.CreateDirectory(bin);
            // Every assembly of the test's folder goes into bin, so the new domain can load Worker
            // and the test types that Run names; existing files are overwritten.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                if (file.EndsWith(".dll") || file.EndsWith(".exe"))
                    File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);
            lock (Starting)
                worker = (Worker)ApplicationHost.CreateApplicationHost(typeof(Worker), virtualPath, PhysicalPath);
        }

        public WebResponse Get(string pathAndQuery, params string[] headers)
        {
            return Send("GET", pathAndQuery, (string)null, headers);
        }

        public WebResponse Post(string path, string form, params string[] headers)
        {
            return Send("POST", path, form, headers);
        }

        /// <summary>headers: "Name: value" lines, e.g. "Cookie: a=b".</summary>
        public WebResponse Send(string verb, string pathAndQuery, string body, string[] headers)
        {
            // A null body stays null, so Request adds no Content-Type or Content-Length.
            return Send(verb, pathAndQuery, body == null ? null : Encoding.UTF8.GetBytes(body), headers);
        }

        public WebResponse Send(string verb, string pathAndQuery, byte[] body, string[] headers)
        {
            // Passing null for the params array gives an empty header list.
            return worker.Process(verb, pathAndQuery, body, headers ?? new string[0]);
        }

        /// <summary>Runs a public static method of a test inside the application, while it handles a GET of pathAndQuery
        /// (HttpContext.Current is that request). Arguments and result must cross application domains.</summary>
        public object Run(string pathAndQuery, Type type, string method, params object[] args)
        {
            // The type travels as its assembly-qualified name and is resolved inside the
            // application's domain.
            return worker.Run(pathAndQuery, type.AssemblyQualifiedName, method, args);
        }

        public void Dispose()
        {
            // Only the scratch folder is removed; an IOException is swallowed and the folder is
            // left behind.
            try { Directory.Delete(PhysicalPath, true); } catch (IOException) { }
        }

        private static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }

    /// <summary>
    /// Created inside the application's domain by CreateApplicationHost; returning null from
    /// InitializeLifetimeService keeps its proxy from expiring between calls.
    /// </summary>
    public sealed class Worker : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public WebResponse Process(string verb, string pathAndQuery, byte[] body, string[] headers)
        {
            string path = pathAndQuery, query = "";
            // Splits at the first '?': "/tokens/?a=b" gives path "/tokens/" and query "a=b".
            int q = pathAndQuery.IndexOf('?');
            if (q >= 0) { path = pathAndQuery.Substring(0, q); query = pathAndQuery.Substring(q + 1); }
            Request request = new Request(verb, path, query, body, headers);
            HttpRuntime.ProcessRequest(request);
            // The runtime may finish the request on another thread, so this waits for
            // EndOfRequest's signal; the result of WaitOne is not checked, and after 60 seconds
            // the response holds what was sent so far.
            request.Done.WaitOne(TimeSpan.FromSeconds(60));
            request.Response.BodyBytes = request.Output.ToArray();
            // BodyBytes keeps the raw output; Body is its UTF-8 reading.
            request.Response.Body = Encoding.UTF8.GetString(request.Response.BodyBytes);
            return request.Response;
        }

        public object Run(string pathAndQuery, string typeName, string method, object[] args)
        {
            string path = pathAndQuery, query = "";
            int q = pathAndQuery.IndexOf('?');
            if (q >= 0) { path = pathAndQuery.Substring(0, q); query = pathAndQuery.Substring(q + 1); }
            // The context is built on a new request that does not go through HttpRuntime, so no
            // module or handler runs before the method.
            HttpContext.Current = new HttpContext(new Request("GET", path, query, null, new string[0]));
            try
            {
                // Only a public method is found by this name, and it is invoked with no target, so
                // it must be static.
                return Type.GetType(typeName, true).GetMethod(method).Invoke(null, args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // The inner exception's full text becomes the message, so the caller still sees
                // its type and stack trace.
                throw new Exception(e.InnerException.ToString());
            }
            finally
            {
                // Cleared so later work on this thread does not see the fake request.
                HttpContext.Current = null;
            }
        }
    }

    /// <summary>
    /// Serves one request: hands the runtime the verb, paths, headers and body, and records status,
    /// headers and output into Response and Output.
    /// </summary>
    internal sealed class Request : SimpleWorkerRequest
    {
        /// <summary>
        /// path is the file the runtime maps; pathInfo is what follows it in the URL.
        /// </summary>
        private readonly string verb, path, pathInfo, query;
        private readonly byte[] body;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly MemoryStream Output = new MemoryStream();
        public readonly WebResponse Response = new WebResponse();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// The base class gets the path without its leading slash and a null writer, because output
        /// is captured by the overrides below.
        /// </summary>
        public Request(string verb, string path, string query, byte[] body, string[] headerLines)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            this.verb = verb;
            // A page method's URL ("Page.aspx/Method") names the page; the rest is its path info.
            System.Text.RegularExpressions.Match page = System.Text.RegularExpressions.Regex.Match(path, @"^(.*?\.as[hmp]x)(/.*)$");
            this.path = page.Success ? page.Groups[1].Value : path;
            pathInfo = page.Success ? page.Groups[2].Value : "";
            this.query = query;
            this.body = body;
            foreach (string line in headerLines)
            {
                // Each line needs a colon; without one, IndexOf returns -1 and Substring throws. A
                // repeated name keeps its last value.
                int colon = line.IndexOf(':');
                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            // A body with no type counts as a posted form, so the runtime fills Request.Form from
            // it.
            if (body != null && !headers.ContainsKey("Content-Type"))
                headers["Content-Type"] = "application/x-www-form-urlencoded";
            // The length is taken from the body's bytes and replaces any Content-Length the caller
            // gave.
            if (body != null)
                headers["Content-Length"] = this.body.Length.ToString();
        }

        public override string GetHttpVerbName() { return verb; }
        public override string GetUriPath() { return path + pathInfo; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return pathInfo; }

        public override string GetFilePathTranslated()
        {
            // Removes the application's virtual path from the front: with app path "/tokens",
            // "/tokens/gettoken.html" maps to gettoken.html under the physical root; Math.Min
            // keeps a path shorter than the app path from throwing.
            string relative = path.Substring(Math.Min(GetAppPath().TrimEnd('/').Length, path.Length)).TrimStart('/');
            return Path.Combine(GetAppPathTranslated(), relative.Replace('/', Path.DirectorySeparatorChar));
        }
        public override string GetQueryString() { return query; }
        public override string GetRawUrl() { return query.Length > 0 ? path + pathInfo + "?" + query : path + pathInfo; }
        /// <summary>
        /// Fixed, so tokens bound to the request address can be checked against one known value.
        /// </summary>
        public override string GetRemoteAddress() { return "10.1.2.3"; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        /// <summary>
        /// Any X-Test-Https header, whatever its value, makes the request secure.
        /// </summary>
        public override bool IsSecure() { return headers.ContainsKey("X-Test-Https"); }

        public override string GetKnownRequestHeader(int index)
        {
            string value;
            // Known headers are looked up by their standard name in the same dictionary as all
            // others.
            return headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
        }

        /// <summary>The headers that are not known ones (as Request.Headers lists them).</summary>
        public override string[][] GetUnknownRequestHeaders()
        {
            // Leaves out known headers, which the runtime reads through GetKnownRequestHeader
            // instead.
            List<string[]> unknown = new List<string[]>();
            foreach (KeyValuePair<string, string> header in headers)
                if (GetKnownRequestHeaderIndex(header.Key) < 0)
                    unknown.Add(new[] { header.Key, header.Value });
            return unknown.ToArray();
        }

        public override string GetUnknownRequestHeader(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The whole body is handed over at once; it is null for a request without one.
        /// </summary>
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        /// <summary>
        /// Only the code is kept; the status text is dropped.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { Response.Status = statusCode; }
        /// <summary>
        /// Known response headers go into the same dictionary under their standard names.
        /// </summary>
        public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }

        /// <summary>A header sent several times (Set-Cookie) keeps all its values, one a line.</summary>
        public override void SendUnknownResponseHeader(string name, string value)
        {
            string sent;
            // Example: cookies "a=1; path=/" and "b=2" give "a=1; path=/\nb=2", and Split(';')[0]
            // in the tests then takes "a=1".
            Response.Headers[name] = Response.Headers.TryGetValue(name, out sent) ? sent + "\n" + value : value;
        }

        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                // A negative length means the rest of the file after offset; one Read is made, and
                // only the bytes it returns are written.
                byte[] data = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(data, 0, data.Length);
                Output.Write(data, 0, read);
            }
        }

        public override void EndOfRequest()
        {
            base.EndOfRequest();
            // Set after the base class finishes, so Process reads the output only once the runtime
            // is done with it.
            Done.Set();
        }
    }
}
