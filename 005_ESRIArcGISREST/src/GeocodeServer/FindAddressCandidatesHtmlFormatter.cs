/*
 * Renders the HTML find-address-candidates page: a form with one text box per locator address
 * field, an outFields box and a format picker, then, for a submitted query, either missing-field
 * errors or the candidate list. Reading the handler's Results runs the search and also fills
 * ReturnFieldIndices, so results must be read before those indices are used.
 */
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeocodeServer
{
  internal class FindAddressCandidatesHtmlFormatter : GeocodeServerHtmlFormatter
  {
    FindAddressCandidatesRequestHandler handler;

    public FindAddressCandidatesHtmlFormatter(FindAddressCandidatesRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
      emptyBodyIfErrors = false;
    }

    protected override string Title
    {
      get { return string.Format(GetString("Rest_FindAddCandTitle"), handler.GeocodeServiceName); }
    }

    protected override string Header
    {
      get { return string.Format(GetString("Rest_FindAddCandHeader"), handler.GeocodeServiceName); }
    }

    protected override void WriteBody()
    {
      // Without geocode capability the handler already recorded an error in its constructor, so no
      // form is drawn.
      if (!handler.Info.SupportsGeocodeCapability) return;

      List<Field> missingRequField = new List<Field>();
      WriteLine("<form>");
      WriteLine("<table style=\"border:1px solid #000000;\">");
      WriteLine(string.Format("<tr><td colspan=\"2\"><b>{0} </b></td></tr>", GetString("Rest_FindAddCandLabel")));

      #region Write address fields and values

      Field[] fieldArray = handler.Info.AddressFields.FieldArray;
      if (fieldArray != null)
      {
        string value;
        foreach (Field f in fieldArray)
        {
          // Absent fields come back as empty strings, so each box is prefilled with what was last
          // submitted, or left blank.
          value = handler.GetAddressFieldValue(f.Name);
          WriteLine("<tr>");
          WriteLine(string.Format("<td>{0}:</td><td><input type=\"text\" name=\"{1}\" value=\"{2}\" /></td>",
            f.AliasName, f.Name, HttpUtility.HtmlEncode(value)));
          WriteLine("</tr>");
          // A required field that is missing or empty is remembered here but reported only after
          // the form, and only for a submitted query.
          if (f.Required && string.IsNullOrEmpty(value))
          {
            missingRequField.Add(f);
          }
        }
      }
      #endregion

      #region Write returnFields field

      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_ReturnFieldsCommaSeparated"));
      WriteLine(" </td>");
      WriteLine(string.Format("<td><input type=\"text\" name=\"outFields\" size=\"50\" value=\"{0}\" /></td>",
        HttpUtility.HtmlEncode(handler.InReturnFields)));
      WriteLine("</tr>");
      #endregion

      #region Write format field
      WriteLine("<tr>");
      Write("<td>");
      Write(GetString("Rest_FormatLabel"));
      WriteLine(" </td>");
      WriteLine("<td>");
      WriteLine("<select name=\"f\">");
      WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", "html",
        handler.Format == "html" ? " selected='true'" : "", GetString("Rest_HTML")));
      // The KMZ option is offered only when the service allows KML.
      if (handler.Info.AllowKml)
        WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", "kmz",
          handler.Format == "kmz" ? " selected='true'" : "", GetString("Rest_KMZ")));
      WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", "pjson",
        handler.Format == "json" ? " selected='true'" : "", GetString("Rest_JSON")));
      WriteLine("</select>");
      WriteLine("</td>");
      WriteLine("</tr>");
      #endregion
      WriteLine(string.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_Find")));
      WriteLine("</table>");
      WriteLine("</form>");

      // Nothing more is written on a first visit with an empty query string, or when errors
      // already exist.
      if (Errors.Count != 0 || handler.Context.Request.QueryString.Count == 0) return;

      if (missingRequField.Count > 0)
      {
        foreach (Field field in missingRequField)
        {
          // Each missing field is named by its alias, falling back to the field name when the
          // alias is empty, and one summary message follows.
          Errors.Add(string.Format(GetString("Rest_RequiredFieldReq"),
            string.IsNullOrEmpty(field.AliasName) ? field.Name : field.AliasName));
        }
        Errors.Add(GetString("Rest_MissingFieldsMsg"));
      }
      else
        WriteFindAddressResults();
    }

    /// <summary>
    /// Writes a heading with the submitted address values, then the candidate count and rows, or a
    /// not-found note when the record set has no records.
    /// </summary>
    private void WriteFindAddressResults()
    {
      Write(string.Format("<h3 style=\"display:inline;\">{0} ", GetString("Rest_AddressCandidatesLabel")));
      bool notfirst = true;
      string addfv;
      // Empty values are skipped and the rest are joined with commas, e.g. values A, empty, B give
      // A, B.
      for (int i = 0; i < handler.AddressFieldValues.Count; i++)
      {
        addfv = handler.AddressFieldValues[i];
        if (!string.IsNullOrEmpty(addfv))
        {
          if (!notfirst) Write(", ");
          Write(HttpUtility.HtmlEncode(addfv));
          notfirst = false;
        }
      }
      Write("</h3>");
      // Reading Results runs the geocode request on first use and fills ReturnFieldIndices used
      // below; if it is null, nothing follows the heading.
      RecordSet resultRS = handler.Results as RecordSet;
      if (resultRS != null)
      {
        Record[] recs = resultRS.Records;
        if ((recs == null) || (recs.Length == 0))
        {
          WriteBreakingLine();
          WriteLine(string.Format("<i>{0}</i>", GetString("Rest_NoAddCandFound")));
        }
        else
        {
          string strNumFound = string.Format(GetString("Rest_NumAddCandFound"), recs.Length);
          WriteBreakingLine(string.Format("&nbsp;(<i>{0}</i>)<br/>", strNumFound));
          WriteAddressCandidates(resultRS);
        }
      }
    }

    private void WriteAddressCandidates(RecordSet recordSet)
    {
      Record[] recs = recordSet.Records;
      Field[] fields = recordSet.Fields.FieldArray;
      PointN point;
      int addressIndex, scoreIndex, matchAddrIndex;
      addressIndex = scoreIndex = matchAddrIndex = -1;
      // When the helper cannot locate the point, score and match address columns, no table is
      // written at all.
      if (RestUtils.GetAddressCandidateFieldIndices(recordSet, out addressIndex, out scoreIndex, out matchAddrIndex))
      {
        WriteLine("<table>");
        foreach (Record rec in recs)
        {
          point = rec.Values[addressIndex] as PointN;
          WriteLine("<tr valign=\"top\"><td>");
          if (point != null)
            WritePoint(point);
          WritePropertyNoBrLoc("Rest_Score", rec.Values[scoreIndex]);
          WritePropertyNoBr("Match_addr", rec.Values[matchAddrIndex]);
          // Extra outFields columns follow in the order first listed, indexed into this same
          // record set's fields.
          if (handler.ReturnFieldIndices.Count > 0)
          {
            foreach (int i in handler.ReturnFieldIndices)
            {
              Field field = fields[i];
              WritePropertyNoBr(field.Name, rec.Values[i]);
            }
          }
          WriteLine("</td></tr>");
          WriteLine("<tr><td><hr/></td></tr>");
        }
        WriteLine("</table>");
      }
    }
  }
}
