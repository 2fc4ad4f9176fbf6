
/*
 * Renders the HTML page for reverse geocoding. The page has a form with location, search distance
 * and output format, followed by the address and location found when the request carried query
 * parameters and produced no errors. The form fields echo the handler's current values, so a
 * submitted request reappears filled in. Nothing is written when the service lacks the reverse
 * geocode capability.
 */
namespace ESRI.ArcGIS.REST.GeocodeServer
{
  using ADF = ESRI.ArcGIS.ADF.ArcGISServer;
  /// <summary>
  /// Contains the HTML formatting methods for the geocoding services.
  /// </summary>
  internal class ReverseGeocodeHtmlFormatter : GeocodeServerHtmlFormatter
  {
    private ReverseGeocodeRequestHandler handler;

    public ReverseGeocodeHtmlFormatter(ReverseGeocodeRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;

      // Cleared so the form is still rendered when errors exist. Results are held back separately
      // by the Errors check at the end of WriteBody.
      emptyBodyIfErrors = false;
    }

    protected override string Title
    {
      get { return string.Format(GetString("Rest_RevGeocodeTitle"), handler.GeocodeServiceName); }
    }

    protected override string Header
    {
      get { return string.Format(GetString("Rest_RevGeocodeHeader"), handler.GeocodeServiceName); }
    }

    protected override void WriteBody()
    {
      //Compute supported capabilities
      if ( !handler.Info.SupportsReverseGeocodeCapability )
        return;

      WriteLine("<form>");
      WriteLine("<table style=\"border:1px solid #000000;\">");
      WriteLine(string.Format("<tr><td colspan=\"2\"><b>{0} </b></td></tr>", GetString("Rest_RevGeocodeLabel")));

      WriteLine("<tr>");
      WriteLine(string.Format("<td>Location:</td><td><input type=\"text\" name=\"location\" value=\"{0}\" size=\"50\" /></td>",
                              Context.Server.HtmlEncode(handler.Location)));
      WriteLine("</tr>");

      WriteLine("<tr>");
      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_SearchDistanceLabel")));
      WriteLine("<td>");
      // An empty or missing distance shows as 0. User text is HTML-encoded before it is placed in
      // the value attribute.
      WriteLine(string.Format("<input type=\"text\" name=\"distance\" value=\"{0}\" size=\"5\" />",
                              ( string.IsNullOrEmpty(handler.DistanceQS) ? "0" : Context.Server.HtmlEncode(handler.DistanceQS) )));
      WriteLine("&nbsp;" + GetString( "Rest_Meters" ));
      WriteLine("</td>");
      WriteLine("</tr>");

      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_FormatLabel"));      
      WriteLine(" </td>");

      WriteLine("<td>");
      WriteLine("<select name=\"f\">");

      // Each option is marked selected when it matches the handler's Format. KMZ is offered only
      // when the service allows KML.
      WriteLine(string.Format(
                    "<option value=\"{0}\"{1}>{2}</option>",
                    "html",
                    ( handler.Format == "html" ? " selected='true'" : "" ), GetString("Rest_HTML")));
      if ( handler.Info.AllowKml )
        WriteLine(string.Format(
                      "<option value=\"{0}\"{1}>{2}</option>",
                      "kmz",
                      ( handler.Format == "kmz" ? " selected='true'" : "" ), GetString("Rest_KMZ")));
      // The JSON option submits f=pjson but is marked selected when Format is "json".
      WriteLine(string.Format(
                    "<option value=\"{0}\"{1}>{2}</option>",
                    "pjson",
                    ( handler.Format == "json" ? " selected='true'" : "" ), GetString("Rest_JSON")));

      WriteLine("</select>");

      WriteLine("</td>");
      WriteLine("</tr>");

      WriteLine("<tr><td colspan=\"2\">");
      WriteLine("<input type=\"submit\" value=\"Find\" />");
      WriteLine("</td></tr>");

      WriteLine("</table>");
      WriteLine("</form>");

      // Results are written only for an actual query (non-empty query string) with no errors, so a
      // bare page visit shows just the form.
      if ( ( Errors.Count == 0 ) && ( handler.Context.Request.QueryString.Count > 0 ) )
        WriteReverseGeocodeResults();
    }

    private void WriteReverseGeocodeResults()
    {
      if ( ( handler.Results != null ) && ( handler.Results.PropertyArray != null ) )
      {
        ADF.PropertySetProperty[] properties = handler.Results.PropertyArray;

        // -1 means no point has been seen. If several values are PointN, the index of the last one
        // wins.
        int pointIndex = -1;

        WriteLine(string.Format("<b>{0}</b>", GetString("Rest_RevGeocodeAddressLabel")));
        WriteLine("<ul>");
        for ( int i = 0; i < properties.Length; i++ )
        {
          ADF.PropertySetProperty property = properties[i];

          // Point values are held back for the location section. Every other property is listed as
          // "key: value", with a null value shown as empty. For example, properties [Street, City,
          // Shape(PointN)] give two address items, then X, Y and the spatial reference taken from
          // Shape.
          if ( property.Value is ADF.PointN )
            pointIndex = i;
          else
            WriteBreakingLine(string.Format("<i>{0}</i>: {1}", property.Key, ( property.Value ?? "" ).ToString()));
        }
        WriteLine("</ul>");

        if ( pointIndex != -1 )
        {
          ADF.PointN point = (ADF.PointN)properties[pointIndex].Value;

          WriteLine(string.Format("<b>{0}</b>", GetString("Rest_RevGeocodeLocationLabel")));
          WriteLine("<ul>");

          WriteBreakingLine(string.Format("{0} {1}", GetString("Rest_XLabel"), point.X));
          WriteBreakingLine(string.Format("{0} {1}", GetString("Rest_YLabel"), point.Y));
          WriteSpatialReference(point.SpatialReference);
          WriteLine("</ul>");
        }
      }
    }
  }
}
