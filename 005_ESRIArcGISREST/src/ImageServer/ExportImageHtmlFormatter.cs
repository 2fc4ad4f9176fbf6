/*
 * Renders the HTML view of an ImageServer export-image request. When the handler holds an image
 * result and no errors were recorded, WriteBody first renders a one-row table: the image, a KML
 * download link, or an error box when there is no image URL, beside a list of size and extent
 * properties. It then always writes a form prefilled from the handler's input values and image
 * description, so the user can change parameters and submit again. Every value shown comes from
 * the ExportImageRequestHandler passed to the constructor, which the formatter only reads.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
  /// <summary>
  /// HtmlWriter class for the ExportImage operation in the ImageServer
  /// </summary>
  class ExportImageHtmlFormatter : HtmlFormatter
  {
    private ExportImageRequestHandler handler;

    public ExportImageHtmlFormatter(ExportImageRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
      // Set here, before any rendering; WriteBody applies its own error rule, skipping the result
      // table when Errors is non-empty but still writing the form.
      this.emptyBodyIfErrors = false;
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteImageServerBreadcrumbs(handler);
    }
    protected override string Header
    {
      get
      {
        return string.Format(GetString("Rest_ExportImageImageName"), handler.ServiceName);
      }
    }

    protected override void WriteBody()
    {
      // Both conditions are needed: an image result can exist alongside recorded errors, and then
      // only the form is shown.
      if (handler.ImageResult != null && this.Errors.Count == 0)
      {
        Table table = new Table();
        table.CellSpacing = 5;
        TableRow row = new TableRow();
        row.VerticalAlign = VerticalAlign.Top;
        table.Rows.Add(row);

        TableCell imageCell = new TableCell();
        // Three outcomes. With a URL and KML format, the cell holds a download link in a box sized
        // to the image description's width and height. With a URL in any other format, it holds an
        // img tag. With no URL, it holds the Rest_CouldNotGetImageUrl message in a box of that
        // same size.
        if (!string.IsNullOrEmpty(handler.ImageResult.ImageURL))
        {
          if (handler.ImageFormat == esriImageFormat.esriImageKML)
            imageCell.Text = string.Format("<div style=\"border:2px solid #000000;text-align:center;width:{0}px;height:{1}px;\"><a href=\"{2}\">{3}</a></div>", handler.GeoImageDescription.Width, handler.GeoImageDescription.Height, handler.ImageResult.ImageURL, GetString("Rest_DownloadLink"));
          else
            imageCell.Text = string.Format("<img style=\"background-color:#000000;border:2 solid #000000;\" src=\"{0}\"/>", handler.ImageResult.ImageURL);
        }
        else
          imageCell.Text = string.Format("<div style=\"border:2px solid #000000;color:#ffaaaa;width:{0}px;height:{1}px;\">{2}</div>", handler.GeoImageDescription.Width, handler.GeoImageDescription.Height, GetString("Rest_CouldNotGetImageUrl"));
        row.Cells.Add(imageCell);

        TableCell propCell = new TableCell();
        propCell.Text = GetPropertiesText();
        row.Cells.Add(propCell);

        // Renders the table into the response's output writer at this point, before WriteForm
        // runs, rather than building a string first.
        HtmlTextWriter writer = new HtmlTextWriter(Context.Response.Output);
        table.RenderControl(writer);
      }
      // Outside the if, so the form appears on every page, including when errors suppressed the
      // result table.
      WriteForm();
    }

    private void WriteForm()
    {
		WriteLine("<form>");
		WriteLine("<table style=\"border:1px solid #000000;\">");
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_BoundingBox");
		WriteLine("</td>");
		// Each text box is refilled with the input value from the handler, passed through Encode
		// so quotes and angle brackets are written as HTML entities.
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"75\"/></td>", Constants.QS_BBOX, Encode(handler.InBbox)));
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_BoundingBoxSpatialReference");
		WriteLine("</td>");
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", Constants.QS_BBOX_SR, Encode(handler.InBboxWkid)));
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_ImageSize");
		WriteLine("</td>");
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", Constants.QS_SIZE, Encode(handler.InSize)));
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_ImageSpatialReference");
		WriteLine("</td>");
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", Constants.QS_IMAGE_SR, Encode(handler.InImageSR)));
		WriteLine("</tr>");

		WriteLine("<tr>");
		Write("<td>");
		Write(GetString("Rest_ImageFormat"));
		WriteLine("</td>");
		WriteLine("<td>");
		WriteLine(string.Format("<select name=\"{0}\">", Constants.QS_IMAGE_FORMAT));
		// An option is selected when it equals the requested format; if no format was requested,
		// the first supported format is selected instead. Example: with formats [png, jpg] and no
		// input, png is selected; with input jpg, only jpg is.
		for (int i = 0; i < handler.SupportedImageFormats.Count; i++)
		{
			string str = handler.SupportedImageFormats[i];
			bool selected = (handler.InImageFormat == str);
			if (i == 0 && string.IsNullOrEmpty(handler.InImageFormat))
				selected = true;
			WriteLine(string.Format("<option value=\"{0}\"{1}>{0}</option>", str, selected ? " selected='true'" : ""));
		}
		WriteLine("</select>");
		WriteLine("</td>");
		WriteLine("</tr>");

		WriteLine("<tr>");
		Write("<td>");
		Write(GetString("Rest_PixelType"));
		WriteLine("</td>");
		WriteLine("<td>");
		WriteLine(string.Format("<select name=\"{0}\">", Constants.QS_PIXEL_TYPE));
		// The pixel-type list is fixed in code at fourteen options, each marked selected when it
		// matches handler.PixelType; offering another pixel type means adding a line here.
		WriteLine(string.Format("<option value=\"C128\"{0}>C128</option>", handler.PixelType == rstPixelType.PT_C128 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"C64\"{0}>C64</option>", handler.PixelType == rstPixelType.PT_C64 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"F32\"{0}>F32</option>", handler.PixelType == rstPixelType.PT_F32 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"F64\"{0}>F64</option>", handler.PixelType == rstPixelType.PT_F64 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"S16\"{0}>S16</option>", handler.PixelType == rstPixelType.PT_S16 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"S32\"{0}>S32</option>", handler.PixelType == rstPixelType.PT_S32 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"S8\"{0}>S8</option>", handler.PixelType == rstPixelType.PT_S8 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"U1\"{0}>U1</option>", handler.PixelType == rstPixelType.PT_U1 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"U16\"{0}>U16</option>", handler.PixelType == rstPixelType.PT_U16 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"U2\"{0}>U2</option>", handler.PixelType == rstPixelType.PT_U2 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"U32\"{0}>U32</option>", handler.PixelType == rstPixelType.PT_U32 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"U4\"{0}>U4</option>", handler.PixelType == rstPixelType.PT_U4 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"U8\"{0}>U8</option>", handler.PixelType == rstPixelType.PT_U8 ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"UNKNOWN\"{0}>UNKNOWN</option>", handler.PixelType == rstPixelType.PT_UNKNOWN ? " selected='true'" : ""));
		WriteLine("</select>");
		WriteLine("</td>");
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_NoData");
		WriteLine("</td>");
		// Falls back to the image description's NoData value when the request gave none; the cast
		// to object lets both branches of the conditional share a type, and Encode turns either
		// one into text.
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", Constants.QS_NO_DATA, Encode(string.IsNullOrEmpty(handler.InNoData) ? (object)handler.GeoImageDescription.NoData : handler.InNoData)));
		WriteLine("</tr>");

		WriteLine("<tr>");
		Write("<td>");
		Write(GetString("Rest_Interpolation"));
		WriteLine("</td>");
		WriteLine("<td>");
		WriteLine(string.Format("<select name=\"{0}\">", Constants.QS_INTERPOLATION));
		// Unlike the input boxes above, this selection comes from the image description's
		// Interpolation value, not from a request string.
		WriteLine(string.Format("<option value=\"RSP_BilinearInterpolation\"{0}>RSP_BilinearInterpolation</option>", handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_BilinearInterpolation ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"RSP_CubicConvolution\"{0}>RSP_CubicConvolution</option>", handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_CubicConvolution ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"RSP_Majority\"{0}>RSP_Majority</option>", handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_Majority ? " selected='true'" : ""));
		WriteLine(string.Format("<option value=\"RSP_NearestNeighbor\"{0}>RSP_NearestNeighbor</option>", handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_NearestNeighbor ? " selected='true'" : ""));
		WriteLine("</select>");
		WriteLine("</td>");
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_CompressionQuality");
		WriteLine("</td>");
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", Constants.QS_COMPRESSION_QUALITY, Encode(handler.InCompressionQuality)));
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_BandIDs");
		WriteLine("</td>");
		WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", Constants.QS_BAND_IDS, Encode(handler.InBandIDs)));
		WriteLine("</tr>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_MosaicProperties");
		WriteLine("</td>");
		Write(string.Format("<td><textarea  name=\"{0}\" rows=\"3\" cols=\"55\">", Constants.QS_MOSAIC_PROPERTIES));
		// Mosaic and viewpoint properties are taken from the image description and encoded as
		// textarea content.
		Write(Encode(handler.GeoImageDescription.MosaicProperties));
		WriteLine("</textarea></td>");

		WriteLine("<tr valign=\"top\">");
		WriteLine("<td>");
		WriteLabelLoc("Rest_ViewpointProperties");
		WriteLine("</td>");
		Write(string.Format("<td><textarea  name=\"{0}\" rows=\"3\" cols=\"55\">", Constants.QS_VIEWPOINT_PROPERTIES));
		Write(Encode(handler.GeoImageDescription.ViewpointProperties));
		WriteLine("</textarea></td>");
		WriteLine("</tr>");

		WriteLine("<tr>");
		Write("<td>");
		Write(GetString("Rest_FormatLabel"));
		WriteLine(" </td>");
		WriteLine("<td>");
		WriteLine(string.Format("<select name=\"{0}\">", Constants.QS_FORMAT));
		WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", Constants.FORMAT_HTML, handler.Format == Constants.FORMAT_HTML ? " selected='true'" : "", GetString("Rest_HTML")));
		WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", Constants.FORMAT_IMAGE, handler.Format == Constants.FORMAT_IMAGE ? " selected='true'" : "", GetString("Rest_Image")));
        // The KMZ option is offered only when the service's REST info allows KML.
        if (handler.ImageServiceRestInfo.AllowKml)
        {
            WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", Constants.FORMAT_KMZ, handler.Format == Constants.FORMAT_KMZ ? " selected='true'" : "", GetString("Rest_KMZ")));
		}
		// The JSON option posts pjson but is marked selected when the current format is json, so a
		// json request resubmits with f=pjson.
		WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>", Constants.FORMAT_ALIAS_PJSON, handler.Format == Constants.FORMAT_JSON ? " selected='true'" : "", GetString("Rest_JSON")));
		WriteLine("</select>");
		WriteLine("</td>");
		WriteLine("</tr>");

		WriteLine(string.Format("<tr><td colspan=\"2\" align=\"left\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_ExportMapImage")));
		WriteLine("</table>");
		WriteLine("</form>");
		WriteBreakingLine();
    }

    /// <summary>
    /// string.Format turns a null value into an empty string and any other value into its ToString
    /// text before HTML encoding, so a null input shows as an empty box.
    /// </summary>
    private static string Encode(object value)
    {
      return HttpUtility.HtmlEncode(string.Format("{0}", value));
    }

    /// <summary>
    /// Builds the HTML for the properties cell: width, height, then the extent's four bounds and,
    /// when present, its spatial reference.
    /// </summary>
    private string GetPropertiesText()
    {
      StringBuilder sb = new StringBuilder(256);

      // Assumes the extent is an EnvelopeN; any other geometry type makes this cast throw
      // InvalidCastException.
      EnvelopeN env = (EnvelopeN)handler.GeoImageDescription.Extent;
      sb.AppendFormat(GetString("Rest_WidthValue"), handler.GeoImageDescription.Width);
      sb.Append("<br/>");
      sb.AppendFormat(GetString("Rest_HeightValue"), handler.GeoImageDescription.Height);
      sb.Append("<br/>");

      sb.AppendLine(GetString("Rest_ExtentLabel"));
      sb.AppendLine("<ul>");
      sb.AppendFormat(GetString("Rest_XMinValue"), env.XMin);
      sb.Append("<br/>\n");
      sb.AppendFormat(GetString("Rest_YMinValue"), env.YMin);
      sb.Append("<br/>\n");
      sb.AppendFormat(GetString("Rest_XMaxValue"), env.XMax);
      sb.Append("<br/>\n");
      sb.AppendFormat(GetString("Rest_YMaxValue"), env.YMax);
      sb.Append("<br/>\n");
      // The spatial reference line is skipped when the envelope has none; the four bounds are
      // always written.
      if (env.SpatialReference != null)
      {
        sb.AppendFormat(GetString("Rest_SpatialReferenceValue"), SpatialReferenceToString(env.SpatialReference));
        sb.Append("<br/>\n");
      }
      sb.AppendLine("<br/>");
      sb.AppendLine("</ul>");
      sb.Append("<br/>\n");

      return sb.ToString();
    }
  }
}
