// Test helper: the GIS server stand-in as the mobile SDK meets it over HTTP: a fresh copy of the sample store, the
// services web root (web/services: the catalog and the mobile servers) and, when asked, the token service
// (web/tokens), each run through the real ASP.NET pipeline (AspNetHost), behind an HttpListener on a free port of
// 127.0.0.1. Hold makes the requests whose path it matches wait until Release is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ESRI.ArcGIS.Mobile.MobileServices;
using TestSupport;
using Xunit;

// Each server names its own store in the process's environment (SampleStore), so the tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ESRI.ArcGIS.Mobile.Tests
{
    public sealed class StandInServer : IDisposable
    {
        private static readonly string Web = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web"));
        public readonly SampleStore Store = new SampleStore();
        public readonly string Url;
        public string Hold;
        public readonly ManualResetEvent Held = new ManualResetEvent(false), Release = new ManualResetEvent(false);
        private readonly AspNetHost services, tokens;
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> caches = new List<string>();

        public StandInServer(bool withTokens = false)
        {
            services = new AspNetHost(Path.Combine(Web, "services"), "/services");
            if (withTokens)
                tokens = new AspNetHost(Path.Combine(Web, "tokens"), "/tokens");
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>A mobile service on a new cache folder of the named map service.</summary>
        public MobileService Service(string name = "World")
        {
            string folder = Path.Combine(Path.GetTempPath(), "mobilecache-" + Guid.NewGuid().ToString("N"));
            caches.Add(folder);
            return new MobileService { Url = Url + "/services/" + name + "/MapServer/MobileServer", CacheStoragePath = folder };
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                HttpListenerRequest request = context.Request;
                MemoryStream body = new MemoryStream();
                request.InputStream.CopyTo(body);
                List<string> headers = new List<string>();
                foreach (string name in request.Headers.AllKeys)
                    headers.Add(name + ": " + request.Headers[name]);
                // As web/start.sh does: the catalog answers at the services application's root.
                string path = request.RawUrl == "/services" ? "/services/" : request.RawUrl;
                if (Hold != null && path.Contains(Hold))
                {
                    Held.Set();
                    Release.WaitOne();
                }
                TestSupport.WebResponse response = (path.StartsWith("/tokens") ? tokens : services)
                    .Send(request.HttpMethod, path, request.HttpMethod == "POST" ? body.ToArray() : null, headers.ToArray());
                context.Response.StatusCode = response.Status;
                string type;
                if (response.Headers.TryGetValue("Content-Type", out type))
                    context.Response.ContentType = type;
                context.Response.OutputStream.Write(response.BodyBytes, 0, response.BodyBytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        public void Dispose()
        {
            Release.Set();
            listener.Close();
            services.Dispose();
            if (tokens != null)
                tokens.Dispose();
            Store.Dispose();
            foreach (string folder in caches)
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
        }
    }
}
