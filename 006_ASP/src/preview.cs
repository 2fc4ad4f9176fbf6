/*
 * Serves a preview image of a server service, reading service name, type and optional width and
 * height from the request and writing the PNG bytes from the services manager, or redirecting to a
 * fallback GIF when there are no bytes or any step throws.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ServerManager;
using ESRI.ArcGIS.ADF.Manager.Framework;

public class preview : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        try
        {
            IServicesManager servicesMgr = ServerManagerFactory.GetServicesManager();
            string service_name = context.Request["service"];
            string service_type = context.Request["serviceType"];
            string width = context.Request["width"];
            string height = context.Request["height"];

            // Defaults hold only when a parameter is absent; a present but non-numeric value makes
            // TryParse set the size to 0.
            int imageWidth = 100;
            int imageHeight = 66;
            if (!String.IsNullOrEmpty(width))
                Int32.TryParse(width, out imageWidth);
            if (!String.IsNullOrEmpty(height))
                Int32.TryParse(height, out imageHeight);

            byte[] bytes = null;
            if (!String.IsNullOrEmpty(service_name) && !String.IsNullOrEmpty(service_type))
            {
                bytes = servicesMgr.GetPreviewImage(service_type, service_name, imageHeight, imageWidth);
            }

            if (bytes != null && bytes.Length > 0)
            {
                context.Response.ContentType = "image/png";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                // A missing name or type, or null or empty bytes, all end here.
                context.Response.Redirect("~/Modules/Services/images/no_preview.gif", true);
            }
        }
        catch (System.Exception)
        {
            context.Response.Redirect("~/Modules/Services/images/no_preview.gif", true);
        }


    }

    public bool IsReusable
    {
        get
        {
            // Returning false means a new handler instance serves each request.
            return false;
        }
    }
}
