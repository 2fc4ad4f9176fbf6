/*
 * Renders the HTML query page for a map layer. The form nests two bordered tables: a filter table
 * (display-field text, a spatial filter with geometry text, geometry type, input WKID and spatial
 * relationship, then a where clause) and a result options table (return geometry, output WKID,
 * output fields, format). Every control is refilled from the handler's parsed values, so a
 * submitted query reappears as entered. After the form, WriteQueryResults lists matching records,
 * but only when the request carried query parameters and no errors were recorded. The whole body
 * is skipped when the map service does not support the query capability.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
  /// <summary>
  /// Nested class which handles HTML formatting for the map layer services.
  /// </summary>
  internal class QueryMapLayerHtmlFormatter : MapLayerHtmlFormatter
  {
    /// <summary>
    /// Typed as the query handler so the layer's query parameters and results are reachable; the
    /// base formatter receives the same object.
    /// </summary>
    private QueryMapLayerRequestHandler handler;

    public QueryMapLayerHtmlFormatter(QueryMapLayerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;

      // Cleared so the form is written even after errors, letting the user correct the inputs.
      // Results are still held back by the check at the end of WriteBody.
      emptyBodyIfErrors = false;
    }

    protected override string Title
    {
      get { return string.Format(GetString("Rest_QueryValue"), handler.LayerName); }
    }

    protected override void WriteBody()
    {
      //Compute supported capabilities
      if ( !handler.MapServiceInfo.SupportsQueryCapability )
        return;
      WriteLine("<form>");
      WriteLine("<table>");

      WriteLine("<tr><td>");
      //Start: Filter Table
      WriteLine("<table style=\"border:1px solid #000000;\" width=\"100%\">");
      Write("<tr><td colspan=\"2\" align=\"left\"><b>");
      Write(string.Format(GetString("Rest_QueryValueLabel"), handler.LayerName));
      WriteLine("</b></td></tr>");
      // The free-text row appears only when the layer has a display field to search.
      if ( !string.IsNullOrEmpty(handler.DisplayField) )
      {
        WriteLine("<tr>");
        // Two-step formatting: the localized label is wrapped in a cell first, and any {0} inside
        // that label is then filled with the display field name. If the label read "Text ({0}):"
        // and the field were NAME, the cell would become "<td>Text (NAME): </td>".
        string element = string.Format("<td>{0} </td>", GetString("Rest_GenericLabel"));
        WriteLine(string.Format(element, handler.DisplayField));
        // Text is HTML-encoded before it goes into the value attribute.
        WriteLine(string.Format("<td><input type=\"text\" name=\"text\" value=\"{0}\" /></td>", handler.Context.Server.HtmlEncode(handler.Text)));
        WriteLine("</tr>");
      }
      WriteLine("<tr valign=\"top\">");
      WriteLine("<td colspan=\"2\">");
      //Start: Spatial Filter Table
      WriteLine("<table style=\"border:1px solid #000000;\">");
      WriteLine("<tr valign=\"bottom\">");
      WriteLine("<td>");
      WriteLine("<table>");
      Write("<tr><td>");
      Write(GetString("Rest_FilterGeometryLabel"));
      
      WriteLine(" </td></tr>");
      // Geometry input is echoed HTML-encoded inside the text area.
      Write("<tr><td><textarea name=\"geometry\" rows=\"5\" cols=\"40\">");
      Write(handler.Context.Server.HtmlEncode(handler.InGeometryString));
      WriteLine("</textarea></td></tr>");
      WriteLine("</table>");
      WriteLine("</td>");
      WriteLine("<td>");
      WriteLine("<table>");
      WriteLine("<tr>");
      Write("<td>");
      WriteLabelLoc( "Rest_GeometryType" );
      WriteLine("</td>");
      
      WriteLine("<td>");
      WriteLine("<select name=\"geometryType\">");

      // Envelope is selected whenever a bounding box is in use. The other types are selected only
      // when no bounding box is used and the parsed type matches, so at most one option is marked.
      // When none is marked, browsers show the first option, Envelope.
      WriteLine(
          string.Format("<option value=\"esriGeometryEnvelope\"{0}>{1}</option>",
                        ( handler.UsingBBox ? " selected='true'" : "" ), GetString("Rest_Envelope")));
      WriteLine(
          string.Format("<option value=\"esriGeometryPoint\"{0}>{1}</option>",
                        (
                          ( ( handler.InGeometryType == esriGeometryType.esriGeometryPoint ) && ( !handler.UsingBBox ) )
                            ? " selected='true'"
                            : ""), GetString("Rest_Point")));
      WriteLine(
          string.Format("<option value=\"esriGeometryPolyline\"{0}>{1}</option>",
                        ( ( ( handler.InGeometryType == esriGeometryType.esriGeometryPolyline ) && ( !handler.UsingBBox ) )
                            ? " selected='true'"
                            : ""), GetString("Rest_Polyline")));
      WriteLine(
          string.Format("<option value=\"esriGeometryPolygon\"{0}>{1}</option>",
                        ( ( ( handler.InGeometryType == esriGeometryType.esriGeometryPolygon ) && ( !handler.UsingBBox ) )
                            ? " selected='true'"
                            : ""), GetString("Rest_Polygon")));
      WriteLine(
          string.Format("<option value=\"esriGeometryMultipoint\"{0}>{1}</option>",
                        ( ( ( handler.InGeometryType == esriGeometryType.esriGeometryMultipoint ) && ( !handler.UsingBBox ) )
                            ? " selected='true'"
                            : ""), GetString("Rest_Multipoint")));

      WriteLine("</select>");
      WriteLine("</td>");

      WriteLine("</tr>");
      WriteLine("<tr>");

      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_InSpatialRefWKIDLabel")));
      // A null input WKID leaves the box blank rather than showing a default.
      WriteLine(string.Format("<td><input type=\"text\" name=\"inSR\" value=\"{0}\" /></td>",
                              ( handler.InSR.HasValue ? handler.InSR.Value.ToString() : "" )));
      WriteLine("</tr>");

      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_SpatialRelationshipLabel"));      
      WriteLine("</td>");
      
      WriteLine("<td>");
      WriteLine("<select name=\"spatialRel\">");

      // Each option's value is the name of the enum member it is compared against, so the marked
      // option submits the same relationship again.
      WriteLine(
          string.Format("<option value=\"esriSpatialRelIntersects\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelIntersects )
                            ? " selected='true'"
                            : ""), GetString("Rest_Intersects")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelContains\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelContains )
                            ? " selected='true'"
                            : ""), GetString("Rest_SpatialRelContains")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelCrosses\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelCrosses )
                            ? " selected='true'"
                            : ""), GetString("Rest_Crosses")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelEnvelopeIntersects\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects )
                            ? " selected='true'"
                            : ""), GetString("Rest_EnvelopeIntersects")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelIndexIntersects\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelIndexIntersects )
                            ? " selected='true'"
                            : ""), GetString("Rest_IndexIntersects")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelOverlaps\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelOverlaps )
                            ? " selected='true'"
                            : ""), GetString("Rest_Overlaps")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelTouches\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelTouches )
                            ? " selected='true'"
                            : ""), GetString("Rest_Touches")));
      WriteLine(
          string.Format("<option value=\"esriSpatialRelWithin\"{0}>{1}</option>",
                        ( ( handler.SpatialRel == esriSpatialRelEnum.esriSpatialRelWithin ) ? " selected='true'" : ""), GetString("Rest_Within")));

      WriteLine("</select>");
      WriteLine("</td>");
      WriteLine("</tr>");
      WriteLine("</table>");
      WriteLine("</td>");
      WriteLine("</tr>");
      WriteLine( "</table>" );
      //Finish: Spatial Filter Table
      WriteLine("</td>");
      WriteLine("</tr>");


      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_WhereLabel"));
      WriteLine("</td>");
      
      // The where clause is HTML-encoded for the value attribute; the size of 50 only sets the box
      // width.
      WriteLine(string.Format("<td><input type=\"text\" name=\"where\" value=\"{0}\" size=\"50\" /></td>", handler.Context.Server.HtmlEncode(handler.Where)));
      WriteLine("</tr>");

      WriteLine("<tr><td colspan=\"2\" align=\"left\">");
      WriteLine(string.Format("<input type=\"submit\" value=\"{0}\" />", GetString("Rest_Find")));
      WriteLine("</td></tr>");

      WriteLine("</table>");
      //Finish: Filter Table
      WriteLine("</td></tr>");
      //Start: Result Options Table
      WriteLine("<tr><td>");
      WriteLine("<table style=\"border:1px solid #000000;\" width=\"100%\">");

      Write("<tr><td colspan=\"2\" align=\"left\"><b>");
      Write(GetString("Rest_ResultOptionsLabel"));
      WriteLine("</b></td></tr>");

      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_ReturnGeometryLabel"));      
      WriteLine("</td>");
      
      WriteLine("<td>");
      // Exactly one of the two radios is checked, chosen by ReturnGeometry.
      Write(string.Format(
          "<input type=\"radio\" name=\"returnGeometry\" value=\"true\"{0}/>",
          ( handler.ReturnGeometry ? " checked='true'" : "" )));
      Write(GetString("Rest_Yes"));
      WriteLine("&nbsp;");
      Write(string.Format(
          "<input type=\"radio\" name=\"returnGeometry\" value=\"false\"{0}/>",
          ( !handler.ReturnGeometry ? " checked='true'" : "" )));
      Write(GetString("Rest_No"));
      WriteLine("</td>");
      WriteLine("</tr>");

      WriteLine("<tr>");
      WriteLine(string.Format("<td>{0}</td>", GetString("Rest_OutSpatialRefWKIDLabel")));
      // The output WKID mirrors the input WKID box: blank when null.
      WriteLine(string.Format("<td><input type=\"text\" name=\"outSR\" value=\"{0}\" /></td>",
                              ( handler.OutSR.HasValue ? handler.OutSR.Value.ToString() : "" )));
      WriteLine("</tr>");

      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_ReturnFieldsCommaSeparated"));      
      WriteLine(" </td>");
      
      // outFields holds the comma-separated field list as typed, encoded for the attribute.
      WriteLine(string.Format("<td><input type=\"text\" name=\"outFields\" size=\"50\" value=\"{0}\" /></td>",
                              handler.Context.Server.HtmlEncode(handler.InReturnFields)));
      WriteLine("</tr>");

      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_FormatLabel"));      
      WriteLine(" </td>");

      WriteLine("<td>");
      WriteLine("<select name=\"f\">");

      // These are the same format choices as the reverse geocode page: HTML, KMZ only when the
      // service allows KML, and JSON. The JSON option sends f=pjson but is marked selected when
      // Format is "json".
      WriteLine(string.Format(
                    "<option value=\"{0}\"{1}>{2}</option>",
                    "html",
                    ( handler.Format == "html" ? " selected='true'" : "" ), GetString("Rest_HTML")));

      if ( handler.MapServiceInfo.AllowKml )
        WriteLine(string.Format(
                      "<option value=\"{0}\"{1}>{2}</option>",
                      "kmz",
                      ( handler.Format == "kmz" ? " selected='true'" : "" ), GetString("Rest_KMZ")));

      WriteLine(string.Format(
                    "<option value=\"{0}\"{1}>{2}</option>",
                    "pjson",
                    ( handler.Format == "json" ? " selected='true'" : "" ), GetString("Rest_JSON")));
      WriteLine("</select>");

      WriteLine("</td>");
      WriteLine("</tr>");

      WriteLine("</table>");
      //Finish: Result Options Table
      WriteLine("</td></tr>");

      WriteLine("</table>");
      WriteLine("</form>");

      // Results follow only a real query (non-empty query string) that recorded no errors.
      if ( ( Errors.Count == 0 ) && ( handler.Context.Request.QueryString.Count > 0 ) )
        WriteQueryResults();
    }


    private void WriteQueryResults()
    {
      // Null results write nothing. A result with no records, or a null record array, prints a "no
      // results" note.
      if ( handler.QueryResults != null )
      {
        Record[] records = handler.QueryResults.Records;
        if ( ( records == null ) || ( records.Length == 0 ) )
        {
          Write("<i>");
          Write(GetString("Rest_NoResultsFound"));
          WriteLine("</i>");
        }
        else
        {
          Write("<i>");
          // With records, the count is printed first; for example, 12 records gives the localized
          // results line with 12. The records are then written using the handler's display,
          // geometry and attribute field indices.
          Write(string.Format(GetString("Rest_ResultsValue"), records.Length));
          WriteBreakingLine("</i><br/>");

          WriteRecords(handler.QueryResults, handler.DisplayFieldIndex, handler.GeometryFieldIndex, handler.AttributeIndices);
        }
      }
    }
  }
}
