using System;
using System.Web;
using ESRI.ArcGIS.ADF.Connection.AGS;

namespace ESRI.ArcGIS.REST
{
  /// <summary>
  /// The HTTP handler used by the ESRI.ArcGIS.REST.dll.
  /// </summary>
  internal class RestHttpHandler : IHttpHandler
  {
    #region IHttpHandler Members

    /// <summary>
    /// Returning true lets ASP.NET reuse one instance across requests, so per-request state must
    /// stay in locals and the HttpContext, never in fields.
    /// </summary>
    bool IHttpHandler.IsReusable
    {
      get { return true; }
    }

    void IHttpHandler.ProcessRequest(HttpContext context)
    {
      RequestHandler requestHandler = null;
      try
      {
        Logger.Info(String.Format("Handling REST request"));

        RequestHandlerFactory factory = new RequestHandlerFactory(context);
        requestHandler = factory.CreateHandler();
        requestHandler.ProcessRequest();
        // CompleteRequest skips the remaining pipeline events once the handler has written its
        // response.
        context.ApplicationInstance.CompleteRequest();
      }
      catch (Exception e)
      {
        Logger.Error(String.Format("{0} :: {1}", e.Message, e.StackTrace));

        // Any failure, including one from the factory before a handler exists, is answered through
        // the error handler, so requestHandler may still be null below.
        RequestHandler errorHandler = new ServerErrorHandler(context, e);
        errorHandler.ProcessRequest();
      }
      finally
      {
        // The connection is looked up in context.Items so it is disposed whether the request
        // succeeded or failed; a missing or non-connection entry gives null and is skipped.
        AGSServerConnection conn = context.Items["connection_key"] as AGSServerConnection;
        if (conn != null) conn.Dispose();
      }

      // Need to redirect so that ending slash will show up in URL, which
      // is important for resolving relative links to stylesheets, images, etc.
      if (requestHandler != null && requestHandler.RedirectUrl != null)
      {
        // The redirect runs after the connection is disposed and only when a handler was created;
        // after an exception requestHandler may be null and no redirect happens.
        context.Response.Redirect(requestHandler.RedirectUrl);
      }
    }

    #endregion
  }
}
