/*
 * Writes an HTML breadcrumb trail of links straight into the response for each kind of REST
 * resource page. WriteFolderBreadcrumbs runs first in every chain except the admin one, writing
 * the home link and one link per folder segment, and returns a StringBuilder holding the deepest
 * URL written so far. Each deeper writer takes that builder, appends its own path segment through
 * WriteServerHref or WriteServiceItem, and writes the next link. The one builder is therefore
 * changed in place down the chain, and each link's href is the path built up so far. Links after
 * the first are prefixed with "> ", so the trail reads Home > folder > service (Type) > item.
 */
using System;
using System.Web;
using System.Text;
using ESRI.ArcGIS.REST.MapServer;
namespace ESRI.ArcGIS.REST
{
    internal class BreadcrumbWriter
    {
        public static StringBuilder WriteFolderBreadcrumbs(RequestHandler handler)
        {
            // The home link uses GetServicesPath("/"); when the folder is empty or "/", this same
            // builder is what callers extend with the service segment.
            var href = new System.Text.StringBuilder(handler.GetServicesPath("/"));
            handler.Context.Response.Write(string.Format("<a href=\"{0}\">{1}</a> ", href, handler.GetString("Rest_Home")));
            if (!string.IsNullOrEmpty(handler.FolderName) && handler.FolderName != "/")
            {
                // For a real folder the builder restarts from GetServicesPath() with no argument,
                // and each segment is added to the path built so far: FolderName "a/b" writes
                // links ending "/a" and "/a/b" and leaves "/a/b" in href.
                href = new System.Text.StringBuilder(handler.GetServicesPath());
                string[] tokens = handler.FolderName.Split('/');
                for (int i = 0; i < tokens.Length; i++)
                {
                    // Empty segments from leading, trailing or doubled slashes are skipped, so no
                    // blank links are written.
                    if (tokens[i] != "")
                    {
                        href.AppendFormat("/{0}", RestUtils.UrlEncode(tokens[i]));
                        handler.Context.Response.Write(string.Format("> <a href=\"{0}\">{1}</a> ", href, HttpUtility.HtmlEncode(tokens[i])));
                    }
                }
            }
            return href;
        }
        public static void WriteAdminBreadcrumbs(RequestHandler handler)
        {
            // Admin pages get a single link with no "> " separator and no further levels.
            handler.Context.Response.Write(string.Format("<a href=\"{0}\">{1}</a>", handler.AdminPath, handler.GetString("Rest_Admin")));
        }
        public static StringBuilder WriteMapServerBreadcrumbs(MapServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.MapServiceName, "MapServer");
            return href;
        }
        public static void WriteGeocodeServerBreadcrumbs(GeocodeServer.GeocodeServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.GeocodeServiceName, "GeocodeServer");
        }
        public static void WriteMapLayerBreadcrumbs(MapLayerRequestHandler handler)
        {
            StringBuilder href = WriteMapServerBreadcrumbs(handler);
            // The layer item is added only when layer info was found, so an unknown layer leaves
            // the trail ending at the service; the URL uses the numeric id while the link shows
            // the layer name.
            if (handler.MapLayerInfo != null)
                WriteServiceItem(href, handler.Context, handler.LayerID.ToString(), handler.LayerName); 
        }
        public static StringBuilder WriteNAServerBreadcrumbs(NAServer.NAServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.NAServiceName, "NAServer");
            return href;
        }
        internal static void WriteNAServerLayerBreadcrumbs(NAServer.NAServerLayerRequestHandler handler)
        {
            StringBuilder href = WriteNAServerBreadcrumbs(handler);
            WriteServiceItem(href, handler.Context, handler.LayerName);
        }
        internal static StringBuilder WriteGPServerBreadcrumbs(GPServer.GPServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.GPServiceName, "GPServer");
            return href;
        }
        internal static StringBuilder WriteGPTaskBreadcrumbs(GPServer.GPTaskRequestHandler handler)
        {
            StringBuilder href = WriteGPServerBreadcrumbs(handler);
            WriteServiceItem(href, handler.Context, handler.TaskName);
            return href;
        }
        internal static void WriteGPJobBreadcrumbs(GPServer.GPJobRequestHandler handler)
        {
            WriteGPTaskBreadcrumbs(handler);
            // The job link is RawUrl cut just after the first occurrence of JobID, e.g.
            // ".../jobs/j1/x" becomes ".../jobs/j1"; the href returned by WriteGPTaskBreadcrumbs
            // is not used here.
            string jobUrlSegmnt = handler.RawUrl.Substring(0, handler.RawUrl.IndexOf(handler.JobID) + handler.JobID.Length);
            handler.Context.Response.Write(string.Format("> <a href=\"{0}\">{1}</a> ", RestUtils.UrlEncode(jobUrlSegmnt), HttpUtility.HtmlEncode(handler.JobID)));
        }
        internal static void WriteGPParameterBreadcrumbs(GPServer.GPParameterRequestHandler handler)
        {
            WriteGPJobBreadcrumbs(handler);
            // The parameter link points at the full RawUrl of the current request.
            handler.Context.Response.Write(string.Format("> <a href=\"{0}\">{1}</a> ", RestUtils.UrlEncode(handler.RawUrl), HttpUtility.HtmlEncode(handler.ParamName)));
        }
        internal static void WriteGeometryServerBreadcrumbs(ESRI.ArcGIS.REST.GeometryServer.GeometryServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.GeometryServiceName, "GeometryServer");
        }
        internal static void WriteImageServerBreadcrumbs(ImageServer.ImageServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.ServiceName, "ImageServer");
        }
        internal static StringBuilder WriteGlobeServerBreadcrumbs(GlobeServer.GlobeServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.ServiceName, "GlobeServer");
            return href;
        }
        internal static void WriteGlobeLayerBreadcrumbs(GlobeServer.GlobeLayerRequestHandler handler)
        {
            StringBuilder href = WriteGlobeServerBreadcrumbs(handler);
            if (handler.LayerInfo != null)
                WriteServiceItem(href, handler.Context, handler.LayerID.ToString(), handler.LayerName); 
        }
        internal static StringBuilder WriteGeoDataServerBreadcrumbs(GeoDataServer.GeoDataServerRequestHandler handler)
        {
            StringBuilder href = WriteFolderBreadcrumbs(handler);
            WriteServerHref(href, handler.Context, handler.ServiceName, "GeoDataServer");
            return href;
        }
        internal static void WriteGeoDataVersionBreadcrumbs(GeoDataServer.GeoDataVersionRequestHandler handler)
        {
            StringBuilder href = WriteGeoDataServerBreadcrumbs(handler);
            if (!string.IsNullOrEmpty(handler.VersionName))
                WriteServiceItem(href, handler.Context, string.Format("{0}/{1}", "versions", handler.VersionName), handler.VersionName);
        }
        internal static void WriteGeoDataReplicaBreadcrumbs(GeoDataServer.GeoDataReplicaRequestHandler handler)
        {
            StringBuilder href = WriteGeoDataServerBreadcrumbs(handler);
            if (!string.IsNullOrEmpty(handler.ReplicaName))
                WriteServiceItem(href, handler.Context, string.Format("{0}/{1}", "replicas", handler.ReplicaName), handler.ReplicaName);
        }
        #region helpers
        private static void WriteServerHref(StringBuilder href, HttpContext context, string serviceName, string serviceType)
        {
            // Only the text after the last '/' is used because the folder part is already in href:
            // "a/b/Roads" gives "Roads", and a name with no '/' is used whole since LastIndexOf
            // returns -1 and adding 1 makes 0.
            string lastToken = serviceName.Substring(serviceName.LastIndexOf('/') + 1);
            // Appends a segment such as "/Roads/MapServer", and the link text reads "Roads
            // (MapServer)".
            href.AppendFormat("/{0}/{1}", HttpUtility.UrlEncode(lastToken),serviceType);
            context.Response.Write(string.Format("> <a href=\"{0}\">{1} ({2})</a> ", href, HttpUtility.HtmlEncode(lastToken), serviceType));
        }
        private static void WriteServiceItem(StringBuilder href, HttpContext context, string item)
        {
            // The item serves both as the URL segment and as the displayed text.
            WriteServiceItem(href, context, item, item);
        }
        private static void WriteServiceItem(StringBuilder href, HttpContext context, string item, string displayName)
        {
            // The item is URL-encoded for the href and the display name HTML-encoded for the text,
            // then both are written after the "> " separator.
            href.AppendFormat("/{0}", RestUtils.UrlEncode(item));
            context.Response.Write(string.Format("> <a href=\"{0}\">{1}</a> ", href, HttpUtility.HtmlEncode(displayName)));
        }
        #endregion
    }
}
