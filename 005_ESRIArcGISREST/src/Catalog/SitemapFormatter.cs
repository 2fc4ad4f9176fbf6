/*
 * Serves the catalog as a sitemap XML document of service URLs instead of an HTML page, and hands
 * off to the HTML error output when the handler has errors or a REST exception. SitemapFormatter
 * builds the service list once from the current folder plus each direct child folder. It keeps
 * only types in Constants.ServiceTypes and writes one url/loc entry per service.
 * GeoSitemapFormatter overrides the tag hooks to declare a geo namespace, keep only MapServer and
 * ImageServer entries, and point each loc at the kmz output. The writer field is created in
 * WriteSitemapContent, so the Write*Tag and GetUrl hooks only work when called from inside it.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace ESRI.ArcGIS.REST.Catalog
{
    internal class SitemapFormatter : HtmlFormatter
    {
        protected CatalogRequestHandler handler;
        /// <summary>
        /// Assigned only in WriteSitemapContent; the overridable tag writers use it and need it
        /// open.
        /// </summary>
        protected XmlTextWriter writer;
        /// <summary>
        /// Merged service list, built on the first read of Services and reused afterwards.
        /// </summary>
        private List<ServiceInfo> services;

        public SitemapFormatter(CatalogRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        public override void Init()
        {
            // Do nothing.
        }

        protected override void WriteBody()
        {
            throw new InvalidOperationException();
        }

        protected override void WriteBreadcrumbs()
        {
            throw new InvalidOperationException();
        }

        protected override void WriteResponse()
        {
            // With no errors the base HTML response is skipped entirely and only the XML sitemap
            // is written.
            if (this.Handler.Errors.Count != 0 || this.RestException != null)
            {
                // Html Formatter will display errors
                base.WriteResponse();
                return;
            }

            WriteSitemapContent();
        }

        protected List<ServiceInfo> Services
        {
            get
            {
                // Only one level of child folders is visited: services of the current folder plus
                // those of each direct child, with no recursion into deeper folders.
                if (this.services == null)
                {
                    // Copying the handler's services into a new list keeps the AddRange calls
                    // below from changing the handler's own collection.
                    this.services = new List<ServiceInfo>(this.handler.Services);

                    foreach (string child in this.handler.ChildFolders)
                    {
                        Folder folder = this.handler.GetFolder(child);
                        this.services.AddRange(folder.Services);
                    }
                }

                return this.services;
            }
        }

        protected virtual void WriteSitemapContent()
        {
            // The content type is set before any body bytes are written to the response stream.
            this.handler.Context.Response.ContentType = "text/xml;charset=utf-8";
            this.writer = new XmlTextWriter(Context.Response.OutputStream, Encoding.UTF8);
            this.writer.Formatting = System.Xml.Formatting.Indented;
            this.writer.WriteStartDocument();

            this.WriteUrlSetTag();

            if (this.ShowServices)
            {
                foreach (ServiceInfo si in Services)
                {
                    // Types outside Constants.ServiceTypes are skipped; the geo subclass's
                    // WriteUrlTag narrows this further.
                    if (Constants.ServiceTypes.Contains(si.Type))
                    {
                        WriteUrlTag(si);
                    }
                }
            }

            // Closes the urlset element opened by WriteUrlSetTag; Close then also closes the
            // response output stream underneath the writer.
            this.writer.WriteEndElement();
            this.writer.Flush();
            this.writer.Close();
        }

        protected virtual void WriteUrlSetTag()
        {
            writer.WriteStartElement("urlset", "http://www.sitemaps.org/schemas/sitemap/0.9");
        }

        protected virtual void WriteUrlTag(ServiceInfo si)
        {
            writer.WriteStartElement("url");
            writer.WriteElementString("loc", GetUrl(si));
            this.writer.WriteEndElement(); // url
        }

        protected virtual string GetUrl(ServiceInfo si)
        {
            // The full service name, folder prefix included, goes through RestUtils.UrlEncode;
            // e.g. "Roads" of type MapServer gives GetPath("Roads") + "/" + encoded "Roads" +
            // "/MapServer".
            string url = string.Format("{0}/{1}/{2}",
                 this.GetPath(si.Name),
                 RestUtils.UrlEncode(si.Name),
                 si.Type);

            return url;
        }

        protected virtual bool ShowServices
        {
            get
            {
                // Either switch hides every entry, leaving an empty urlset element.
                if (handler.RestAppConfig.SecurityEnabled) return false;
                if (!this.handler.RestConfig.ServicesDirectory.Enabled) return false;

                return true;
            }
        }

        protected string GetPath(string serviceName)
        {
            // "Transport/Roads" splits into two parts, so the folder is "Transport"; "Roads"
            // alone, or a name with three or more parts, falls back to the root "/".
            string[] pathParts = serviceName.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string folder = "/";
            if (pathParts.Length == 2)
            {
                folder = pathParts[0];
            }

            return handler.GetServicesApplicationPath(folder);
        }
    }

    #region "GeoSitemapFormatter"

    internal class GeoSitemapFormatter : SitemapFormatter
    {

        /// <summary>
        /// Static and lazily filled, so all instances share one list; the null check is not locked.
        /// </summary>
        private static List<string> kmzTypes;

        public GeoSitemapFormatter(CatalogRequestHandler handler)
            : base(handler)
        {
            // Do nothing.
        }

        protected static List<string> SupportedKmzTypes
        {
            get
            {
                if (kmzTypes == null)
                {
                    kmzTypes = new List<string>();
                    kmzTypes.AddRange(new string[]
					{
						Constants.MapServer, Constants.ImageServer
					});
                }

                return kmzTypes;
            }
        }

        protected override bool ShowServices
        {
            get
            {
                // Unlike the base sitemap, this one does not check whether the services directory
                // is enabled.
                if (handler.RestAppConfig.SecurityEnabled) return false;

                return true;
            }
        }

        protected override void WriteUrlSetTag()
        {
            base.WriteUrlSetTag();
            // Declares the geo prefix on urlset; the "geo:" element names written in WriteUrlTag
            // are literal names that rely on this declaration to bind to the namespace.
            writer.WriteAttributeString("xmlns", "geo", null, "http://www.google.com/geo/schemas/sitemap/1.0");
        }

        protected override void WriteUrlTag(ServiceInfo si)
        {
            // Entries that passed the base type filter but are not MapServer or ImageServer
            // produce no url element at all.
            if (!GeoSitemapFormatter.SupportedKmzTypes.Contains(si.Type))
                return;

            writer.WriteStartElement("url");
            writer.WriteElementString("loc", GetUrl(si));

            writer.WriteStartElement("geo:geo");
            writer.WriteElementString("geo:format", "kmz");
            this.writer.WriteEndElement(); // geo

            this.writer.WriteEndElement(); // url
        }

        protected override string GetUrl(ServiceInfo si)
        {
            // Adds the kmz format to the base URL, e.g. ".../Roads/MapServer" becomes
            // ".../Roads/MapServer?f=kmz".
            return string.Format("{0}?f=kmz", base.GetUrl(si));
        }
    }

    #endregion
}
