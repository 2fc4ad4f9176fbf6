/*
 * Renders the HTML pages of a geometry service. The base formatter lists the service description,
 * its REST and SOAP endpoints and the supported operations, and turns any failure there into a 404
 * RestException. The project and simplify formatters derive from it and keep their own typed
 * handler. They replace the header and body with an input form that echoes the request's values.
 * Once the handler holds output geometries, they list them below the form with the drawing helper
 * that matches the geometry type.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;
using System.Web.UI;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
    class GeometryServerHtmlFormatter : HtmlFormatter
    {
        /// <summary>
        /// Kept with its concrete type for the service name, description and URLs; each subclass
        /// declares its own handler field, which hides this one.
        /// </summary>
        GeometryServerRequestHandler handler;

        public GeometryServerHtmlFormatter(GeometryServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override string Header
        {
            get 
            {
                // The localized pattern receives the service name as {0} and the literal
                // "GeometryServer" as {1}.
                return String.Format(GetString("Rest_ParenDescription"), handler.GeometryServiceName, "GeometryServer");
            }
        }

        protected override void WriteBody()
        {
            // Any exception while writing these three sections is reported as a 404 carrying the
            // service name, and the original exception's details are dropped.
            try
            {
                WritePropertyLoc("Rest_ServiceDescription", handler.ServiceDescription);
                WriteSupportedInterfaces();
                WriteOperations();
            }
            catch 
            {
                String error = String.Format(GetString("Rest_ServiceNotAvailable"), handler.GeometryServiceName, "GeometryServer");
                throw new RestException(error, null, System.Net.HttpStatusCode.NotFound);
            }
        }

        private void WriteOperations()
        {
            // Each pair holds the operation name used in the URL and its localized label; the
            // order of this list is the order passed to WriteSupportedOperations.
            List<Pair> operations = new List<Pair>();
            operations.Add(new Pair("project", GetString("Rest_Project")));
            operations.Add(new Pair("simplify", GetString("Rest_Simplify")));
            operations.Add(new Pair("buffer", GetString("Rest_Buffer")));
            operations.Add(new Pair("areasAndLengths", GetString("Rest_AreasAndLengths")));
            operations.Add(new Pair("lengths", GetString("Rest_Lengths")));
            operations.Add(new Pair("labelPoints", GetString("Rest_LabelPoints")));
            operations.Add(new Pair("relation", GetString("Rest_Relation")));
            WriteSupportedOperations(operations);
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGeometryServerBreadcrumbs(handler);
        }

        #region Write methods

        private void WriteSupportedInterfaces()
        {
            WriteLine(String.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));
            // With ServicesPath P and RawRestUriEncoded R, the REST link is P/R?f=json&pretty=true
            // and the SOAP link below is SoapUrl/R?wsdl; both open in a new window.
            WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?{2}=json&{3}=true\">{4}</a>",
                handler.ServicesPath, handler.RawRestUriEncoded, "f", "pretty", GetString("Rest_REST")));
            WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?wsdl\">{2}</a>",
                handler.SoapUrl, handler.RawRestUriEncoded, GetString("Rest_SOAP")));
            WriteBreakingLine("<br/>");
        }
        #endregion
    }

    class ProjectGeometryHtmlFormatter : GeometryServerHtmlFormatter
    {
        ProjectGeometryRequestHandler handler;

        public ProjectGeometryHtmlFormatter(ProjectGeometryRequestHandler handler): base(handler)
        {
            this.handler = handler;
            // Sets the inherited emptyBodyIfErrors flag to false for this page, whose body holds
            // the input form.
            emptyBodyIfErrors = false;
        }

        protected override string Header
        {
            get
            {
                return String.Format(GetString("Rest_ProjectHeader"), handler.GeometryServiceName);
            }
        }

 
        protected override void WriteBody()
        {
            // The form has no action or method, so a browser submits it with GET to the current
            // URL, sending inSR, outSR and geometries as query parameters.
            WriteLine("<form>");
            WriteLine("<table style=\"border:1px solid #000000;\">");
            WriteLine("<tr>");
            WriteLine(String.Format("<td>{0}</td>", GetString("Rest_InSpatialRefWKIDLabel")));
            // When no input WKID is set, the box is left empty instead of showing a value.
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td>", 
                "inSR", handler.InWKID.HasValue ? handler.InWKID.Value.ToString() : ""));
            WriteLine("</tr>");
            WriteLine("<tr>");
            WriteLine(String.Format("<td>{0}</td>", GetString("Rest_OutSpatialRefWKIDLabel")));
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td>", 
                "outSR", handler.OutWKID.HasValue ? handler.OutWKID.Value.ToString() : ""));
            WriteLine("</tr>");
            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>Geometries:</td>");
            Write("<td><textarea name=\"geometries\" rows=\"10\" cols=\"50\">");
            // The echoed geometry text is HTML-encoded so that characters such as < or & inside it
            // cannot close the textarea or change the page.
            Write(HttpUtility.HtmlEncode(handler.InGeometryString));
            WriteLine("</textarea></td>");
            WriteLine("</tr>");
            WriteLine("<tr><td colspan=\"2\"><input type=\"submit\" value=\"Project\" /></td></tr>");
            WriteLine("</table>");
            WriteLine("</form>");

            Geometry[] geometries = handler.OutGeometry;
            // Nothing is written after the form until the handler has output geometries.
            if (geometries != null)
            {
                WriteBreakingLine(String.Format("&nbsp;(<i># projected geometries: {0}</i>)<br/>", geometries.Length));
                // When no geometry type is set, every output geometry is cast to EnvelopeN and
                // written as an envelope; a geometry of another class would make the cast throw.
                if (handler.GeometryType == null)
                {
                    foreach (Geometry geometry in geometries)
                        WriteEnvelope((EnvelopeN)geometry, false);
                }
                else
                {
                    // Each branch casts every geometry to the class for that type. A type with no
                    // case writes only the count line above.
                    switch (handler.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                            foreach (Geometry geometry in geometries)
                                WritePoint((PointN)geometry);
                            break;
                        case esriGeometryType.esriGeometryPolyline:
                            foreach (Geometry geometry in geometries)
                                WritePolyline((PolylineN)geometry);
                            break;
                        case esriGeometryType.esriGeometryPolygon:
                            foreach (Geometry geometry in geometries)
                                WritePolygon((PolygonN)geometry);
                            break;
                        case esriGeometryType.esriGeometryMultipoint:
                            foreach (Geometry geometry in geometries)
                                WriteMultipoint((MultipointN)geometry);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }


    class SimplifyGeometryHtmlFormatter : GeometryServerHtmlFormatter
    {
        SimplifyGeometryRequestHandler handler;

        public SimplifyGeometryHtmlFormatter(SimplifyGeometryRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            // Sets the inherited emptyBodyIfErrors flag to false for this page, whose body holds
            // the input form.
            emptyBodyIfErrors = false;
        }

        protected override string Header
        {
            get 
            {
                return String.Format(GetString("Rest_SimplifyGeometriesHeader"), handler.GeometryServiceName);
            }
        }

        protected override void WriteBody()
        {
            // Submitting sends sr and geometries as GET query parameters to the current URL.
            WriteLine("<form>");
            WriteLine("<table style=\"border:1px solid #000000;\">");
            WriteLine("<tr>");
            WriteLine(String.Format("<td>{0}</td>", GetString("Rest_SpatialRefWKIDLabel")));
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td>", 
                "sr", handler.WKID.HasValue ? handler.WKID.Value.ToString() : ""));
            WriteLine("</tr>");
            WriteLine("<tr valign=\"top\">");
            WriteLine(String.Format("<td>{0}</td>", GetString("Rest_GeometriesLabel")));
            Write("<td><textarea name=\"geometries\" rows=\"10\" cols=\"50\">");
            Write(HttpUtility.HtmlEncode(handler.InGeometryString));
            WriteLine("</textarea></td>");
            WriteLine("</tr>");
            WriteLine(String.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_Simplify")));
            WriteLine("</table>");
            WriteLine("</form>");

            Geometry[] geometries = handler.OutGeometry;
            if (geometries != null)
            {
                // The localized text is first placed into the template, and the result is then
                // used as a format string itself, so a {0} inside the localized text receives the
                // geometry count. For example, a text of "{0} geometries" with 3 outputs gives
                // "&nbsp;(<i>3 geometries</i>)<br/>".
                String s = String.Format("&nbsp;(<i>{0}</i>)<br/>", GetString("Rest_NumSimplifiedGeometies"));
                WriteBreakingLine(String.Format(s, geometries.Length));
                // A geometry type with no case below, or no type at all, writes only the count
                // line.
                switch (handler.GeometryType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        foreach (Geometry geometry in geometries)
                            WritePoint((PointN)geometry);
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        foreach (Geometry geometry in geometries)
                            WritePolyline((PolylineN)geometry);
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        foreach (Geometry geometry in geometries)
                            WritePolygon((PolygonN)geometry);
                        break;
                    case esriGeometryType.esriGeometryMultipoint:
                        foreach (Geometry geometry in geometries)
                            WriteMultipoint((MultipointN)geometry);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
