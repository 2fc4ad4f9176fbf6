/*
 * Renders the HTML page for the lengths operation. It writes a form with an "sr" WKID box and a
 * "polylines" text area, both refilled from the handler, followed by the computed lengths when the
 * handler returns a result.
 */
using System.Web;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  /// <summary>
  /// Contains the HTML formatting methods for the geometry services.
  /// </summary>
  internal class LengthsGeometryHtmlFormatter : GeometryServerHtmlFormatter
  {
    private LengthsGeometryRequestHandler handler;

    public LengthsGeometryHtmlFormatter(LengthsGeometryRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;

      // Cleared so the form still appears when errors were recorded.
      emptyBodyIfErrors = false;
    }

    protected override string Header
    {
      get { return string.Format(GetString("Rest_LengthsHeader"), handler.GeometryServiceName); }
    }

    protected override void WriteBody()
    {
      WriteLine("<form>");
      WriteLine("<table style=\"border:1px solid #000000;\">");

      WriteLine("<tr>");
      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_SpatialRefWKIDLabel")));
      WriteLine(string.Format("<td><input type=\"text\" name=\"sr\" value=\"{0}\" /></td>",
                              ( handler.WKID.HasValue ? handler.WKID.Value.ToString() : "" )));
      WriteLine("</tr>");

      WriteLine("<tr valign=\"top\">");
      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_PolylinesLabel")));
      Write(string.Format("<td><textarea name=\"{0}\" rows=\"10\" cols=\"50\">", "polylines"));
      // Raw input is HTML-encoded so characters such as < and & show as typed inside the text
      // area.
      Write(HttpUtility.HtmlEncode(handler.InGeometryString));
      WriteLine("</textarea></td>");
      WriteLine("</tr>");

      WriteLine(string.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_ComputeLengths")));

      WriteLine("</table>");
      WriteLine("</form>");

      double[] results = handler.Results;
      // Null writes nothing, and an empty array prints the localized "None". Otherwise each length
      // is listed.
      if ( results != null )
      {
        WriteBreakingLine();
        if ( results.Length > 0 )
          WriteArrayPropertyLoc("Rest_Lengths", results);
        else
          WritePropertyLoc("Rest_Lengths", string.Format("&nbsp;<i>{0}</i>", GetString("Rest_None")));
      }
    }
  }
}
