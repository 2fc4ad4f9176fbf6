/*
 * Renders the HTML catalog page for one services folder from the handler given to the constructor.
 * Init runs first and records a 403 error when the folder requires SSL but the request used
 * another scheme. WriteBody throws a 404 when no folder was resolved. Otherwise it writes the
 * version line, an optional KMZ footprint link, the child-folder list and the service list.
 */
namespace ESRI.ArcGIS.REST.Catalog
{
    internal class CatalogHtmlFormatter : HtmlFormatter
    {
        public CatalogHtmlFormatter(CatalogRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Same object as the base handler, kept with its concrete type so folder, service and
        /// config members can be read without casts.
        /// </summary>
        private CatalogRequestHandler handler;

        protected override void WriteBreadcrumbs()
        {
			BreadcrumbWriter.WriteFolderBreadcrumbs(handler);
        }


        protected override string Header
        {
            get
            {
                return string.Format(GetString("Rest_FolderHeader"), handler.FolderName);
            }
        }

        protected override void WriteHead()
        {
            AddTitle();
            AddCssLink();
            AddMetaTags();
        }

        public override void Init()
        {
            base.Init();
            // The scheme test ignores case, so HTTPS also passes; a null Folder skips this check
            // and is reported as not found in WriteBody instead.
            if (this.handler.Folder != null && this.handler.Folder.RequireSSL && string.Compare(Context.Request.Url.Scheme, "https", true) != 0)
            {
                this.RestException = new RestException(GetString("Rest_SSLRequired"), null, System.Net.HttpStatusCode.Forbidden);
            }
        }
        
        protected override void WriteBody()
        {
            if (handler.Folder == null)
            {
                string message = string.Format(GetString("Rest_FolderNotFound"), handler.FolderName);
                throw new RestException(message, null, System.Net.HttpStatusCode.NotFound);
            }
            WriteBreakingLine(string.Format("<b>{0} </b>{1}", GetString("Rest_CurrentVersionLabel"), handler.RestConfig.CurrentVersion));
            WriteBreakingLine();
            // The KMZ footprint link appears only when tokens are not required, and it points back
            // at this same path with f=kmz.
            if(!handler.RestAppConfig.RequireToken)
            {
                WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewFootprintsInLabel")));
                string kmzUrl = string.Format("{0}?f={1}", Context.Request.Url.AbsolutePath, "kmz");
                WriteBreakingLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", kmzUrl, GetString("Rest_GoogleEarth")));
                WriteBreakingLine();
            }
            
            if (handler.ChildFolders.Count > 0)
            {
                WritePropertyLoc("Rest_Folders", "");                
                WriteLine("<ul id='folderList'>");
                foreach (string folder in handler.ChildFolders)
                {
                    WriteLine(FormatFolderLink(folder));
                }
                WriteLine("</ul>");
            }

            // The count is taken before the type filter, so a folder whose services all have types
            // outside Constants.ServiceTypes gets the services heading with an empty list, not the
            // no-services message.
            if (handler.Services.Count > 0)
            {
                WritePropertyLoc("Rest_Services", "");
				WriteLine("<ul id='serviceList'>");
                foreach (ServiceInfo si in handler.Services)
                {
                    if (Constants.ServiceTypes.Contains(si.Type))
                    {
                        WriteLine(FormatServiceLink(si));
                    }
                }                
                WriteBreakingLine("</ul>");
			}
			else
			{
				WritePropertyLoc("Rest_Services", "");
				WriteLine("<ul id='serviceList'>");
				WriteLine("<i>" + GetString("Rest_NoServicesInFolder") + "</i>");
				WriteBreakingLine("</ul>");
			}


        }

		private string FormatFolderLink(string folder)
		{
			string link = string.Format("<li><a href=\"{0}/{1}\">{2}</a></li>",
				handler.GetServicesPath(folder),
				RestUtils.UrlEncode(folder),
				folder);

			return link;
		}

		private string FormatServiceLink(ServiceInfo si)
		{
			// The encoded name and the type form the path under ServicesPath, while the raw name
			// is the link text. A MapServer service called Roads therefore shows as Roads
			// (MapServer).
			string link = string.Format("<li><a href=\"{0}/{1}/{2}\">{3}</a> ({2})</li>", 
				handler.ServicesPath, RestUtils.UrlEncode(si.Name), si.Type, si.Name);
			return link;
		}

        private void AddMetaTags()
        {
            // Keyword metadata is written only for the root folder "/".
            if (handler.FolderName == "/")
            {
                WriteLine(string.Format("  <meta name=\"keywords\" content=\"{0}\">", GetString("Rest_MetaKeywords")));
            }
        }
    }
}
