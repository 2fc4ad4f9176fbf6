/*
 * Renders the buffer operation's HTML page. It writes a GET form whose fields are filled from the
 * handler's parameter strings, so a submitted query comes back with its own values, and then lists
 * the buffered polygons read from the handler's OutGeometry. The formatter only reads from the
 * handler; parsing and the buffer call stay in the handler.
 */
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  /// <summary>
  /// Buffer page: a form echoing the buffer parameters, followed by the buffer polygons when they
  /// were computed.
  /// </summary>
  internal class BufferGeometryHtmlFormatter : GeometryServerHtmlFormatter
  {
    private BufferGeometryRequestHandler handler;

    public BufferGeometryHtmlFormatter(BufferGeometryRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
      // Keeps the body when the request has errors, so the form with the entered values still
      // appears and can be corrected.
      emptyBodyIfErrors = false;
    }

    protected override string Header
    {
      get { return string.Format(GetString("Rest_BufferHeader"), handler.GeometryServiceName); }
    }

    protected override void WriteBody()
    {
      WriteLine("<form>");
      WriteLine("<table style=\"border:1px solid #000000;\">");
      WriteTextRow("Rest_InSpatialRefWKIDLabel", "inSR", handler.InSRString);
      WriteTextRow("Rest_OutSpatialRefWKIDLabel", "outSR", handler.OutSRString);
      WriteTextRow("Rest_BufferSpatialRefWKIDLabel", "bufferSR", handler.BufferSRString);
      WriteTextRow("Rest_DistancesLabel", "distances", handler.DistancesString);
      WriteTextRow("Rest_UnitLabel", "unit", handler.UnitWKIDString);
      WriteLine("<tr>");
      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_UnionResultsLabel")));
      WriteLine("<td>");
      // The two radio buttons share the name unionResults, and exactly one is checked, following
      // handler.UnionResults.
      Write(string.Format("<input type=\"radio\" name=\"unionResults\" value=\"true\"{0}/>", handler.UnionResults ? " checked='true'" : ""));
      Write(GetString("Rest_Yes"));
      WriteLine("&nbsp;");
      Write(string.Format("<input type=\"radio\" name=\"unionResults\" value=\"false\"{0}/>", !handler.UnionResults ? " checked='true'" : ""));
      Write(GetString("Rest_No"));
      WriteLine("</td>");
      WriteLine("</tr>");
      WriteLine("<tr valign=\"top\">");
      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_GeometriesLabel")));
      Write("<td><textarea name=\"geometries\" rows=\"10\" cols=\"50\">");
      // The geometry JSON is HTML-encoded so that angle brackets or ampersands in it can't close
      // the textarea or be read as markup.
      Write(HttpUtility.HtmlEncode(handler.InGeometryString));
      WriteLine("</textarea></td>");
      WriteLine("</tr>");
      WriteLine(string.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_Buffer")));
      WriteLine("</table>");
      WriteLine("</form>");

      // Read only after the form is written; a null result leaves the page as the form alone.
      ADF.ArcGISServer.Geometry[] geometries = handler.OutGeometry;
      if (geometries != null)
      {
        // The count line comes before the polygons, and WriteGeometry then renders each polygon in
        // turn.
        WriteBreakingLine(string.Format("&nbsp;(<i>{0}</i>)<br/>", string.Format(GetString("Rest_NumBufferedGeometries"), geometries.Length)));
        foreach (ADF.ArcGISServer.Geometry geometry in geometries)
          WriteGeometry(geometry);
      }
    }

    private void WriteTextRow(string label, string name, string value)
    {
      WriteLine("<tr>");
      WriteLine(string.Format("<td>{0}</td>", GetString(label)));
      // The value is HTML-encoded inside a double-quoted attribute, so a quote in a parameter
      // can't end the attribute early.
      WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td>", name, HttpUtility.HtmlEncode(value)));
      WriteLine("</tr>");
    }
  }
}
