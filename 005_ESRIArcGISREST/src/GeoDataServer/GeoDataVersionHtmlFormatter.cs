/*
 * Renders an HTML page for one geodatabase version. The header is built once and cached in a
 * field. The body writes the version's description, dates and access, followed by links to its
 * parent, child and ancestor versions. Each link replaces the last segment of the current URL with
 * the version's name. A version that cannot be found produces a 404 RestException.
 */
using System; 
using System.Collections.Generic;
using System.Web;
using System.Net;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Geometry; 

using ESRI.ArcGIS.REST.GeoDataServer;
using ESRI.ArcGIS.REST.GPServer;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
    internal class GeoDataVersionHtmlFormatter: HtmlFormatter
    {
        private GeoDataVersionRequestHandler handler = null;
        private string header = null;

        public GeoDataVersionHtmlFormatter(GeoDataVersionRequestHandler handler) : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Built on first read and cached. If formatting the version title throws, the not-found
        /// message is stored instead.
        /// </summary>
        protected override string Header
        {
            get 
            {
                if(header == null)
                {
                    try
                    {
                        header = string.Format(GetString("Rest_GenericValue"), GetString("Rest_Version"), handler.VersionName);
                    }
                    catch
                    {
                        header = string.Format(GetString("Rest_ErrorVersionNotFound"), handler.VersionName);
                    }
                }
                return header; 
            }
        }

        protected override void WriteBody()
        {
            // Writes nothing once errors are recorded, leaving their output to the base formatter.
            if (Errors.Count > 0)
            {
                return;
            }
                      
            GPVersionInfo versionInfo = handler.VersionInfo;
            if (versionInfo != null)
            {
                WritePropertyLoc("Rest_Description", versionInfo.Description); 
                WritePropertyLoc("Rest_Created", versionInfo.Created);
                WritePropertyLoc("Rest_Modified", versionInfo.Modified);
                WritePropertyLoc("Rest_Access", Enum.GetName(typeof(esriVersionAccess), versionInfo.Access));

                // Drops the last path segment, so ".../versions/a" becomes ".../versions" and
                // other version names can be appended as siblings.
                string hrefStart = handler.RawUrl.Substring(0, handler.RawUrl.LastIndexOf("/"));

                // Stays empty when the version has no parent, so the property is still written,
                // with a blank value.
                string parent = "";
                if (!string.IsNullOrEmpty(versionInfo.ParentName))
                {
                    parent = string.Format("<a href=\"{0}/{1}\">{2}</a> ", HttpUtility.HtmlEncode(hrefStart), HttpUtility.HtmlEncode(versionInfo.ParentName), HttpUtility.HtmlEncode(versionInfo.ParentName));
                }
                WritePropertyLoc("Rest_ParentVersion", parent);

                WriteListPropertyLoc("Rest_ChildVersions", GetVersions(versionInfo.ChildrenNames, hrefStart));

                WriteListPropertyLoc("Rest_AncestorVersions", GetVersions(versionInfo.AncestorNames, hrefStart));
               
            }
            else
            {
                throw new RestException(string.Format(GetString("Rest_VersionNotFound"), handler.VersionName),
                   null, HttpStatusCode.NotFound); 
            }
        }

        /// <summary>
        /// Returns an empty list for null or empty names. Otherwise it returns one HTML-encoded
        /// link per name, in input order, each followed by a space.
        /// </summary>
        List<string> GetVersions(string[] names, string hrefStart)
        {
            List<string> versions = new List<string>();
            if (names != null && names.Length > 0)
            {
                foreach (string versionName in names)
                {
                    versions.Add(string.Format("<a href=\"{0}/{1}\">{2}</a> ", HttpUtility.HtmlEncode(hrefStart), HttpUtility.HtmlEncode(versionName), HttpUtility.HtmlEncode(versionName)));
                }
            }
            return versions;
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGeoDataVersionBreadcrumbs(handler); 
        }
    }
}
