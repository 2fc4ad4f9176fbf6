/*
 * Renders the HTML solve page of a route layer. It writes a form that echoes each parameter's
 * current value, followed by the solve results when stops were given and no error occurred. Text
 * parameters become text boxes (text areas for stops and barriers), and boolean ones become yes/no
 * radio pairs. Results are read from the handler as route results and route parameters; routes,
 * stops and barriers each appear only when their return flag is set, followed by the solver's
 * messages.
 */
using System;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.NAServer
{
  /// <summary>
  /// Solve page of a route layer: a form echoing the solve parameters (the server's defaults where
  /// none was given), then, once stops were given, the routes, stops and barriers found and the
  /// solver's messages.
  /// </summary>
  internal class SolveNAServerLayerHtmlFormatter : HtmlFormatter
  {
    private static readonly string[] textParameters = { "stops", "barriers", "outSR", "impedanceAttributeName",
      "restrictionAttributeNames", "accumulateAttributeNames", "attributeParameterValues", "restrictUTurns",
      "outputLines", "directionsLanguage", "directionsLengthUnits", "directionsTimeAttributeName", "startTime",
      "outputGeometryPrecision", "outputGeometryPrecisionUnits" };
    private static readonly string[] booleanParameters = { "returnDirections", "returnRoutes", "returnStops",
      "returnBarriers", "ignoreInvalidLocations", "useHierarchy", "findBestSequence", "preserveFirstStop",
      "preserveLastStop", "useTimeWindows" };

    private SolveNAServerLayerRequestHandler handler;

    public SolveNAServerLayerHtmlFormatter(SolveNAServerLayerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
      // The form must appear even when the request has errors, so WriteBody makes its own error
      // check after writing the form.
      this.emptyBodyIfErrors = false;
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteNAServerLayerBreadcrumbs(handler);
    }

    protected override string Header
    {
      get { return String.Format(GetString("Rest_SolveHeader"), handler.LayerName); }
    }

    protected override void WriteBody()
    {
      WriteForm();
      // With errors or without stops, the page shows only the form. The stops check reads the raw
      // request, not the handler's parameter values.
      if (Errors.Count > 0 || String.IsNullOrEmpty(RestUtils.GetParamIgnoreCase("stops", Context.Request)))
        return;

      NAServerRouteResults results = handler.SolveResults as NAServerRouteResults;
      NAServerRouteParams solveParams = handler.SolverParams as NAServerRouteParams;
      // Results or parameters of another layer type fail the cast, and nothing more is written.
      if (results == null || solveParams == null)
        return;
      if (solveParams.ReturnRoutes)
        WriteRecordSet("Rest_Routes", results.Routes);
      if (solveParams.ReturnStops)
        WriteRecordSet("Rest_Stops", results.Stops);
      if (solveParams.ReturnBarriers)
        WriteRecordSet("Rest_Barriers", results.Barriers);
      if (results.SolveMessages != null && results.SolveMessages.GPMessages1 != null)
      {
        WritePropertyLoc("Rest_Messages", "");
        WriteLine("<ul>");
        foreach (GPMessage message in results.SolveMessages.GPMessages1)
          WriteLine(String.Format("<li>{0}: {1}</li>", message.MessageType, HttpUtility.HtmlEncode(message.MessageDesc)));
        WriteLine("</ul>");
      }
    }

    private void WriteRecordSet(string label, RecordSet recordSet)
    {
      if (recordSet == null || recordSet.Fields == null || recordSet.Records == null)
        return;
      WritePropertyLoc(label, "");
      // Passes the field count (FieldArray.Length) and the index of the geometry field, which is
      // found by its field type.
      WriteRecords(recordSet, -1, recordSet.Fields.FieldArray.Length,
        RestUtils.GetFieldIndex(recordSet.Fields, esriFieldType.esriFieldTypeGeometry));
    }

    private void WriteForm()
    {
      // With no action or method, the form submits by GET to the same page, so each input's name
      // comes back as a query parameter.
      WriteLine("<form>");
      WriteLine("<table style=\"border:1px solid #000000;\">");
      foreach (string name in textParameters)
      {
        WriteLine("<tr valign=\"top\">");
        WriteLine(String.Format("<td>{0}:</td>", name));
        // A null value becomes empty, and the value is HTML-encoded so quotes or angle brackets in
        // it cannot break the markup.
        string value = HttpUtility.HtmlEncode(handler.GetParm(name) ?? "");
        if (name == "stops" || name == "barriers")
          WriteLine(String.Format("<td><textarea name=\"{0}\" rows=\"5\" cols=\"50\">{1}</textarea></td>", name, value));
        else
          WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"50\" /></td>", name, value));
        WriteLine("</tr>");
      }
      foreach (string name in booleanParameters)
      {
        // The comparison ignores case, so "TRUE" checks Yes, while null or any other text checks
        // No.
        bool on = String.Compare(handler.GetParm(name), "true", true) == 0;
        WriteLine("<tr>");
        WriteLine(String.Format("<td>{0}:</td>", name));
        Write(String.Format("<td><input type=\"radio\" name=\"{0}\" value=\"true\"{1}/>{2}&nbsp;", name, on ? " checked='true'" : "", GetString("Rest_Yes")));
        WriteLine(String.Format("<input type=\"radio\" name=\"{0}\" value=\"false\"{1}/>{2}</td>", name, !on ? " checked='true'" : "", GetString("Rest_No")));
        WriteLine("</tr>");
      }
      WriteLine(String.Format("<tr><td colspan=\"2\" align=\"left\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_Solve")));
      WriteLine("</table>");
      WriteLine("</form>");
    }
  }
}
