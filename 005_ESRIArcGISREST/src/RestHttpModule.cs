using System;
using System.Collections;
using System.Web;

namespace ESRI.ArcGIS.REST
{
  /// <summary>
  /// The HTTP module of the REST application (registered beside RestHttpHandler in web.config). It
  /// runs the security filter once the request is authenticated; at the end of the request it
  /// writes the headers a handler left in Items["rest_headers"]; and just before the headers go
  /// out (when the body has passed the formatter's cache stream) it answers a static response
  /// (Items["staticHandler"]) with its ETag, or with 304 when the client already has it.
  /// </summary>
  public class RestHttpModule : IHttpModule
  {
    private const string BodyKey = "rest_body";

    public void Init(HttpApplication application)
    {
      application.PostAuthenticateRequest += OnPostAuthenticateRequest;
      application.EndRequest += OnEndRequest;
      application.PreSendRequestHeaders += OnPreSendRequestHeaders;
    }

    public void Dispose()
    {
    }

    private void OnPostAuthenticateRequest(object sender, EventArgs e)
    {
      Security.SecurityFilter.DoFilter(((HttpApplication)sender).Context);
    }

    private void OnEndRequest(object sender, EventArgs e)
    {
      HttpContext context = ((HttpApplication)sender).Context;

      Hashtable headers = context.Items[Constants.rest_headers] as Hashtable;
      if (headers != null)
      {
        foreach (DictionaryEntry header in headers)
        {
          if (String.Compare((string)header.Key, "Content-Type", true) == 0)
            context.Response.ContentType = (string)header.Value;
          else
            context.Response.AppendHeader((string)header.Key, (string)header.Value);
        }
      }

      // A response that carries its own ETag (a tile) needs no static one.
      if (headers != null && headers.ContainsKey("ETag"))
        context.Items.Remove(Constants.StaticHandler);
      if (context.Items[Constants.StaticHandler] != null)
        context.Items[BodyKey] = context.Response.Filter as CacheStream;
    }

    private void OnPreSendRequestHeaders(object sender, EventArgs e)
    {
      HttpContext context = ((HttpApplication)sender).Context;
      RequestHandler handler = context.Items[Constants.StaticHandler] as RequestHandler;
      if (handler == null || context.Response.StatusCode != 200)
        return;
      context.Items.Remove(Constants.StaticHandler);

      string etag = handler.ETag;
      if (etag == null)
      {
        // The first time a static response is sent, its ETag is the hash of the body that the
        // formatter's cache stream collected; later requests find it in the cache.
        CacheStream body = context.Items[BodyKey] as CacheStream;
        if (body == null || body.Length == 0)
          return;
        body.Position = 0;
        byte[] bytes = new byte[body.Length];
        body.Read(bytes, 0, bytes.Length);
        etag = handler.AddToCache(context.Request.Url.OriginalString, RestUtils.GetHash(bytes));
      }

      if (context.Request.Headers["If-None-Match"] == etag)
      {
        context.Response.StatusCode = 304;
        context.Response.SuppressContent = true;
      }
      else
      {
        context.Response.AppendHeader("ETag", etag);
      }
    }
  }
}
