/*
 * Renders the identify operation's HTML page. WriteForm echoes every parameter the handler parsed.
 * WriteBody adds results only when there are no errors and a geometry was submitted, so opening
 * the page without a query shows just the empty form. Each result lists its name, its layer name
 * looked up from the layer ID, and each attribute, followed by its geometry or a blank line.
 */
using System;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
  /// <summary>
  /// Identify page: a form echoing the identify parameters, then, once a query was made, the
  /// features found with their layer, attributes and, when asked, their geometry.
  /// </summary>
  internal class IdentifyMapHtmlFormatter : HtmlFormatter
  {
    private IdentifyMapRequestHandler handler;

    public IdentifyMapHtmlFormatter(IdentifyMapRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
      // Keeps the body when there are errors, so the form with the submitted values is still
      // shown.
      this.emptyBodyIfErrors = false;
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
    }

    protected override string Header
    {
      get { return String.Format(GetString("Rest_IdentifyHeader"), handler.MapServiceName); }
    }

    protected override void WriteBody()
    {
      WriteForm();
      // A blank geometry means no query was made, so only the form appears.
      if (Errors.Count == 0 && !String.IsNullOrEmpty(handler.InGeometryString))
      {
        WriteResults(handler.IdentifyResults);
      }
    }

    private void WriteResults(MapServerIdentifyResult[] results)
    {
      // Errors is checked again here because handler.IdentifyResults was read as the argument
      // first. An error added while getting the results therefore stops the listing.
      if (Errors.Count > 0)
        return;
      // Null and an empty array both print the no-results line.
      if (results == null || results.Length == 0)
      {
        WriteLine(String.Format("<i>{0}</i>", GetString("Rest_NoResultsFound")));
        return;
      }
      WriteBreakingLine(String.Format("<i>{0}</i><br/>", String.Format(GetString("Rest_ResultsValue"), results.Length)));
      foreach (MapServerIdentifyResult result in results)
      {
        WriteBreakingLine(String.Format("<i>{0}</i>", HttpUtility.HtmlEncode(result.Name)));
        Write("&nbsp;&nbsp;&nbsp;&nbsp;");
        WriteBreakingLine(String.Format(GetString("Rest_GenericValue"), GetString("Rest_Layer"),
          HttpUtility.HtmlEncode(RestUtils.GetLayerNameFromID(handler.MapLayerInfos, result.LayerID))));
        // A result without attributes goes straight to its geometry or its blank line.
        if (result.Properties != null && result.Properties.PropertyArray != null)
        {
          foreach (PropertySetProperty item in result.Properties.PropertyArray)
          {
            Write("&nbsp;&nbsp;&nbsp;&nbsp;");
            // Values pass through Convert.ToString before encoding, so a null value prints as an
            // empty string.
            WriteBreakingLine(String.Format(GetString("Rest_GenericValue"), HttpUtility.HtmlEncode(item.Key),
              HttpUtility.HtmlEncode(Convert.ToString(item.Value))));
          }
        }
        // When geometry isn't returned, a blank line still separates one result from the next.
        if (handler.ReturnGeometry)
          WriteGeometry(result.Shape);
        else
          WriteBreakingLine();
      }
    }

    private void WriteForm()
    {
      WriteLine("<form>");
      WriteLine("<table style=\"border:1px solid #000000;\">");
      WriteTextRow("Rest_GeometryLabel", "geometry", handler.InGeometryString, true);
      WriteLine("<tr>");
      WriteLine(String.Format("<td>{0}</td>", GetString("Rest_GeometryType")));
      WriteLine("<td><select name=\"geometryType\">");
      foreach (string type in new string[] { "esriGeometryPoint", "esriGeometryMultipoint", "esriGeometryPolyline", "esriGeometryPolygon", "esriGeometryEnvelope" })
      {
        // With UsingBBox, only the envelope option is selected. Otherwise the selected option is
        // the one whose text equals InGeometryType's name, for example esriGeometryPoint for a
        // point.
        bool selected = type == "esriGeometryEnvelope" ? handler.UsingBBox : !handler.UsingBBox && type == handler.InGeometryType.ToString();
        WriteLine(String.Format("<option value=\"{0}\"{1}>{0}</option>", type, selected ? " selected='true'" : ""));
      }
      WriteLine("</select></td>");
      WriteLine("</tr>");
      // An unset WKID shows as an empty field rather than a number.
      WriteTextRow("Rest_SpatialRefWKIDLabel", "sr", handler.WKID.HasValue ? handler.WKID.Value.ToString() : "", false);
      WriteTextRow("Rest_LayersLabel", "layers", handler.LayersStr, false);
      WriteTextRow("Rest_ToleranceLabel", "tolerance", handler.ToleranceStr, false);
      WriteTextRow("Rest_MapExtentLabel", "mapExtent", handler.MapExtentStr, false);
      WriteTextRow("Rest_ImageDisplayLabel", "imageDisplay", handler.ImageDisplayStr, false);
      WriteLine("<tr>");
      WriteLine(String.Format("<td>{0}</td>", GetString("Rest_ReturnGeometryLabel")));
      WriteLine("<td>");
      // Exactly one returnGeometry radio button is checked, following handler.ReturnGeometry.
      Write(String.Format("<input type=\"radio\" name=\"returnGeometry\" value=\"true\"{0}/>", handler.ReturnGeometry ? " checked='true'" : ""));
      Write(GetString("Rest_Yes"));
      WriteLine("&nbsp;");
      Write(String.Format("<input type=\"radio\" name=\"returnGeometry\" value=\"false\"{0}/>", !handler.ReturnGeometry ? " checked='true'" : ""));
      Write(GetString("Rest_No"));
      WriteLine("</td>");
      WriteLine("</tr>");
      WriteLine(String.Format("<tr><td colspan=\"2\" align=\"left\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_Identify")));
      WriteLine("</table>");
      WriteLine("</form>");
    }

    private void WriteTextRow(string label, string name, string value, bool textArea)
    {
      WriteLine("<tr valign=\"top\">");
      WriteLine(String.Format("<td>{0}</td>", GetString(label)));
      // Only the geometry row passes textArea as true; in both branches the value is HTML-encoded.
      if (textArea)
        WriteLine(String.Format("<td><textarea name=\"{0}\" rows=\"5\" cols=\"50\">{1}</textarea></td>", name, HttpUtility.HtmlEncode(value)));
      else
        WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"50\" /></td>", name, HttpUtility.HtmlEncode(value)));
      WriteLine("</tr>");
    }
  }
}
