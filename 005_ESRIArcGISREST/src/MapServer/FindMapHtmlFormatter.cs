/*
 * Renders the HTML find page of a map service. It writes a form that echoes the current request
 * parameters, then checks that layers and searchText come together. When the request carried a
 * query string and no errors exist, it lists each find result with its value, feature ID, field,
 * layer, attributes and optionally its geometry. Required-field errors are added to the handler
 * only after the form is written.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
	internal class FindMapHtmlFormatter : HtmlFormatter
    {
        private FindMapRequestHandler handler;

		public FindMapHtmlFormatter(FindMapRequestHandler handler):base(handler)
        {
            this.handler = handler;
			// Clearing this base flag keeps the body, and so the form, rendered even when errors
			// are present.
			this.emptyBodyIfErrors = false;
		}

		protected override void WriteBreadcrumbs()
		{
			BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
		}

		protected override string Header
		{
			get
			{
				return String.Format(
					(string) GetString("Rest_FindMapName"), this.handler.MapServiceName);
			}
		}

		protected override void WriteBody()
		{
			// Services without the data capability get an empty body: no form and no results.
			if (!handler.MapServiceInfo.SupportsDataCapability)
			{
				return;
			}

			WriteForm();
			// A bare visit with no query parameters shows only the form; FindResults is read only
			// after parameters are supplied.
			if (this.Errors.Count == 0 &&
				this.handler.Context.Request.QueryString.Count > 0)
			{
                MapServerFindResult[] results = this.handler.FindResults;
				this.WriteFindResults(results);
			}
		}

		private void WriteFindResults(MapServerFindResult[] results)
		{
			if (this.Errors.Count == 0)
			{
				if (results == null || results.Length == 0)
				{
					this.Write("<i>");
					this.Write(this.GetString("Rest_NoResultsFound"));
					this.WriteLine("</i>");
				}
				else
				{
                    this.Write("<i>");
                    this.Write(String.Format(this.GetString("Rest_ResultsValue"), results.Length));
                    this.WriteBreakingLine("</i><br/>");

					foreach (MapServerFindResult msfr in results)
					{
                        // The value and property keys and values are HTML-encoded; the feature ID,
                        // field name and layer name are inserted as they are.
                        this.WriteBreakingLine(String.Format("<i>{0}</i>", HttpUtility.HtmlEncode(Convert.ToString(msfr.Value))));
                        this.Write("&nbsp&nbsp&nbsp&nbsp;");
                        this.WriteBreakingLine(String.Format(this.GetString("Rest_GenericValue"), this.GetString("Rest_FeatureID"), msfr.FeatureID));
                        this.Write("&nbsp&nbsp&nbsp&nbsp;");
                        this.WriteBreakingLine(String.Format(this.GetString("Rest_GenericValue"), this.GetString("Rest_FieldName"), msfr.FieldName));
                        this.Write("&nbsp&nbsp&nbsp&nbsp;");
                        // The layer name is looked up by ID among the handler's map layer infos.
                        this.WriteBreakingLine(String.Format(this.GetString("Rest_GenericValue"), this.GetString("Rest_Layer"), RestUtils.GetLayerNameFromID(this.handler.MapLayerInfos, msfr.LayerID)));

                        // Properties and their array are optional, so results without attributes
                        // skip this block.
                        if (msfr.Properties != null && msfr.Properties.PropertyArray != null)
                        {
                            foreach (PropertySetProperty item in msfr.Properties.PropertyArray)
                            {
                                this.Write("&nbsp&nbsp&nbsp&nbsp;");
                                this.WriteBreakingLine(String.Format(this.GetString("Rest_GenericValue"), HttpUtility.HtmlEncode(item.Key), HttpUtility.HtmlEncode(Convert.ToString(item.Value))));
                            }
                        }

                        // Each result ends either with its geometry or with a blank line that
                        // separates it from the next one.
                        if (this.handler.ReturnGeometry)
                        {
                            this.WriteGeometry(msfr.Shape);
                        }
                        else
                        {
                            this.WriteBreakingLine();
                        }
					}
				}
				
			}
		}

		private void WriteForm()
		{
			this.WriteLine("<form>");
			this.WriteLine("<table style=\"border:1px solid #000000;\">");

			// searchText
			this.WriteLine("<tr>");
			this.Write("<td>");
			this.WriteLabelLoc("Rest_SearchText");
			this.WriteLine("</td>");
			// The echoed text is HTML-encoded so quotes in user input cannot break out of the
			// value attribute.
			this.WriteLine(String.Format("<td><input type=\"text\" name=\"searchText\" value=\"{0}\" size=\"50\" /></td>",HttpUtility.HtmlEncode(this.handler.SearchText)));
			this.WriteLine("</tr>");

			// contains
			this.WriteLine("<tr>");
			this.Write("<td>");
			this.WriteLabelLoc("Rest_Contains");
			this.WriteLine("</td>");
			this.WriteLine("<td>");
			// Exactly one of the two radios carries the checked attribute, chosen by the current
			// Contains value.
			this.Write(String.Format("<input type=\"radio\" name=\"contains\" value=\"true\"{0}/>", this.handler.Contains ? 
				" checked='true'" : ""));
			this.Write(GetString("Rest_Yes"));
			this.WriteLine("&nbsp;");
			this.Write(String.Format("<input type=\"radio\" name=\"contains\" value=\"false\"{0}/>", !this.handler.Contains ? 
				" checked='true'" : ""));
			this.Write(GetString("Rest_No"));
			this.WriteLine("</td>");
			this.WriteLine("</tr>");

			// searchFields
			this.WriteLine("<tr>");
			this.Write("<td>");
			this.WriteLabelLoc("Rest_SearchFields");
			this.WriteLine("</td>");
			this.WriteLine(String.Format("<td><input type=\"text\" name=\"searchFields\" value=\"{0}\" size=\"50\" /></td>",HttpUtility.HtmlEncode(this.handler.SearchFields)));
			this.WriteLine("</tr>");

			// sr
			this.WriteLine("<tr>");
			this.WriteLine(String.Format("<td>{0}</td>",GetString("Rest_SpatialRefWKIDLabel")));
			this.WriteLine(String.Format("<td><input type=\"text\" name=\"sr\" value=\"{0}\" /></td>",
								(this.handler.SR != null) ? this.handler.SR.Value.ToString() : ""));
			this.WriteLine("</tr>");

			// layers
			this.WriteLine("</tr>");
			this.WriteLine("<tr valign=\"top\">");
            this.WriteLine(String.Format("<td>{0}</td>", GetString("Rest_LayersLabel")));
			this.WriteLine(String.Format("<td><input type=\"text\" name=\"layers\" value=\"{0}\"/></td>",HttpUtility.HtmlEncode(this.handler.LayersStr)));
			this.WriteLine("</tr>");

			// returnGeometry
			this.WriteLine("<tr>");
			this.Write("<td>");
			this.Write(GetString("Rest_ReturnGeometryLabel"));
			this.WriteLine("</td>");
			this.WriteLine("<td>");
			this.Write(String.Format("<input type=\"radio\" name=\"returnGeometry\" value=\"true\"{0}/>", this.handler.ReturnGeometry ? 
				" checked='true'" : ""));
			this.Write(GetString("Rest_Yes"));
			this.WriteLine("&nbsp;");
			this.Write(String.Format("<input type=\"radio\" name=\"returnGeometry\" value=\"false\"{0}/>", !this.handler.ReturnGeometry ?
				" checked='true'" : ""));
			this.Write(GetString("Rest_No"));
			this.WriteLine("</td>");
			this.WriteLine("</tr>");

			// Post button
			this.WriteLine(String.Format("<tr><td colspan=\"2\" align=\"left\"><input type=\"submit\" value=\"{0}\" /></td></tr>",GetString("Rest_Find")));

			this.WriteLine("</table>");
			this.WriteLine("</form>");

			// Validation runs after the form is written, so the form is output even when
			// parameters are missing.
			CheckRequiredFields();
		}

		private void CheckRequiredFields()
		{
			// Errors already on the handler suppress these extra required-field messages.
			if (this.handler.Errors.Count > 0)
			{
				return;
			}

			bool errors = false;
			// Both empty is treated as a first visit with no error; only searchText given adds a
			// "layers" error, and only layers given adds a "searchText" error.
			if (String.IsNullOrEmpty(this.handler.LayersStr)&& String.IsNullOrEmpty(this.handler.SearchText))
			{
				return;
			}
			if (String.IsNullOrEmpty(this.handler.LayersStr))
			{
				this.Handler.Errors.Add(String.Format(
					this.GetString("Rest_ParamNotSpecified"),"layers"));
				errors = true;
			}
			if (String.IsNullOrEmpty( this.handler.SearchText))
			{
				this.Handler.Errors.Add(String.Format(
					this.GetString("Rest_ParamNotSpecified"),"searchText"));
				errors = true;
			}
			if (errors)
			{
				// The summary is set only when at least one required-field error was added above.
				this.Handler.ErrorSummary = GetString("Rest_CanNotPerformFind");
			}
		}
	}
}
