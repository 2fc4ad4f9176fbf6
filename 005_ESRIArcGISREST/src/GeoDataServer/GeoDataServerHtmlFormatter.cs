/*
 * Renders the HTML page of a GeoDataServer service from the data its request handler has already
 * loaded. WriteBody prints the description and, when service info is present, the workspace type
 * followed by a linked list of versions and a linked list of replicas, each with an italic
 * placeholder when empty. It ends with links to the service's REST and SOAP endpoints and to any
 * WMS, WFS or WCS endpoints found among its extensions. The header text and breadcrumbs also come
 * from the handler.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.ADF.ArcGISServer;
namespace ESRI.ArcGIS.REST.GeoDataServer
{
    class GeoDataServerHtmlFormatter : HtmlFormatter
    {
        private GeoDataServerRequestHandler handler;

        public GeoDataServerHtmlFormatter(
            GeoDataServerRequestHandler handler) : base(handler)
        {
            this.handler = handler;
        }

        protected override string Header
        {
            // Rest_ParenDescription is a format string filled with the service name and the type
            // name GeoDataServer.
            get { return string.Format(GetString("Rest_ParenDescription"), handler.ServiceName, "GeoDataServer"); }
        }

        protected override void WriteBody()
        {
            WritePropertyLoc("Rest_ServiceDescription",handler.ServiceDescription);
            GeoDataServiceInfo si = handler.GeoDataServiceInfo;
            if (si != null)
            {
                // Enum.GetName turns the numeric workspace type into its enum member name for
                // display.
                WritePropertyLoc("Rest_WorkspaceType", System.Enum.GetName(typeof(esriWorkspaceType), si.WorkspaceType));

                List<string> versions = GetVersions(si);
                if (versions.Count > 0)
                {
                    WriteListPropertyLoc("Rest_Versions", versions);
                }
                else
                {
                    // An empty list still prints the label, with the localized placeholder
                    // indented below it inside a ul element.
                    WritePropertyLoc("Rest_Versions", "");
                    WriteLine("<ul>");
                        WriteLine(string.Format("<i>{0}</i>",GetString("Rest_NoVersionsAvailable")));
                    WriteLine("</ul>");

                }

                List<string> replicas = GetReplicas(si);
                if (replicas.Count > 0)
                {
                    WriteListPropertyLoc("Rest_Replicas",replicas);
                }
                else
                {
                    WritePropertyLoc("Rest_Replicas", "");
                    WriteLine("<ul>");
                        WriteLine(string.Format("<i>{0}</i>",GetString("Rest_NoReplicasAvailable")));
                    WriteLine("</ul>");
                }
            }


            // supported interfaces
            WriteSupportedInterfaces();
        }

        /// <summary>
        /// Builds one anchor per version, each pointing at the versions sub-resource of this
        /// service.
        /// </summary>
        private List<string> GetVersions(GeoDataServiceInfo si)
        {
            List<string> versionList = new List<string>();
            if (si.Versions != null && si.Versions.Length > 0)
            {
                string link;
                foreach (GPVersionInfo v in si.Versions)
                {
                    // For ServicesPath /rest/services and RawRestUriEncoded Demo/GeoDataServer, a
                    // version named v1 becomes href /rest/services/Demo/GeoDataServer/versions/v1
                    // with v1 as its text.
                    link = string.Format("<a href=\"{0}/{1}/{2}/{3}\">{4}</a> ", 
                        handler.ServicesPath, 
                        handler.RawRestUriEncoded, 
                        "versions",
                        v.VersionName,
                        v.VersionName);

                    // The default working version is wrapped in the
                    // Rest_DefaultWorkingVersionValue format so the page can mark it.
                    if (v.VersionName == si.DefaultWorkingVersion)
                    {
                        versionList.Add(string.Format(
                            GetString("Rest_DefaultWorkingVersionValue"), link));
                    }
                    else
                    {
                        versionList.Add(link);
                    }
                }
            }
            // A null or empty Versions array yields an empty list, which WriteBody turns into the
            // placeholder.
            return versionList;
        }

        private List<string> GetReplicas(GeoDataServiceInfo si)
        {
            List<string> replicaList = new List<string>();
            if (si.Replicas != null && si.Replicas.Length > 0)
            {
                string link;
                foreach (GPReplica r in si.Replicas)
                {
                    // Same link pattern as versions, under the replicas sub-resource and keyed by
                    // replica name.
                    link = string.Format("<a href=\"{0}/{1}/{2}/{3}\">{4}</a> ",
                        handler.ServicesPath,
                        handler.RawRestUriEncoded,
                        "replicas",
                        r.Name,
                        r.Name);

                    replicaList.Add(link);
                }
            }
            return replicaList;
        }
        protected override void WriteBreadcrumbs()
        {
            // Breadcrumb output is delegated to the shared BreadcrumbWriter.
            BreadcrumbWriter.WriteGeoDataServerBreadcrumbs(handler);
        }

        private void WriteSupportedInterfaces()
        {
            string link_wms = null;
            string link_wfs = null;
            string link_wcs = null;
            // Only the three OGC extension names are recognised; each one found yields a
            // GetCapabilities URL built on the SOAP URL, and other extensions are ignored.
            foreach (string extention in handler.GeoDataServiceInfo.Extensions)
            {
                if (extention == "WMSServer")
                    link_wms = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WMS",
                        handler.SoapUrl, handler.RawRestUriEncoded, "WMSServer");

                else if (extention == "WFSServer")
                    link_wfs = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WFS",
                        handler.SoapUrl, handler.RawRestUriEncoded, "WFSServer");

                else if (extention == "WCSServer")
                    link_wcs = string.Format("{0}/{1}/{2}?request=GetCapabilities&service=WCS",
                        handler.SoapUrl, handler.RawRestUriEncoded, "WCSServer");
            }

            // REST and SOAP links are always written; OGC links appear only for extensions found
            // above, in the fixed order WMS, WFS, WCS.
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
            {
                // The REST link opens the service's JSON with pretty printing in a new window, and
                // the SOAP link requests its WSDL.
                WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?f=json&pretty=true\">{2}</a>",
                    handler.ServicesPath, handler.RawRestUriEncoded, GetString("Rest_REST")));
                WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?wsdl\">{2}</a>",
                    handler.SoapUrl, handler.RawRestUriEncoded, GetString("Rest_SOAP")));

                if (link_wms != null)
                    WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", link_wms, GetString("Rest_WMS")));
                if (link_wfs != null)
                    WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", link_wfs, GetString("Rest_WFS")));
                if (link_wcs != null)
                    WriteLine(string.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", link_wcs, GetString("Rest_WCS")));
            }
            WriteBreakingLine("<br/>");
        }
    }
}
