/*
 * Renders the HTML page for the areas-and-lengths operation. A form comes first, prefilled with
 * the request's WKID and polygon text. Below it come the computed areas and lengths when the
 * handler has results. Results is a Pair whose First holds the areas and whose Second holds the
 * lengths, each as a double array. A null side is shown as "None".
 */
namespace ESRI.ArcGIS.REST.GeometryServer
{
    class AreasAndLengthsGeometryHtmlFormatter : GeometryServerHtmlFormatter
    {
        private AreasAndLengthsGeometryRequestHandler handler;

        public AreasAndLengthsGeometryHtmlFormatter(AreasAndLengthsGeometryRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;

            this.emptyBodyIfErrors = false;
        }

        protected override string Header
        {
            get { return string.Format(GetString("Rest_AreasAndLengthsHeader"), handler.GeometryServiceName); }
        }

        protected override void WriteBody()
        {
            WriteLine("<form>");

            WriteLine("<table style=\"border:1px solid #000000;\">");

            WriteLine("<tr>");
            WriteLine(string.Format("<td>{0}</td>", GetString("Rest_SpatialRefWKIDLabel")));
            // The sr box is empty when no WKID was given.
            WriteLine(string.Format("<td><input type=\"text\" name=\"sr\" value=\"{0}\" /></td>", handler.WKID.HasValue ? handler.WKID.Value.ToString() : ""));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine(string.Format("<td>{0}</td>", GetString("Rest_PolygonsLabel")));
            Write(string.Format("<td><textarea name=\"{0}\" rows=\"10\" cols=\"50\">", "polygons"));
            // The echoed polygon text is HTML-encoded before it is placed inside the textarea.
            Write(System.Web.HttpUtility.HtmlEncode(handler.InGeometryString));
            WriteLine("</textarea></td>");
            WriteLine("</tr>");

            WriteLine(string.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_ComputeAreasAndLengths")));
            WriteLine("</table>");

            WriteLine("</form>");

            // Reading Results here comes after the form is written. With no results, only the form
            // appears.
            System.Web.UI.Pair results = handler.Results;
            if (results != null)
            {
                WriteBreakingLine();

                if (results.First != null)
                {
                    WriteArrayPropertyNoBrLoc("Rest_Areas", results.First as double[]);
                }
                else
                {
                    WritePropertyNoBrLoc("Rest_Areas", "&nbsp;<i>" + GetString("Rest_None") + "</i>");
                }

                if (results.Second != null)
                {
                    WriteArrayPropertyLoc("Rest_Lengths", results.Second as double[]);
                }
                else
                {
                    WritePropertyLoc("Rest_Lengths", "&nbsp;<i>" + GetString("Rest_None") + "</i>");
                }
            }
        }
    }
}
